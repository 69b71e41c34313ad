using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BraraTia.Utils;
using DevExpress.XtraEditors;
using Lassalle.Flow;
using Xunit;

namespace obsaNo.WorkFlow.Tests
{
    /// <summary>The designer's jobs, driven through its forms as the program joins them.</summary>
    public class DesignerJobTests : IClassFixture<ServerFixture>, IDisposable
    {
        private readonly string optionsFile = FileHelper.CurrentProcessDirectory.Replace('\\', '/') + "Options.xml";

        public DesignerJobTests(ServerFixture server)
        {
            Tools.Options = new XmlOptions();
            Tools.Options.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Options.xml"));
            Tools.Options["AppUrl"].Value = server.Url;
        }

        public void Dispose()
        {
            foreach (WorkFlowForm form in designers)
                if (!form.IsDisposed) Gui.Run(form.Close, DialogResult.Yes);
            File.Delete(optionsFile);
        }

        private readonly List<WorkFlowForm> designers = new List<WorkFlowForm>();

        private WorkFlowForm OpenDesigner(string account, string password)
        {
            Assert.Equal("OK", LogIn(account, password)[0]);
            WorkFlowForm form = new WorkFlowForm();
            designers.Add(form);
            form.Show();
            return form;
        }

        private static void Click(object form, string item)
        {
            Gui.Get<DevExpress.XtraBars.BarItem>(form, item).PerformClick();
        }

        private static void Ok(Form dialog)
        {
            Gui.Call(dialog, "btnOk_Click", null, EventArgs.Empty);
        }

        /// <summary>Chooses the first form and a flow in WorkFlowSelectForm: a new one named name, or the existing one at index.</summary>
        private static List<string> Choose(WorkFlowForm form, string name, int index = 0, bool reload = false)
        {
            return Gui.Run(() => Click(form, "btnSelectForm"), onDialog: dialog =>
            {
                if (reload) Gui.Call(dialog, "btnReload_Click", null, EventArgs.Empty);
                Gui.Get<ImageComboBoxEdit>(dialog, "ddlForms").SelectedIndex = 1;
                Gui.Get<ImageComboBoxEdit>(dialog, "ddlFlows").SelectedIndex = index;
                if (name != null) Gui.Get<TextEdit>(dialog, "txtFlowName").Text = name;
                Ok(dialog);
            });
        }

        private static void Select(AddFlow flow, int x, int y)
        {
            Gui.Mouse(flow, "Down", x, y);
            Gui.Mouse(flow, "Up", x, y);
        }

        private static Node Find(AddFlow flow, string text)
        {
            for (int i = 0; i < flow.Nodes.Count; i++)
                if (flow.Nodes[i].Text == text) return flow.Nodes[i];
            return null;
        }

        private List<string> LogIn(string account, string password, DialogResult answer = DialogResult.Cancel)
        {
            LoginForm login = new LoginForm();
            Gui.Get<TextEdit>(login, "txtAccount").Text = account;
            Gui.Get<TextBox>(login, "txtPassword").Text = password;
            List<string> shown = Gui.Run(() => Gui.Call(login, "btnOk_Click", null, EventArgs.Empty), answer);
            shown.Add(login.DialogResult.ToString());
            login.Dispose();
            return shown;
        }

        [Fact]
        public void StartRefusesASecondInstanceAndReportsMissingOptions()
        {
            Assert.False(File.Exists(optionsFile));
            Assert.Equal(new[] { "配置文件 Options.xml 丢失" }, Gui.Run(() => Gui.Call(typeof(StartPoint), "Main")));
            Assert.Equal(new[] { "工作流设计器已经在运行了" }, Gui.Run(() => Gui.Call(typeof(StartPoint), "Main")));
        }

        [Fact]
        public void LogInSavesTheAccountAndRefusesBadInput()
        {
            Assert.Equal(new[] { "OK" }, LogIn("admin", "admin"));
            XmlOptions saved = new XmlOptions();
            saved.Load(optionsFile);
            Assert.Equal("admin", saved["Account"].Value);
            Assert.Equal("admin", CryptoHelper.DesDecrypt(saved["Password"].Value, Tools.GetPublicKey()));
            Assert.Equal(Tools.Options["LinkColor"].Value, saved["LinkColor"].Value);

            Assert.StartsWith("错误：", LogIn("admin", "wrong")[0]);
            Assert.Equal(new[] { "请输入登录帐号", "None" }, LogIn(" ", "admin"));
            Tools.Options["AppUrl"].Value = "http://127.0.0.1:9/WorkFlowService.asmx";
            Assert.Equal(new[] { "无法连接应用服务器，请检查网络后重试", "None" }, LogIn("admin", "admin"));
        }
    
