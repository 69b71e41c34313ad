using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using BraraTia.Utils;
using Xunit;

namespace obsaNo.WorkFlow.Tests
{
    /// <summary>The import of CSV and Excel files into the CRM database, through ImportTable as the wizard builds it.</summary>
    [Collection("Server")]
    public class ImportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));
        private readonly string logFile = FileHelper.CurrentProcessDirectory.Replace('\\', '/') + "ImportLog.txt";

        public ImportTests(ServerFixture server)
        {
            Directory.CreateDirectory(folder);
            Tools.AppUrl = server.Url;
            Tools.AppId = "1";
            object obj = Tools.Post(Tools.AppUrl, "WFDLogin", new object[] { Tools.AppId, "admin", "admin", Tools.RequestKey });
            Assert.Equal("OK", Tools.LoadData(obj.ToString()));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
            File.Delete(logFile);
        }

        private string Csv(string name, params string[] lines)
        {
            string file = Path.Combine(folder, name);
            File.WriteAllText(file, string.Join("\r\n", lines) + "\r\n");
            return file;
        }

        /// <summary>Maps each "column=caption" as ImportFieldMappingForm and the wizard do, then imports.</summary>
        private static int Import(string table, string file, string sheet, string filter, bool asPublic, bool replace, params string[] map)
        {
            AppObjects.InitImportFields(table);
            Hashtable fields = new Hashtable();
            foreach (string pair in map)
                fields.Add(pair.Split('=')[0], AppObjects.GetMapField(pair.Split('=')[1]));
            return new ImportTable(Tools.Database, file, sheet, filter, fields, table, asPublic, replace).StartImport();
        }

        private static DataRow Row(string sql)
        {
            DataTable table = SqlEntry.GetDataTable(Tools.Database, sql);
            return table.Rows.Count == 0 ? null : table.Rows[0];
        }

        [Fact]
        public void CustomersGetSpellingANumberAndAnOwner()
        {
            string file = Csv("customers.csv", "名称,手机,类型,来源,省份", "重庆长江贸易,13900000001,重要客户,电话营销,北京", "上海东方公司,13900000002,,,");
            Assert.Equal(2, Import("Customer_List", file, "csv", "", false, false, "名称=客户名称", "手机=手机", "类型=客户类型", "来源=客户来源", "省份=省份"));
            DataRow row = Row("Select * From Customer_List Where Name='重庆长江贸易'");
            Assert.Equal(new object[] { "ZQCJMY", "C", "zon qin can jian mao yi", "13900000001", 5L, 6L, 1L, 1L },
                new object[] { row["Spell"], row["Alpha"], row["FullSpell"], row["Mobile"], row["Type"], row["OriginType"], row["Area1"], row["Owner"] });
            Assert.Matches("^KH" + DateTime.Now.Year + @"\d{4}$", row["Number"].ToString());
            Assert.Equal("S", Row("Select Alpha From Customer_List Where Name='上海东方公司'")["Alpha"]);
        }
    }
}
