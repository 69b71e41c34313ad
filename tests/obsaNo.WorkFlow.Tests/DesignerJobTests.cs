/*
 * Drives the workflow designer end to end against the shared test server: logging in, choosing a
 * flow, drawing, editing node and link properties, styling, checking, saving and deleting flows.
 * Each test rests on LogIn, which fills the login form and runs its OK handler, and on Gui.Run,
 * which answers message boxes and hands other modal dialogs to a callback. Tests change the static
 * Tools.Options, which the constructor reloads and points at the server for each test. Dispose
 * closes the designers opened through OpenDesigner and deletes the saved options file, so no test
 * sees another's windows or file.
 */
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
    [Collection("Server")]
    public class DesignerJobTests : IDisposable
    {
        /// <summary>
        /// Login and the style dialog write the options here, and tests read them back from this
        /// path.
        /// </summary>
        private readonly string optionsFile = FileHelper.CurrentProcessDirectory.Replace('\\', '/') + "Options.xml";

        public DesignerJobTests(ServerFixture server)
        {
            // A fresh options object per test, so a change one test makes to the static
            // Tools.Options, such as an unreachable AppUrl, does not reach the next.
            Tools.Options = new XmlOptions();
            Tools.Options.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Options.xml"));
            Tools.Options["AppUrl"].Value = server.Url;
        }

        public void Dispose()
        {
            // Answering Yes gets past the exit confirmation so the form really closes; forms a
            // test already closed are skipped.
            foreach (WorkFlowForm form in designers)
                if (!form.IsDisposed) Gui.Run(form.Close, DialogResult.Yes);
            // Without this, the first login of any test would leave the file behind and the
            // missing-options check would fail in whichever test ran later.
            File.Delete(optionsFile);
        }

        private readonly List<WorkFlowForm> designers = new List<WorkFlowForm>();

        private WorkFlowForm OpenDesigner(string account, string password)
        {
            // Index 0 is "OK" only when no message box was shown, because LogIn appends the form's
            // DialogResult after any message texts.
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
            // Calls the OK handler directly with a null sender, so its validation messages surface
            // through the surrounding Gui.Run.
            Gui.Call(dialog, "btnOk_Click", null, EventArgs.Empty);
        }

        /// <summary>
        /// Chooses the first form and a flow in WorkFlowSelectForm: a new one named name, or the existing one at index;
        /// with reload, reloads the server's data before OK.
        /// </summary>
        private static List<string> Choose(WorkFlowForm form, string name, int index = 0, bool reload = false)
        {
            // Runs under Gui.Run so the dialog opened by the select button is filled in by the
            // callback; the returned message texts are empty when the choice is accepted.
            return Gui.Run(() => Click(form, "btnSelectForm"), onDialog: dialog =>
            {
                Gui.Get<ImageComboBoxEdit>(dialog, "ddlForms").SelectedIndex = 1;
                Gui.Get<ImageComboBoxEdit>(dialog, "ddlFlows").SelectedIndex = index;
                if (name != null) Gui.Get<TextEdit>(dialog, "txtFlowName").Text = name;
                if (reload) Gui.Call(dialog, "btnReload_Click", null, EventArgs.Empty);
                Ok(dialog);
            });
        }

        /// <summary>Opens the designer as the administrator with a new flow of the first form.</summary>
        private AddFlow Design(string name, out WorkFlowForm form)
        {
            form = OpenDesigner("admin", "admin");
            Choose(form, name);
            return Gui.Get<AddFlow>(form, "flow");
        }

        private static void Select(AddFlow flow, int x, int y)
        {
            // Down then Up at one point, with no Move between, selects what lies there without
            // dragging it.
            Gui.Mouse(flow, "Down", x, y);
            Gui.Mouse(flow, "Up", x, y);
        }

        private static Node Find(AddFlow flow, string text)
        {
            // Returns the first node with matching text, or null, which tests use to show a node
            // is gone.
            for (int i = 0; i < flow.Nodes.Count; i++)
                if (flow.Nodes[i].Text == text) return flow.Nodes[i];
            return null;
        }

        private List<string> LogIn(string account, string password, DialogResult answer = DialogResult.Cancel)
        {
            LoginForm login = new LoginForm();
            Gui.Get<TextEdit>(login, "txtAccount").Text = account;
            Gui.Get<TextBox>(login, "txtPassword").Text = password;
            // Message boxes raised by OK are answered with answer; success gives ["OK"], while a
            // refusal gives the message followed by "None".
            List<string> shown = Gui.Run(() => Gui.Call(login, "btnOk_Click", null, EventArgs.Empty), answer);
            shown.Add(login.DialogResult.ToString());
            login.Dispose();
            return shown;
        }

        [Fact]
        public void StartRefusesASecondInstanceAndReportsMissingOptions()
        {
            Assert.False(File.Exists(optionsFile));
            // With no options file the first call of Main reports it missing; the second call is
            // refused as already running, so the first call leaves that state in this process.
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
            // The password is stored DES-encrypted with the public key; decrypting it gives back
            // the one typed.
            Assert.Equal("admin", CryptoHelper.DesDecrypt(saved["Password"].Value, Tools.GetPublicKey()));
            // Options untouched by login are written out from Tools.Options too.
            Assert.Equal(Tools.Options["LinkColor"].Value, saved["LinkColor"].Value);

            Assert.StartsWith("错误：", LogIn("admin", "wrong")[0]);
            Assert.Equal(new[] { "请输入登录帐号", "None" }, LogIn(" ", "admin"));
            // The constructor restores AppUrl for later tests, so pointing it at a port with no
            // server here stays local to this test.
            Tools.Options["AppUrl"].Value = "http://127.0.0.1:9/WorkFlowService.asmx";
            Assert.Equal(new[] { "无法连接应用服务器，请检查网络后重试", "None" }, LogIn("admin", "admin"));
        }
    
        [Fact]
        public void ANonAdministratorSeesDesignDisabled()
        {
            // A non-administrator can log in and open the designer, but design is locked and
            // import is hidden.
            WorkFlowForm form = OpenDesigner("zhangsan", "123456");
            Assert.False(Gui.Get<DevExpress.XtraBars.BarItem>(form, "btnSelectForm").Enabled);
            Assert.Equal("只有管理员才能创建或修改流程", Gui.Get<DevExpress.XtraBars.BarStaticItem>(form, "lblStatus").Caption);
            Assert.Equal(DevExpress.XtraBars.BarItemVisibility.Never, Gui.Get<DevExpress.XtraBars.BarItem>(form, "btnImportData").Visibility);
        }

        [Fact]
        public void ANewFlowNeedsANameAndStartsWithStartAndEnd()
        {
            WorkFlowForm form = OpenDesigner("admin", "admin");
            // An empty name is refused with a message and Gui.Run then cancels the dialog; the
            // second choice succeeds silently.
            Assert.Equal(new[] { "请为新建的工作流指定名称" }, Choose(form, ""));
            Assert.Empty(Choose(form, "请假审批"));
            AddFlow flow = Gui.Get<AddFlow>(form, "flow");
            Assert.Equal(2, flow.Nodes.Count);
            // A new flow holds only the start and end nodes, joined by one link from start to end.
            Assert.Equal("结束", Find(flow, "开始").Links[0].Dst.Text);
            Assert.Equal("操作：新建｜智能表单：请假申请｜流程名称：请假审批", Gui.Get<DevExpress.XtraBars.BarStaticItem>(form, "lblStatus").Caption);
        }

        [Fact]
        public void DrawingAddsMovesLinksDeletesUndoesZoomsAndShowsTheGrid()
        {
            WorkFlowForm form;
            AddFlow flow = Design("请假审批", out form);
            Gui.Mouse(flow, "DoubleClick", 200, 200);
            // A double-click adds a 100 by 30 node centred on the point: (200 - 50, 200 - 15) =
            // (150, 185).
            Assert.Equal(new RectangleF(150, 185, 100, 30), Find(flow, "节点1").Rect);
            // The menu command places its node from the cursor position; the result (250, 285) is
            // again 50 left of and 15 above (300, 300).
            Cursor.Position = new Point(form.Left + 300, form.Top + 46 + 300);
            Gui.Get<ToolStripMenuItem>(form, "mnuNew").PerformClick();
            Assert.Equal(new PointF(250, 285), Find(flow, "节点2").Location);

            // Dragging the node by (50, 20) moves its corner from (150, 185) to (200, 205).
            Gui.Drag(flow, 200, 200, 250, 220);
            Assert.Equal(new PointF(200, 205), Find(flow, "节点1").Location);
            // From inside the moved node (200..300, 205..235) to inside the second (250..350,
            // 285..315), the drag links the first node to the second.
            Gui.Drag(flow, 250, 220, 300, 300);
            Assert.Equal("节点2", Find(flow, "节点1").Links[0].Dst.Text);

            // (50, 50) picks a start or end node, which delete refuses.
            Select(flow, 50, 50);
            Assert.Equal(new[] { "开始和结束节点不允许删除" }, Gui.Run(() => Click(form, "btnDelete")));
            // Deleting the second node also removes its incoming link; undo restores both and redo
            // removes them again.
            Select(flow, 300, 300);
            Click(form, "btnDelete");
            Assert.Null(Find(flow, "节点2"));
            Assert.Equal(0, Find(flow, "节点1").Links.Count);
            Click(form, "btnUndo");
            Assert.Equal(1, Find(flow, "节点1").Links.Count);
            Click(form, "btnRedo");
            Assert.Null(Find(flow, "节点2"));

            // Each zoom step changes the scale by 0.2: 1, 1.2, 1.4, back to 1.2; btnZoom resets it
            // to 1.
            Click(form, "btnZoomIn");
            Click(form, "btnZoomIn");
            Assert.Equal(1.4f, flow.Zoom.X, 3);
            Click(form, "btnZoomOut");
            Assert.Equal(1.2f, flow.Zoom.Y, 3);
            Click(form, "btnZoom");
            Assert.Equal(1f, flow.Zoom.X);
            // Turning the grid on also turns snapping on; the second click turns drawing off.
            Click(form, "btnShowGrid");
            Assert.True(flow.Grid.Draw && flow.Grid.Snap);
            Click(form, "btnShowGrid");
            Assert.False(flow.Grid.Draw);
        }

        [Fact]
        public void ExitAsksToConfirm()
        {
            WorkFlowForm form = OpenDesigner("admin", "admin");
            // Answering No keeps the form open; Yes closes and disposes it.
            Assert.Equal(new[] { "确定退出工作流设计器？" }, Gui.Run(form.Close, DialogResult.No));
            Assert.True(form.Visible);
            Gui.Run(form.Close, DialogResult.Yes);
            Assert.True(form.IsDisposed);
        }
    
        [Fact]
        public void NodePropertiesAreCheckedAndTheColourIsKept()
        {
            WorkFlowForm form;
            AddFlow flow = Design("请假审批", out form);
            Gui.Mouse(flow, "DoubleClick", 200, 200);
            Select(flow, 200, 200);
            // The callback presses OK several times; each refused OK leaves the dialog open and
            // adds one message, collected in order.
            List<string> shown = Gui.Run(() => Click(form, "btnEdit"), onDialog: dialog =>
            {
                // beMembers_ButtonClick below opens this picker from inside the node dialog;
                // Gui.Run's timer keeps ticking in that modal loop and hands it to the same
                // callback.
                if (dialog is UserSelectForm)
                {
                    Gui.Get<TreeView>(dialog, "tvUsers").Nodes[0].Nodes[1].Nodes[0].Checked = true;
                    Ok(dialog);
                    return;
                }
                TextEdit name = Gui.Get<TextEdit>(dialog, "txtName");
                // A name of only quotes and angle brackets is reported as empty, so those
                // characters are stripped before the check.
                name.Text = "\"<>\"";
                Ok(dialog);
                // A valid name with no handler chosen is refused next.
                name.Text = "经理审批";
                Ok(dialog);
                Gui.Call(dialog, "beMembers_ButtonClick", null, null);
                // With the quote stripped this name equals the start node's, so it is refused as a
                // duplicate.
                name.Text = "开\"始";
                Ok(dialog);
                Gui.Get<ColorEdit>(dialog, "NodeColor").Color = Color.Red;
                name.Text = "经理审批";
                Ok(dialog);
            });
            Assert.Equal(new[] { "节点名称不能为空", "【流程控制】中的办理人职位或办理人至少需要选定一个", "已有相同名称的节点" }, shown);
            Node node = Find(flow, "经理审批");
            Assert.Equal(Color.Red, node.FillColor);
            // The checked user's id is kept on the node's step, and the colour by name in the flow
            // GetXmlFlow builds.
            Assert.Equal("2", ((XmlStep)node.Tag).userId);
            Assert.Equal("Red", ((WebFlow)Gui.Call(form, "GetXmlFlow")).Steps[2].nodeColor);
        }

        [Fact]
        public void LinkPropertiesKeepTheTextLookAndATestedCondition()
        {
            WorkFlowForm form;
            AddFlow flow = Design("请假审批", out form);
            // (150, 50) picks the link between the start and end nodes.
            Select(flow, 150, 50);
            string codes = Path.Combine(Path.GetTempPath(), "DataType.html"), page = null;
            // Deleted first, so the contents check below proves the file was written during this
            // test.
            File.Delete(codes);
            List<string> shown = Gui.Run(() => Click(form, "btnEdit"), onDialog: dialog =>
            {
                if (dialog is WebPageForm)
                {
                    page = ((WebPageForm)dialog).Url;
                    return;
                }
                if (dialog is WorkFlowFilterForm)
                {
                    FilterControl filter = Gui.Get<FilterControl>(dialog, "filterControl1");
                    Assert.Equal("请假天数", ((System.Data.DataTable)filter.SourceControl).Columns["Days"].Caption);
                    // Testing shows the expression and a verdict in one message box: an unknown
                    // field is refused, a known one accepted.
                    filter.FilterString = "[NoSuchField] = 'x'";
                    Gui.Call(dialog, "btnTest_Click", null, EventArgs.Empty);
                    filter.FilterString = "[Days] > '3'";
                    Gui.Call(dialog, "btnTest_Click", null, EventArgs.Empty);
                    ImageComboBoxEdit types = Gui.Get<ImageComboBoxEdit>(dialog, "ddlDataType");
                    // An application with no groups gets an empty list.
                    string appId = Tools.AppId;
                    Tools.AppId = "0";
                    Gui.Call(dialog, "ddlDataType_ButtonClick", null, new DevExpress.XtraEditors.Controls.ButtonPressedEventArgs(types.Properties.Buttons[1]));
                    // AppId is restored before the second click, which writes DataType.html to the
                    // temp folder and opens it in a WebPageForm whose Url is recorded above.
                    Tools.AppId = appId;
                    Gui.Call(dialog, "ddlDataType_ButtonClick", null, new DevExpress.XtraEditors.Controls.ButtonPressedEventArgs(types.Properties.Buttons[1]));
                    Ok(dialog);
                    return;
                }
                // Text, colour and width are set before the filter dialog opens, and all are kept
                // on the link after OK.
                Gui.Get<TextEdit>(dialog, "txtText").Text = "同意";
                Gui.Get<ColorEdit>(dialog, "DrawColor").Color = Color.Blue;
                Gui.Get<SpinEdit>(dialog, "DrawWidth").Value = 3;
                Gui.Call(dialog, "beFilter_ButtonClick", null, null);
                Ok(dialog);
            });
            Assert.Equal(new[] { "[NoSuchField] = 'x'\r\n无效的条件表达式，请您检查给定值的范围。", "[Days] > '3'\r\n条件表达式正确" }, shown);
            Assert.EndsWith("DataType.html", page);
            Assert.Contains("<td>总经办</td><td>1</td>", File.ReadAllText(codes));
            Link link = Find(flow, "开始").Links[0];
            XmlAction action = (XmlAction)link.Tag;
            Assert.Equal(new object[] { "同意", "Blue", 3, "[Days] > '3'" }, new object[] { link.Text, action.linkColor, link.DrawWidth, action.actionFilter });
        }

        [Fact]
        public void StyleIsSavedToOptionsAndAppliedNow()
        {
            WorkFlowForm form;
            AddFlow flow = Design("请假审批", out form);
            Gui.Run(() => Click(form, "btnStyle"), onDialog: dialog =>
            {
                Dictionary<string, Control> editors = Gui.Get<Dictionary<string, Control>>(dialog, "editors");
                ((ColorEdit)editors["LinkColor"]).Color = Color.Green;
                ((ImageComboBoxEdit)editors["StartNodeShape"]).EditValue = "Ellipse";
                // With apply-now checked the style is put on the open flow as well as saved to the
                // options file.
                Gui.Get<CheckEdit>(dialog, "chkApplyNow").Checked = true;
                Ok(dialog);
            });
            XmlOptions saved = new XmlOptions();
            saved.Load(optionsFile);
            Assert.Equal("Green", saved["LinkColor"].Value);
            Assert.Equal("Ellipse", saved["StartNodeShape"].Value);
            Assert.Equal(Color.Green, Find(flow, "开始").Links[0].DrawColor);
            Assert.Equal(ShapeStyle.Ellipse, Find(flow, "开始").Shape.Style);
        }

        private static WebFlow Flow(string steps, params string[] actions)
        {
            // Step texts come comma-separated and actions as "from>to" pairs that name steps by
            // text; each pair must contain '>'.
            WebFlow flow = new WebFlow();
            foreach (string text in steps.Split(','))
            {
                XmlStep step = new XmlStep();
                step.text = text;
                flow.Steps.Add(step);
            }
            foreach (string pair in actions)
            {
                XmlAction action = new XmlAction();
                action.from = pair.Split('>')[0];
                action.to = pair.Split('>')[1];
                flow.Actions.Add(action);
            }
            return flow;
        }

        [Fact]
        public void CheckFlowRefusesEachKindOfBadFlow()
        {
            // Never shown or tracked, so it is disposed at the end of the test.
            WorkFlowForm form = new WorkFlowForm();
            // Runs CheckFlow, asserts it returns false, and returns the messages it showed.
            Func<WebFlow, List<string>> refused = flow => Gui.Run(() => Assert.False((bool)Gui.Call(form, "CheckFlow", flow)));
            Assert.Equal(new[] { "没有设置起始节点" }, refused(Flow("审批,结束", "审批>结束")));
            Assert.Equal(new[] { "没有设置结束节点" }, refused(Flow("开始,审批", "开始>审批")));
            Assert.Equal(new[] { "请至少设置一个中间结点" }, refused(Flow("开始,结束", "开始>结束")));
            Assert.Equal(new[] { "流程没有从起始节点开始" }, refused(Flow("开始,审批,结束", "审批>结束")));
            Assert.Equal(new[] { "没有流向结束节点的流程" }, refused(Flow("开始,审批,结束", "开始>审批")));
            Assert.Equal(new[] { "结束节点不应指向任何节点" }, refused(Flow("开始,审批,结束", "开始>审批", "审批>结束", "结束>审批")));
            Assert.Equal(new[] { "某个节点动作指向了自身" }, refused(Flow("开始,审批,结束", "开始>审批", "审批>审批", "审批>结束")));
            // A null flow is refused without any message.
            Assert.Empty(refused(null));
            Assert.True((bool)Gui.Call(form, "CheckFlow", Flow("开始,审批,结束", "开始>审批", "审批>结束")));
            form.Dispose();
        }

        [Fact]
        public void SaveStoresAGoodFlowThatIsDrawnAgainAfterAReloadAndDeleted()
        {
            WorkFlowForm form;
            AddFlow flow = Design("报销审批", out form);
            // A flow with only start and end cannot be saved.
            Assert.Equal(new[] { "请至少设置一个中间结点" }, Gui.Run(() => Click(form, "btnSave")));
            Gui.Mouse(flow, "DoubleClick", 200, 200);
            // Dragging from the start node to the new node, then from it into the end node, links
            // start to 节点1 to end.
            Select(flow, 50, 50);
            Gui.Drag(flow, 50, 50, 200, 200);
            Select(flow, 200, 200);
            PointF end = Find(flow, "结束").Location;
            // 30 past the end node's top-left corner lands inside it.
            Gui.Drag(flow, 200, 200, (int)end.X + 30, (int)end.Y + 30);
            Click(form, "btnSave");
            DevExpress.XtraBars.BarItem save = Gui.Get<DevExpress.XtraBars.BarItem>(form, "btnSave");
            // The save button stays disabled while saving runs; messages are pumped until it is
            // enabled again, for at most 30 seconds.
            for (DateTime until = DateTime.Now.AddSeconds(30); !save.Enabled && DateTime.Now < until; )
                Application.DoEvents();
            // The query is DES-encrypted with the SQL key and run by the server; "1" means one
            // saved flow of this name has an image.
            string count = CryptoHelper.DesEncrypt("Select Count(*) From WorkFlow_Node_Settings Where Name='报销审批' And FlowImage Is Not Null", Tools.SqlKey);
            Assert.Equal("1", Tools.Post(Tools.AppUrl, "GetDataList", new object[] { count, Tools.RequestKey }));

            // Reloading and choosing the flow at index 1 redraws it: three nodes, the middle one
            // with its incoming and outgoing link.
            Assert.Equal(new[] { "已从服务器获取最新的数据" }, Choose(form, null, 1, true));
            Assert.Equal(3, flow.Nodes.Count);
            Assert.Equal(2, Find(flow, "节点1").Links.Count);
            string status = Gui.Get<DevExpress.XtraBars.BarStaticItem>(form, "lblStatus").Caption;
            Assert.True(status.StartsWith("操作：修改") && status.EndsWith("流程名称：报销审批"), status);

            // Confirming clears the drawing and removes the flow from the server, so the count
            // drops to "0".
            Assert.Equal(new[] { "确定要删除当前工作流吗？注意：该操作不可还原！" }, Gui.Run(() => Click(form, "btnDeleteFlow"), DialogResult.Yes));
            Assert.Equal(0, flow.Nodes.Count);
            Assert.Equal("0", Tools.Post(Tools.AppUrl, "GetDataList", new object[] { count, Tools.RequestKey }));
        }
    }
}
