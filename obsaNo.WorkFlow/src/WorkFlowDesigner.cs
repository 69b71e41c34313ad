using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Reflection;
using System.Net;
using System.Web.Services;
using System.Web.Services.Description;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using Microsoft.Win32;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;

using DevExpress.XtraWizard;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraBars;

using BraraTia.Utils;
using BraraTia.XmlObjects;
using Lassalle.Flow;
using obsaNo.WorkFlow;
using Aspose.Cells;

namespace obsaNo.WorkFlow
{
    /// <summary>
    /// 审批流设计使用的工具类
    /// </summary>
    public sealed class Tools
    {
        private Tools() { }

        /// <summary>
        /// 软件产品内部的公共字符串
        /// </summary>
        public static string AppId = "";
        public static string AppUrl = "";
        public static int UserId = 0;
        public static string UserName = "";
        public static int UserGroup = 0;
        public static int UserRole = 0;

        public static DataTable GroupTable = null;
        public static DataTable TitleTable = null;
        public static DataTable MemberTable = null;
        public static DataTable WorkFlowType = null;
        public static DataTable WorkFlowChart = null;
        public static DataTable WorkFlowFilterFields = null;
        public static DataSet SmartForm = null;
        public static DataTable RightTable = null;

        /// <summary>
        /// 软件的请求特征串
        /// </summary>
        public static string RequestKey = "<REQUEST_KEY>";

        /// <summary>
        /// SQL语句的加密解密关键字
        /// </summary>
        public static string SqlKey = "<SQL_KEY>";

        /// <summary>
        /// 软件使用的图元名称
        /// </summary>
        public static string[] Shapes = new string[] { "1. 圆形,Ellipse", "2. 矩形,RoundRect", "3. 三角形,Triangle", "4. 六角形,Hexagon", "5. 卡片,Card", 
            "6. 圆柱,MagneticDisk", "7. 文档,MultiDocument", "8. 数据,Data", "9. 分支,Decision", "10. 双向节点,Transport" };

        /// <summary>
        /// 软件使用的配置对象
        /// </summary>
        public static XmlOptions Options;

        public static bool ShowImportButton = true;

        /// <summary>
        /// 导入数据的目标系统名称
        /// </summary>
        public static string SystemName = "CRM";
        // The connection string comes with the login (LoadData); no account is built in.
        private static string ConnStr = "";
        private static SqlDatabase db = null;

        /// <summary>
        /// 软件使用的数据库连接对象
        /// </summary>
        public static SqlDatabase Database
        {
            get
            {
                if (db == null)
                    db = new SqlDatabase(ConnStr);
                return db;
            }
        }

        /// <summary>
        /// 软件使用的根节点文本
        /// </summary>
        public static string RootName;

        /// <summary>
        /// 保存工作流设计器的配置信息
        /// </summary>
        public static void SaveOptions()
        {
            string buf = Options.ToXmlString();
            buf = XmlHelper.FormalXml(buf);
            buf = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n" + buf;
            StreamWriter sw = new StreamWriter(FileHelper.CurrentProcessDirectory + "Options.xml", false, System.Text.Encoding.UTF8);
            sw.Write(buf);
            sw.Close();
        }

