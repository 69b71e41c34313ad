/*
 * A typed list of XmlTable items that can be read by position or by id. The id getter returns null
 * when IndexOf gives a negative position. The setter writes at whatever position IndexOf returns.
 */
using BraraTia.XmlObjects;

namespace obsaNo.WorkFlow.XmlObject
{
	[MappingTo("Tables")]
	[XmlItemType(typeof(XmlTable))]
	public class XmlTableCollection:XmlItemCollection
	{
		public XmlTable this[int index]
		{
			get{
				return (XmlTable)this.InnerList[index];}
			set{
				this.InnerList[index]=value;
			}
		}
		public XmlTable this[string Id]
		{
			get{
				int index = IndexOf(Id);
				if (index>=0)
					return (XmlTable)this.InnerList[index];
				return null;
			}
			set{
				int index = IndexOf(Id);
				this.InnerList[index]=value;
			}
		}
	}
}
