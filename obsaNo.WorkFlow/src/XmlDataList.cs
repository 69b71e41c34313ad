/*
 * A typed, XML-mapped list of XmlData items that can be read by position or by name. The name
 * indexer gets the position from the base collection's IndexOf and reads or replaces the entry
 * there.
 */
using System;
using BraraTia.XmlObjects;

namespace obsaNo.WorkFlow
{
	/// <summary>
	///XmlDataList 数据列表-允许任意扩展字段，不同类别字段互不影响
	/// </summary>
	[MappingTo("DataList")]
	[XmlItemType(typeof(XmlData))]
	public class XmlDataList : XmlItemCollection
	{
		public XmlData this[int index]
		{
			get{return (XmlData)this.InnerList[index];}
			set{this.InnerList[index]=value;}
		}
		public XmlData this[string Name]
		{
			get{
				int index = base.IndexOf(Name);
				return (XmlData)this.InnerList[index];}
			set{
				int index = base.IndexOf(Name);
				this.InnerList[index]=value;
			}
		}
	}
}