        [Fact]
        public void ANonAdministratorSeesDesignDisabled()
        {
            WorkFlowForm form = OpenDesigner("zhangsan", "123456");
            Assert.False(Gui.Get<DevExpress.XtraBars.BarItem>(form, "btnSelectForm").Enabled);
            Assert.Equal("只有管理员才能创建或修改流程", Gui.Get<DevExpress.XtraBars.BarStaticItem>(form, "lblStatus").Caption);
            Assert.Equal(DevExpress.XtraBars.BarItemVisibility.Never, Gui.Get<DevExpress.XtraBars.BarItem>(form, "btnImportData").Visibility);
        }

        [Fact]
        public void ANewFlowNeedsANameAndStartsWithStartAndEnd()
        {
            WorkFlowForm form = OpenDesigner("admin", "admin");
            Assert.Equal(new[] { "请为新建的工作流指定名称" }, Choose(form, ""));
            Assert.Empty(Choose(form, "请假审批"));
            AddFlow flow = Gui.Get<AddFlow>(form, "flow");
            Assert.Equal(2, flow.Nodes.Count);
            Assert.Equal("结束", Find(flow, "开始").Links[0].Dst.Text);
            Assert.Equal("操作：新建｜智能表单：请假申请｜流程名称：请假审批", Gui.Get<DevExpress.XtraBars.BarStaticItem>(form, "lblStatus").Caption);
        }

        [Fact]
        public void DrawingAddsMovesLinksDeletesUndoesZoomsAndShowsTheGrid()
        {
            WorkFlowForm form = OpenDesigner("admin", "admin");
            Choose(form, "请假审批");
            AddFlow flow = Gui.Get<AddFlow>(form, "flow");
            Gui.Mouse(flow, "DoubleClick", 200, 200);
            Assert.Equal(new RectangleF(150, 185, 100, 30), Find(flow, "节点1").Rect);
            Cursor.Position = new Point(form.Left + 300, form.Top + 46 + 300);
            Gui.Get<ToolStripMenuItem>(form, "mnuNew").PerformClick();
            Assert.Equal(new PointF(250, 285), Find(flow, "节点2").Location);

            Gui.Drag(flow, 200, 200, 250, 220);
            Assert.Equal(new PointF(200, 205), Find(flow, "节点1").Location);
            Gui.Drag(flow, 250, 220, 300, 300);
            Assert.Equal("节点2", Find(flow, "节点1").Links[0].Dst.Text);

            Select(flow, 50, 50);
            Assert.Equal(new[] { "开始和结束节点不允许删除" }, Gui.Run(() => Click(form, "btnDelete")));
            Select(flow, 300, 300);
            Click(form, "btnDelete");
            Assert.Null(Find(flow, "节点2"));
            Assert.Equal(0, Find(flow, "节点1").Links.Count);
            Click(form, "btnUndo");
            Assert.Equal(1, Find(flow, "节点1").Links.Count);
            Click(form, "btnRedo");
            Assert.Null(Find(flow, "节点2"));

            Click(form, "btnZoomIn");
            Click(form, "btnZoomIn");
            Assert.Equal(1.4f, flow.Zoom.X, 3);
            Click(form, "btnZoomOut");
            Assert.Equal(1.2f, flow.Zoom.Y, 3);
            Click(form, "btnZoom");
            Assert.Equal(1f, flow.Zoom.X);
            Click(form, "btnShowGrid");
            Assert.True(flow.Grid.Draw && flow.Grid.Snap);
            Click(form, "btnShowGrid");
            Assert.False(flow.Grid.Draw);
        }

        [Fact]
        public void ExitAsksToConfirm()
        {
            WorkFlowForm form = OpenDesigner("admin", "admin");
            Assert.Equal(new[] { "确定退出工作流设计器？" }, Gui.Run(form.Close, DialogResult.No));
            Assert.True(form.Visible);
            Gui.Run(form.Close, DialogResult.Yes);
            Assert.True(form.IsDisposed);
        }
    }
}
