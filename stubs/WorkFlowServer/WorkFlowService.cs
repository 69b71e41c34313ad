// Stand-in for the application server: the web methods the designer calls, over the CRM database.
// Every method refuses a call with another request key. The server's own SQL takes its values as
// parameters; the SQL the designer sends (DES-encrypted with the SQL key) runs as it is.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.Services;
using System.Xml;
using BraraTia.Utils;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;
using Mono.Data.Sqlite;

namespace WorkFlowServer
{
    [WebService(Namespace = "http://tempuri.org/")]
    public class WorkFlowService : WebService
    {
        private static string ConnectionString { get { return (string)AppDomain.CurrentDomain.GetData("ConnectionString"); } }
        private static string RequestKey { get { return (string)AppDomain.CurrentDomain.GetData("RequestKey"); } }
        private static string SqlKey { get { return (string)AppDomain.CurrentDomain.GetData("SqlKey"); } }
        private const string Segment = "---Segment---";
        private const string Refused = "错误：请求未被授权";

        private static SqliteConnection Open()
        {
            SqliteConnection conn = new SqliteConnection(ConnectionString);
            conn.Open();
            return conn;
        }

        private static SqliteCommand Command(SqliteConnection conn, string sql, params object[] values)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return cmd;
        }

        /// <summary>Appends the rows as lines of tab-separated columns.</summary>
        private static void AppendRows(StringBuilder sb, IDataReader reader)
        {
            while (reader.Read())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (i > 0) sb.Append('\t');
                    sb.Append(Convert.ToString(reader[i]).Replace("\t", " ").Replace("\r", "").Replace("\n", ""));
                }
                sb.Append('\n');
            }
            reader.Close();
        }

        private static void AppendBlock(StringBuilder sb, SqliteConnection conn, string sql, params object[] values)
        {
            using (SqliteCommand cmd = Command(conn, sql, values))
                AppendRows(sb, cmd.ExecuteReader());
            sb.Append(Segment).Append('\n');
        }

        [WebMethod]
        public string WFDLogin(string appId, string account, string password, string requestKey)
        {
            if (requestKey != RequestKey)
                return Refused;
            using (SqliteConnection conn = Open())
            {
                object[] user = null;
                using (SqliteCommand cmd = Command(conn, "Select Id, Name, GroupId, RoleId, ShowImport From System_Users Where AppId=@p0 And Account=@p1 And Password=@p2", appId, account, password))
                using (IDataReader r = cmd.ExecuteReader())
                    if (r.Read())
                    {
                        user = new object[r.FieldCount];
                        r.GetValues(user);
                    }
                if (user == null)
                    return "错误：帐号或密码不正确";
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\n", user[0], user[1], user[2], user[3], user[4], ConnectionString);
                using (SqliteCommand cmd = Command(conn, "Select RootName From System_App Where Id=@p0", appId))
                    sb.Append(Convert.ToString(cmd.ExecuteScalar())).Append('\n');
                AppendBlock(sb, conn, "Select Id, ParentId, Name From Team_UserGroups Where AppId=@p0 Order By Id", appId);
                AppendBlock(sb, conn, "Select Id, Name From Share_Type Where AppId=@p0 And Type='TitleType' Order By SortIndex", appId);
                AppendBlock(sb, conn, "Select Id, GroupId, Name From System_Users Where AppId=@p0 Order By Id", appId);
                AppendBlock(sb, conn, "Select Id, Name From Form_List Where AppId=@p0 And Category='WorkFlow' Order By Id", appId);
                AppendBlock(sb, conn, "Select Id, Name, FormId, FlowXml From WorkFlow_Node_Settings Where AppId=@p0 Order By Id", appId);
                AppendBlock(sb, conn, "Select f.Name, f.Caption, f.Type, f.FormId From Form_Fields f Join Form_List l On l.Id=f.FormId"
                    + " Where l.AppId=@p0 And f.IsFilter=1"
                    + " Union All Select 'CreateOwner_Department', '发起人部门', 'Group', Id From Form_List Where AppId=@p0 And Category='WorkFlow'"
                    + " Union All Select 'CreateOwner_IsGroupManager', '发起人是部门经理', 'Bool', Id From Form_List Where AppId=@p0 And Category='WorkFlow'"
                    + " Union All Select 'CreateOwner_Title', '发起人职务', 'Title', Id From Form_List Where AppId=@p0 And Category='WorkFlow'", appId);
                AppendBlock(sb, conn, "Select Id, Name From Team_Rights Where AppId=@p0 Order By Id", appId);
                return sb.ToString();
            }
        }

        [WebMethod]
        public string GetDataList(string sql, string requestKey)
        {
            if (requestKey != RequestKey)
                return Refused;
            StringBuilder sb = new StringBuilder();
            AppendRows(sb, new SqlDatabase(ConnectionString).ExecuteReader(CommandType.Text, CryptoHelper.DesDecrypt(sql, SqlKey)));
            return sb.ToString().TrimEnd('\n');
        }

        /// <summary>The rows affected, 0 or more; -1 when the SQL fails.</summary>
        [WebMethod]
        public int ExecuteSqlQuery(string sql, string requestKey)
        {
            if (requestKey != RequestKey)
                return -1;
            try
            {
                return Math.Max(0, new SqlDatabase(ConnectionString).ExecuteNonQuery(CommandType.Text, CryptoHelper.DesDecrypt(sql, SqlKey)));
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>Flow id 0 inserts a flow, another id updates it; each action is stored as a row of its own.</summary>
        [WebMethod]
        public string SaveWorkFlow(string appId, int formId, int flowId, string flowXml, byte[] image, string requestKey)
        {
            if (requestKey != RequestKey)
                return Refused;
            XmlDocument doc = new XmlDocument();
            try { doc.LoadXml(flowXml); }
            catch (XmlException ex) { return "错误：" + ex.Message; }
            XmlElement name = doc.DocumentElement["flowName"];
            using (SqliteConnection conn = Open())
            using (SqliteTransaction tran = conn.BeginTransaction())
            {
                if (flowId == 0)
                {
                    using (SqliteCommand cmd = Command(conn, "Insert Into WorkFlow_Node_Settings (AppId, FormId, Name, FlowXml, FlowImage) Values (@p0, @p1, @p2, @p3, @p4); Select last_insert_rowid()",
                        appId, formId, name == null ? "" : name.InnerText, flowXml, image))
                        flowId = Convert.ToInt32(cmd.ExecuteScalar());
                }
                else
                {
                    using (SqliteCommand cmd = Command(conn, "Update WorkFlow_Node_Settings Set FormId=@p0, Name=@p1, FlowXml=@p2, FlowImage=@p3 Where Id=@p4 And AppId=@p5",
                        formId, name == null ? "" : name.InnerText, flowXml, image, flowId, appId))
                        if (cmd.ExecuteNonQuery() != 1)
                            return "错误：流程不存在";
                }
                using (SqliteCommand cmd = Command(conn, "Delete From WorkFlow_Node_Actions Where SettingId=@p0", flowId))
                    cmd.ExecuteNonQuery();
                XmlElement actions = doc.DocumentElement["Actions"];
                if (actions != null)
                    foreach (XmlNode action in actions.ChildNodes)
                    {
                        using (SqliteCommand cmd = Command(conn, "Insert Into WorkFlow_Node_Actions (SettingId, FromNode, ToNode, Name, ActionFilter) Values (@p0, @p1, @p2, @p3, @p4)",
                            flowId, Text(action, "from"), Text(action, "to"), Text(action, "text"), Text(action, "actionFilter")))
                            cmd.ExecuteNonQuery();
                    }
                tran.Commit();
            }
            return "OK " + flowId;
        }

        private static string Text(XmlNode node, string name)
        {
            XmlElement e = node[name];
            return e == null ? "" : e.InnerText;
        }
    }
}
