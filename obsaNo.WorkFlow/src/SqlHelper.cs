/*
 * Builds SQL text as plain strings without touching a database; SqlEntry executes the select,
 * insert, update and delete strings made here. Table names, field names and filters are spliced in
 * as given, while values pass through SqlStr and GetSqlValue, which quote strings as N'...'
 * literals and let a "Sql:"-prefixed string through as a raw expression. GetDateFilter turns a
 * DateMode into an inclusive date-range condition computed from the local clock. The private
 * constructor blocks instances.
 */
using System;
using obsaNo.WorkFlow.XmlObject;


namespace obsaNo.WorkFlow
{
    public class SqlHelper
    {
        private SqlHelper()
        {
        }

        public static string GetDateCompare(string field, string compare, DateTime date)
        {
            // Style 20 renders yyyy-mm-dd hh:mi:ss and varchar(16) cuts it after the minutes, so
            // the comparison with the yyyy-MM-dd HH:mm literal works at minute precision; compare
            // is operator text such as ">=".
            string sqlstr = "CONVERT(varchar(16),{0},20){1}'{2}'";
            sqlstr = string.Format(sqlstr, field, compare, date.ToString("yyyy-MM-dd HH:mm"));
            return sqlstr;
        }

        /// <summary>
        /// 根据一个表名和字段名,比较字段的大小生成SQL语句，用以删除重复记录
        /// </summary>
        public static string GetMaxFromGroup(string table, string uniqueField, string compareField, string filter)
        {
            // Not Exists keeps each row that no row with the same uniqueField beats on
            // compareField, i.e. the group maximum with ties all kept; the join also drops rows
            // whose uniqueField is null. The filter lands in slot {3} after the join condition,
            // hence the " And " prefix.
            string strSql = "Select * From  {0} a, (Select {1} As TempUniqueId From {0} Group By {1}) b Where a.{1}=b.TempUniqueId {3} And  Not Exists(Select 1 From {0} Where {1}=a.{1} And {2}>a.{2})";
            if (filter != "") filter = " And " + filter;
            strSql = string.Format(strSql, table, uniqueField, compareField, filter);
            return strSql;
        }

        /// <summary>
        /// 根据表名生成删除记录的SqlString
        /// </summary>
        public static string GetDeleteSqlString(string TableName, string Filter)
        {
            string strSql;
            if (Filter == "")
                strSql = "Delete From " + TableName;
            else
                strSql = string.Format("Delete From {0} Where {1}", TableName, Filter);
            return strSql;
        }

        /// <summary>
        /// 根据表名和字段名生成插入记录的SqlString
        /// </summary>
        public static string GetInsertSqlString(string TableName, XmlFieldCollection Fields)
        {
            return GetInsertSqlString(TableName, Fields, false);
        }

        /// <summary>
        /// 根据表名和字段名生成插入记录的SqlString
        /// </summary>
        public static string GetInsertSqlString(string TableName, XmlFieldCollection Fields, bool SetIdentityOn)
        {
            string strSql = "";
            // The IDENTITY_INSERT wrapper allows explicit values in the table's identity column;
            // every {0} in the template gets the same table name, and InsertFormat follows the
            // table name directly.
            if (SetIdentityOn)
                strSql = "SET IDENTITY_INSERT {0} ON;";
            strSql += "Insert Into {0} {1}";
            if (SetIdentityOn)
                strSql += ";SET IDENTITY_INSERT {0} OFF;";
            strSql = string.Format(strSql, TableName, Fields.InsertFormat);
            return strSql;
        }

        /// <summary>
        /// 根据表名,字段名生成一个基本的Update的SQL语句
        /// </summary>
        public static string GetUpdateSqlString(string TableName, XmlFieldCollection Fields, string Filter)
        {
            string strSql = "Update {0} Set {1}";
            strSql = string.Format(strSql, TableName, Fields.UpdateFormat);
            if (Filter != "") strSql += " Where " + Filter;
            return strSql;
        }

