/*
 * Static helpers that run text SQL against the Enterprise Library SqlDatabase passed into each
 * call, keeping no connection or other state of their own. Insert, Update, Delete and the
 * table-based GetValue and GetValues overloads build their SQL with SqlHelper and pass it to the
 * ExecuteNonQuery, GetValue or GetValues methods here. Filters are raw SQL conditions without the
 * Where keyword, and an empty filter drops the Where clause. ExecuteTran runs a list of statements
 * as one transaction.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Data.Common;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// 数据库访问
	/// </summary>
	public class SqlEntry
	{
		public static string ProcGetData = "GetTableList";

		#region SELECT操作

		/// <summary>
		/// 取记录总数
		/// </summary>
		/// <returns>Int</returns>
		public static int Count(SqlDatabase database, string tableName, string filter)
		{
			// The query returns one row either way and the scalar is cast straight to int; e.g.
			// filter "State=1" on T gives "Select Top 1 Count(*) From T Where State=1".
			string strSql = "Select Top 1 Count(*) From " + tableName;
			if (filter != "") strSql += " Where " + filter;
			return (int)database.ExecuteScalar(CommandType.Text, strSql);
		}

		/// <summary>
		/// 记录是否存在
		/// </summary>
		/// <returns>存在=true 不存在=false</returns>
		public static bool Exist(SqlDatabase database, string tableName, string filter)
		{
			// The outer select returns a row only when a match exists, so ExecuteScalar gives null
			// otherwise; the inner select names an Id column, so the table must have one.
			string strSql = string.Format("Select 1 Where Exists(Select Top 1 Id From {0} {1})", tableName, filter == "" ? "" : "Where "+filter);
			object obj = database.ExecuteScalar(CommandType.Text, strSql);
			if (obj == null) return false;
			else return true;
		}

		/// <summary>
		/// 返回IDataReader对象
		/// </summary>
		public static IDataReader GetDataReader(SqlDatabase database, string sqlQuery)
		{
			// The command gets a 30-second timeout; the reader comes back open and the caller must
			// close it.
			SqlCommand dbCommand = new SqlCommand(sqlQuery);
			dbCommand.CommandTimeout = 30;
			return database.ExecuteReader(dbCommand);
		}

		/// <summary>
		/// 执行SQL语句，返回受影响的行数
		/// </summary>
		public static int ExecuteNonQuery(SqlDatabase database, string sqlQuery)
		{
			return database.ExecuteNonQuery(CommandType.Text, sqlQuery);
		}

		/// <summary>
		/// 获取指定记录的某个字段
		/// </summary>
		/// <returns>value</returns>
		public static object GetValue(SqlDatabase database, string tableName, string fieldName, string filter)
		{
			string strSql = SqlHelper.GetSelectString(tableName, fieldName, filter);
			return SqlEntry.GetValue(database, strSql);
		}

		/// <summary>
		/// 执行Sql语句,返回值
		/// </summary>
		public static object GetValue(SqlDatabase database, string sqlQuery)
		{
			// No row and SQL NULL both come back as null from the three-argument overload and
			// become an empty string here.
			object o = GetValue(database, sqlQuery, null);
			if (o == null) return "";
			else return o;
		}

		/// <summary>
		/// 执行Sql语句,返回值
		/// </summary>
		public static object GetValue(SqlDatabase database, string sqlQuery, object defaultValue)
		{
            // Unless the lowered text contains "select top 1", or contains "for xml path" after
            // position 0, the first seven characters are replaced by "Select Top 1 ", so the query
            // must start with "Select "; e.g. "Select Name From T" becomes "Select Top 1 Name From
            // T".
            if (sqlQuery.ToLower().IndexOf("for xml path") <= 0 && sqlQuery.ToLower().IndexOf("select top 1") < 0)
                sqlQuery = "Select Top 1 " + sqlQuery.Substring(7);
            
            object o = database.ExecuteScalar(CommandType.Text, sqlQuery);
			if (o == null || o is DBNull) return defaultValue;
			else return o;
		}

		#endregion

		#region UPDATE操作

		/// <summary>
		/// 更新数据库操作
		/// </summary>
		/// <returns>受影响的行数</returns>
		public static int Update(SqlDatabase database, string tableName, string fieldName, object value, string filter)
		{
			string strSql = SqlHelper.GetUpdateSqlString(tableName, fieldName, value, filter);
			return SqlEntry.ExecuteNonQuery(database, strSql);
		}

		public static int Update(SqlDatabase database, string tableName, XmlObject.XmlFieldCollection fields, string filter)
		{
			string strSql = SqlHelper.GetUpdateSqlString(tableName, fields, filter);
			return SqlEntry.ExecuteNonQuery(database, strSql);
		}

		#endregion

		#region INSERT操作

		/// <summary>
		/// 插入数据库操作
		/// </summary>
		/// <returns>受影响的行数</returns>
		public static int Insert(SqlDatabase database, string tableName, XmlObject.XmlFieldCollection fields)
		{
			string strSql = SqlHelper.GetInsertSqlString(tableName, fields);
			return SqlEntry.ExecuteNonQuery(database, strSql);
		}

		#endregion

		#region DELETE操作

		/// <summary>
		/// 删除数据库操作
		/// </summary>
		/// <returns>受影响的行数</returns>
		public static int Delete(SqlDatabase database, string tableName, string filter)
		{
			string strSql = SqlHelper.GetDeleteSqlString(tableName, filter);
			return SqlEntry.ExecuteNonQuery(database, strSql);
		}

		#endregion

		#region GET操作

		/// <summary>
		/// 返回DataSet
		/// </summary>
		public static DataSet GetDataSet(SqlDatabase database, string sqlQuery)
		{
			SqlCommand dbCommand = new SqlCommand(sqlQuery);
			dbCommand.CommandTimeout = 30;
			return database.ExecuteDataSet(dbCommand);
		}

		/// <summary>
		/// 返回DataTable
		/// </summary>
		public static DataTable GetDataTable(SqlDatabase database, string sqlQuery)
		{
			SqlCommand dbCommand = new SqlCommand(sqlQuery);
			dbCommand.CommandTimeout = 30;
			DataSet ds = database.ExecuteDataSet(dbCommand);
			// Only the first result set of the filled DataSet is returned.
			return ds.Tables[0];
		}

		/// <summary>
		/// 返回ArrayList<字段>
		/// </summary>
		public static ArrayList GetMultiValues(SqlDatabase database, string sqlQuery)
		{
			// Only the first row is read, its columns in ordinal order; no row at all gives null,
			// not an empty list.
			IDataReader dbReader = database.ExecuteReader(CommandType.Text, sqlQuery);
			ArrayList arrayList;
			if (dbReader.Read())
			{
				arrayList = new ArrayList();
				for (int i = 0; i < dbReader.FieldCount; i++)
					arrayList.Add(dbReader[i]);
			}
			else arrayList = null;
			dbReader.Close();
			return arrayList;
		}

		/// <summary>
		/// 获取某个表的某个字段集合
		/// </summary>
		public static ArrayList GetValues(SqlDatabase database, string tableName, string fieldName, string filter)
		{
			return GetValues(database, tableName, fieldName, filter, false);
		}

		/// <summary>
		/// 获取某个表的某个字段集合
		/// </summary>
		public static ArrayList GetValues(SqlDatabase database, string tableName, string fieldName, string filter, bool ignoreSame)
		{
			string strSql = SqlHelper.GetSelectString(tableName, fieldName, filter);
			return SqlEntry.GetValues(database, strSql, ignoreSame);
		}

		/// <summary>
		/// 根据查询语句返回一列值的集组
		/// </summary>
		public static ArrayList GetValues(SqlDatabase database, string sqlQuery, bool ignoreSame)
		{
			IDataReader dbReader = null;
			try
			{
				dbReader = database.ExecuteReader(CommandType.Text, sqlQuery);
				ArrayList arrayList = new ArrayList();
				while (dbReader.Read())
				{
					// Only column 0 is kept. With ignoreSame, ArrayList.Contains scans the list
					// using Equals, so reading 1,2,1 yields 1,2.
					object value = dbReader[0];
					if (ignoreSame)
					{
						if (!arrayList.Contains(value))
							arrayList.Add(value);
					}
					else
						arrayList.Add(value);
				}
				return arrayList;
			}
			finally
			{
				if (dbReader != null) dbReader.Close();
			}
		}

		/// <summary>
		/// 根据查询语句返回ID字符串
		/// </summary>
		public static string GetIdString(SqlDatabase database, string sqlQuery)
		{
			string strs = "";
			IDataReader dbReader = null;
			try
			{
				dbReader = database.ExecuteReader(CommandType.Text, sqlQuery);
				while (dbReader.Read())
				{
					// Values are joined with commas in read order, e.g. rows 3 and 5 give "3,5";
					// no rows give "0".
					if (strs != "") strs += ",";
					strs += dbReader[0].ToString();
				}
			}
			finally
			{
				if (dbReader != null) dbReader.Close();
			}
			if (strs == "") strs = "0";
			return strs;
		}

		#endregion

		/// <summary>
		/// 执行事务
		/// </summary>
		/// <returns>true=成功 false=失败</returns>
		public static bool ExecuteTran(SqlDatabase database, List<string> sqlList)
		{
			using (DbConnection conn = database.CreateConnection())
			{
				conn.Open();
				// All statements run on one connection and one transaction, so either every
				// statement commits or none does.
				DbTransaction tran = conn.BeginTransaction();

				try
				{
					for (int i = 0; i < sqlList.Count; i++)
					{
						database.ExecuteNonQuery(tran, CommandType.Text, sqlList[i]);
					}
					tran.Commit();
					return true;
				}
				catch (Exception)
				{
					// Any exception from a statement or the commit is rolled back and surfaces
					// only as false; an empty list commits nothing and returns true.
					tran.Rollback();
					return false;
				}
				finally
				{
					conn.Close();
				}
			}
		}
	}
}
