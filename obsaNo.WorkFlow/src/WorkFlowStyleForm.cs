using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// 预设样式：开始、结束、普通节点和连线的样式，保存在 Options.xml 中
	/// </summary>
	public class WorkFlowStyleForm : XtraForm
	{
		private static readonly string[] NodeKinds = new string[] { "Start", "End", "Normal" };
		private static readonly string[] NodeCaptions = new string[] { "开始节点", "结束节点", "普通节点" };
		private TableLayoutPanel tableStyle;
		private CheckEdit chkApplyNow;
		private SimpleButton btnOk;
		private SimpleButton btnCancel;
		private Dictionary<string, Control> editors = new Dictionary<string, Control>();

		/// <summary>
		/// 是否将样式立即应用到当前流程
		/// </summary>
		public bool ApplyNow
		{
			get { return chkApplyNow.Checked; }
		}

		public WorkFlowStyleForm()
		{
			InitializeComponent();
			for (int i = 0; i < NodeKinds.Length; i++)
			{
				AddRow(NodeCaptions[i], null, null);
				AddRow("图形", NodeKinds[i] + "NodeShape", NewShapeEdit());
				AddRow("颜色", NodeKinds[i] + "NodeColor", new ColorEdit());
				AddRow("边框颜色", NodeKinds[i] + "NodeDrawColor", new ColorEdit());
				AddRow("文字颜色", NodeKinds[i] + "NodeTextColor", new ColorEdit());
				AddRow("边框宽度", NodeKinds[i] + "NodeDrawWidth", new SpinEdit());
			}
			AddRow("连线", null, null);
			AddRow("颜色", "LinkColor", new ColorEdit());
			AddRow("文字颜色", "LinkTextColor", new ColorEdit());
			AddRow("宽度", "LinkWidth", new SpinEdit());
			foreach (KeyValuePair<string, Control> pair in editors)
			{
				string value = Tools.Options[pair.Key].Value;
				if (pair.Value is ColorEdit) ((ColorEdit)pair.Value).Color = Color.FromName(value);
				else if (pair.Value is SpinEdit) ((SpinEdit)pair.Value).Value = int.Parse(value);
				else Tools.SelectValue((ImageComboBoxEdit)pair.Value, value);
			}
		}

		private ImageComboBoxEdit NewShapeEdit()
		{
			ImageComboBoxEdit ddl = new ImageComboBoxEdit();
			foreach (string shape in Tools.Shapes)
			{
				string[] arr = shape.Split(',');
				ddl.Properties.Items.Add(new ImageComboBoxItem(arr[0], arr[1], -1));
			}
			return ddl;
		}

		private void AddRow(string caption, string key, Control editor)
		{
			LabelControl label = new LabelControl();
			label.Text = caption;
			if (editor == null)
			{
				label.Appearance.Font = new Font(this.Font, FontStyle.Bold);
				tableStyle.Controls.Add(label);
				tableStyle.SetColumnSpan(label, 2);
				return;
			}
			label.Margin = new Padding(16, 6, 3, 3);
			editor.Width = 160;
			editors.Add(key, editor);
			tableStyle.Controls.Add(label);
			tableStyle.Controls.Add(editor);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			foreach (KeyValuePair<string, Control> pair in editors)
			{
				string value;
				if (pair.Value is ColorEdit) value = ((ColorEdit)pair.Value).Color.Name;
				else if (pair.Value is SpinEdit) value = ((int)((SpinEdit)pair.Value).Value).ToString();
				else value = ((ImageComboBoxEdit)pair.Value).EditValue.ToString();
				Tools.Options[pair.Key].Value = value;
			}
			Tools.SaveOptions();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.tableStyle = new TableLayoutPanel();
			this.chkApplyNow = new CheckEdit();
			this.btnOk = new SimpleButton();
			this.btnCancel = new SimpleButton();
			this.SuspendLayout();
			this.tableStyle.AutoScroll = true;
			this.tableStyle.ColumnCount = 2;
			this.tableStyle.Location = new Point(12, 12);
			this.tableStyle.Name = "tableStyle";
			this.tableStyle.Size = new Size(300, 420);
			this.tableStyle.TabIndex = 0;
			this.chkApplyNow.Location = new Point(12, 442);
			this.chkApplyNow.Name = "chkApplyNow";
			this.chkApplyNow.Properties.Caption = "立即应用到当前流程";
			this.chkApplyNow.Size = new Size(160, 19);
			this.chkApplyNow.TabIndex = 1;
			this.btnOk.Location = new Point(156, 470);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "确定(&O)";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(237, 470);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "取消(&C)";
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(324, 505);
			this.Controls.AddRange(new Control[] { this.tableStyle, this.chkApplyNow, this.btnOk, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WorkFlowStyleForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "预设样式";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
