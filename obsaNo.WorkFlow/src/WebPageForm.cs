/*
 * Dialog whose browser fills the window and opens Url when the form loads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// 显示一个网页 (例如代码值对照表)
	/// </summary>
	public class WebPageForm : XtraForm
	{
		private WebBrowser webBrowser1;

		/// <summary>
		/// 要显示的网页地址
		/// </summary>
		public string Url = "";

		public WebPageForm()
		{
			InitializeComponent();
		}

		private void WebPageForm_Load(object sender, EventArgs e)
		{
			// Url must be set before the form is shown; later changes are not navigated to.
			webBrowser1.Navigate(Url);
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.webBrowser1 = new WebBrowser();
			this.SuspendLayout();
			this.webBrowser1.Dock = DockStyle.Fill;
			this.webBrowser1.Name = "webBrowser1";
			this.ClientSize = new Size(420, 360);
			this.Controls.Add(this.webBrowser1);
			this.Name = "WebPageForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "代码值对照表";
			this.Load += new EventHandler(this.WebPageForm_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