        /// <summary>
        /// 显示错误对话
        /// </summary>
        /// <param name="msg">消息文本</param>
        public static void ShowError(string msg)
        {
            XtraMessageBox.Show(msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// 显示提示对话
        /// </summary>
        /// <param name="msg">消息文本</param>
        public static void ShowInfo(string msg)
        {
            XtraMessageBox.Show(msg, "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// 显示确认对话
        /// </summary>
        /// <param name="msg">消息文本</param>
        public static bool ShowConfirm(string msg)
        {
            if (XtraMessageBox.Show(msg, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 显示重试取消对话
        /// </summary>
        /// <param name="msg">消息文本</param>
        /// <returns>用户的选择</returns>
        public static DialogResult ShowRetryCancel(string msg)
        {
            return XtraMessageBox.Show(msg, "提示", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
        }

        public static void SetWebService(DynWebService ws)
        {
            string Namespace = "DynWebService";
            string[] arr = ws.Url.Split(new char[] { '/' });
            string[] arr2 = arr[arr.Length - 1].Split(new char[] { '.' });
            string ClassName = arr2[0]; //类名称
            try
            {
                WebClient client = new WebClient();
                Stream stream = client.OpenRead(ws.Url + "?WSDL");
                ServiceDescription sd = ServiceDescription.Read(stream);
                ServiceDescriptionImporter importer = new ServiceDescriptionImporter();
                importer.AddServiceDescription(sd, "", "");
                CodeNamespace cn = new CodeNamespace(Namespace);

                CodeCompileUnit cu = new CodeCompileUnit();
                cu.Namespaces.Add(cn);
                importer.Import(cn, cu);
                CSharpCodeProvider provider = new CSharpCodeProvider();


                CompilerParameters parameter = new CompilerParameters();
                parameter.GenerateExecutable = false;   //不生成可执行的文件
                parameter.GenerateInMemory = true;      //在内存中生成程序集
                parameter.ReferencedAssemblies.Add("System.dll");
                parameter.ReferencedAssemblies.Add("System.Xml.dll");
                parameter.ReferencedAssemblies.Add("System.Web.Services.dll");
                parameter.ReferencedAssemblies.Add("System.Data.dll");


                CompilerResults result = provider.CompileAssemblyFromDom(parameter, cu);
                if (result.Errors.HasErrors)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    foreach (CompilerError ce in result.Errors)
                    {
                        sb.Append(ce.ToString());
                        sb.Append(System.Environment.NewLine);
                    }
                    throw new Exception(sb.ToString());
                }

                //获取编译结果
                Assembly assembly = result.CompiledAssembly;
                ws.MethodType = assembly.GetType(Namespace + "." + ClassName, true, true);
                ws.Instance = Activator.CreateInstance(ws.MethodType); //创建类的实例

            }
            catch (Exception ex)
            {
                Exception inner = ex.InnerException ?? ex;
                throw new Exception(inner.Message, new Exception(inner.StackTrace));
            }
        }

        private static List<DynWebService> wsList = new List<DynWebService>();

        /// <summary>
        /// 调用WebService函数
        /// </summary>
        /// <param name="url">Web地址</param>
        /// <param name="method">调用函数名</param>
        /// <param name="args">调用函数使用的参数</param>
        /// <returns></returns>
        public static object Post(string url, string method, object[] args)
        {
            if (wsList.Exists(delegate(DynWebService obj) { return obj.Url == url; } ) == false)
            {
                DynWebService ws = new DynWebService();
                ws.Url = url;
                wsList.Add(ws);
            }

            DynWebService service = wsList.Find(delegate(DynWebService obj) { return obj.Url == url; } );
            if (service == null)
                return "";

            try
            {
                if (service.MethodType == null || service.Instance == null)
                    SetWebService(service);

                MethodInfo methodInfo = service.MethodType.GetMethod(method);
                return methodInfo.Invoke(service.Instance, args);
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message + "\r\n" + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 执行SQL命令
        /// </summary>
        /// <param name="url">Web地址</param>
        /// <param name="sqlQuery">SQL命令</param>
        public static int PostExecuteSqlQuery(string url, string sqlQuery)
        {
            sqlQuery = CryptoHelper.DesEncrypt(sqlQuery, SqlKey);
            object result = Post(url, "ExecuteSqlQuery", new object[] { sqlQuery, RequestKey });
            // A failed call gives null, counted as a failed query (-1), as the server counts one.
            return (result as int?) ?? -1;
        }

        public static string GetPublicKey()
        {
            return "0x1a2b3c";
        }

        /// <summary>
        /// 获取全角字符的半角字符串
        /// </summary>
        /// <param name="s">原字符串</param>
        /// <returns>返回半角字符串</returns>
        public static string GetHalfString(string s)
        {
            string tmpStr = "";
            for (int i = 0; i < s.Length; i++)
            {
                tmpStr += FullCode2HalfCode(s[i]);
            }
            return tmpStr;
        }

        /// <summary>
        /// 将全角数字 字母等字符类型换为半角字符类型
        /// </summary>
        /// <param name="c">全角字符</param>
        /// <returns>半角字符</returns>
        public static char FullCode2HalfCode(char c)
        {
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(c.ToString());

            int result = bytes[1] * 256 + bytes[0];

            if (result >= 65281 && result <= 65374)
            {
                bytes[0] = System.Convert.ToByte(result - 65248);
                bytes[1] = 0;
            }
            else if (result == 12288)  // SP(全角空格)
            {
                bytes[0] = 32;
                bytes[1] = 0;
            }
            else
            {
                return c;
            }
            return Convert.ToChar(System.Text.Encoding.Unicode.GetString(bytes));
        }

        /// <summary>
        /// 选中一个下拉列表指定的值
        /// </summary>
        /// <param name="ddl">下拉列表组件</param>
        /// <param name="value">下拉列表值字符</param>
        public static void SelectValue(ImageComboBoxEdit ddl, string value)
        {
            for (int i = 0; i < ddl.Properties.Items.Count; i++)
            {
                DevExpress.XtraEditors.Controls.ImageComboBoxItem item = ddl.Properties.Items[i];
                if ((item.Value).ToString() == value)
                {
                    ddl.SelectedIndex = i;
                    break;
                }
            }
            if (ddl.SelectedIndex == -1 && ddl.Properties.Items.Count > 0)
                ddl.SelectedIndex = 0;
        }

        /// <summary>
        /// 获取log文件名
        /// </summary>
        public static string LogFile
        {
            get
            {
                string filename = FileHelper.CurrentProcessDirectory;
                if (!filename.EndsWith(@"\"))
                    filename += @"\";
                filename = filename + "Log" + System.DateTime.Now.ToString("yyyyMMdd") + ".txt";
                return filename;
            }
        }

        /// <summary>
        /// 记录控制台活动记录
        /// </summary>
        /// <param name="message">被记录的消息</param>
        public static void WriteLog(string message)
        {
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(LogFile, true, System.Text.Encoding.Default);
                sw.WriteLine(System.DateTime.Now.ToString());
                sw.WriteLine(message);
                sw.WriteLine(System.Environment.NewLine);
            }
            catch { }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
            }
        }

        public static string LoadData(string data)
        {
            if (data.StartsWith("错误："))
                return data;

            string sp = "---Segment---";
            data = data.Replace("&lt;", "<").Replace("&gt;", ">");

            StringReader sr = new StringReader(data);
            try
            {
                string[] arr = sr.ReadLine().Split(new char[] { '\t' });
                UserId = int.Parse(arr[0]);
                UserName = arr[1];
                UserGroup = int.Parse(arr[2]);
                UserRole = int.Parse(arr[3]);
                if (arr.Length > 5)
                {
                    ShowImportButton = arr[4] == "1";
                    ConnStr = arr[5];   //数据库连接字符串
                }

                RootName = sr.ReadLine();

                if (GroupTable != null)
                {
                    GroupTable.Dispose();
                    GroupTable = null;
                }
                GroupTable = new DataTable();
                GroupTable.Columns.Add("Id");
                GroupTable.Columns.Add("ParentId");
                GroupTable.Columns.Add("Name");
                string line = sr.ReadLine();
                while (line != sp)
                {
                    DataRow dr = GroupTable.NewRow();
                    arr = line.Split(new char[] { '\t' });
                    dr[0] = arr[0];
                    dr[1] = arr[1];
                    dr[2] = arr[2];
                    GroupTable.Rows.Add(dr);
                    line = sr.ReadLine();
                }

                if (TitleTable != null)
                {
                    TitleTable.Dispose();
                    TitleTable = null;
                }
                TitleTable = new DataTable();
                TitleTable.Columns.Add("Id");
                TitleTable.Columns.Add("Name");
                line = sr.ReadLine();
                while (line != sp)
                {
                    DataRow dr = TitleTable.NewRow();
                    arr = line.Split(new char[] { '\t' });
                    dr[0] = arr[0];
                    dr[1] = arr[1];
                    TitleTable.Rows.Add(dr);
                    line = sr.ReadLine();
                }

                if (MemberTable != null)
                {
                    MemberTable.Dispose();
                    MemberTable = null;
                }
                MemberTable = new DataTable();
                MemberTable.Columns.Add("Id");
                MemberTable.Columns.Add("GroupId");
                MemberTable.Columns.Add("Name");
                line = sr.ReadLine();
                while (line != sp)
                {
                    DataRow dr = MemberTable.NewRow();
                    arr = line.Split(new char[] { '\t' });
                    dr[0] = arr[0];
                    dr[1] = arr[1];
                    dr[2] = arr[2];
                    MemberTable.Rows.Add(dr);
                    line = sr.ReadLine();
                }

                if (WorkFlowType != null)
                {
                    WorkFlowType.Dispose();
                    WorkFlowType = null;
                }
                WorkFlowType = new DataTable();
                WorkFlowType.Columns.Add("Id", typeof(int));
                WorkFlowType.Columns.Add("Name");
                line = sr.ReadLine();
                while (line != sp)
                {
                    DataRow dr = WorkFlowType.NewRow();
                    arr = line.Split(new char[] { '\t' });
                    dr[0] = int.Parse(arr[0]);
                    dr[1] = arr[1];
                    WorkFlowType.Rows.Add(dr);
                    line = sr.ReadLine();
                }

                if (WorkFlowChart != null)
                {
                    WorkFlowChart.Dispose();
                    WorkFlowChart = null;
                }
                WorkFlowChart = new DataTable();
                WorkFlowChart.Columns.Add("Id", typeof(int));
                WorkFlowChart.Columns.Add("Name");
                WorkFlowChart.Columns.Add("FormId", typeof(int));
                WorkFlowChart.Columns.Add("FlowXml");
                line = sr.ReadLine();
                while (line != sp)
                {
                    DataRow dr = WorkFlowChart.NewRow();
                    arr = line.Split(new char[] { '\t' });
                    dr[0] = int.Parse(arr[0]);
                    dr[1] = arr[1];
                    dr[2] = int.Parse(arr[2]);
                    dr[3] = arr[3];
                    WorkFlowChart.Rows.Add(dr);
                    line = sr.ReadLine();
                }

                if (WorkFlowFilterFields != null)
                {
                    WorkFlowFilterFields.Dispose();
                    WorkFlowFilterFields = null;
                }
                WorkFlowFilterFields = new DataTable();
                WorkFlowFilterFields.Columns.Add("FieldName");
                WorkFlowFilterFields.Columns.Add("FieldCaption");
                WorkFlowFilterFields.Columns.Add("FieldType");
                WorkFlowFilterFields.Columns.Add("FormId", typeof(int));
                line = sr.ReadLine();
                while (line != sp)
                {
                    DataRow dr = WorkFlowFilterFields.NewRow();
                    line = line.Replace("\t\t", "\t");
                    arr = line.Split(new char[] { '\t' });
                    dr[0] = arr[0];
                    dr[1] = arr[1];
                    dr[2] = arr[2];
                    dr[3] = arr[3];
                    WorkFlowFilterFields.Rows.Add(dr);
                    line = sr.ReadLine();
                }

                RightTable = new DataTable();
                RightTable.Columns.Add("Id");
                RightTable.Columns.Add("Name");
                if (sr.Peek() != -1)
                {
                    line = sr.ReadLine();
                    while (line != sp)
                    {
                        arr = line.Split(new char[] { '\t' });
                        if (arr.Length >= 2)
                        {
                            DataRow dr = RightTable.NewRow();
                            dr[0] = arr[0];
                            dr[1] = arr[1];
                            RightTable.Rows.Add(dr);
                        }
                        line = sr.ReadLine();
                    }
                }

                if (SmartForm != null)
                {
                    SmartForm.Tables.Clear();
                    SmartForm.Dispose();
                    SmartForm = null;
                }
                DataSet smartForm = new DataSet();
                string SqlQuery = CryptoHelper.DesEncrypt("Select Id, Name From Form_List Where Category='WorkFlow' And AppId=" + Tools.AppId, Tools.SqlKey);
                object result = Tools.Post(Tools.AppUrl, "GetDataList", new object[] { SqlQuery, Tools.RequestKey });
                if (result != null && result.ToString() != "")
                {
                    string resultstr = result.ToString();
                    foreach (string tline in resultstr.Split(new char[] { '\n' }))
                    {
                        arr = tline.Split(new char[] { '\t' });
                        DataTable dt = new DataTable();
                        dt.ExtendedProperties.Add("Id", arr[0]);
                        dt.TableName = arr[1];
                        SqlQuery = CryptoHelper.DesEncrypt("Select Name,Caption,Type,Expression From Form_Fields Where FormId=" + arr[0], Tools.SqlKey);
                        object result2 = Tools.Post(Tools.AppUrl, "GetDataList", new object[] { SqlQuery, Tools.RequestKey });
                        if (result2 != null && result2.ToString() != "")
                        {
                            string resultstr2 = result2.ToString();
                            foreach (string tline2 in resultstr2.Split(new char[] { '\n' }))
                            {
                                arr = tline2.Split(new char[] { '\t' });
                                DataColumn dc = new DataColumn();
                                dc.ColumnName = arr[0];
                                dc.Caption = arr[1];
                                dc.ExtendedProperties.Add("Type", arr[2]);
                                dc.ExtendedProperties.Add("Express", arr[3]);
                                dt.Columns.Add(dc);
                            }
                        }

                        smartForm.Tables.Add(dt);
                    }
                }
                SmartForm = smartForm;

                return "OK";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private static Cursor currentCursor;
        /// <summary>
        /// 执行耗时较长的工作之前，先显示一个等待的游标
        /// </summary>
        public static void BeforeWork()
        {
            currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        /// <summary>
        /// 执行耗时较长的工作之后，恢复原来的游标
        /// </summary>
        public static void AfterWork()
        {
            Cursor.Current = currentCursor;
        }

        /// <summary>
        /// 获取外部数据表的结构
        /// </summary>
        /// <param name="fileName">外部数据文件</param>
        /// <param name="tableName">数据表名</param>
        /// <returns>带数据架构的数据表</returns>
        public static DataTable GetDataTableSchema(string fileName, string tableName)
        {
            DataTable dt = null;
            FileInfo fi = new FileInfo(fileName);
            string ext = fi.Extension.ToLower();
            if (ext == ".csv")
            {
                StreamReader reader = null;
                try
                {
                    reader = new StreamReader(fileName, Encoding.Default);
                    dt = new DataTable();
                    string cols = reader.ReadLine().Replace("\"", "");
                    string[] arr = cols.Split(new char[] { ',' });
                    for (int i = 0; i < arr.Length; i++)
                    {
                        dt.Columns.Add(arr[i]);
                    }
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
            else if (ext == ".xls" || ext == ".xlsx")
            {
                Workbook workbook = new Workbook(fileName);
                Worksheet sheet;
                if (string.IsNullOrEmpty(tableName)) //默认使用第一张表
                {
                    sheet = workbook.Worksheets[0];
                }
                else
                {
                    sheet = workbook.Worksheets[tableName];
                }
                dt = sheet.Cells.ExportDataTable(0, 0, 1, sheet.Cells.MaxDataColumn + 1, true);
            }
            return dt;
        }

        /// <summary>
        /// 获取外部数据表的内容
        /// </summary>
        /// <param name="dataFile">外部数据文件</param>
        /// <param name="sourceTable">数据表名</param>
        /// <param name="filter">过滤条件</param>
        /// <param name="top">表记录的前 top 条记录</param>
        /// <returns>带数据的数据表</returns>
        public static DataTable GetExternalDataTable(string dataFile, string sourceTable, string filter, int top)
        {
            if (dataFile.ToLower().EndsWith(".csv"))
            {
                StreamReader reader = null;
                try
                {
                    reader = new StreamReader(dataFile, Encoding.Default);
                    DataTable dt = new DataTable();
                    string cols = reader.ReadLine().Replace("\"", "");
                    string[] arr = cols.Split(new char[] { ',' });
                    for (int i = 0; i < arr.Length; i++)
                    {
                        dt.Columns.Add(arr[i]);
                    }

                    int j = 0;
                    while (reader.Peek() != -1)
                    {
                        arr = reader.ReadLine().Split(new char[] { ',' });
                        DataRow dr = dt.NewRow();
                        for (int i = 0; i < arr.Length; i++)
                        {
                            dr[i] = arr[i];
                        }
                        dt.Rows.Add(dr);
                        if (top != 0)
                        {
                            j++;
                            if (j >= top)
                                break;
                        }
                    }
                    if (filter != "")
                    {
                        dt.DefaultView.RowFilter = filter;
                        return dt.DefaultView.ToTable();
                    }
                    return dt;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
            else if (dataFile.ToLower().EndsWith(".xls") || dataFile.ToLower().EndsWith(".xlsx"))
            {
                Workbook workbook = new Workbook(dataFile);
                Worksheet sheet;
                if (string.IsNullOrEmpty(sourceTable)) //默认使用第一张表
                {
                    sheet = workbook.Worksheets[0];
                }
                else
                {
                    sheet = workbook.Worksheets[sourceTable];
                }
                DataTable dt = Tools.ImportAsTable(dataFile, sheet.Index, top);
                if (filter != "")
                {
                    dt.DefaultView.RowFilter = filter;
                    return dt.DefaultView.ToTable();
                }
                return dt;
            }
            else
                return null;
        }

        /// <summary>
        /// 导入Excel数据表
        /// </summary>
        /// <param name="ExcelFile">Excel工作簿文件</param>
        /// <param name="workSheetIndex">电子表格序号</param>
        /// <returns>数据表</returns>
        public static DataTable ImportAsTable(string ExcelFile, int workSheetIndex)
        {
            return ImportAsTable(ExcelFile, workSheetIndex, 0);
        }

        /// <summary>
        /// 导入Excel数据表
        /// </summary>
        /// <param name="ExcelFile">Excel工作簿文件</param>
        /// <param name="workSheetIndex">电子表格序号</param>
        /// <param name="Top">显示表的前 top 行 </param>
        /// <returns>数据表</returns>
        public static DataTable ImportAsTable(string ExcelFile, int workSheetIndex, int Top)
        {
            string Ext = Path.GetExtension(ExcelFile).ToLower();
            if (Ext != ".xls" && Ext != ".xlsx")
                return null;

            if (!File.Exists(ExcelFile))
                return null;
            Workbook w = new Workbook(ExcelFile);

            if (w.Worksheets.Count == 0)
                return null;
            if (workSheetIndex >= w.Worksheets.Count)
                return null;

            DataTable t = new DataTable();
            Worksheet sheet = w.Worksheets[workSheetIndex];
            int nRows = sheet.Cells.MaxDataRow; //获取电子表格的数据行数
            if (Top > 0 && nRows > Top)
                nRows = Top;
            // MaxColumn is the last column's 0-based index, so a sheet of one column gives 0.
            if (nRows == 0 || sheet.Cells.MaxColumn < 0)
                return null;

            //由于有标题行，故记录行数要增1
            nRows++;
            //MaxDataColumn 是最后一个包含数据的列的索引，
            //导出的列数要增1
            int nCols = sheet.Cells.MaxDataColumn;
            nCols++;
            //建立电子表格的数据表对象
            t = sheet.Cells.ExportDataTable(0, 0, nRows, nCols, false);
            if (t.Rows.Count > 0)
            {
                //修改数据表列名
                string colname;
                for (int i = 0; i < t.Columns.Count; i++)
                {
                    colname = t.Rows[0].ItemArray[i].ToString();
                    if (colname == "")
                        colname = "Column" + i;
                    for (int j = 0; j < t.Columns.Count; j++)  //防止重名
                    {
                        if (colname == t.Columns[j].ColumnName)
                            colname += "_";
                    }
                    t.Columns[i].ColumnName = colname;
                }
                //删除标题行
                t.Rows.RemoveAt(0);
            }
            return t;
        }

        /// <summary>
        /// 根据VAR字符串生成票据号
        /// </summary>
        /// <param name="var"></param>
        /// <returns></returns>
        public static string GetFlowNumber(string var)
        {
            return "";
        }

        /// <summary>
        /// 根据自动编号生成规则生成编号
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="type">对象类型</param>
        /// <param name="id">对象主键</param>
        /// <param name="userId">用户ID</param>
        /// <param name="customerId">客户ID</param>
        /// <returns></returns>
        public static string GetSerialNumber(SqlDatabase db, string type, int id, string userId, string customerId)
        {
            DataTable dt = SqlEntry.GetDataTable(db, string.Format("Select * From System_Serial_Number Where Type={0} And AppId={1} Order By Id", SqlHelper.SqlStr(type), AppId));
            string s = "";
            DataRow dr;
            DateTime now = DateTime.Now;
            string cName = "";
            string customerKey = TypeHelper.ConvertToInt(customerId, 0).ToString();
            if (customerId != "0" && customerId != "")
                cName = SqlEntry.GetValue(db, "Select Name From Customer_List Where Id=" + customerKey).ToString();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dr = dt.Rows[i];
                int len = int.Parse(dr["Length"].ToString());
                string category = dr["Category"].ToString();
                if (category == "1")
                {
                    s += dr["Express"].ToString();
                }
                else if (category == "2") //自增量
                {
                    s += id.ToString("0000000");
                }
                else if (category == "3") //年
                {
                    string year = now.Year.ToString();
                    s += year.Substring(year.Length - len, len);
                }
                else if (category == "4")
                {
                    s += now.Month.ToString("00");
                }
                else if (category == "5")
                {
                    s += now.Day.ToString("00");
                }
                else if (category == "6") //客户首拼
                {
                    string str = SpellHelper.GetFirstLetters(cName);
                    if (len == 0 || str.Length <= len) //没有限定，或者字符串过短，直接拼入即可
                        s += str;
                    else
                        s += str.Substring(0, len);
                }
                else if (category == "7") //销售员首拼
                {
                    string UserName = GetUserName(userId);
                    string str = SpellHelper.GetFirstLetters(UserName);
                    s += str;
                }
                else if (category == "8") //自增量+限定长度
                {
                    string SqlQuery = "";
                    if (type == "Customer")
                        SqlQuery = string.Format("Select Top 1 Right(Number, {0}) From Customer_List Where ISNUMERIC(Right(Number, {0}))=1 And Datepart(year, CreateDate)={1} And AppId={2} Order By CAST(Right(Number, {0}) as decimal(18,0)) Desc ",
                            len, now.Year, AppId);
                    else if (type == "Project")
                        SqlQuery = string.Format("Select Top 1 Right(Name, {0}) From Project_List Where ISNUMERIC(Right(Name, {0}))=1 And Datepart(year, CreateDate)={1} And AppId={2} Order By CAST(Right(Name, {0}) as decimal(18,0)) Desc ",
                            len, now.Year, AppId);
                    else if (type == "Order")
                        SqlQuery = string.Format("Select Top 1 Right(Name, {0}) From Sales_Order_List Where ISNUMERIC(Right(Name, {0}))=1 And Datepart(year, CreateDate)={1} And AppId={2} Order By CAST(Right(Name, {0}) as decimal(18,0)) Desc ",
                           len, now.Year, AppId);
                    else if (type == "WorkFlow")
                        SqlQuery = string.Format("Select Top 1 Right(Name, {0}) From WorkFlow_List Where ISNUMERIC(Right(Name, {0}))=1 And Datepart(year, CreateDate)={1} And AppId={2} Order By CAST(Right(Name, {0}) as decimal(18,0)) Desc ",
                            len, now.Year, AppId);
                    int num = TypeHelper.ConvertToInt(SqlEntry.GetValue(db, SqlQuery, "0").ToString(), 0);
                    if (num < 0) num = 0;
                    s += (num + 1).ToString().PadLeft(len, '0');
                }
                else if (category == "9") //客户编号
                {
                    if (customerId != "0")
                    {
                        s += SqlEntry.GetValue(db, "Select Number From Customer_List Where Id=" + customerKey).ToString();
                    }
                }
                else if (category == "10") //自增量+年月
                {
                    string SqlQuery = "";
                    if (type == "Customer")
                        SqlQuery = string.Format("Select Top 1 Right(Number, {0}) From Customer_List Where ISNUMERIC(Right(Number, {0}))=1 And Datepart(year, CreateDate)={1} And Datepart(month, CreateDate)={2} And AppId={3} Order By CAST(Right(Number, {0}) as decimal(18,0)) Desc ",
                            len, now.Year, now.Month, Tools.AppId);
                    else if (type == "Project")
                        SqlQuery = string.Format("Select Top 1 Right(Name, {0}) From Project_List Where ISNUMERIC(Right(Name, {0}))=1 And Datepart(year, CreateDate)={1} And Datepart(month, CreateDate)={2} And AppId={3} Order By CAST(Right(Name, {0}) as decimal(18,0)) Desc ",
                            len, now.Year, now.Month, Tools.AppId);
                    else if (type == "Order")
                        SqlQuery = string.Format("Select Top 1 Right(Name, {0}) From Sales_Order_List Where ISNUMERIC(Right(Name, {0}))=1 And Datepart(year, CreateDate)={1} And Datepart(month, CreateDate)={2} And AppId={3} Order By CAST(Right(Name, {0}) as decimal(18,0)) Desc ",
                            len, now.Year, now.Month, Tools.AppId);
                    else if (type == "WorkFlow")
                        SqlQuery = string.Format("Select Top 1 Right(Name, {0}) From WorkFlow_List Where ISNUMERIC(Right(Name, {0}))=1 And Datepart(year, CreateDate)={1} And Datepart(month, CreateDate)={2} And AppId={3} Order By CAST(Right(Name, {0}) as decimal(18,0)) Desc ",
                            len, now.Year, now.Month, Tools.AppId);
                    int num = TypeHelper.ConvertToInt(SqlEntry.GetValue(db, SqlQuery, "0").ToString(), 0);
                    if (num < 0) num = 0;
                    s += (num + 1).ToString().PadLeft(len, '0');
                }
            }
            return s;
        }

        /// <summary>
        /// 应用信息表
        /// </summary>
        private static DataTable SystemApp = null;

        /// <summary>
        /// 获取应用的指定属性
        /// </summary>
        /// <param name="name">属性名</param>
        /// <returns>属性值</returns>
        public static string GetAppValue(string name)
        {
            if (SystemApp == null)
                SystemApp = SqlEntry.GetDataTable(Database, "Select Top 1 * From System_App Where Id=" + Tools.AppId);
            DataRow[] drs = SystemApp.Select("Id=" + Tools.AppId);
            if (drs != null && drs.Length > 0)
                return drs[0][name].ToString();
            else
                return "";
        }

        /// <summary>
        /// 获取数据表行的属性
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <param name="field">字段</param>
        /// <param name="filter">过滤条件</param>
        /// <param name="defaultValue">缺省值</param>
        /// <returns>属性值</returns>
        public static object GetTableRowProp(DataTable dt, string field, string filter, object defaultValue)
        {
            DataRow[] drs = dt.Select(filter);
            if (drs != null && drs.Length > 0)
                return drs[0][field];
            else
                return defaultValue;
        }

        /// <summary>
        /// 获取用户名称
        /// </summary>
        /// <param name="Id">用户ID</param>
        /// <returns>名称</returns>
        public static string GetUserName(string Id)
        {
            if (Id == "" || Id == "0")
                return "";

            DataRow[] drs = MemberTable.Select("Id=" + Id);
            if (drs != null && drs.Length > 0)
                return drs[0]["Name"].ToString();
            else
                return "";
        }

        /// <summary>
        /// 获取用户属性
        /// </summary>
        /// <param name="field">用户字段</param>
        /// <param name="filter">过滤条件</param>
        /// <returns>属性值</returns>
        public static object GetUserProp(string field, string filter)
        {
            return GetUserProp(field, filter, "");
        }

        /// <summary>
        /// 获取用户属性
        /// </summary>
        /// <param name="field">用户字段</param>
        /// <param name="filter">过滤条件</param>
        /// <param name="defaultValue">缺省值</param>
        /// <returns>属性值</returns>
        public static object GetUserProp(string field, string filter, object defaultValue)
        {
            DataRow[] drs = MemberTable.Select(filter);
            if (drs != null && drs.Length > 0)
                return drs[0][field];
            else
                return defaultValue;
        }

        //处理拼音的特殊情况
        public static string ProcessSpell(string s)
        {
            s = s.Replace("zh", "z");
            s = s.Replace("sh", "s");
            s = s.Replace("ch", "c");
            s = s.Replace("g ", " ");
            if (s.EndsWith("g"))
                s = s.Substring(0, s.Length - 1);
            return s;
        }

        /// <summary>
        /// 动态调用的WebService
        /// </summary>
        public class DynWebService
        {
            public object Instance;
            public Type MethodType;
            public string Url = "";
        }
    }

    /// <summary>
    /// 一个配置项
    /// </summary>
    [MappingTo("Option"), Key("Name")]
    public class XmlOption : XmlItem
    {
        /// <summary>
        /// 配置项名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 配置项值
        /// </summary>
        public string Value;
    }

    /// <summary>
    /// 一个配置项集合
    /// </summary>
    [MappingTo("Options"), XmlItemType(typeof(XmlOption))]
    public class XmlOptions : XmlItemCollection
    {
        /// <summary>
        /// 通过集合元素的序号引用配置项
        /// </summary>
        public new XmlOption this[int index]
        {
            get { return (XmlOption)(InnerList[index]); }
            set { InnerList[index] = value; }
        }

        /// <summary>
        /// 通过名称引用配置项
        /// </summary>
        public XmlOption this[string Name]
        {
            get
            {
                int index = IndexOf(Name);
                if (index == -1)
                    return null;
                return (XmlOption)(InnerList[index]);
            }
            set
            {
                int index = IndexOf(Name);
                InnerList[index] = value;
            }
        }
    }

    [MappingTo("Data")]
    public class XmlData : XmlItem
    {
        public string Value;
    }
}
