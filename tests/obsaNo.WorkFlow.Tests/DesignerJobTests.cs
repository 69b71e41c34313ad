using System;
using System.Collections.Generic;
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
            File.Delete(optionsFile);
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
    }
}