        /// <summary>
        /// 根据表名,字段名生成一个基本的Update的SQL语句
        /// </summary>
        public static string GetUpdateSqlString(string TableName, string Field, object Value, string Filter)
        {
            string strSql;
            // ToString runs before any type test, so Value must not be null here.
            string s = Value.ToString();

            if (Value is string)
            {
                // A "Sql:" string longer than four characters is written raw, e.g. "Sql:Count+1"
                // sets the expression Count+1; any other string, bare "Sql:" included, becomes an
                // N'...' literal. Types not tested below, such as numbers, use their unquoted
                // ToString text.
                if (s.StartsWith("Sql:") && s.Length > 4) s = s.Substring(4);
                else
                    s = "N" + SqlStr(s);
            }

            else if (Value is DBNull)
                s = "null";
            else if (Value is DateTime || Value is bool)
                s = GetSqlValue(Value);

            strSql = "Update {0} Set {1} = {2}";
            strSql = string.Format(strSql, TableName, Field, s);
            if (Filter != "") strSql += " Where " + Filter;
            return strSql;
        }

        /// <summary>
        /// 返回SQL语句中的正确字符串格式
        /// </summary>
        public static string SqlStr(string str)
        {
            if (str == "") return "''";
            // Each single quote is doubled so it stays inside the literal, e.g. it's becomes
            // 'it''s'.
            str = str.Replace("'", "''");
            return "'" + str + "'";
        }

        /// <summary>
        /// 根据一个对象返回Sql的值格式
        /// </summary>
        public static string GetSqlValue(object Value)
        {
            // Null gives an empty string literal rather than SQL null; strings follow the "Sql:"
            // rule of GetUpdateSqlString, bool gives 1 or 0, DateTime a quoted yyyy-MM-dd HH:mm:ss
            // string, DBNull null, anything else its ToString text.
            if (Value == null) return "''";
            if (Value is string)
            {
                string s = Value.ToString();
                if (s.StartsWith("Sql:") && s.Length > 4) return s.Substring(4);
                else
                    return "N" + SqlHelper.SqlStr(s);
            }
            if (Value is bool)
            {
                if (!((bool)Value))
                    return "0";
                return "1";
            }

            if (Value is DateTime)
                return SqlHelper.SqlStr(((DateTime)Value).ToString("yyyy-MM-dd HH:mm:ss"));

            if (Value is DBNull)
                return "null";
            return Value.ToString();
        }

        #region 查询列表

        /// <summary>
        /// 根据表名和字段名生成查询的SqlString
        /// </summary>
        public static string GetSelectString(string tableName, string fieldName, string filter)
        {
            return GetSelectString(tableName, fieldName, filter, "");
        }

        public static string GetSelectString(string tableName, string fieldName, string filter, string orderBy)
        {
            string strSql = "Select {0} From {1}";
            strSql = string.Format(strSql, fieldName, tableName);
            if (filter != "") strSql += " Where " + filter;
            // Each clause is added only when non-empty, e.g. filter "State=1" and orderBy "Id"
            // give "Select Id From T Where State=1 Order By Id".
            if (orderBy != "") strSql = strSql + " Order By " + orderBy;
            return strSql;
        }


        /// <summary>
        /// 根据表名和字段名生成查询的SqlString
        /// </summary>
        public static string GetSelectString(string TableName, XmlFieldCollection Fields, string Filter)
        {
            return GetSelectString(TableName, Fields, Filter, 0);
        }

        /// <summary>
        /// 根据表名和字段名生成查询的SqlString
        /// </summary>
        public static string GetSelectString(string TableName, XmlFieldCollection Fields, string Filter, int Top)
        {
            string strSql = "Select Top {0} {1} From {2}";
            string strFields = GetFields(Fields);

            // A Top of zero or less becomes "Top 100 Percent", returning every row from the same
            // template. A null Filter also counts as no filter here.
            strSql = string.Format(strSql, Top > 0 ? Top.ToString() : "100 Percent", strFields, TableName);
            if (!string.IsNullOrEmpty(Filter)) strSql += " Where " + Filter;
            return strSql;
        }

        #endregion

