/*
 * Shows a modal dialog that edits a filter string against a DataTable schema with a DevExpress
 * FilterControl. The caller sets TableSchema and Filter before showing it; Load hands both to the
 * control, and OK copies the control's string back to Filter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using System.Data;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// FilterForm 的摘要说明。
	/// </summary>
	public class FilterForm : DevExpress.XtraEditors.XtraForm
	{
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.FilterControl filterControl1;
		private DevExpress.XtraEditors.SimpleButton btnCancel;
		private DevExpress.XtraEditors.SimpleButton btnOk;
		/// <summary>
		/// Starts as "", so a caller that never sets Filter reads back "" after Cancel.
		/// </summary>
		private string m_Filter = "";
		/// <summary>
		/// Load reads this to bind the control, so it must be set before the form is shown.
		/// </summary>
		public System.Data.DataTable TableSchema=null;
		public FilterForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}
		/// <summary>
		/// Set before showing the dialog to preload the control. It is read back after OK.
		/// </summary>
		public string Filter
		{
			get{return m_Filter;}
			set{m_Filter = value;}
		}

		private void FilterForm_Load(object sender, System.EventArgs e)
		{
			// Without a schema, the control gets neither a source nor the stored Filter, but
			// Filter itself is kept.
			if (TableSchema!=null)
			{
				this.filterControl1.SourceControl = this.TableSchema;
				this.filterControl1.FilterString = this.Filter;
			}
		}
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Filter changes only on OK, and only when the control was given it with a schema.
			// Cancel closes through CancelButton and leaves the value that was passed in.
			if (TableSchema!=null)
				Filter = this.filterControl1.FilterString;
			// ShowDialog returns this value, which callers can test before reading Filter.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.filterControl1 = new DevExpress.XtraEditors.FilterControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // filterControl1
            // 
            this.filterControl1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.filterControl1.Location = new System.Drawing.Point(12, 12);
            this.filterControl1.Name = "filterControl1";
            this.filterControl1.Size = new System.Drawing.Size(317, 160);
            this.filterControl1.TabIndex = 0;
            this.filterControl1.Text = "filterControl1";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(254, 185);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消(&C)";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(173, 185);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定(&O)";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // FilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(340, 220);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.filterControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FilterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "条件设定";
            this.Load += new System.EventHandler(this.FilterForm_Load);
            this.ResumeLayout(false);
		}
		#endregion
	}
}
