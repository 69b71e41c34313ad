/*
 * A field mapped to a Field element and keyed by Name, holding a caption, type, maximum length and
 * value. Once ReadOnly is set, the Value setter throws on any assignment. IsValidValueLength
 * checks string values against MaxLength.
 */
using System;
using BraraTia.XmlObjects;
using BraraTia.Utils;

namespace obsaNo.WorkFlow.XmlObject
{
	[MappingTo("Field")]
	[Key("Name")]
	public class XmlField:XmlItem
	{
		private object m_Value;
		public bool ReadOnly;
		public string Name="";
		public string Caption="";
		public int MaxLength;
		public string Type="";
		public XmlField(){}
		public XmlField(string name,object value)
		{
			Name = name;
			// Goes through the Value setter; ReadOnly is still false at this point, so the
			// assignment cannot throw.
			Value = value;
		}
        public object Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                if (this.ReadOnly)
                    throw new Exception("Field read only!");
                m_Value = value;
            }
        }
        public bool IsValidValueLength
        {
            get
            {
                // Only strings are measured, using LocalStringHelper.GBStrLen; any other value,
                // including null, passes. With MaxLength left at 0, only a string whose GBStrLen
                // is 0 passes.
                if (this.Value is string)
                {
                    int strLen = LocalStringHelper.GBStrLen(this.Value.ToString());
                    if (strLen > this.MaxLength)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
	}
}
