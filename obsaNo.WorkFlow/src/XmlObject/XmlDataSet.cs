/*
 * An XML-mapped data set with a name, a caption and its own table collection, which starts empty
 * on construction.
 */
using BraraTia.XmlObjects;

namespace obsaNo.WorkFlow.XmlObject
{
	/// <summary>
	/// XmlDataSet 的摘要说明。
	/// </summary>
	[MappingTo("DataSet")]
	public class XmlDataSet:XmlItem
	{
		public string Name="";
		public string Caption="";
		public XmlTableCollection Tables;
		public XmlDataSet()
		{
			Tables = new XmlTableCollection();
		}
	}
}
