/*
 * Login dialog that fills its fields from saved options and posts the account and password to the
 * application server. On an "OK" reply it saves the account and encrypted password and closes with
 * DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BraraTia.Utils;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// 登录窗体：登录应用服务器并取得设计器需要的数据
	/// </summary>
	public class LoginForm : XtraForm
	{
		private LabelControl lblAppName;
		private LabelControl labelControl1;
		private LabelControl labelControl2;
		private TextEdit txtAccount;
		private TextBox txtPassword;
		private SimpleButton btnOk;
		private SimpleButton btnCancel;

		public LoginForm()
		{
			InitializeComponent();
			this.Text = Tools.Options["AppCaption"].Value;
			lblAppName.Text = Tools.Options["AppName"].Value;
			txtAccount.Text = Tools.Options["Account"].Value;
			string password = Tools.Options["Password"].Value;
			// The password is kept encrypted in the options. An empty stored value leaves the box
			// empty instead of being decrypted.
			txtPassword.Text = password == "" ? "" : CryptoHelper.DesDecrypt(password, Tools.GetPublicKey());
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			string account = txtAccount.Text.Trim();
			if (account == "")
			{
				Tools.ShowError("请输入登录帐号");
				txtAccount.Focus();
				return;
			}
			Tools.AppUrl = Tools.Options["AppUrl"].Value;
			Tools.AppId = Tools.Options["AppId"].Value;
			object obj;
			do
			{
				Cursor.Current = Cursors.WaitCursor;
				obj = Tools.Post(Tools.AppUrl, "WFDLogin", new object[] { Tools.AppId, account, txtPassword.Text, Tools.RequestKey });
				Cursor.Current = Cursors.Default;
			} while (obj == null && Tools.ShowRetryCancel("无法连接应用服务器，请检查网络后重试") == DialogResult.Retry);
			if (obj == null)
				return;

			// A result of "OK" means success. Any other text is shown as the error, and the form
			// stays open.
			string s = Tools.LoadData(obj.ToString());
			if (s == "OK")
			{
				Tools.Options["Account"].Value = account;
				Tools.Options["Password"].Value = CryptoHelper.DesEncrypt(txtPassword.Text, Tools.GetPublicKey());
				Tools.SaveOptions();
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else Tools.ShowError(s);
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.lblAppName = new LabelControl();
			this.labelControl1 = new LabelControl();
			this.labelControl2 = new LabelControl();
			this.txtAccount = new TextEdit();
			this.txtPassword = new TextBox();
			this.btnOk = new SimpleButton();
			this.btnCancel = new SimpleButton();
			this.SuspendLayout();
			this.lblAppName.Appearance.Font = new Font("Tahoma", 14F, FontStyle.Bold);
			this.lblAppName.Location = new Point(20, 16);
			this.lblAppName.Name = "lblAppName";
			this.labelControl1.Location = new Point(20, 64);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Text = "帐号：";
			this.txtAccount.Location = new Point(80, 60);
			this.txtAccount.Name = "txtAccount";
			this.txtAccount.Size = new Size(200, 20);
			this.txtAccount.TabIndex = 0;
			this.labelControl2.Location = new Point(20, 96);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Text = "密码：";
			this.txtPassword.Location = new Point(80, 92);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new Size(200, 20);
			this.txtPassword.TabIndex = 1;
			this.txtPassword.PasswordChar = '*';
			this.btnOk.Location = new Point(124, 132);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "登录(&O)";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(205, 132);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "取消(&C)";
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(300, 172);
			this.Controls.AddRange(new Control[] { this.lblAppName, this.labelControl1, this.txtAccount, this.labelControl2, this.txtPassword, this.btnOk, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
