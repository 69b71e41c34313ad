/*
 * An ordered, XML-mapped list of XmlField items that also turns its fields into pieces of SQL. It
 * builds column and value lists for an insert, name=value assignments for an update, and a column
 * list with aliases for a select. Values are turned into text by SqlHelper.GetSqlValue. In the
 * insert and update text, names that IsSqlKeyword flags are wrapped in square brackets. TableName
 * is stored but does not appear in any of the formats.
 */
using System;
using BraraTia.XmlObjects;

namespace obsaNo.WorkFlow.XmlObject
{
	[MappingTo("Fields")]
	[XmlItemType(typeof(XmlField))]
	public class XmlFieldCollection:XmlItemCollection
	{
        public string TableName = "";
		public XmlFieldCollection() 
		{}
		
		public XmlFieldCollection(string tableName)
		{
			this.TableName = tableName;
		}
		
		public XmlField this[int index]
		{
			get{return (XmlField)this.InnerList[index];}
			set{this.InnerList[index]=value;}
		}
		public XmlField this[string Name]
		{
			get{
				int index = base.IndexOf(Name);
				return (XmlField)this.InnerList[index];}
			set{
				int index = base.IndexOf(Name);
				this.InnerList[index]=value;
			}
		}
		public void Add(string Name,object Value)
		{
			XmlField field = new XmlField(Name,Value);
			base.Add(field);
		}
        /// <summary>
        /// 新扩展导入方法
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldCaption"></param>
        /// <param name="fieldType"></param>
        /// <param name="fieldExpress"></param>
        /// <param name="Value"></param>
        public void Add(string fieldName, string fieldCaption, string fieldType, string fieldExpress, object Value)
        {
            XmlField field = new XmlField(fieldName, "");
            field.Caption = fieldCaption;
            field.Type = fieldType;
            field.Value = Value;
            base.Add(field);
        }
        /// <summary>
        /// Builds "(names) Values (values)" in field order. For example, fields A and End give
        /// "(A,[End]) Values (a,e)", where a and e are GetSqlValue's text. An empty collection
        /// gives "".
        /// </summary>
        public string InsertFormat
        {
            get
            {
                if (this.Count == 0) return "";
                string s1="(";
                string s2="(";
                for(int i=0;i<this.Count;i++)
                {
                    if (i>0)
                    {
                        s1 += ",";
                        s2 += ",";
                    }
                    XmlField field = this[i];
                    // A keyword is bracketed in the SQL alone; the field keeps its name.
                    s1 += this.IsSqlKeyword(field.Name) ? "[" + field.Name + "]" : field.Name;
                    s2 += SqlHelper.GetSqlValue(field.Value) ;                    
                }
                s1+=")";
                s2+=")";
                return s1+" Values "+s2;
            }
        }
        /// <summary>
        /// Compares in lower case, and only "end" counts as a keyword.
        /// </summary>
        private bool IsSqlKeyword(string fieldName)
        {
            fieldName = fieldName.ToLower();
            if (fieldName == "end") return true;
            return false;
        }
        /// <summary>
        /// 用于Update语句中字段=值表达式
        /// </summary>
        public string UpdateFormat
        {
            // Leaves out read-only fields. A comma is added only once something has been written,
            // so fields A (read-only), B and End give "B=b,[End]=e". It returns "" if every field
            // is read-only or there are no fields.
            get
            {
                XmlField field;
                string s = "";
                for (int i = 0; i < this.Count; i++)
                {
                    field = this[i];
                    if (!field.ReadOnly)
                    {
                        if (s != "")
                        {
                            s += ",";
                        }
                        s = s + (IsSqlKeyword(field.Name) ? "[" + field.Name + "]" : field.Name) + "=";
                        s += SqlHelper.GetSqlValue(field.Value);
                    }
                }
                return s;
            }
        }
        public string SelectFormat
        {
            // Lists names in order and adds " As Caption" when the caption is not empty. For
            // example, Id plus Name with caption Title gives "Id,Name As Title". The caption is
            // inserted as it is, and names are not bracketed here.
            get
            {
                XmlField field;
                string s = "";
                for (int i = 0; i < this.Count; i++)
                {
                    if (i > 0) s += ",";
                    field = this[i];
                    s += field.Name;
                    if (field.Caption != "")
                    {
                        s = s + " As " + field.Caption;
                    }
                }
                return s;
            }
        }
	}
}
