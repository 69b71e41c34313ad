/*
 * Describes a workflow as XML-mapped objects: a flow holds a collection of steps and a collection
 * of actions. Each step carries its permission and field settings and the shape, colours and
 * position used to draw it. Each action carries from and to values, a text, a filter and its line
 * style. The two collection classes name their element type and XML element through attributes,
 * and give typed access by position or by id string.
 */
using System;
using BraraTia.XmlObjects;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// XmlWebFlow 的摘要说明。
	/// </summary>
	public class WebFlow : BraraTia.XmlObjects.XmlItem
	{
        public string flowName;
		public StepCollection Steps = new StepCollection();
		public ActionCollection Actions = new ActionCollection();
	}

	[XmlItemType(typeof(XmlStep))]
	[MappingTo("Steps")]
	public class StepCollection:XmlItemCollection
	{
		public XmlStep this[int index]
		{
			get{return (XmlStep)this.InnerList[index];}
			set{this.InnerList[index]=value;}
		}
		/// <summary>
		/// Gets the position from the base collection's IndexOf for the id, then reads or replaces
		/// the entry at that position in InnerList.
		/// </summary>
		public XmlStep this[string id]
		{
			get{
				int index = base.IndexOf(id);
				return (XmlStep)this.InnerList[index];}
			set{
				int index = base.IndexOf(id);
				this.InnerList[index]=value;
			}
		}
	}

	[XmlItemType(typeof(XmlAction))]
	[MappingTo("Actions")]
	public class ActionCollection:XmlItemCollection
	{
		public XmlAction this[int index]
		{
			get{return (XmlAction)this.InnerList[index];}
			set{this.InnerList[index]=value;}
		}
		/// <summary>
		/// Works like the step indexer: IndexOf gives the position, and that position is used
		/// directly on InnerList.
		/// </summary>
		public XmlAction this[string id]
		{
			get{
				int index = base.IndexOf(id);
				return (XmlAction)this.InnerList[index];}
			set{
				int index = base.IndexOf(id);
				this.InnerList[index]=value;
			}
		}
	}

	[MappingTo("Step")]
	public class XmlStep : BraraTia.XmlObjects.XmlItem
	{
        public string titleId = "0";
        public bool multiSign = false; /* 多签 */
		public bool userPicker = false;
        public bool viewResult = false;/* 可查看处理结果 */
        public int permissionId = -1;
		public string text="";
		public string userId="";
		public string visibleFields="";
		public string editableFields="";
		public int stepHours=0;
        public string function1 = "";
        public string function2 = "";

        public string nodeShape;
        public string nodeColor;
        public string nodeTextColor;
        public string nodeDrawColor;
        public int    nodeDrawWidth;
        public float  width;
        public float height;
        public float x;
        public float y;
        public XmlStep()
		{
		}
	}

	[MappingTo("Action")]
	public class XmlAction : BraraTia.XmlObjects.XmlItem
	{
		public string from;
		public string to;
		public string text;
		public string actionFilter="";

        public string linkColor;
        public string linkTextColor;
        public int linkWidth;
        public XmlAction()
		{
		}
	}
}
