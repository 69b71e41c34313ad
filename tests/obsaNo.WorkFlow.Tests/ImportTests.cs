using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using BraraTia.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using Lassalle.Flow;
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

        /// <summary>Writes an .xlsx workbook: "#name" starts a sheet, each other line is a comma-separated row.</summary>
        private string Xlsx(string name, params string[] lines)
        {
            string file = Path.Combine(folder, name);
            const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main", Rel = "http://schemas.openxmlformats.org/package/2006/relationships";
            const string Doc = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            StringBuilder types = new StringBuilder(), sheets = new StringBuilder(), rels = new StringBuilder();
            using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                int n = 0, r = 0;
                StringBuilder data = null;
                Action flush = () => { if (data != null) Put(zip, "xl/worksheets/sheet" + n + ".xml", "<worksheet xmlns=\"" + Main + "\"><sheetData>" + data + "</sheetData></worksheet>"); };
                foreach (string line in lines)
                {
                    if (line.StartsWith("#"))
                    {
                        flush();
                        n++;
                        r = 0;
                        data = new StringBuilder();
                        types.AppendFormat("<Override PartName=\"/xl/worksheets/sheet{0}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>", n);
                        sheets.AppendFormat("<sheet name=\"{0}\" sheetId=\"{1}\" r:id=\"rId{1}\"/>", line.Substring(1), n);
                        rels.AppendFormat("<Relationship Id=\"rId{0}\" Type=\"{1}/worksheet\" Target=\"worksheets/sheet{0}.xml\"/>", n, Doc);
                        continue;
                    }
                    data.AppendFormat("<row r=\"{0}\">", ++r);
                    string[] cells = line.Split(',');
                    for (int c = 0; c < cells.Length; c++)
                        if (cells[c] != "") data.AppendFormat("<c r=\"{0}{1}\" t=\"inlineStr\"><is><t>{2}</t></is></c>", (char)('A' + c), r, cells[c]);
                    data.Append("</row>");
                }
                flush();
                Put(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" + types + "</Types>");
                Put(zip, "_rels/.rels", "<Relationships xmlns=\"" + Rel + "\"><Relationship Id=\"rId1\" Type=\"" + Doc + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Put(zip, "xl/workbook.xml", "<workbook xmlns=\"" + Main + "\" xmlns:r=\"" + Doc + "\"><sheets>" + sheets + "</sheets></workbook>");
                Put(zip, "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + Rel + "\">" + rels + "</Relationships>");
            }
            return file;
        }

        private static void Put(ZipArchive zip, string entry, string xml)
        {
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry).Open(), new UTF8Encoding(false)))
                writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
        }

        /// <summary>Maps each "column=caption" as ImportFieldMappingForm and the wizard do.</summary>
        private static ImportTable Importer(string table, string file, string sheet, string filter, bool asPublic, bool replace, params string[] map)
        {
            AppObjects.InitImportFields(table);
            Hashtable fields = new Hashtable();
            foreach (string pair in map)
                fields.Add(pair.Split('=')[0], AppObjects.GetMapField(pair.Split('=')[1]));
            return new ImportTable(Tools.Database, file, sheet, filter, fields, table, asPublic, replace);
        }

        private static int Import(string table, string file, string sheet, string filter, bool asPublic, bool replace, params string[] map)
        {
            return Importer(table, file, sheet, filter, asPublic, replace, map).StartImport();
        }

        private static string Id(string table, string name)
        {
            SqlEntry.ExecuteNonQuery(Tools.Database, "Insert Into " + table + " (AppId, Name) Values (1, '" + name + "')");
            return SqlEntry.GetValue(Tools.Database, "Select Max(Id) From " + table).ToString();
        }

        private string Log()
        {
            return File.ReadAllText(logFile, Encoding.Default);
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
            ShortNameClass names = new ShortNameClass();
            Assert.Equal(new[] { "天地科技", "天地科技" }, new[] { names.GetShortName("北京省天地科技有限公司", true), names.GetShortName("朝阳市天地科技有限公司", true) });
        }
    
        [Fact]
        public void CustomersLikeAnExistingOneAreRefusedUnlessReplaced()
        {
            Assert.Equal(1, Import("Customer_List", Csv("first.csv", "名称,手机,编号", "杭州西湖科技有限公司,13700000001,KH-A1"), "csv", "", false, false, "名称=客户名称", "手机=手机", "编号=客户编号"));
            string again = Csv("again.csv", "名称,手机,业务员", "杭州西湖科技,13700000009,", "宁波港口物流,13700000001,", "温州鞋业,13700000002,张三");
            Assert.Equal(1, Import("Customer_List", again, "csv", "", true, false, "名称=客户名称", "手机=手机", "业务员=业务员"));
            Assert.Contains("杭州西湖科技无法导入，与系统现有客户重复。", Log());
            Assert.Contains("宁波港口物流无法导入，与系统现有客户重复。", Log());
            Assert.Equal(2L, Row("Select Owner From Customer_List Where Name='温州鞋业'")["Owner"]);

            string replace = Csv("replace.csv", "名称,手机,编号", "杭州西湖科技有限公司,13700000005,KH-A1", "嘉兴南湖公司,13700000006,");
            Assert.Equal(2, Import("Customer_List", replace, "csv", "", true, true, "名称=客户名称", "手机=手机", "编号=客户编号"));
            DataRow row = Row("Select Count(*) As N, Max(Mobile) As Mobile, Max(Owner) As Owner From Customer_List Where Number='KH-A1'");
            Assert.Equal(new object[] { 1L, "13700000005", 1L }, new object[] { row["N"], row["Mobile"], row["Owner"] });
            Assert.Equal(0L, Row("Select Owner From Customer_List Where Name='嘉兴南湖公司'")["Owner"]);
        }

        [Fact]
        public void ContactsAreTiedToTheirCustomerByNameAndADuplicateMobileIsRefused()
        {
            string customer = Id("Customer_List", "联系测试公司");
            string file = Csv("contacts.csv", "姓名,公司,手机,性别,类型", "王芳,联系测试公司,13800000001,女,决策人", "李雷,联系测试公司,13800000001,男,");
            Assert.Equal(1, Import("Customer_Contact", file, "csv", "", false, false, "姓名=姓名", "公司=所属客户", "手机=手机", "性别=性别", "类型=类型"));
            DataRow row = Row("Select * From Customer_Contact Where Name='王芳'");
            Assert.Equal(new object[] { long.Parse(customer), 0L, 8L, "W", "WF", 1L }, new object[] { row["CustomerId"], row["Sex"], row["Type"], row["Alpha"], row["ShortName"], row["Owner"] });
            Assert.Contains("李雷无法导入，手机重复。", Log());
        }

        [Fact]
        public void ActionsFromAnExcelSheetNeedAKnownCustomer()
        {
            Id("Customer_List", "行动测试公司");
            string file = Xlsx("actions.xlsx", "#说明", "行动记录", "#行动", "客户,方式,时间,内容,人员", "行动测试公司,电话,2026-03-01 10:00,电话回访,张三", "无此公司,电话,2026-03-02,上门拜访,张三");
            ImportTable import = Importer("Customer_Action", file, "行动", "", false, false, "客户=客户", "方式=行动类型", "时间=行动时间", "内容=行动内容", "人员=行动人员");
            Assert.Equal(1, import.StartImport());
            DataRow row = Row("Select * From Customer_Action Where Memo='电话回访'");
            Assert.Equal(new object[] { 7L, 2L, -1L }, new object[] { row["Type"], row["UserId"], row["ContactId"] });
            Assert.StartsWith("2026-03-01 10:00", row["ActionDate"].ToString());
            Assert.Equal("上门拜访", import.failedTable.Rows[0]["内容"]);
            Assert.Contains("未找到对应的客户信息，无法导入", Log());
        }

        [Fact]
        public void ProductsGetTheirTypeAndReplaceUpdatesTheMatchingOne()
        {
            string file = Csv("products.csv", "名称,编码,类型,售价", "测试软件,P-001,软件,99.5", "测试服务,P-002,服务,abc");
            Assert.Equal(2, Import("Sales_Product_List", file, "csv", "", false, false, "名称=产品名称", "编码=产品编码", "类型=产品类型", "售价=产品售价"));
            Assert.Equal(2L, Row("Select Type From Sales_Product_List Where Code='P-002'")["Type"]);
            Assert.Equal(0.0, Convert.ToDouble(Row("Select Price From Sales_Product_List Where Code='P-002'")["Price"]));

            Assert.Equal(1, Import("Sales_Product_List", Csv("update.csv", "名称,编码,售价", "测试软件新版,P-001,120"), "csv", "", false, true, "名称=产品名称", "编码=产品编码", "售价=产品售价"));
            DataRow row = Row("Select Count(*) As N, Max(Name) As Name, Max(Type) As Type, Max(Price) As Price From Sales_Product_List Where Code='P-001'");
            Assert.Equal(new object[] { 1L, "测试软件新版", 1L, 120.0 }, new object[] { row["N"], row["Name"], row["Type"], Convert.ToDouble(row["Price"]) });
        }

        [Fact]
        public void ExternalTablesAreReadWithTheirHeaderAndFilter()
        {
            string xlsx = Xlsx("table.xlsx", "#A", "名称,数量,数量", "甲,1,", "乙,5,", "丙,9,");
            string csv = Csv("table.csv", "名称,数量", "甲,1", "乙,5", "丙,9");
            DataTable all = Tools.ImportAsTable(xlsx, 0);
            Assert.Equal(new object[] { "名称", "数量", "数量_", 3 }, new object[] { all.Columns[0].ColumnName, all.Columns[1].ColumnName, all.Columns[2].ColumnName, all.Rows.Count });
            Assert.Equal(2, Tools.ImportAsTable(xlsx, 0, 2).Rows.Count);
            Assert.Null(Tools.ImportAsTable(xlsx, 1));
            Assert.Null(Tools.ImportAsTable(csv, 0));
            Assert.Equal(2, Tools.ImportAsTable(Xlsx("one.xlsx", "#A", "名称", "甲", "乙"), 0).Rows.Count);
            foreach (string file in new[] { xlsx, csv })
            {
                DataTable some = Tools.GetExternalDataTable(file, file == csv ? "csv" : "A", "数量 > '3'", 0);
                Assert.Equal(new object[] { 2, "乙" }, new object[] { some.Rows.Count, some.Rows[0]["名称"] });
                Assert.Equal("数量", Tools.GetDataTableSchema(file, file == csv ? "csv" : "A").Columns[1].ColumnName);
            }
            Assert.Null(Tools.GetExternalDataTable(Csv("table.txt", "名称"), "", "", 0));
        }

        [Fact]
        public void RecordsSaveOnceAndReadTheirOwnRow()
        {
            SqlRecord record = new SqlRecord(Tools.Database, "Sales_Product_List");
            record["AppId"] = 1;
            record["Name"] = "记录产品";
            record["Code"] = null;
            int id = record.Save();
            record["Name"] = "记录产品二";
            Assert.Equal(id, record.Save());
            Assert.True(record.Inserted);
            Assert.Equal(1, SqlEntry.Count(Tools.Database, "Sales_Product_List", "Name Like '记录产品%'"));
            int other = Convert.ToInt32(Id("Sales_Product_List", "记录后一个"));
            record.ChangeId(other, true);
            Assert.Equal("记录后一个", record["Name"]);
            Assert.Equal(9, new SqlRecord(Tools.Database, "NoSuchTable", 9).IdValue);
        }

        [Fact]
        public void MappingCaptionsIncludeCustomFields()
        {
            SqlEntry.ExecuteNonQuery(Tools.Database, "Insert Into System_CustomFields (AppId, TableName, CustomFieldName, CustomFieldCaption) Values (1, 'Customer_Action', 'Result', '行动结果')");
            AppObjects.InitImportFields("Customer_Action");
            Assert.Equal(new[] { "ActionDate", "Result", "" }, new[] { AppObjects.GetMapField("行动时间"), AppObjects.GetMapField("行动结果"), AppObjects.GetMapField("客户名称") });
        }
    
        [Fact]
        public void FieldMappingGuessesByNameAndKeepsOneLinkPerField()
        {
            AppObjects.InitImportFields("Customer_List");
            ImportFieldMappingForm form = new ImportFieldMappingForm();
            form.srcColumns = new[] { "客户名称", "电话号码", "传真" };
            form.destColumns = AppObjects.FieldNames;
            form.Show();
            AddFlow flow = Gui.Get<AddFlow>(form, "flowAppoint");
            Assert.Equal(new object[] { "客户名称", "电话", 0 }, new object[] { flow.Nodes[0].Links[0].Dst.Text, flow.Nodes[1].Links[0].Dst.Text, flow.Nodes[2].Links.Count });
            Gui.Drag(flow, 54, 99, 414, 19);
            Assert.Equal(0, flow.Nodes[2].Links.Count);
            Gui.Drag(flow, 54, 99, 414, 139);
            Assert.Equal("手机", flow.Nodes[2].Links[0].Dst.Text);
            Gui.Drag(flow, 54, 19, 414, 219);
            Assert.Equal(1, flow.Nodes[0].Links.Count);
            Gui.Mouse(flow, "Down", 169, 89);
            Gui.Call(form, "btnDeleteLink_Click", null, EventArgs.Empty);
            Gui.Call(form, "btnOk_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "客户名称", "", "手机" }, new[] { form.MapFields["客户名称"], form.MapFields["电话号码"], form.MapFields["传真"] });
            Gui.Call(form, "btnReset_Click", null, EventArgs.Empty);
            Assert.Equal(new object[] { 0, "手机" }, new object[] { flow.Nodes[1].Links.Count, flow.Nodes[2].Links[0].Dst.Text });
            form.Dispose();
        }

        [Fact]
        public void TheWizardFromTheDesignerImportsAMappedFilteredFile()
        {
            Tools.Options = new XmlOptions();
            Tools.Options.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Options.xml"));
            WorkFlowForm designer = new WorkFlowForm();
            designer.Show();
            Gui.Get<BarItem>(designer, "btnImportData").PerformClick();
            ImportWizardForm wizard = null;
            foreach (Form form in Application.OpenForms)
                if (form is ImportWizardForm) wizard = (ImportWizardForm)form;
            WizardControl steps = Gui.Get<WizardControl>(wizard, "wizardControl1");
            Gui.Get<RadioGroup>(wizard, "rgImportType").EditValue = "Sales_Product_List";
            steps.Next();

            ButtonEdit file = Gui.Get<ButtonEdit>(wizard, "beFile");
            WizardPage mapping = Gui.Get<WizardPage>(wizard, "wizardPage2");
            // A sheet chosen after the mapping of another must be mapped again.
            file.Text = Xlsx("wizard.xlsx", "#A", "产品名称", "甲", "#B", "产品编码", "乙");
            Gui.Call(wizard, "ReadyToImport");
            steps.Next();
            Gui.Run(() => Gui.Call(wizard, "btnMapFields_Click", null, EventArgs.Empty), onDialog: dialog => Gui.Call(dialog, "btnOk_Click", null, EventArgs.Empty));
            Assert.True(mapping.AllowNext);
            steps.Back();
            Gui.Get<ComboBoxEdit>(wizard, "ddlTables").SelectedIndex = 1;
            Assert.False(mapping.AllowNext);
            file.Text = Csv("wizard.txt", "产品名称");
            Gui.Call(wizard, "ReadyToImport");
            Assert.False(Gui.Get<WizardPage>(wizard, "wizardPage1").AllowNext);
            file.Text = Csv("wizard.csv", "产品名称,产品编码,产品售价", "向导软件,W-1,10", "向导服务,W-2,50", "向导硬件,W-3,90");
            Gui.Call(wizard, "ReadyToImport");
            Assert.Equal(new object[] { "csv" }, Gui.Get<ComboBoxEdit>(wizard, "ddlTables").Properties.Items.ToArray());
            steps.Next();

            Assert.False(mapping.AllowNext);
            Gui.Run(() => Gui.Call(wizard, "btnMapFields_Click", null, EventArgs.Empty), onDialog: dialog => Gui.Call(dialog, "btnOk_Click", null, EventArgs.Empty));
            Assert.True(mapping.AllowNext);
            steps.Next();

            DevExpress.XtraGrid.GridControl grid = Gui.Get<DevExpress.XtraGrid.GridControl>(wizard, "gridControl1");
            Assert.Equal(3, ((DataTable)grid.DataSource).Rows.Count);
            Func<string, List<string>> filter = text => Gui.Run(() => Gui.Call(wizard, "btnSetFilter_Click", null, EventArgs.Empty), onDialog: dialog =>
            {
                Gui.Get<FilterControl>(dialog, "filterControl1").FilterString = text;
                Gui.Call(dialog, "btnOk_Click", null, EventArgs.Empty);
            });
            Assert.Contains("NoSuchColumn", filter("[NoSuchColumn] = 'x'")[0]);
            Assert.Empty(filter("[产品售价] > '20'"));
            Assert.Equal(2, ((DataTable)grid.DataSource).Rows.Count);
            steps.Next();

            LabelControl working = Gui.Get<LabelControl>(wizard, "lblWorking");
            for (DateTime until = DateTime.Now.AddSeconds(30); working.Text != "数据导入完毕" && DateTime.Now < until; )
                Application.DoEvents();
            Assert.Equal("数据导入完毕", working.Text);
            Assert.Equal("2", Gui.Get<ProgressBarControl>(wizard, "progressBar").Text);
            Assert.Equal(2, SqlEntry.Count(Tools.Database, "Sales_Product_List", "Code Like 'W-%'"));
            // Closed while a second import runs, the form stops it and waits for its thread.
            steps.Back();
            steps.Next();
            wizard.Close();
            Assert.False(Gui.Get<System.Threading.Thread>(wizard, "tImport").IsAlive);
            Gui.Run(designer.Close, System.Windows.Forms.DialogResult.Yes);
        }
    }
}
