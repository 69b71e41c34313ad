/*
 * Checks the designer's non-visual helpers against the shared test server: the login reply loaded
 * into static Tools data, serial numbers, SQL text, row-to-model conversion and full-width to
 * half-width text. The constructor points the static Tools at the server and application 1 before
 * each test. Login posts WFDLogin and hands the reply to Tools.LoadData, whose return value is the
 * login status.
 */
using System;
using System.Data;
using obsaNo.WorkFlow;
using obsaNo.WorkFlow.XmlObject;
using BraraTia.Utils;
using Xunit;

namespace obsaNo.WorkFlow.Tests
{
    [Collection("Server")]
    public class DesignerTests
    {
        private readonly ServerFixture server;

        public DesignerTests(ServerFixture server)
        {
            this.server = server;
            Tools.AppUrl = server.Url;
            Tools.AppId = "1";
        }

        private string Login(string account, string password)
        {
            object obj = Tools.Post(Tools.AppUrl, "WFDLogin", new object[] { Tools.AppId, account, password, Tools.RequestKey });
            // LoadData fills Tools' static tables from the reply and returns the status, "OK" on
            // success.
            return Tools.LoadData(obj.ToString());
        }

        [Fact]
        public void LoginLoadsTheDesignerData()
        {
            Assert.Equal("OK", Login("admin", "admin"));
            Assert.Equal(1, Tools.UserRole);
            Assert.True(Tools.ShowImportButton);
            Assert.Equal("示例公司", Tools.RootName);
            Assert.Equal(2, Tools.WorkFlowType.Rows.Count);
            Assert.Equal(3, Tools.MemberTable.Rows.Count);
            // Exactly one filter field row matches this form and field name.
            Assert.Single(Tools.WorkFlowFilterFields.Select("FormId=1 And FieldName='CreateOwner_Title'"));
            Assert.Equal(2, Tools.SmartForm.Tables.Count);
            Assert.Equal("请假天数", Tools.SmartForm.Tables["请假申请"].Columns["Days"].Caption);
            Assert.Equal(3, Tools.RightTable.Rows.Count);
        }

        [Fact]
        public void SerialNumbersFollowTheRulesInTheDatabase()
        {
            Assert.Equal("OK", Login("admin", "admin"));
            string year = DateTime.Now.Year.ToString();
            // With KH<year>9041 stored, the next customer serial for application 1 is one higher,
            // KH<year>9042.
            SqlEntry.ExecuteNonQuery(Tools.Database, "Insert Into Customer_List (AppId, Name, Number) Values (1, N'北京公司', 'KH" + year + "9041')");
            Assert.Equal("KH" + year + "9042", Tools.GetSerialNumber(Tools.Database, "Customer", 0, "1", "0"));
        }

        [Fact]
        public void SqlTextKeepsKeywordNamesDatesAndMondayWeeks()
        {
            XmlFieldCollection fields = new XmlFieldCollection();
            // End is a keyword, so it is bracketed in insert and update text while its Name stays
            // bare.
            fields.Add("End", 1);
            Assert.Equal("([End]) Values (1)", fields.InsertFormat);
            Assert.Equal("[End]=1", fields.UpdateFormat);
            Assert.Equal("End", fields["End"].Name);
            DateTime when = new DateTime(2026, 12, 14, 9, 30, 0);
            // Dates become "yyyy-MM-dd HH:mm:ss" text; a date comparison cuts both sides to
            // minutes with CONVERT style 20 at 16 characters.
            Assert.Equal("Update T Set D = '2026-12-14 09:30:00' Where Id=1", SqlHelper.GetUpdateSqlString("T", "D", when, "Id=1"));
            Assert.Equal("CONVERT(varchar(16),D,20)='2026-12-14 09:30'", SqlHelper.GetDateCompare("D", "=", when));
            // Days back to Monday are (DayOfWeek + 6) % 7: Sunday (0) gives 6, Monday (1) gives 0,
            // so weeks run Monday to Sunday.
            DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            string range = "CONVERT(varchar(10),D,20)>='{0:yyyy-MM-dd}' And CONVERT(varchar(10),D,20)<='{1:yyyy-MM-dd}'";
            Assert.Equal(string.Format(range, monday, monday.AddDays(6)), SqlHelper.GetDateFilter("D", DateMode.ThisWeek));
            Assert.Equal(string.Format(range, monday.AddDays(-7), monday.AddDays(-1)), SqlHelper.GetDateFilter("D", DateMode.PrevWeek));
        }

        /// <summary>
        /// A decimal and a double property, so both null conversions are checked.
        /// </summary>
        public class Priced
        {
            public decimal Price { get; set; }
            public double Rate { get; set; }
        }

        [Fact]
        public void NullsBecomeZerosAndAFailedCallAFailedQuery()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Price", typeof(decimal));
            table.Columns.Add("Rate", typeof(double));
            table.Rows.Add(DBNull.Value, DBNull.Value);
            Priced row = AppObjects.DataTableToListModel<Priced>(table)[0];
            Assert.Equal(new object[] { 0m, 0d }, new object[] { row.Price, row.Rate });
            // A post that cannot reach a server returns -1 instead of throwing.
            Assert.Equal(-1, Tools.PostExecuteSqlQuery("http://127.0.0.1:9/WorkFlowService.asmx", "Select 1"));
        }

        [Fact]
        public void FullWidthCharactersBecomeHalfWidth()
        {
            Assert.Equal("AB12,x", Tools.GetHalfString("ＡＢ１２，x"));
        }
    }
}
