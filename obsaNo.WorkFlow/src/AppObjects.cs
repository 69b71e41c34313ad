/*
 * Keeps process-wide static state: the import field lists for one table, caches of database
 * schema, area rows and dictionary entries that load once, and a reflection mapper from DataTable
 * rows to objects. InitImportFields must run before GetMapField, because it fills the parallel
 * Fields and FieldNames arrays that GetMapField searches. Schema, AreaTable and DictList query the
 * database only on their first get, under a lock, and later gets return the cached object.
 * DictList is built through DataTableToListModel. GetDict and FindDictItem filter that cached
 * list, and ReLoadDict swaps out the entries for one AppId, or one AppId and type, in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using BraraTia.Utils;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace obsaNo.WorkFlow
{
    /// <summary>
    /// 应用程序公共对象类
    /// </summary>
    public class AppObjects
    {
        /// <summary>
        /// 上次打电话选定客户
        /// </summary>
        public static int LastOpCustomerId = 0;

        /// <summary>
        /// 导入项
        /// </summary>
        public static string ImportFields = "";

        /// <summary>
        /// 导入项名称
        /// </summary>
        public static string ImportFieldNames = "";

        /// <summary>
        /// 导入项字段列表
        /// </summary>
        public static string[] Fields = null;

        /// <summary>
        /// 导入项名称列表
        /// </summary>
        public static string[] FieldNames = null;

        /// <summary>
        /// 初始化导入项列表和说明
        /// </summary>
        /// <param name="tableName">表名</param>
        public static void InitImportFields(string tableName)
        {
            // For each known table, both strings must hold the same number of items in the same
            // order, because GetMapField pairs a caption with a column name by position.
            if (tableName == "Customer_List")
            {
                ImportFields = "Name,Number,Contact,Mobile,Tel,Email,WebSite,Address,Area1,Area2,Area3,Type,OriginType,Label,Memo,Owner,ServiceUser,SeaType,MarketId";
                ImportFieldNames = "客户名称,客户编号,主联系人,手机,电话,邮箱,客户网址,工作地址,省份,城市,区域,客户类型,客户来源,客户标签,备注信息,业务员,售后人员,所属公海,营销活动来源";
            }
            else if (tableName == "Customer_Contact")
            {
                ImportFields = "Name,CustomerId,SeaTypeName,Type,Title,GroupName,Mobile,Tel,Email,Address,Birthday,Sex,Label,Memo,Owner";
                ImportFieldNames = "姓名,所属客户,所属公海,类型,职务,所在部门,手机,电话,邮箱,工作地址,纪念日,性别,联系人标签,备注信息,业务员";
            }
            else if (tableName == "Customer_Action")
            {
                ImportFields = "CustomerId,SeaTypeName,ContactId,ProjectId,Type,ActionDate,Memo,UserId";
                ImportFieldNames = "客户,所属公海,联系人,销售机会,行动类型,行动时间,行动内容,行动人员";
            }
            else if (tableName == "Sales_Product_List")
            {
                ImportFields = "Name,Code,Type,Price,Cost,Unit,Memo";
                ImportFieldNames = "产品名称,产品编码,产品类型,产品售价,产品成本,单位,备注信息";
            }

            //取得用户自定义字段信息
            string SqlText = string.Format("Select * From System_CustomFields Where AppId={0} And TableName='{1}' And Visible=1", Tools.AppId, tableName == null ? null : tableName.Replace("'", "''"));
            // Visible custom fields for the current app and this table are appended to both lists,
            // so their columns follow the fixed ones and keep position i of each list paired.
            IDataReader dataReader = SqlEntry.GetDataReader(Tools.Database, SqlText);
            while (dataReader.Read())
            {
                ImportFields = ImportFields + "," + dataReader["CustomFieldName"].ToString();
                ImportFieldNames = ImportFieldNames + "," + dataReader["CustomFieldCaption"].ToString();
            }
            dataReader.Close();
            // Splitting "Name,Code,Type,Price,Cost,Unit,Memo" gives seven entries, and Fields[i]
            // is the column whose caption is FieldNames[i].
            Fields = ImportFields.Split(',');
            FieldNames = ImportFieldNames.Split(',');
        }
        /// <summary>
        /// 取得匹配字段
        /// </summary>
        /// <param name="mapTo">匹配字段</param>
        /// <returns>字段名称</returns>
        public static string GetMapField(string mapTo)
        {
            // This is a linear search by caption. For Sales_Product_List, "产品编码" matches index 1
            // and returns "Code"; if a caption appears twice, the first match wins. FieldNames is
            // null until InitImportFields has run.
            for (int i = 0; i < FieldNames.Length; i++)
            {
                if (FieldNames[i] == mapTo)
                {
                    return Fields[i];
                }
            }
            // An empty string means no caption matched.
            return "";
        }

        //表结构信息
        private static DataSet _Schema = new DataSet();
        private static Boolean _SchemaIsLoad = false;

        /// <summary>
        /// 读取表结构信息
        /// </summary>
        public static DataSet Schema
        {
            get
            {
                lock (_Schema)
                {
                    // The schema is built only on the first get; every later get returns the same
                    // cached DataSet.
                    if (!_SchemaIsLoad)
                    {
                        DbDataAdapter dbAdapter = null;
                        Hashtable schemaTable = null;
                        // This reads user tables, without dtproperties, and views from the SQL
                        // Server sysobjects catalog, keyed by object id.
                        string SQLText = "SELECT id, name FROM sysobjects WHERE xtype = 'U' and name <> 'dtproperties'";
                        SQLText += " Union All SELECT id, name FROM sysobjects WHERE xtype = 'V'";
                        schemaTable = new Hashtable();
                        IDataReader dataReader = Tools.Database.ExecuteReader(CommandType.Text, SQLText);
                        while (dataReader.Read())
                        {
                            schemaTable.Add(dataReader[0], dataReader[1]);
                        }
                        dataReader.Close();
                        dbAdapter = Tools.Database.GetDataAdapter();
                        DataSet dsSchema = new DataSet();
                        // Hashtable enumeration order is not defined, so tables are added to
                        // dsSchema in no particular order.
                        foreach (DictionaryEntry de in schemaTable)
                        {
                            string TableName = de.Value.ToString();
                            dbAdapter.SelectCommand = Tools.Database.GetSqlStringCommand("Select * From " + TableName);
                            dbAdapter.SelectCommand.Connection = Tools.Database.CreateConnection();
                            // FillSchema with SchemaType.Source reads only column metadata, with
                            // no rows, into a DataTable named after the database object.
                            dbAdapter.FillSchema(dsSchema, SchemaType.Source, TableName);
                        }
                        // The cached DataSet is replaced and flagged as loaded only after every
                        // object has been read; if an exception stops the loop, the flag stays
                        // false and the next get tries again.
                        _Schema = dsSchema;
                        _SchemaIsLoad = true;
                    }
                    return _Schema;
                }
            }
        }

        //地区表信息
        private static DataTable _AreaTable = new DataTable();
        private static Boolean _AreaTableIsLoad = false;

        /// <summary>
        /// 读取地区表信息
        /// </summary>
        public static DataTable AreaTable
        {
            get
            {
                lock (_AreaTable)
                {
                    if (!_AreaTableIsLoad)
                    {
                        // Text drops the "中国－" prefix for display, and FullName keeps the stored
                        // text. ShortNameClass reads rows with ParentId 0 as provinces and the
                        // rest as cities.
                        _AreaTable = SqlEntry.GetDataTable(Tools.Database, "Select Id,REPLACE(Text, '中国－', '') AS Text,Text As FullName,ParentId FROM Share_Area Order By SortIndex Asc, Id Asc");
                        _AreaTableIsLoad = true;
                    }
                    return _AreaTable;
                }
            }
        }

        //实体转换方法
        public static List<T> DataTableToListModel<T>(DataTable dt) where T : new()
        {
            //定义集合
            List<T> list = new List<T>();
            //定义一个字符串，用于接收值
            string tempName = string.Empty;
            // One new T is made per row. Only public writable properties whose name matches a
            // column are set, and all others keep their constructor values.
            foreach (DataRow dr in dt.Rows)
            {
                //创建泛型对象
                T t = new T();

                //获得此模型的所有属性
                PropertyInfo[] proInfoArry = t.GetType().GetProperties();
                //迭代它
                foreach (PropertyInfo proinfo in proInfoArry)
                {
                    //通过泛型对象获得该属性的名字
                    tempName = proinfo.Name;
                    //验证DataTable里的字段名和对象属性名是否相同
                    if (dt.Columns.Contains(tempName) && proinfo.CanWrite)
                    {
                        object tmpval = dr[tempName];
                        if (tmpval != DBNull.Value)
                        {
                            if (proinfo.PropertyType == typeof(bool))
                            {
                                proinfo.SetValue(t, TypeHelper.ConvertToBool(tmpval.ToString(), false), null);
                            }
                            else if (proinfo.PropertyType == typeof(int))
                            {
                                proinfo.SetValue(t, TypeHelper.ConvertToInt(tmpval.ToString(), 0), null);
                            }
                            else if (proinfo.PropertyType == typeof(double))
                            {
                                proinfo.SetValue(t, Convert.ToDouble(tmpval), null);
                            }
                            else
                            {
                                proinfo.SetValue(t, tmpval, null);
                            }
                        }
                        else
                        {
                            // A DBNull value becomes false, 0, 0m, 0d or "" for those five types;
                            // a property of any other type keeps its constructor value.
                            if (proinfo.PropertyType == typeof(bool))
                            {
                                proinfo.SetValue(t, false, null);
                            }
                            else if (proinfo.PropertyType == typeof(int))
                            {
                                proinfo.SetValue(t, 0, null);
                            }
                            else if (proinfo.PropertyType == typeof(decimal))
                            {
                                proinfo.SetValue(t, 0m, null);
                            }
                            else if (proinfo.PropertyType == typeof(double))
                            {
                                proinfo.SetValue(t, 0d, null);
                            }
                            else if (proinfo.PropertyType == typeof(string))
                            {
                                proinfo.SetValue(t, "", null);
                            }
                        }
                    }
                }
                list.Add(t);
            }
            return list;
        }
        //数据字典表
        private static List<Dict> _dictList = new List<Dict>();
        private static Boolean _dictListIsLoad = false;
        private static readonly object _dictLock = new object();

        /// <summary>
        /// 读取字典信息
        /// </summary>
        public static List<Dict> DictList
        {
            get
            {
                // One lock object for every use, since _dictList is replaced by the first load.
                lock (_dictLock)
                {
                    if (!_dictListIsLoad)
                    {
                        // The first load reads every Share_Type row for every AppId, ordered by
                        // SortIndex.
                        DataTable dt = SqlEntry.GetDataTable(Tools.Database, "Select * From [dbo].[Share_Type] Order By SortIndex Asc");
                        _dictList = DataTableToListModel<Dict>(dt);
                        _dictListIsLoad = true;
                    }
                    return _dictList;
                }
            }
        }
        /// <summary>
        /// 获取指定类型的数据字典内容
        /// </summary>
        /// <param name="AppId">AppId</param>
        /// <param name="Type">类型</param>
        /// <returns>字典内容</returns>
        public static List<Dict> GetDict(int AppId, string Type)
        {
            // Monitor locks are reentrant, so the DictList getter can take _dictLock again inside
            // this lock on the same thread.
            lock (_dictLock)
            {
                // An empty Type returns every entry of the AppId. FindAll builds a new list, so
                // changing the result does not change the cache's membership.
                if (Type == "")
                {
                    return DictList.FindAll(t => t.AppId == AppId);
                }
                else
                {
                    return DictList.FindAll(t => t.AppId == AppId && t.Type == Type);
                }
            }
        }
        /// <summary>
        /// 获取字典项
        /// </summary>
        /// <param name="AppId">AppId</param>
        /// <param name="Type">类型</param>
        /// <param name="Id">Id</param>
        /// <param name="Name">名称</param>
        /// <returns>返回字典实体类</returns>
        public static Dict FindDictItem(int AppId, string Type, int Id, string Name)
        {
            lock (_dictLock)
            {
                // A positive Id selects by Id, and otherwise the entry is matched by Name. Find
                // returns the default of Dict when nothing matches.
                if (Id > 0)
                {
                    return DictList.Find(t => t.AppId == AppId && t.Type == Type && t.Id == Id);
                }
                else
                {
                    return DictList.Find(t => t.AppId == AppId && t.Type == Type && t.Name == Name);
                }
            }
        }
        /// <summary>
        /// 重新载入数据字典
        /// </summary>
        /// <param name="AppId">AppId</param>
        /// <param name="Type">类型</param>
        public static void ReLoadDict(int AppId, string Type)
        {
            lock (_dictLock)
            {
                string SQLText = string.Format("Select * From [dbo].[Share_Type] Where AppId={0}", AppId);
                // Going through DictList forces the full first load before removing, so rows
                // reloaded here are not added twice by a later first load.
                if (Type != "")
                {
                    DictList.RemoveAll(t => t.AppId == AppId && t.Type == Type);
                    // SqlHelper.SqlStr quotes Type before it is added to the query.
                    SQLText += string.Format(" And Type={0}", SqlHelper.SqlStr(Type));
                }
                else
                {
                    DictList.RemoveAll(t => t.AppId == AppId);
                }
                SQLText += " Order By SortIndex Asc";
                DataTable dt = SqlEntry.GetDataTable(Tools.Database, SQLText);
                List<Dict> list = DataTableToListModel<Dict>(dt);
                for (int i = 0; i < list.Count; i++)
                {
                    // Reloaded entries are added to the end of the cache: they keep SortIndex
                    // order among themselves, but come after every other cached entry.
                    _dictList.Add(list[i]);
                }
            }
        }
    }
}
