/*
 * Edits a flow link's text, colors, width and branch condition. The caller sets link and
 * SelectedFormId first. Load copies the link's values into the editors, and OK writes them back to
 * both the link and the XmlAction kept in its Tag.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Lassalle.Flow;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// 动作 (连线) 的属性：名称、样式和分支条件，保存在连线的 XmlAction 中
	/// </summary>
	public class WorkFlowLinkForm : XtraForm
	{
		/// <summary>
		/// 正在编辑的连线
		/// </summary>
		public Link link;

		/// <summary>
		/// 流程所属表单的ID，分支条件使用该表单的字段
		/// </summary>
		public int SelectedFormId;

		private LabelControl labelControl1;
		private LabelControl labelControl2;
		private LabelControl labelControl3;
		private LabelControl labelControl4;
		private LabelControl labelControl5;
		private TextEdit txtText;
		private ColorEdit DrawColor;
		private ColorEdit TextColor;
		private SpinEdit DrawWidth;
		private ButtonEdit beFilter;
		private SimpleButton btnOk;
		private SimpleButton btnCancel;

		public WorkFlowLinkForm()
		{
			InitializeComponent();
		}

		private void WorkFlowLinkForm_Load(object sender, EventArgs e)
		{
			// A Tag that is not an XmlAction leaves the condition box empty.
			XmlAction action = link.Tag as XmlAction;
			txtText.Text = link.Text;
			DrawColor.Color = link.DrawColor;
			TextColor.Color = link.TextColor;
			DrawWidth.Value = link.DrawWidth;
			beFilter.Text = action == null ? "" : action.actionFilter;
		}

		/// <summary>
		/// 用 WorkFlowFilterForm 编辑分支条件，字段来自表单的条件字段
		/// </summary>
		private void beFilter_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			DataTable schema = new DataTable();
			// Builds an empty table with one column per distinct field of the form, captioned from
			// FieldCaption, for the filter editor to offer.
			foreach (DataRow row in Tools.WorkFlowFilterFields.Select("FormId=" + SelectedFormId))
			{
				string name = row["FieldName"].ToString();
				// A repeated field name is skipped because a table cannot hold two columns with
				// the same name.
				if (!schema.Columns.Contains(name))
					schema.Columns.Add(name).Caption = row["FieldCaption"].ToString();
			}
			WorkFlowFilterForm frm = new WorkFlowFilterForm();
			frm.Filter = beFilter.Text;
			frm.TableSchema = schema;
			// The condition changes only when the filter dialog returns OK.
			if (frm.ShowDialog() == DialogResult.OK)
				beFilter.Text = frm.Filter;
			frm.Dispose();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Tag must be null or an XmlAction; a new action is attached on the first save.
			if (link.Tag == null)
				link.Tag = new XmlAction();
			XmlAction action = (XmlAction)link.Tag;
			link.Text = txtText.Text.Trim();
			link.DrawColor = DrawColor.Color;
			link.TextColor = TextColor.Color;
			link.DrawWidth = (int)DrawWidth.Value;
			// The action is filled from the link after the link is updated, so its text is trimmed
			// and its colors are stored by Color.Name.
			action.text = link.Text;
			action.linkColor = link.DrawColor.Name;
			action.linkTextColor = link.TextColor.Name;
			action.linkWidth = link.DrawWidth;
			action.actionFilter = beFilter.Text;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.labelControl1 = new LabelControl();
			this.labelControl2 = new LabelControl();
			this.labelControl3 = new LabelControl();
			this.labelControl4 = new LabelControl();
			this.labelControl5 = new LabelControl();
			this.txtText = new TextEdit();
			this.DrawColor = new ColorEdit();
			this.TextColor = new ColorEdit();
			this.DrawWidth = new SpinEdit();
			this.beFilter = new ButtonEdit();
			this.btnOk = new SimpleButton();
			this.btnCancel = new SimpleButton();
			this.SuspendLayout();
			this.labelControl1.Location = new Point(12, 16);
			this.labelControl1.Text = "动作名称：";
			this.txtText.Location = new Point(90, 12);
			this.txtText.Name = "txtText";
			this.txtText.Size = new Size(220, 20);
			this.txtText.TabIndex = 0;
			this.labelControl2.Location = new Point(12, 48);
			this.labelControl2.Text = "连线颜色：";
			this.DrawColor.Location = new Point(90, 44);
			this.DrawColor.Name = "DrawColor";
			this.DrawColor.Size = new Size(220, 20);
			this.DrawColor.TabIndex = 1;
			this.labelControl3.Location = new Point(12, 80);
			this.labelControl3.Text = "文字颜色：";
			this.TextColor.Location = new Point(90, 76);
			this.TextColor.Name = "TextColor";
			this.TextColor.Size = new Size(220, 20);
			this.TextColor.TabIndex = 2;
			this.labelControl4.Location = new Point(12, 112);
			this.labelControl4.Text = "连线宽度：";
			this.DrawWidth.Location = new Point(90, 108);
			this.DrawWidth.Name = "DrawWidth";
			this.DrawWidth.Properties.IsFloatValue = false;
			this.DrawWidth.Properties.MinValue = 1;
			this.DrawWidth.Properties.MaxValue = 10;
			this.DrawWidth.Size = new Size(220, 20);
			this.DrawWidth.TabIndex = 3;
			this.labelControl5.Location = new Point(12, 144);
			this.labelControl5.Text = "分支条件：";
			this.beFilter.Location = new Point(90, 140);
			this.beFilter.Name = "beFilter";
			this.beFilter.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
			this.beFilter.Properties.ReadOnly = true;
			this.beFilter.Size = new Size(220, 20);
			this.beFilter.TabIndex = 4;
			this.beFilter.ButtonClick += new ButtonPressedEventHandler(this.beFilter_ButtonClick);
			this.btnOk.Location = new Point(154, 180);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "确定(&O)";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(235, 180);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "取消(&C)";
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(324, 216);
			this.Controls.AddRange(new Control[] { this.labelControl1, this.txtText, this.labelControl2, this.DrawColor, this.labelControl3, this.TextColor,
				this.labelControl4, this.DrawWidth, this.labelControl5, this.beFilter, this.btnOk, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WorkFlowLinkForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "动作属性";
			this.Load += new EventHandler(this.WorkFlowLinkForm_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