        /// <summary>
        /// 根据时间类型返回日期条件
        /// </summary>
        public static string GetDateFilter(string fieldName, DateMode mode)
        {
            // Each branch compares CONVERT(varchar(10), field, 20), i.e. yyyy-mm-dd text, with
            // yyyy-MM-dd literals; fixed width makes text order match date order, and both bounds
            // are inclusive. An int cast outside the DateMode members returns an empty string.
            DateTime time = DateTime.Now;
            // Weeks run from Monday to Sunday, so Sunday is day 7 of its week, not day 0.
            int day = time.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)time.DayOfWeek;
            string strFilter = "";
            if (mode == DateMode.Today)
            {
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "=" + SqlHelper.SqlStr(time.ToString("yyyy-MM-dd"));
            }
            else if (mode == DateMode.Yesterday)
            {
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "=" + SqlHelper.SqlStr(time.AddDays(-1).ToString("yyyy-MM-dd"));
            }
            else if (mode == DateMode.ThisWeek)
            {
                // With day 1 for Monday through 7 for Sunday, on a Wednesday (day 3) this spans
                // two days back to four days ahead, Monday to Sunday.
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(time.AddDays(-(day - 1)).ToString("yyyy-MM-dd"));
                strFilter += " And ";
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(time.AddDays(7 - day).ToString("yyyy-MM-dd"));
            }
            else if (mode == DateMode.PrevWeek)
            {
                // On a Wednesday this spans 9 days back, the previous Monday, to 3 days back, the
                // previous Sunday.
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(time.AddDays(-(day + 6)).ToString("yyyy-MM-dd"));
                strFilter += " And ";
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(time.AddDays(-day).ToString("yyyy-MM-dd"));
            }
            else if (mode == DateMode.NextWeek)
            {
                // On a Wednesday this spans 5 days ahead, next Monday, to 11 days ahead, next
                // Sunday.
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(time.AddDays(-day + 8).ToString("yyyy-MM-dd"));
                strFilter += " And ";
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(time.AddDays(-day + 14).ToString("yyyy-MM-dd"));
            }
            else if (mode == DateMode.ThisMonth)
            {
                DateTime xdate = new DateTime(time.Year, time.Month, 1);
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(xdate.ToString("yyyy-MM-dd"));
                strFilter += " And ";
                // The first of the next month minus one day gives the last day for any month
                // length.
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(xdate.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd"));
            }
            else if (mode == DateMode.PrevMonth)
            {
                DateTime xdate = new DateTime(time.Year, time.Month, 1);
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(new DateTime(time.AddMonths(-1).Year, time.AddMonths(-1).Month, 1).ToString("yyyy-MM-dd"));
                strFilter += " And ";
                // The end day is the day before the first of this month, i.e. last month's final
                // day, paired with last month's year and month, so a January call covers December
                // of the prior year.
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(new DateTime(time.AddMonths(-1).Year, time.AddMonths(-1).Month, xdate.AddDays(-1).Day).ToString("yyyy-MM-dd"));
            }
            else if (mode == DateMode.NextMonth)
            {
                DateTime xxdate = time.AddMonths(1);
                // Year and month come from one month ahead, so a December call moves to January of
                // the next year.
                DateTime xdate = new DateTime(xxdate.Year, time.AddMonths(1).Month, 1);
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(xdate.ToString("yyyy-MM-dd"));
                strFilter += " And ";
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(xdate.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd"));
            }

            else if (mode == DateMode.ThisQuarter)
            {
                DateTime xdate, ydate;
                // Month divided by three, rounded up: month 5 gives quarter 2, April to June;
                // month 6 gives exactly 2; month 12 gives 4.
                int i = time.Month / 3; if (time.Month % 3 != 0) i += 1;
                if (i == 1) { xdate = new DateTime(time.Year, 1, 1); ydate = new DateTime(time.Year, 3, 31); }
                else if (i == 2) { xdate = new DateTime(time.Year, 4, 1); ydate = new DateTime(time.Year, 6, 30); }
                else if (i == 3) { xdate = new DateTime(time.Year, 7, 1); ydate = new DateTime(time.Year, 9, 30); }
                else { xdate = new DateTime(time.Year, 10, 1); ydate = new DateTime(time.Year, 12, 31); }
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(xdate.ToString("yyyy-MM-dd"));
                strFilter += " And ";
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(ydate.ToString("yyyy-MM-dd"));
            }

            else if (mode == DateMode.ThisYear)
            {
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(new DateTime(time.Year, 1, 1).ToString("yyyy-MM-dd"));
                strFilter += " And ";
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(new DateTime(time.Year, 12, 31).ToString("yyyy-MM-dd"));
            }
            else if (mode == DateMode.NextYear)
            {
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(new DateTime(time.AddYears(1).Year, 1, 1).ToString("yyyy-MM-dd"));
                strFilter += " And ";
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(new DateTime(time.AddYears(1).Year, 12, 31).ToString("yyyy-MM-dd"));
            }
            else if (mode == DateMode.PrevYear)
            {
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(new DateTime(time.AddYears(-1).Year, 1, 1).ToString("yyyy-MM-dd"));
                strFilter += " And ";
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(new DateTime(time.AddYears(-1).Year, 12, 31).ToString("yyyy-MM-dd"));
            }
            else if (mode == DateMode.PrevYearX)
            {
                strFilter = string.Format("CONVERT(varchar(10),{0},20)", fieldName) + ">=" + SqlHelper.SqlStr(new DateTime(time.AddYears(-2).Year, 1, 1).ToString("yyyy-MM-dd"));
                strFilter += " And ";
                strFilter += string.Format("CONVERT(varchar(10),{0},20)", fieldName) + "<=" + SqlHelper.SqlStr(new DateTime(time.AddYears(-2).Year, 12, 31).ToString("yyyy-MM-dd"));
            }
            return strFilter;
        }

        #region 根据属性返回SQL语句中的字段列表

        /// <summary>
        /// 根据表名和属性集合返回字段列表
        /// </summary>
        public static string GetFields(string TableName, XmlFieldCollection Fields)
        {
            int i;
            string strFields = "";
            for (i = 0; i < Fields.Count; i++)
            {
                // Empty names are skipped and each kept name is table-qualified, e.g. Id, empty,
                // Title on T give "T.Id,T.Title".
                if (Fields[i].Name == "") continue;
                if (strFields != "") strFields += ",";
                strFields += TableName + "." + Fields[i].Name;
            }
            return strFields;
        }

        /// <summary>
        /// 根据属性集合返回字段列表
        /// </summary>
        public static string GetFields(XmlFieldCollection Fields)
        {
            int i;
            string strFields = "";
            for (i = 0; i < Fields.Count; i++)
            {
                // No entry is skipped; a non-null Value becomes an expression aliased to the name,
                // e.g. Value "Count(*)" and name Total give "Count(*) As Total".
                if (i > 0) strFields += ",";
                if (Fields[i].Value != null)
                    strFields += Fields[i].Value.ToString() + " As " + Fields[i].Name;
                else
                    strFields += Fields[i].Name;
            }
            return strFields;
        }

        #endregion


        /// <summary>
        /// 根据指定字段关系删除脏记录
        /// </summary>
        public static string GetDeleteDirtyRecordSqlString(string DirtyTable, string KeyTable, string RelativeField, string KeyTableField)
        {
            // Deletes each DirtyTable row whose RelativeField matches no KeyTableField in
            // KeyTable.
            string strSql = "Delete From {0} Where Not Exists ( Select * From {1} Where {0}.{2}={1}.{3} )";
            strSql = string.Format(strSql, DirtyTable, KeyTable, RelativeField, KeyTableField);
            return strSql;
        }

        /// <summary>
        /// 根据指定字段关系 返回存在重复值的最大ID记录
        /// </summary>
        public static string GetMaxFromDuplicateRecords(string TableName, string IdFieldName, string GroupField)
        {
            // Returns, per GroupField value, the row with the largest IdFieldName, single-row
            // groups included; repeated Id values return every row holding a group's maximum.
            string strSql = "Select * From {0} Where {1} In (Select Max({1}) From {0} Group By {2})";
            strSql = string.Format(strSql, TableName, IdFieldName, GroupField);
            return strSql;
        }

    }

    /// <summary>
    /// 日期条件的时间范围
    /// </summary>
    public enum DateMode
    {
        /// <summary>
        /// In GetDateFilter weeks run Monday to Sunday and PrevYearX is the calendar year two years
        /// back.
        /// </summary>
        Today, Yesterday, ThisWeek, PrevWeek, NextWeek, ThisMonth, PrevMonth, NextMonth, ThisQuarter, ThisYear, NextYear, PrevYear, PrevYearX
    }

}
