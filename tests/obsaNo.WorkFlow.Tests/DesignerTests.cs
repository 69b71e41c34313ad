using System;
using System.Data;
using obsaNo.WorkFlow;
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
            SqlEntry.ExecuteNonQuery(Tools.Database, "Insert Into Customer_List (AppId, Name, Number) Values (1, N'北京公司', 'KH" + year + "9041')");
            Assert.Equal("KH" + year + "9042", Tools.GetSerialNumber(Tools.Database, "Customer", 0, "1", "0"));
        }

        [Fact]
        public void FullWidthCharactersBecomeHalfWidth()
        {
            Assert.Equal("AB12,x", Tools.GetHalfString("ＡＢ１２，x"));
        }
    }
}
