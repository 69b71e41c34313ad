/*
 * Wraps one row of a SQL Server table, picked by an integer id, and reads, edits, steps through,
 * saves and deletes it with SQL text built by string formatting. ChangeId sets IdValue and
 * rebuilds the shared Filter, a where-clause on the id column, with an AppId test added when the
 * schema table has that column. FetchValue, Update, Delete and the indexer all read Filter, so a
 * row must be located first. Values live in Fields: FetchValue fills it from the row, the indexer
 * writes to it, and Save turns it into an Update when a row is located or an Insert when it is
 * not.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using BraraTia.XmlObjects;
using BraraTia.Utils;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;

using obsaNo.WorkFlow.XmlObject;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// Sql数据表程序控制类
	/// </summary>
	public class SqlRecord : XmlItem, IDisposable
	{
		#region 字段与属性
		string m_TableName = "";

		private bool m_DeleteRelatedFile = false;


		public string TableName
		{
			get
			{
				return m_TableName;
			}
			set
			{
				m_TableName = value;
			}
		}

		public bool DeleteRelatedFile
		{
			get
			{
				return m_DeleteRelatedFile;
			}
			set
			{
				m_DeleteRelatedFile = value;
			}
		}

		/// <summary>
		/// 读取AppObjects.Schema中对应TableName的表结构定义
		/// </summary>
		public DataTable SchemaTable
		{
			get
			{
				// Returns null when TableName is not in AppObjects.Schema; IdField and ChangeId
				// check for that null.
				return AppObjects.Schema.Tables[TableName];
			}
		}

		string m_IdField = "";
		/// <summary>
		/// 所操作的Sql数据表的Id列名，当没有设置此值时，默认为”Id”，Id列作为数据表的索引

		/// </summary>
		public string IdField
		{
			get
			{
				// The id column is worked out once and cached: the first primary key column of the
				// schema table, else its first column, else "Id" when no schema is known. Once it
				// is non-empty it is not recomputed, even if TableName later changes.
				if (StringHelper.IsEmptyString(m_IdField))
				{
					if (SchemaTable != null)
					{
						if (SchemaTable.PrimaryKey != null && SchemaTable.PrimaryKey.Length > 0)
						{
							m_IdField=SchemaTable.PrimaryKey[0].ColumnName;
						}
						else
						{
							m_IdField = SchemaTable.Columns[0].ColumnName;
						}
					}
					else
					{
						m_IdField="Id";
					}
				}
				return m_IdField;
			}
			set
			{
				m_IdField=value;
			}
		}

        /// <summary>
        /// 获取一个Boolean值，表示该次操作是否使Sql数据库有了删除行为

        /// 如果有，则为true，没有，则为false
        /// </summary>
        protected bool m_Deleted = false;
		public bool Deleted
		{
			get
			{
				return m_Deleted;
			}
		}

        /// <summary>
        /// 获取一个Boolean值，表示该次操作是否使Sql数据库有了更新行为

        /// 如果有，则为true，没有，则为false
        /// </summary>
        protected bool m_Updated = false;
		public bool Updated
		{
			get
			{
				return m_Updated;
			}
        }

        /// <summary>
        /// 获取一个Boolean值，表示该次操作是否使Sql数据库有了添加行为

        /// 如果有，则为true，没有，则为false
        /// </summary>
        protected bool m_Inserted = false;
        public bool Inserted
        {
            get
            {
                return m_Inserted;
            }
        }

        string m_NavigationFilter = "";
        /// <summary>
        /// 获取或设置浏览过滤器
        /// </summary>
        public string NavigationFilter
        {
            get
            {
                return m_NavigationFilter;
            }
            set
            {
                m_NavigationFilter = value;
            }
        }
        #endregion

		#region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="TableName">所操纵的表名</param>
        public SqlRecord(SqlDatabase database, string TableName)
            : this(database, TableName, 0)
        {

        }

        public int IdValue;
		public XmlFieldCollection Fields;

		protected string Filter = "";
		private SqlDatabase database;

		public SqlRecord(SqlDatabase database, string TableName,int IdValue)
		{
            Init(database, TableName, IdValue);
		}

        private void Init(SqlDatabase database, string TableName, int IdValue)
        {
            this.database = database;
            this.TableName = TableName;
            this.IdValue = IdValue;
            Fields = new XmlFieldCollection();
            // Only a positive id locates a row. Zero, which the two-argument constructor passes,
            // leaves the record unlocated, so Save inserts. ChangeId here does not read any
            // values.
            if (IdValue > 0)
            {
                ChangeId(IdValue);
            }
        }
        #endregion		

		#region 串行操作
		/// <summary>
		/// 通过SQL串行定位

		/// </summary>
		/// <param name="Filter">过滤器</param>
		/// <returns>如果定位成功，返回true，否则为false</returns>
		public virtual bool Locate(string Filter)
		{
			// Filter goes into the SQL as raw text. With no Order By, the server decides which
			// matching row comes first.
			object obj = database.ExecuteScalar(CommandType.Text, String.Format("Select Top 1 {0} From {1} Where {2}", IdField, TableName, Filter));
			try
			{
				if (obj != null)
				{
					// A null result (no match), or a value that cannot be converted to int,
					// returns false and leaves the position unchanged.
					int Id = Convert.ToInt32(obj);
					this.ChangeId(Id);
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 是否已经到达浏览序列的尾
		/// </summary>
		public virtual bool IsLast
		{
			get
			{
				// Compares the current id with the largest id that passes NavigationFilter. The
				// (int) cast expects an int id column, and an empty result leaves id at 0.
				string SqlString;
				string wFilter=this.NavigationFilter;
				if (wFilter!="") wFilter="Where "+wFilter;
				SqlString="Select Top 1 {0} From {1} {2} Order By {0} Desc";
					SqlString=String.Format(SqlString,IdField,TableName,wFilter);
					System.Data.IDataReader Reader = database.ExecuteReader(CommandType.Text, SqlString);
				int id=0;
				if (Reader.Read())
					id=(int)Reader[0];
				Reader.Close();
				return IdValue==id;
			}
		}

		/// <summary>
		/// 是否已经到达浏览序列的头
		/// </summary>
		public virtual bool IsFirst
		{
			get
			{
				// Same as IsLast, but against the smallest id that passes NavigationFilter.
				string SqlString;
				string wFilter=this.NavigationFilter;
				if (wFilter!="") wFilter="Where "+wFilter;
				SqlString="Select Top 1 {0} From {1} {2} Order By {0} Asc";
					SqlString=String.Format(SqlString,IdField,TableName,wFilter);
					System.Data.IDataReader Reader = database.ExecuteReader(CommandType.Text, SqlString);
				int id=0;
				if (Reader.Read())
					id=(int)Reader[0];
				Reader.Close();
				return IdValue==id;
			}
		}

		/// <summary>
		/// 指向下一个数据行


		/// </summary>
		/// <returns>如果还有下一个数据行，返回true，否则返回false</returns>
		public virtual bool GoNext()
		{
			return GoNext(this.NavigationFilter);
		}

		/// <summary>
		/// 指向下一个符合Filter的数据行


		/// </summary>
		/// <param name="Filter">过滤器</param>
		/// <returns>如果还有下一个符合Filter的数据行，返回true，否则返回false</returns>
		public virtual bool GoNext(string Filter)
		{
			// Example: Filter "State=1", IdField Id and IdValue 7 give "(State=1) And Id>7". The
			// parentheses keep an Or inside the caller's filter from getting around the id test.
			if (Filter != "")
				Filter = "(" + Filter + ") And {0}>{1}";
			else
				Filter = "{0}>{1}";
			Filter = String.Format(Filter, IdField, IdValue);
			string sqlString = "Select Top 1 {0} From {1} Where {2} Order By {0} Asc";

			sqlString = String.Format(sqlString, IdField, TableName, Filter);
			System.Data.IDataReader Reader = database.ExecuteReader(CommandType.Text, sqlString);
			int id=0;
			bool HasNext=false;
			if (Reader.Read())
			{
				id=(int)Reader[0];
				HasNext=true;
			}
			Reader.Close();
			// Runs even when nothing was found, so at the end the id becomes 0 and the record is
			// unlocated. It does not fetch values either, so callers call FetchValue after moving.
			ChangeId(id);

			return HasNext;
		}

		/// <summary>
		/// 指向上一个数据行


		/// </summary>
		/// <returns>如果还有上一个数据行，返回true，否则返回false</returns>
		public virtual bool GoPrev()
		{
			return GoPrev(this.NavigationFilter);
		}
		/// <summary>
		/// 指向上一个符合Filter的数据行


		/// </summary>
		/// <param name="Filter">过滤器</param>
		/// <returns>如果还有上一个符合Filter的数据行，返回true，否则返回false</returns>
		public virtual bool GoPrev(string Filter)
		{
			// Mirror of GoNext: the largest id below the current one, found by sorting in
			// descending order.
			if (Filter != "")
				Filter = "(" + Filter + ") And {0}<{1}";
			else
				Filter = "{0}<{1}";
			Filter = String.Format(Filter, IdField, IdValue);
			string sqlString = "Select Top 1 {0} From {1} Where {2} Order By {0} Desc";
			sqlString = String.Format(sqlString, IdField, TableName, Filter);
			System.Data.IDataReader Reader = database.ExecuteReader(CommandType.Text, sqlString);
			int id=0;
			bool HasPrev=false;
			if (Reader.Read())
			{
				id=(int)Reader[0];
				HasPrev=true;
			}
			Reader.Close();
			ChangeId(id);
			return HasPrev;
		}

		/// <summary>
		/// 更改当前的的行记录定位

		/// </summary>
		/// <param name="IdValue"></param>
		public virtual void ChangeId(int IdValue)
		{
			ChangeId(IdValue, false);
		}

		/// <summary>
		/// 更改当前的的行记录定位

		/// </summary>
		/// <param name="FetchValue">如果为true，当更改行定位之后，根据IdValue的值自动读取行数据，否则不自动读取数据，
		/// 需要用户调用FetchValue自行实现读取</param>
		/// <param name="IdValue"></param>
		public virtual void ChangeId(int IdValue, bool FetchValue)
		{
			this.IdValue = IdValue;
			// Clearing Filter for ids of zero or less makes FetchValue, Update, Delete and the
			// indexer treat the record as unlocated. A later Save then inserts.
			if (IdValue <= 0)
			{
				Filter = "";
				return;
			}
			else
			{
				Filter = "";
				// Example: with an AppId column, IdField Id and IdValue 12, the filter becomes
				// "AppId=<Tools.AppId> And Id=12".
				if (SchemaTable != null && SchemaTable.Columns.Contains("AppId"))
					Filter = "AppId=" + Tools.AppId + " And ";
				Filter += IdField + "=" + IdValue.ToString();
			}
			// Fields is not touched here, so until FetchValue runs it still holds whatever it held
			// before.
			if (FetchValue)
				this.FetchValue();
		}

		/// <summary>
		/// 读取行数据

		/// </summary>
		/// <returns>如果返回了数据表的行数据，则为true，否则为false</returns>
		public virtual bool FetchValue()
		{
			if (Filter == "" || IdValue <= 0)
				return false;
			bool IsOK = false;
			string sqlString = "Select Top 1 * From " + TableName + " Where " + Filter;
			System.Data.IDataReader Reader = database.ExecuteReader(CommandType.Text, sqlString);
			// The values read before belong to the row this record was on then.
			Fields.Clear();
			if (Reader.Read())
			{
				for (int i = 0; i < Reader.FieldCount; i++)
				{
					XmlField Field = new XmlField();
					Field.Name = Reader.GetName(i);
					// NULL columns become an empty string and get no Type or ReadOnly setting.
					if (Reader[i] == DBNull.Value)
						Field.Value = "";
					else
					{
						Field.Value = Reader[i];
						// Type holds the CLR type name, for example "System.Int32".
						Field.Type = Reader.GetFieldType(i).ToString();
						// Only the id column is marked read-only. Dates are stored as their
						// ToString text, so the format follows the current culture.
						if (Reader.GetName(i) == this.IdField)
							Field.ReadOnly = true;
						else if (Field.Value is DateTime)
							Field.Value = Field.Value.ToString();
					}
					// For columns that are not strings, DataColumn.MaxLength is normally -1.
					if (this.SchemaTable != null && this.SchemaTable.Columns.Contains(Field.Name))
						Field.MaxLength = this.SchemaTable.Columns[Field.Name].MaxLength;
					Fields.Add(Field);
				}
				IsOK = true;
			}
			Reader.Close();
			return IsOK;
		}

		/// <summary>
		/// 设置或获取Fields值


		/// 通过Name索引内部Fields集合
		/// </summary>
		public object this[string Name]
		{
			get
			{
				// Fields is checked first. Otherwise, if a row is located, the single column is
				// queried through SqlEntry; that result is not stored in Fields.
				if (Fields.Contains(Name))
					return Fields[Name].Value;
				else
				{
					if (Filter == "" || IdValue <= 0)
						return null;

					return SqlEntry.GetValue(database,SqlHelper.GetSelectString(TableName, Name, Filter));
				}
			}
			set
			{
				DataColumn Column=null;
				// String values whose LocalStringHelper.GBStrLen length exceeds the column's
				// MaxLength are cut. Characters are copied while a running count stays within
				// MaxLength, where each IsCnChar character counts 2 and any other counts 1.
				// Example: MaxLength 5 and three IsCnChar characters give counts 2, 4, 6, so two
				// characters are kept.
				if (this.SchemaTable.Columns.Contains(Name))
				{
					Column=this.SchemaTable.Columns[Name];
				}
				if (Column!=null)
					if (Column.DataType==typeof(string))
					{
						string vl=value == null ? "" : value.ToString();
						int l=LocalStringHelper.GBStrLen(vl);
						if (l > Column.MaxLength)
						{
							string str="";
							int len=0;
							System.CharEnumerator v=vl.GetEnumerator();
							while (v.MoveNext())
							{
								if (LocalStringHelper.IsCnChar(v.Current))
									len+=2;
								else
									len++;
								if (!(len<=Column.MaxLength))
								{
									break;
								}
								str+=v.Current;
							}
							// If GBStrLen still reports more than MaxLength, the excess is removed
							// from the end at one char per unit over.
							int retLen=LocalStringHelper.GBStrLen(str);
							if (retLen>Column.MaxLength)
							{
								str=str.Substring(0,str.Length-(retLen-Column.MaxLength));
							}
							value=str;
						}
					}
					else if (Column.DataType==typeof(DateTime))
					{
						// For date columns, null or empty text becomes DBNull. Values for other
						// column types pass through unchanged.
						if (value==null || value.ToString()=="")
						{
							value=DBNull.Value;
						}
					}

				
				// An existing field keeps the metadata it already had. A new field takes
				// MaxLength, Type and ReadOnly from the schema column, when one exists.
				if (Fields.Contains(Name))
					Fields[Name].Value = value;
				else
				{
					XmlField Field = new XmlField(Name, value);
					if (Column != null)
					{
						Field.MaxLength = Column.MaxLength;
						Field.Type = Column.DataType.ToString();
						Field.ReadOnly = Column.ReadOnly;
					}
					Fields.Add(Field);
				}
			}
		}

		/// <summary>
		/// 保存数据

		/// </summary>
		/// <returns>如果是新建则返回新建的Id值，如果是修改，则返回原有Id值，如果没有修改，则返回0</returns>
		public virtual int Save()
		{
			// An unlocated record inserts and returns the new id, or 0. A located record returns
			// IdValue only when Update changed exactly one row, and 0 otherwise.
			if (Filter == "" || IdValue <= 0)
				return Insert();
			else if (Update())
				return IdValue;
			else
				return 0;
		}

		/// <summary>
		/// 更新行数据

		/// </summary>
		/// <returns>如果成功更新了返回true，否则返回false</returns>
		public virtual bool Update()
		{
			if (Fields.Count == 0)
				return false;
			if (Filter == "")
				return false;
			string sqlString = SqlHelper.GetUpdateSqlString(TableName, Fields, Filter);
			// Exactly one affected row counts as success; zero or several rows count as failure.
			// Updated reflects the result of the most recent call.
			bool IsOK = (database.ExecuteNonQuery(CommandType.Text, sqlString) == 1) ? true : false;
			this.m_Updated = IsOK;
			return IsOK;
		}

		/// <summary>
		/// 添加行记录

		/// </summary>
		/// <returns>如果成功添加了返回新记录的IdValue值，否则返回0</returns>
		public virtual int Insert()
		{
			string sqlString = SqlHelper.GetInsertSqlString(TableName, Fields);
			// SCOPE_IDENTITY in the same batch returns the identity created by this insert, and
			// ExecuteScalar reads it.
			sqlString += ";Select SCOPE_IDENTITY()";

			int id = Convert.ToInt32(database.ExecuteScalar(CommandType.Text, sqlString));
			// The new row becomes the current one, so a second Save updates it.
			if (id > 0)
			{
				// ChangeId does not fetch values, so Fields keeps the values that were just
				// inserted.
				ChangeId(id);
				this.m_Inserted = true;
			}
			return id;
		}

		/// <summary>
		/// 删除行记录

		/// </summary>
		/// <returns>如果成功删除，则返回true，否则返回false</returns>
		public virtual bool Delete()
		{
			if (Filter == "")
				return false;
			string sqlString = SqlHelper.GetDeleteSqlString(TableName, Filter);
			// True only when exactly one row was deleted. IdValue, Filter and Fields stay as they
			// were.
			bool IsOK = (database.ExecuteNonQuery(CommandType.Text, sqlString) == 1) ? true : false;
			return IsOK;

		}

        #endregion

		#region 清理脏数据

		/// <summary>
		/// 清除由于没有作用而产生的脏数据


		/// </summary>
		/// <returns>成功执行的语句行数，不重要</returns>
        public int ClearDirtyData(string[] subTables, string subTableRelativeField)
		{
			int num = 0;
			for (int i = 0; i < subTables.Length; i++)		//执行删除子表语句
			{
				if (!StringHelper.IsEmptyString(subTables[i]) && !StringHelper.IsEmptyString(subTableRelativeField))
				{
					// Example: subTables {"Items"}, field "OrderId" and IdValue 9 give "Delete
					// From Items Where Items.OrderId=9". Empty table names are skipped, and an
					// empty field name skips every table. The method returns the total number of
					// rows deleted.
					string sqlString = String.Format("Delete From {0} Where {0}.{1}={2}", subTables[i], subTableRelativeField, this.IdValue);
					num += database.ExecuteNonQuery(CommandType.Text, sqlString);
				}
			}
			return num;
		}

		#endregion

		#region 令SQLS2005支持全文检索
        XmlFieldCollection actualFieldValues;
        /// <summary>
        /// 设置实际保存值，用于SQLS2005全文检索
        /// </summary>
        /// <param name="fieldName">要保存的字段名称</param>
        /// <param name="value">保存的值</param>
        public void SetFullTextSavingValues(string fieldName, string value)
        {
            // The collection is created on the first call, and each call adds one entry.
            if (actualFieldValues == null)
                actualFieldValues = new XmlFieldCollection();
            actualFieldValues.Add(fieldName, value);
        }

		#endregion
		
		#region Filter过滤器相关
		/// <summary>
		/// 确定某个值是否是整型
        /// 主要使用于过滤器filter中，以辨别filter中变量值是否为整型
		/// </summary>
		/// <param name="value">待判断的值对象</param>
		/// <returns>如果此值为整型,则返回true,否则为false</returns>
		public bool IsInteger(string value)
		{
			if(string.IsNullOrEmpty(value))return false;
            int i;
            // int.TryParse with its default style accepts surrounding spaces and a leading sign.
            // Values outside the Int32 range return false.
            bool isint= int.TryParse(value, out i);
            return isint;
		}
		#endregion

        #region 取关键字
        /// <summary>
        /// 取主键数组
        /// </summary>
        /// <returns></returns>
        public int[] GetKeyValues()
        {
            return GetKeyValues("");
        }

        /// <summary>
        /// 取主键数组
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public int[] GetKeyValues(string filter)
        {
            int[] IDs;
            ArrayList keyValues = GetKeyValueList(filter);
            // ToArray(typeof(int)) needs every id read to be a boxed int; any other column type
            // makes it throw.
            IDs = (int[])keyValues.ToArray(typeof(int));
            return IDs;
        }

        public ArrayList GetKeyValueList(string filter)
        {
            if (!string.IsNullOrEmpty(filter))
                filter = "Where " + filter;
            ArrayList keyValues;
            // With no Order By, ids come back in the order the server chooses. An empty filter
            // returns the id of every row, and no AppId test is added.
            string sqlString = string.Format("Select {0} From {1} {2}", IdField, TableName, filter);
            IDataReader Reader = database.ExecuteReader(CommandType.Text, sqlString);
            keyValues = new ArrayList();

            while (Reader.Read())
            {
                keyValues.Add(Reader[0]);
            }
            Reader.Close();
            return keyValues;
        } 
        #endregion

		#region IDisposable 成员
		public override void Dispose()
		{
			// Clears the row values before handing off to the base Dispose.
			this.Fields.Clear();
			base.Dispose();
		}
		#endregion
    }
}
