using System;
using System.Data;
using obsaNo.WorkFlow;
using BraraTia.Utils;
using Xunit;

namespace obsaNo.WorkFlow.Tests
{
    public class DesignerTests : IClassFixture<ServerFixture>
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
        public void LoginIsRefusedWithTheServersError()
        {
            Assert.StartsWith("错误：", Login("admin", "wrong"));
            Assert.StartsWith("错误：", Tools.Post(Tools.AppUrl, "WFDLogin", new object[] { "1", "admin", "admin", "other key" }).ToString());
            Assert.Null(Tools.Post("http://127.0.0.1:9/WorkFlowService.asmx", "WFDLogin", new object[] { "1", "admin", "admin", Tools.RequestKey }));
        }

        [Fact]
        public void SavedFlowIsDrawnAgainAfterReloadAndDeleted()
        {
            Assert.Equal("OK", Login("admin", "admin"));
            WebFlow flow = new WebFlow();
            flow.flowName = "请假审批";
            foreach (string text in new string[] { "开始", "经理审批", "结束" })
            {
                XmlStep step = new XmlStep();
                step.text = text;
                flow.Steps.Add(step);
            }
            XmlAction action = new XmlAction();
            action.from = "开始";
            action.to = "经理审批";
            action.actionFilter = "[Days] > 3";
            flow.Actions.Add(action);
            string xml = flow.ToXmlString().Replace("\r", "").Replace("\n", "").Replace("\t", "");
            string result = Tools.Post(Tools.AppUrl, "SaveWorkFlow", new object[] { "1", 1, 0, xml, new byte[] { 1, 2 }, Tools.RequestKey }).ToString();
            Assert.StartsWith("OK ", result);
            int id = int.Parse(result.Split(' ')[1]);
            Assert.Equal("OK " + id, Tools.Post(Tools.AppUrl, "SaveWorkFlow", new object[] { "1", 1, id, xml, new byte[] { 1 }, Tools.RequestKey }).ToString());

            Assert.Equal("OK", Login("admin", "admin"));
            DataRow[] rows = Tools.WorkFlowChart.Select("Id=" + id);
            Assert.Equal("请假审批", rows[0]["Name"]);
            WebFlow back = new WebFlow();
            back.FromXmlString(rows[0]["FlowXml"].ToString().Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\""));
            Assert.Equal(3, back.Steps.Count);
            Assert.Equal("[Days] > 3", back.Actions[0].actionFilter);
            string count = CryptoHelper.DesEncrypt("Select Count(*) From WorkFlow_Node_Actions Where SettingId=" + id, Tools.SqlKey);
            Assert.Equal("1", Tools.Post(Tools.AppUrl, "GetDataList", new object[] { count, Tools.RequestKey }));

            Tools.PostExecuteSqlQuery(Tools.AppUrl, string.Format("Delete From WorkFlow_Node_Actions Where SettingId={0};Delete From WorkFlow_Node_Settings Where Id={0}", id));
            Assert.Equal("0", Tools.Post(Tools.AppUrl, "GetDataList", new object[] { count, Tools.RequestKey }));
            Assert.Equal("OK", Login("admin", "admin"));
            Assert.Empty(Tools.WorkFlowChart.Select("Id=" + id));
        }

        [Fact]
        public void FilterConditionsAreCheckedByTheServer()
        {
            Assert.True(Tools.PostExecuteSqlQuery(Tools.AppUrl, "Select Count(*) From WorkFlow_List Where AppId<0 And [Days] > 3") >= 0);
            Assert.Equal(-1, Tools.PostExecuteSqlQuery(Tools.AppUrl, "Select Count(*) From WorkFlow_List Where AppId<0 And [NoSuchField] = 'x'"));
        }

        [Fact]
        public void SerialNumbersFollowTheRulesInTheDatabase()
        {
            Assert.Equal("OK", Login("admin", "admin"));
            string year = DateTime.Now.Year.ToString();
            Assert.Equal("KH" + year + "0001", Tools.GetSerialNumber(Tools.Database, "Customer", 0, "1", "0"));
            SqlEntry.ExecuteNonQuery(Tools.Database, "Insert Into Customer_List (AppId, Name, Number) Values (1, N'北京公司', 'KH" + year + "0041')");
            Assert.Equal("KH" + year + "0042", Tools.GetSerialNumber(Tools.Database, "Customer", 0, "1", "0"));
        }

        [Fact]
        public void FullWidthCharactersBecomeHalfWidth()
        {
            Assert.Equal("AB12,x", Tools.GetHalfString("ＡＢ１２，x"));
        }
    }
}
