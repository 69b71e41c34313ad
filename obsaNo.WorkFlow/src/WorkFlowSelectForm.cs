/*
 * A dialog for choosing a workflow to design: the user first picks a form from the rows of
 * Tools.WorkFlowType, then either starts a new workflow or picks an existing one linked to that
 * form in Tools.WorkFlowChart. The public fields SelectedFormId, SelectedFlowId and FlowName act
 * both as the starting selection, set before the dialog is shown, and as the result read after it
 * closes with OK. IsLoading marks the time BindControls spends rebuilding the lists, so the preset
 * flow can be restored instead of reset. The reload button logs in again, reloads the data and
 * rebinds the lists.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using BraraTia.Utils;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// 请选择表单的窗体
	/// </summary>
	public class WorkFlowSelectForm : XtraForm
	{
		/// <summary>
		/// 已选择的智能表单的ID
		/// </summary>
		public int SelectedFormId;

		/// <summary>
		/// 已选择的工作流的ID
		/// </summary>
		public int SelectedFlowId;

		/// <summary>
		/// 表示当前窗体是否处于初始化状态，避免对文本框造成影响
		/// </summary>
		bool IsLoading = false;

		private IContainer components;
		private LabelControl labelControl1;
		private LabelControl labelControl2;
		private PictureBox pictureBox1;
		private LabelControl labelControl3;
		private ImageComboBoxEdit ddlForms;
		private LabelControl labelControl4;
		private ImageComboBoxEdit ddlFlows;
		private SimpleButton btnOk;
		private SimpleButton btnCancel;
		private PanelControl panelControl1;
		private TextEdit txtFlowName;
		private LabelControl labelControl5;
		private ImageCollection SmallImages;
		private SimpleButton btnReload;

		/// <summary>
		/// 新建的工作流的名称
		/// </summary>
		public string FlowName = "";

		/// <summary>
		/// 初始化WorkFlowSelectForm
		/// </summary>
		public WorkFlowSelectForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		private void WorkFlowSelectForm_Load(object sender, EventArgs e)
		{
			BindControls();
		}

		private void BindControls()
		{
			IsLoading = true;

			ddlForms.Properties.Items.Clear();
			// A blank item with value 0 stands for "no form", which ddlForms_EditValueChanged
			// treats as nothing selected.
			ddlForms.Properties.Items.Add(new ImageComboBoxItem("", 0, -1));
			for (int i = 0; i < Tools.WorkFlowType.Rows.Count; i++)
			{
				ImageComboBoxItem entry = new ImageComboBoxItem();
				entry.Description = Tools.WorkFlowType.Rows[i]["Name"].ToString();
				entry.Value = Tools.WorkFlowType.Rows[i]["Id"];
				entry.ImageIndex = 0;
				ddlForms.Properties.Items.Add(entry);
			}
			// The form id is passed as text to select the preset form.
			Tools.SelectValue(ddlForms, SelectedFormId.ToString());

			txtFlowName.Text = FlowName;


			IsLoading = false;
		}

		private void ddlForms_EditValueChanged(object sender, EventArgs e)
		{
			// A null edit value also converts to 0, so clearing the editor counts as no form.
			SelectedFormId = Convert.ToInt32(ddlForms.EditValue);

			if (SelectedFormId == 0)
			{
				ddlFlows.Properties.Items.Clear();
				return;
			}
			ddlFlows.Properties.Items.Clear();
			// The new-workflow item has value 0, so a SelectedFlowId of 0 means a new flow is
			// being created.
			ddlFlows.Properties.Items.Add(new ImageComboBoxItem("新建工作流", 0, 1));
			// The filter compares each flow's FormId with the selected form id, so only flows for
			// that form are listed.
			DataRow[] dr = Tools.WorkFlowChart.Select("FormId=" + SelectedFormId);
			for (int i = 0; i < dr.Length; i++)
			{
				ImageComboBoxItem entry = new ImageComboBoxItem();
				entry.Description = "修改: " + dr[i]["Name"].ToString();
				entry.Value = dr[i]["Id"];
				entry.ImageIndex = 1;
				ddlFlows.Properties.Items.Add(entry);
			}

			// While binding, the preset flow is restored; a change made by the user instead falls
			// back to the new-workflow item at index 0.
			if (IsLoading)
			{
				Tools.SelectValue(ddlFlows, SelectedFlowId.ToString());
			}
			else
			{
				ddlFlows.SelectedIndex = 0;
			}
		}

		private void ddlFlows_EditValueChanged(object sender, EventArgs e)
		{
			SelectedFlowId = Convert.ToInt32(ddlFlows.EditValue);

			if (SelectedFlowId == 0)
			{
				txtFlowName.Text = "";
				return;
			}
			// Takes the name from the first chart row with this id, so editing an existing flow
			// shows its current name.
			txtFlowName.Text = Tools.WorkFlowChart.Select("Id=" + SelectedFlowId)[0]["Name"].ToString();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// 检查是否选择了表单
			if (SelectedFormId == 0)
			{
				Tools.ShowError("要设计工作流必须选择一个智能表单");
				return;
			}

			// 检查是否输入了流程名称
			// 标题不能含有双引号和尖括号
			txtFlowName.Text = txtFlowName.Text.Replace("<", "").Replace(">", "").Replace("\"", "");
			// The text box keeps any commas, but FlowName does not: "  A,B<C> " becomes "  A,BC "
			// in the box and "ABC" in FlowName.
			FlowName = txtFlowName.Text.Replace(",", "").Trim();
			// A name is required only for a new flow.
			if (SelectedFlowId == 0 && FlowName == "")
			{
				Tools.ShowError("请为新建的工作流指定名称");
				txtFlowName.Focus();
				return;
			}

			// 确定，关闭窗体
			DialogResult = DialogResult.OK;
			// DialogResult is set first so the caller receives OK.
			Close();
		}

		private void btnReload_Click(object sender, EventArgs e)
		{
			// DoEvents lets the wait cursor appear before the blocking post.
			Cursor.Current = Cursors.WaitCursor;
			Application.DoEvents();
			string appname = Tools.Options["AppName"].Value;
			string account = Tools.Options["Account"].Value;
			string password = Tools.Options["Password"].Value;
			// The stored password is DES-decrypted with the key from Tools.GetPublicKey.
			password = CryptoHelper.DesDecrypt(password, Tools.GetPublicKey());

			object[] args = new object[] { Tools.AppId, account, password, Tools.RequestKey };
			object obj = Tools.Post(Tools.AppUrl, "WFDLogin", args);

			// A null reply becomes an error message, and the text is then passed through
			// Tools.LoadData; only a result of "OK" counts as success, and any other text is shown
			// as an error.
			string s = obj == null ? "错误：无法连接应用服务器，请检查网络后重试" : obj.ToString();
			s = Tools.LoadData(s);
			Cursor.Current = Cursors.Default;
			Application.DoEvents();
			if (s == "OK")
			{
				Tools.ShowInfo("已从服务器获取最新的数据");
				// Rebinding rebuilds both lists from the reloaded tables and keeps the current
				// selection.
				BindControls();
			}
			else Tools.ShowError(s);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides the layout, this wires the change handlers, and Load calls BindControls.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WorkFlowSelectForm));
			this.labelControl1 = new LabelControl();
			this.labelControl2 = new LabelControl();
			this.pictureBox1 = new PictureBox();
			this.labelControl3 = new LabelControl();
			this.ddlForms = new ImageComboBoxEdit();
			this.SmallImages = new ImageCollection(this.components);
			this.labelControl4 = new LabelControl();
			this.ddlFlows = new ImageComboBoxEdit();
			this.btnOk = new SimpleButton();
			this.btnCancel = new SimpleButton();
			this.panelControl1 = new PanelControl();
			this.txtFlowName = new TextEdit();
			this.labelControl5 = new LabelControl();
			this.btnReload = new SimpleButton();
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			((ISupportInitialize)(this.ddlForms.Properties)).BeginInit();
			((ISupportInitialize)(this.SmallImages)).BeginInit();
			((ISupportInitialize)(this.ddlFlows.Properties)).BeginInit();
			((ISupportInitialize)(this.panelControl1)).BeginInit();
			((ISupportInitialize)(this.txtFlowName.Properties)).BeginInit();
			this.SuspendLayout();
			//
			// labelControl1
			//
			this.labelControl1.Location = new Point(67, 43);
			this.labelControl1.Margin = new Padding(4, 4, 4, 4);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new Size(390, 18);
			this.labelControl1.TabIndex = 1;
			this.labelControl1.Text = "请选择工作流对应的表单，可以新建流程或更改现有流程。";
			//
			// labelControl2
			//
			this.labelControl2.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
			this.labelControl2.Location = new Point(67, 17);
			this.labelControl2.Margin = new Padding(4, 4, 4, 4);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new Size(75, 17);
			this.labelControl2.TabIndex = 0;
			this.labelControl2.Text = "工作流表单";
			//
			// pictureBox1
			//
			this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new Point(16, 17);
			this.pictureBox1.Margin = new Padding(4, 4, 4, 4);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(43, 44);
			this.pictureBox1.TabIndex = 2;
			this.pictureBox1.TabStop = false;
			//
			// labelControl3
			//
			this.labelControl3.Location = new Point(27, 19);
			this.labelControl3.Margin = new Padding(4, 4, 4, 4);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new Size(75, 18);
			this.labelControl3.TabIndex = 0;
			this.labelControl3.Text = "请选择表单";
			//
			// ddlForms
			//
			this.ddlForms.Location = new Point(147, 15);
			this.ddlForms.Margin = new Padding(4, 4, 4, 4);
			this.ddlForms.Name = "ddlForms";
			this.ddlForms.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton(ButtonPredefines.Combo)});
			this.ddlForms.Properties.DropDownRows = 10;
			this.ddlForms.Properties.SmallImages = this.SmallImages;
			this.ddlForms.Properties.Sorted = true;
			this.ddlForms.Size = new Size(299, 24);
			this.ddlForms.TabIndex = 1;
			this.ddlForms.EditValueChanged += new EventHandler(this.ddlForms_EditValueChanged);
			//
			// SmallImages
			//
			this.SmallImages.ImageStream = ((ImageCollectionStreamer)(resources.GetObject("SmallImages.ImageStream")));
			//
			// labelControl4
			//
			this.labelControl4.Location = new Point(27, 55);
			this.labelControl4.Margin = new Padding(4, 4, 4, 4);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new Size(105, 18);
			this.labelControl4.TabIndex = 2;
			this.labelControl4.Text = "您这次的操作是";
			//
			// ddlFlows
			//
			this.ddlFlows.Location = new Point(147, 51);
			this.ddlFlows.Margin = new Padding(4, 4, 4, 4);
			this.ddlFlows.Name = "ddlFlows";
			this.ddlFlows.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton(ButtonPredefines.Combo)});
			this.ddlFlows.Properties.DropDownRows = 10;
			this.ddlFlows.Properties.SmallImages = this.SmallImages;
			this.ddlFlows.Size = new Size(299, 24);
			this.ddlFlows.TabIndex = 3;
			this.ddlFlows.EditValueChanged += new EventHandler(this.ddlFlows_EditValueChanged);
			//
			// btnOk
			//
			this.btnOk.Location = new Point(275, 209);
			this.btnOk.Margin = new Padding(4, 4, 4, 4);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(100, 32);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "确定(&O)";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			//
			// btnCancel
			//
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(383, 209);
			this.btnCancel.Margin = new Padding(4, 4, 4, 4);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(100, 32);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "取消(&C)";
			//
			// panelControl1
			//
			this.panelControl1.Controls.Add(this.txtFlowName);
			this.panelControl1.Controls.Add(this.labelControl3);
			this.panelControl1.Controls.Add(this.labelControl5);
			this.panelControl1.Controls.Add(this.labelControl4);
			this.panelControl1.Controls.Add(this.ddlForms);
			this.panelControl1.Controls.Add(this.ddlFlows);
			this.panelControl1.Location = new Point(16, 69);
			this.panelControl1.Margin = new Padding(4, 4, 4, 4);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new Size(467, 132);
			this.panelControl1.TabIndex = 2;
			//
			// txtFlowName
			//
			this.txtFlowName.Location = new Point(147, 87);
			this.txtFlowName.Margin = new Padding(4, 4, 4, 4);
			this.txtFlowName.Name = "txtFlowName";
			this.txtFlowName.Size = new Size(299, 24);
			this.txtFlowName.TabIndex = 5;
			//
			// labelControl5
			//
			this.labelControl5.Location = new Point(27, 91);
			this.labelControl5.Margin = new Padding(4, 4, 4, 4);
			this.labelControl5.Name = "labelControl5";
			this.labelControl5.Size = new Size(60, 18);
			this.labelControl5.TabIndex = 4;
			this.labelControl5.Text = "流程名称";
			//
			// btnReload
			//
			this.btnReload.Location = new Point(16, 210);
			this.btnReload.Margin = new Padding(4, 4, 4, 4);
			this.btnReload.Name = "btnReload";
			this.btnReload.Size = new Size(139, 32);
			this.btnReload.TabIndex = 3;
			this.btnReload.Text = "重新载入数据(&R)";
			this.btnReload.Click += new EventHandler(this.btnReload_Click);
			//
			// WorkFlowSelectForm
			//
			this.AutoScaleDimensions = new SizeF(8F, 18F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(504, 259);
			this.Controls.Add(this.panelControl1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnReload);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.labelControl2);
			this.Controls.Add(this.labelControl1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Margin = new Padding(4, 4, 4, 4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WorkFlowSelectForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "请选择工作流表单";
			this.Load += new EventHandler(this.WorkFlowSelectForm_Load);
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			((ISupportInitialize)(this.ddlForms.Properties)).EndInit();
			((ISupportInitialize)(this.SmallImages)).EndInit();
			((ISupportInitialize)(this.ddlFlows.Properties)).EndInit();
			((ISupportInitialize)(this.panelControl1)).EndInit();
			((ISupportInitialize)(this.txtFlowName.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
