/*
 * A modal dialog for building one filter expression over the columns of a caller-supplied table
 * and handing back its string. The caller sets TableSchema and Filter before showing it. On load
 * the filter control is bound to that table and seeded with the current Filter. Test either
 * accepts the expression outright or sends an encrypted count query to the server through
 * Tools.Post, and a passing result enables OK. A side combo builds an HTML table of group or title
 * codes and shows it in a WebPageForm, while the filter control's popup menu is relabelled and
 * trimmed.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Lassalle.Flow;
using BraraTia.Utils;

namespace obsaNo.WorkFlow
{

    public class WorkFlowFilterForm : DevExpress.XtraEditors.XtraForm
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set by the caller before the form loads; when it is null the filter control gets no
        /// source and the Filter string is not loaded into it.
        /// </summary>
        public DataTable TableSchema;
        private DevExpress.XtraEditors.FilterControl filterControl1;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnTest;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private DevExpress.XtraEditors.ImageComboBoxEdit ddlDataType;
        /// <summary>
        /// Starts empty so that the load-time check on Filter leaves OK disabled for a new
        /// condition.
        /// </summary>
        private string m_Filter = "";

        public WorkFlowFilterForm()
        {
            InitializeComponent();
        }

        public string Filter
        {
            set
            {
                m_Filter = value;
            }
            get
            {
                return m_Filter;
            }
        }

        private void WorkFlowFilterForm_Load(object sender, EventArgs e)
        {
            // The two lookup kinds are added before anything else, and SelectedIndex 0 makes
            // "Group" the starting choice.
            FillDataType();
            if (TableSchema != null)
            {
                filterControl1.SourceControl = TableSchema;
                filterControl1.FilterString = this.Filter;
            }

            // A caller that passes in an existing filter can confirm it at once; with an empty
            // filter OK stays disabled, as set in the designer, until Test passes.
            btnOk.Enabled = Filter != "";
           
        }

        private void FillDataType()
        {
            DevExpress.XtraEditors.Controls.ImageComboBoxItem item;
            item = new DevExpress.XtraEditors.Controls.ImageComboBoxItem();
            item.Description = "部门代码查询";
            item.Value = "Group";
            ddlDataType.Properties.Items.Add(item);
            item = new DevExpress.XtraEditors.Controls.ImageComboBoxItem();
            item.Description = "职位代码查询";
            item.Value = "Title";
            ddlDataType.Properties.Items.Add(item);
            ddlDataType.SelectedIndex = 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Filter is only overwritten here, so Cancel or closing the window returns the Filter
            // the caller set.
            Filter = filterControl1.FilterString;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            
            string sql = filterControl1.FilterString;
            // Filters that mention any of these three field names skip the server check and count
            // as valid. For example "[CreateOwner_Title] = 5" enables OK right away.
            if (sql.IndexOf("CreateOwner_Department") >= 0 || sql.IndexOf("CreateOwner_IsGroupManager") >= 0 || sql.IndexOf("CreateOwner_Title") >= 0 )
            {
                Tools.ShowInfo("条件表达式正确");
                btnOk.Enabled = true;
                return;
            }

            // For "[Amount] > 100" the query is "Select Count(*) From WorkFlow_List Where AppId<0
            // And [Amount] > 100". An empty filter leaves out the And part.
            string query = "Select Count(*) From WorkFlow_List Where AppId<0" + (sql != "" ? " And " + sql : "");
            query = CryptoHelper.DesEncrypt(query, Tools.SqlKey);
            // A reply that is null or not an int becomes -1, so it is reported as invalid and OK
            // is disabled.
            int count = (Tools.Post(Tools.AppUrl, "ExecuteSqlQuery", new object[] { query, Tools.RequestKey }) as int?) ?? -1;
            if (count >=0)
            {
                btnOk.Enabled = true;
                Tools.ShowInfo(sql + "\r\n条件表达式正确");
            }
            else
            {
                btnOk.Enabled=false;
                Tools.ShowInfo(sql + "\r\n无效的条件表达式，请您检查给定值的范围。");
            }

        }

        private void ddlDataType_EditValueChanged(object sender, EventArgs e)
        {
            // Buttons[1] is the "查询" glyph button added in InitializeComponent, and index 0 is the
            // drop-down arrow. It stays disabled while nothing is selected, so the click handler
            // can call EditValue.ToString.
            if (ddlDataType.EditValue == null || ddlDataType.EditValue.ToString() == "")
            {
                ddlDataType.Properties.Buttons[1].Enabled = false;
            }
            else
            {
                ddlDataType.Properties.Buttons[1].Enabled = true;
            }
        }

        private void ddlDataType_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Only the query button does anything here; the drop-down arrow at index 0 falls
            // through.
            if (e.Button.Index == 1)
            {
                string datatype = ddlDataType.EditValue.ToString();
                string query = "";
                // Any value other than "Group" or "Title" leaves query empty, and that empty
                // string is still encrypted and posted.
                if (datatype == "Group")
                {
                    query = "Select Id,Name From Team_UserGroups Where AppId=" + Tools.AppId;
                }
                else if (datatype == "Title")
                {
                    query = "Select Id,Name From Share_Type Where AppId=" + Tools.AppId + " And Type='TitleType'";
                }
                query = CryptoHelper.DesEncrypt(query, Tools.SqlKey);
                object val = Tools.Post(Tools.AppUrl, "GetDataList", new object[] { query, Tools.RequestKey });
                // The reply is read as lines of tab-separated Id and Name. The columns are swapped
                // for display, so "12\tSales" becomes a row with Sales first and 12 second.
                string[] rows = Convert.ToString(val).Split('\n');
                System.Text.StringBuilder strText = new System.Text.StringBuilder();
                strText.Append("<html><head><meta charset='utf-8'><style type='text/css'>td{border:solid 1px #c6c6c6;padding:8px;}</style></head><body><table style='border-collapse: collapse;font-size:12px'><tr><td>名称</td><td>代码值</td></tr>");
                for (int i = 0; i < rows.Length; i++)
                {
                    string[] cols = rows[i].Split('\t');
                    // An empty answer, or a line break at its end, gives a row with no tab.
                    if (cols.Length < 2) continue;
                    strText.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>", cols[1], cols[0]);
                }
                strText.Append("</table></body></html>");
                // Each click writes to the same DataType.html under TEMP and overwrites it,
                // because append is false.
                string dataFile = System.Environment.GetEnvironmentVariable("TEMP");
                if (!dataFile.EndsWith("\\")) dataFile += "\\";
                dataFile += "DataType.html";
                // The writer uses UTF-8 to match the meta charset in the header, so the Chinese
                // column titles and names show correctly.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(dataFile, false, System.Text.Encoding.UTF8);
                sw.Write(strText.ToString()); sw.Close();
                string url = "file://" + dataFile;
                WebPageForm dlgWebView = new WebPageForm();
                dlgWebView.Url = url;
                // ShowDialog blocks until the viewer is closed, and only then is the viewer
                // disposed.
                dlgWebView.ShowDialog();
                dlgWebView.Dispose();
            }
            
        }

        private void filterControl1_PopupMenuShowing(object sender, DevExpress.XtraEditors.Filtering.PopupMenuShowingEventArgs e)
        {
            // The menu is rebuilt on each popup, so this renaming and hiding runs every time the
            // menu opens.
            for (int i = 0; i < e.Menu.Items.Count; i++)
            {
                // Only items that have an image are checked against the Tag substrings. An item
                // without an image keeps its visibility whatever its Tag says.
                if (e.Menu.Items[i].Image != null)
                {
                    if (e.Menu.Items[i].Tag != null)
                    {
                        string tagStr = e.Menu.Items[i].Tag.ToString();
                        if (tagStr.IndexOf("Contain") >= 0 ||
                            tagStr.IndexOf("Between") >= 0 ||
                            tagStr.IndexOf("With") >= 0 ||
                            tagStr.IndexOf("NullOrEmpty") >= 0
                            )
                            e.Menu.Items[i].Visible = false;
                    }
                }
                // Captions are matched against the control's default English text, so an item
                // whose caption differs from these strings keeps it unchanged. This check is
                // separate from the Tag check, so an item already hidden above is still renamed.
                if (e.Menu.Items[i].Caption == "Equals")
                    e.Menu.Items[i].Caption = "等于";
                else if (e.Menu.Items[i].Caption == "Does not equal")
                    e.Menu.Items[i].Caption = "不等于";
                else if (e.Menu.Items[i].Caption == "Is greater than")
                    e.Menu.Items[i].Caption = "大于";
                else if (e.Menu.Items[i].Caption == "Is greater than or equal to")
                    e.Menu.Items[i].Caption = "大于等于";
                else if (e.Menu.Items[i].Caption == "Is less than")
                    e.Menu.Items[i].Caption = "小于";
                else if (e.Menu.Items[i].Caption == "Is less than or equal to")
                    e.Menu.Items[i].Caption = "小于等于";
                else if (e.Menu.Items[i].Caption == "Is null")
                    e.Menu.Items[i].Caption = "为空";
                else if (e.Menu.Items[i].Caption == "Is not null")
                    e.Menu.Items[i].Caption = "不为空";
                else if (e.Menu.Items[i].Caption == "Is any of")
                    e.Menu.Items[i].Visible = false;
                else if (e.Menu.Items[i].Caption == "Is none of")
                    e.Menu.Items[i].Visible = false;
                else if (e.Menu.Items[i].Caption == "Is like")
                    e.Menu.Items[i].Caption = "包含";
                else if (e.Menu.Items[i].Caption == "Is not like")
                    e.Menu.Items[i].Caption = "不包含";
                else if (e.Menu.Items[i].Caption == "And")
                    e.Menu.Items[i].Caption = "与";
                else if (e.Menu.Items[i].Caption == "Or")
                    e.Menu.Items[i].Caption = "或";
                else if (e.Menu.Items[i].Caption == "Not And")
                    e.Menu.Items[i].Caption = "非与";
                else if (e.Menu.Items[i].Caption == "Not Or")
                    e.Menu.Items[i].Caption = "非或";
                else if (e.Menu.Items[i].Caption == "Add Condition")
                    e.Menu.Items[i].Caption = "增加条件";
                else if (e.Menu.Items[i].Caption == "Clear All")
                    e.Menu.Items[i].Caption = "清除所有条件";
                else if (e.Menu.Items[i].Caption == "Add Group")
                    e.Menu.Items[i].Caption = "增加条件组";
             }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here. Controls added to
            // Controls are left to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkFlowFilterForm));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.filterControl1 = new DevExpress.XtraEditors.FilterControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnTest = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ddlDataType = new DevExpress.XtraEditors.ImageComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlDataType.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // filterControl1
            // 
            this.filterControl1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.filterControl1.Location = new System.Drawing.Point(12, 50);
            this.filterControl1.Name = "filterControl1";
            this.filterControl1.Size = new System.Drawing.Size(319, 200);
            this.filterControl1.TabIndex = 2;
            this.filterControl1.Text = "filterControl1";
            this.filterControl1.PopupMenuShowing += new DevExpress.XtraEditors.Filtering.PopupMenuShowingEventHandler(this.filterControl1_PopupMenuShowing);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(256, 282);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "取消(&C)";
            // 
            // btnOk
            // 
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(175, 282);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "确定(&O)";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(12, 282);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(75, 23);
            this.btnTest.TabIndex = 4;
            this.btnTest.Text = "测试(&T)";
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl2.Location = new System.Drawing.Point(50, 12);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(264, 26);
            this.labelControl2.TabIndex = 6;
            this.labelControl2.Text = "链接起始的办理人员提交的数据如满足您设定的复合条件，则触发此链接指向的目标。";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // ddlDataType
            // 
            this.ddlDataType.Location = new System.Drawing.Point(12, 256);
            this.ddlDataType.Name = "ddlDataType";
            this.ddlDataType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "查询", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, true)});
            this.ddlDataType.Size = new System.Drawing.Size(319, 20);
            this.ddlDataType.TabIndex = 8;
            this.ddlDataType.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ddlDataType_ButtonClick);
            this.ddlDataType.EditValueChanged += new System.EventHandler(this.ddlDataType_EditValueChanged);
            // 
            // WorkFlowFilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(343, 315);
            this.Controls.Add(this.ddlDataType);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.filterControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WorkFlowFilterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "工作流分支条件";
            this.Load += new System.EventHandler(this.WorkFlowFilterForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlDataType.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
