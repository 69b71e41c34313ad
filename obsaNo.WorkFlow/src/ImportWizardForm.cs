/*
 * Runs a six-page wizard that imports rows from a CSV or Excel file into the table chosen on the
 * first page. The user picks a data type, a file and a sheet, maps source columns to target
 * fields, previews the rows with an optional row filter, and then starts an ImportTable on a
 * background thread. Choosing a sheet clears the schema, column list, preview rows, mapping and
 * filter that the mapping, preview and import steps share. The worker reports progress and a final
 * message through events that Invoke moves onto the UI thread. Cancel, Back from the import page
 * and closing the form all call Stop on it.
 */
namespace obsaNo.WorkFlow
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraWizard;
    using BraraTia.Utils;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    public class ImportWizardForm : XtraForm
    {
        /// <summary>
        /// Maps each source column to the target text returned by the mapping dialog. It is handed
        /// back to the dialog on the next open, and it is null before the first mapping and after a
        /// sheet change.
        /// </summary>
        private Hashtable FullMapFields;
        /// <summary>
        /// Only this table reaches the importer. It is null until a mapping with at least one
        /// target exists.
        /// </summary>
        private Hashtable MapFields;
        private string[] SourceColumns;
        /// <summary>
        /// Runs importer.Start. OnFormClosing checks it to know whether an import is still running.
        /// </summary>
        private Thread tImport;
        private ImportTable importer;
        /// <summary>
        /// Schema of the selected sheet. It is loaded on every sheet change and handed to
        /// FilterForm so a filter can be built against its columns.
        /// </summary>
        private DataTable SourceTableSchema;
        /// <summary>
        /// Preview rows for the selected sheet, loaded lazily by BindGrid.
        /// </summary>
        private DataTable SourceTable;
        private IContainer components;
        private WizardControl wizardControl1;
        private WelcomeWizardPage welcomeWizardPage1;
        private WizardPage wizardPage1;
        private CompletionWizardPage completionWizardPage1;
        private WizardPage wizardPage2;
        private PictureBox pictureBox1;
        private LabelControl labelControl1;
        private ButtonEdit beFile;
        private LabelControl labelControl3;
        private ComboBoxEdit ddlTables;
        private LabelControl labelControl4;
        private PictureBox pictureBox3;
        private PictureBox pictureBox2;
        private SimpleButton btnMapFields;
        private PictureBox pictureBox4;
        private LabelControl labelControl5;
        private WizardPage wizardPage3;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private GridView gridView1;
        private SimpleButton btnSetFilter;
        private WizardPage wizardPage4;
        private ProgressBarControl progressBar;
        private LabelControl lblWorking;
        private LabelControl labelControl6;
        private Label label1;
        private RadioGroup rgImportType;
        private CheckBox chkReplace;
        private CheckBox chkPublic;
        /// <summary>
        /// DataView row-filter expression shared by the preview grid and the importer. An empty
        /// string applies no filter.
        /// </summary>
        private string Filter = "";

        public ImportWizardForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the value of the selected radio item, such as "Customer_List", or an empty
        /// string when nothing is selected.
        /// </summary>
        public string ImportTable
        {
            get
            {
                if (this.rgImportType.SelectedIndex < 0)
                {
                    return "";
                }
                return this.rgImportType.Properties.Items[this.rgImportType.SelectedIndex].Value.ToString();
            }
        }

        /// <summary>
        /// Picking a file reloads the sheet list. Only a .csv, .xls or .xlsx file that still exists
        /// moves the wizard on.
        /// </summary>
        private void beFile_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "支持的导入文件|*.csv;*.xls;*.xlsx";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.beFile.Text = dialog.FileName;
                if (File.Exists(dialog.FileName))
                {
                    // Lets the closed dialog repaint before the workbook is opened, which can take
                    // a while.
                    Application.DoEvents();
                    this.ReadyToImport();
                }
            }
            dialog.Dispose();
        }

        private void btnMapFields_Click(object sender, EventArgs e)
        {
            AppObjects.InitImportFields(this.ImportTable);
            ImportFieldMappingForm form = new ImportFieldMappingForm();
            // Passes the earlier mapping, or null when none exists, so the dialog can restore it.
            form.MapFields = this.FullMapFields;
            form.srcColumns = this.GetSourceColumns(this.beFile.Text, this.ddlTables.SelectedItem.ToString());
            form.destColumns = AppObjects.FieldNames;
            form.ShowDialog();
            // The dialog result is ignored, so whatever mapping the dialog holds on close is
            // taken.
            this.FullMapFields = form.MapFields;
            form.Dispose();
            if ((this.FullMapFields == null) || (this.FullMapFields.Count <= 0))
            {
                // pictureBox2 and pictureBox3 sit at the same spot, so only one marker shows at a
                // time: 2 for not mapped, 3 for mapped.
                this.pictureBox2.Visible = true;
                this.pictureBox3.Visible = false;
                this.wizardPage2.AllowNext = false;
            }
            else
            {
                // FullMapFields keeps every source column, including those left unmapped, so
                // reopening the dialog shows the earlier choices. MapFields holds only the columns
                // given a target, converted by GetMapField.
                this.MapFields = new Hashtable();
                // For example, {"Phone" → "Tel", "Note" → ""} yields a MapFields with one entry,
                // for Phone, so Next is enabled.
                string[] array = new string[this.FullMapFields.Keys.Count];
                this.FullMapFields.Keys.CopyTo(array, 0);
                for (int i = 0; i < this.FullMapFields.Count; i++)
                {
                    string objectName = this.FullMapFields[array[i]].ToString().Trim();
                    if (objectName != "")
                    {
                        this.MapFields.Add(array[i], AppObjects.GetMapField(objectName));
                    }
                }
                // Next is allowed only when at least one source column is mapped.
                if (this.MapFields.Count > 0)
                {
                    this.pictureBox2.Visible = false;
                    this.pictureBox3.Visible = true;
                    this.wizardPage2.AllowNext = true;
                }
                else
                {
                    this.pictureBox2.Visible = true;
                    this.pictureBox3.Visible = false;
                    this.wizardPage2.AllowNext = false;
                }
            }
        }

        private void btnSetFilter_Click(object sender, EventArgs e)
        {
            FilterForm form = new FilterForm();
            // The dialog starts from the current filter. If it is not accepted, the old filter
            // stays.
            form.Filter = this.Filter;
            form.TableSchema = this.SourceTableSchema;
            if (form.ShowDialog() == DialogResult.OK)
            {
                this.Filter = form.Filter;
            }
            form.Dispose();
            // Runs even when the dialog was cancelled, so the preview always reflects the current
            // filter.
            this.BindGrid();
        }

        /// <summary>
        /// Raised on the import thread. Invoke runs the handler on the UI thread and blocks the
        /// worker until it returns.
        /// </summary>
        private void importer_ImportEvent(string Message)
        {
            SetImportEventDelegate method = new SetImportEventDelegate(this.SetImportEvent);
            this.Invoke(method, new object[] { Message });
        }

        /// <summary>
        /// Succeed is not forwarded, so only the row counts reach the progress bar.
        /// </summary>
        private void importer_ImportRowEvent(int TotalRow, int CurrentRow, bool Succeed)
        {
            SetImportProgressDelegate method = new SetImportProgressDelegate(this.SetImportProgress);
            // Called once per row, and each call blocks the worker until the UI has updated the
            // bar.
            this.Invoke(method, new object[] { TotalRow, CurrentRow });
        }

        /// <summary>
        /// Mapping, cached columns, preview rows and filter all belong to the previous sheet. They
        /// are cleared so GetSourceColumns and BindGrid reload them for the new one, and the new
        /// sheet must be mapped before the wizard goes on.
        /// </summary>
        private void ddlTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SourceColumns = null;
            this.MapFields = null;
            this.pictureBox2.Visible = true;
            this.pictureBox3.Visible = false;
            this.wizardPage2.AllowNext = false;
            if (this.FullMapFields != null)
            {
                this.FullMapFields.Clear();
                this.FullMapFields = null;
            }
            if (this.SourceTableSchema != null)
            {
                this.SourceTableSchema.Dispose();
                this.SourceTableSchema = null;
            }
            if (this.SourceTable != null)
            {
                this.SourceTable.Dispose();
                this.SourceTable = null;
            }
            this.Filter = "";
            // Uses the sheet name that was just selected. The column list for mapping is read
            // separately by GetSourceColumns.
            this.SourceTableSchema = Tools.GetDataTableSchema(this.beFile.Text, this.ddlTables.SelectedItem.ToString());
        }

        /// <summary>
        /// Closing the form stops a running import and waits for its thread, which reports to the
        /// form until it ends.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if ((this.tImport != null) && this.tImport.IsAlive)
            {
                this.importer.Stop();
                // A plain Join could hang, because the worker may be waiting inside Invoke for the
                // UI thread. Joining for 10 ms at a time and pumping messages in between lets
                // those calls finish.
                while (!this.tImport.Join(10))
                {
                    Application.DoEvents();
                }
            }
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A CSV file is listed as a single entry named "csv". Excel sheets are listed in workbook
        /// order. Any other extension leaves the list empty and returns false.
        /// </summary>
        private bool ListTables(string fileName)
        {
            this.ddlTables.Properties.Items.Clear();
            FileInfo info = new FileInfo(fileName);
            // Lower-casing lets ".XLS" or ".Csv" match as well.
            string str = info.Extension.ToLower();
            if (str == ".csv")
            {
                this.ddlTables.Properties.Items.Add("csv");
            }
            else if ((str == ".xls") || (str == ".xlsx"))
            {
                // The workbook is opened here only to read its sheet names.
                Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook(fileName);
                for (int i = 0; i < workbook.Worksheets.Count; i++)
                {
                    this.ddlTables.Properties.Items.Add(workbook.Worksheets[i].Name);
                }
            }
            return (this.ddlTables.Properties.Items.Count > 0);
        }

        /// <summary>
        /// Cancel is disabled while importing and after completion. Leaving the import page is done
        /// through Back, which stops the import.
        /// </summary>
        private void ImportWizardForm_Load(object sender, EventArgs e)
        {
            this.wizardPage4.AllowCancel = false;
            this.completionWizardPage1.AllowCancel = false;
        }

        /// <summary>
        /// Designer layout. The page order comes from Pages.AddRange: welcome, file, mapping,
        /// preview, import, completion. The rgImportType item values are the strings that
        /// ImportTable returns. wizardPage1, wizardPage2 and wizardPage4, and the mapping and
        /// filter buttons, all start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportWizardForm));
            this.wizardControl1 = new WizardControl();
            this.welcomeWizardPage1 = new WelcomeWizardPage();
            this.label1 = new Label();
            this.rgImportType = new RadioGroup();
            this.pictureBox1 = new PictureBox();
            this.labelControl1 = new LabelControl();
            this.wizardPage1 = new WizardPage();
            this.chkReplace = new CheckBox();
            this.chkPublic = new CheckBox();
            this.ddlTables = new ComboBoxEdit();
            this.labelControl4 = new LabelControl();
            this.labelControl3 = new LabelControl();
            this.beFile = new ButtonEdit();
            this.completionWizardPage1 = new CompletionWizardPage();
            this.labelControl6 = new LabelControl();
            this.wizardPage2 = new WizardPage();
            this.pictureBox4 = new PictureBox();
            this.labelControl5 = new LabelControl();
            this.btnMapFields = new SimpleButton();
            this.pictureBox3 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.wizardPage3 = new WizardPage();
            this.btnSetFilter = new SimpleButton();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new GridView();
            this.wizardPage4 = new WizardPage();
            this.lblWorking = new LabelControl();
            this.progressBar = new ProgressBarControl();
            ((ISupportInitialize)this.wizardControl1).BeginInit();
            this.wizardControl1.SuspendLayout();
            this.welcomeWizardPage1.SuspendLayout();
            this.rgImportType.Properties.BeginInit();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.wizardPage1.SuspendLayout();
            this.ddlTables.Properties.BeginInit();
            this.beFile.Properties.BeginInit();
            this.completionWizardPage1.SuspendLayout();
            this.wizardPage2.SuspendLayout();
            ((ISupportInitialize)this.pictureBox4).BeginInit();
            ((ISupportInitialize)this.pictureBox3).BeginInit();
            ((ISupportInitialize)this.pictureBox2).BeginInit();
            this.wizardPage3.SuspendLayout();
            this.gridControl1.BeginInit();
            this.gridView1.BeginInit();
            this.wizardPage4.SuspendLayout();
            this.progressBar.Properties.BeginInit();
            base.SuspendLayout();
            this.wizardControl1.CancelText = "取消(&C)";
            this.wizardControl1.Controls.Add(this.welcomeWizardPage1);
            this.wizardControl1.Controls.Add(this.wizardPage1);
            this.wizardControl1.Controls.Add(this.completionWizardPage1);
            this.wizardControl1.Controls.Add(this.wizardPage2);
            this.wizardControl1.Controls.Add(this.wizardPage3);
            this.wizardControl1.Controls.Add(this.wizardPage4);
            this.wizardControl1.Dock = DockStyle.Fill;
            this.wizardControl1.FinishText = "完成(&F)";
            this.wizardControl1.HelpText = "帮助(&H)";
            this.wizardControl1.ImageLayout = ImageLayout.None;
            this.wizardControl1.Location = new Point(0, 0);
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.NextText = "下一步(&N)";
            this.wizardControl1.Pages.AddRange(new BaseWizardPage[] { this.welcomeWizardPage1, this.wizardPage1, this.wizardPage2, this.wizardPage3, this.wizardPage4, this.completionWizardPage1 });
            this.wizardControl1.PreviousText = "上一步(&B)";
            this.wizardControl1.Size = new Size(0x22a, 0x174);
            this.wizardControl1.Text = "将外部数据导入到" + Tools.SystemName;
            this.wizardControl1.WizardStyle = WizardStyle.WizardAero;
            this.wizardControl1.CancelClick += new CancelEventHandler(this.wizardControl1_CancelClick);
            this.wizardControl1.FinishClick += new CancelEventHandler(this.wizardControl1_FinishClick);
            this.wizardControl1.NextClick += new WizardCommandButtonClickEventHandler(this.wizardControl1_NextClick);
            this.wizardControl1.PrevClick += new WizardCommandButtonClickEventHandler(this.wizardControl1_PrevClick);
            this.welcomeWizardPage1.Controls.Add(this.label1);
            this.welcomeWizardPage1.Controls.Add(this.rgImportType);
            this.welcomeWizardPage1.Controls.Add(this.pictureBox1);
            this.welcomeWizardPage1.Controls.Add(this.labelControl1);
            this.welcomeWizardPage1.IntroductionText = "";
            this.welcomeWizardPage1.Name = "welcomeWizardPage1";
            this.welcomeWizardPage1.ProceedText = "如要继续请点击下一步";
            this.welcomeWizardPage1.Size = new Size(0x1ee, 0xcc);
            this.welcomeWizardPage1.Text = "导入数据向导";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 0x49);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x97, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "请先选择要导入的数据类型";
            this.rgImportType.EditValue = "Customer_List";
            this.rgImportType.Location = new Point(12, 0x62);
            this.rgImportType.Name = "rgImportType";
            this.rgImportType.Properties.Columns = 5;
            this.rgImportType.Properties.Items.AddRange(new RadioGroupItem[] { new RadioGroupItem("Customer_List", "客户"), new RadioGroupItem("Customer_Contact", "联系人"), new RadioGroupItem("Sales_Product_List", "产品"), new RadioGroupItem("Customer_Action", "行动记录") });
            this.rgImportType.Properties.ItemsLayout = RadioGroupItemsLayout.Column;
            this.rgImportType.Size = new Size(0x1d3, 0x2e);
            this.rgImportType.TabIndex = 2;
            this.pictureBox1.BackColor = Color.Transparent;
            this.pictureBox1.Image = (Image) resources.GetObject("pictureBox1.Image");
            this.pictureBox1.Location = new Point(12, 7);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x10, 0x10);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.labelControl1.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.labelControl1.Location = new Point(0x22, 7);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(0x1c9, 0x1a);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "该向导将帮助您从CSV表格文件、Excel表格中导入CRM数据。选择要导入的数据类型，要导入的文件，设定好必要的参数即可完成导入。";
            this.wizardPage1.AllowNext = false;
            this.wizardPage1.Controls.Add(this.chkReplace);
            this.wizardPage1.Controls.Add(this.chkPublic);
            this.wizardPage1.Controls.Add(this.ddlTables);
            this.wizardPage1.Controls.Add(this.labelControl4);
            this.wizardPage1.Controls.Add(this.labelControl3);
            this.wizardPage1.Controls.Add(this.beFile);
            this.wizardPage1.Name = "wizardPage1";
            this.wizardPage1.Size = new Size(0x1ee, 0xcc);
            this.wizardPage1.Text = "选择外部数据文件";
            this.chkReplace.AutoSize = true;
            this.chkReplace.Location = new Point(13, 0x88);
            this.chkReplace.Name = "chkReplace";
            this.chkReplace.Size = new Size(0x4a, 0x11);
            this.chkReplace.TabIndex = 6;
            this.chkReplace.Text = "替换更新";
            this.chkReplace.UseVisualStyleBackColor = true;
            this.chkPublic.AutoSize = true;
            this.chkPublic.Location = new Point(13, 0x71);
            this.chkPublic.Name = "chkPublic";
            this.chkPublic.Size = new Size(0xce, 0x11);
            this.chkPublic.TabIndex = 5;
            this.chkPublic.Text = "将未指定业务员的公有客户导入到公海";
            this.chkPublic.UseVisualStyleBackColor = true;
            this.ddlTables.Location = new Point(13, 0x4e);
            this.ddlTables.Name = "ddlTables";
            this.ddlTables.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.ddlTables.Properties.PopupSizeable = true;
            this.ddlTables.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.ddlTables.Size = new Size(0xab, 20);
            this.ddlTables.TabIndex = 4;
            this.ddlTables.SelectedIndexChanged += new EventHandler(this.ddlTables_SelectedIndexChanged);
            this.labelControl4.Location = new Point(13, 0x3b);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new Size(0x6c, 13);
            this.labelControl4.TabIndex = 3;
            this.labelControl4.Text = "选择要导入的数据表";
            this.labelControl3.Location = new Point(13, 0xe);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new Size(0xb8, 13);
            this.labelControl3.TabIndex = 3;
            this.labelControl3.Text = "选择要导入的文件(.csv | .xls | .xlsx)";
            this.beFile.EditValue = "";
            this.beFile.Location = new Point(13, 0x21);
            this.beFile.Name = "beFile";
            this.beFile.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            this.beFile.Properties.ReadOnly = true;
            this.beFile.Size = new Size(0x17d, 20);
            this.beFile.TabIndex = 2;
            this.beFile.ButtonClick += new ButtonPressedEventHandler(this.beFile_ButtonClick);
            this.completionWizardPage1.Controls.Add(this.labelControl6);
            this.completionWizardPage1.Name = "completionWizardPage1";
            this.completionWizardPage1.Size = new Size(0x1ee, 0xcc);
            this.completionWizardPage1.Text = "导入完毕";
            this.labelControl6.Location = new Point(15, 0x13);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new Size(0x166, 13);
            this.labelControl6.TabIndex = 0;
            this.labelControl6.Text = "数据导入完毕，您可以继续导入或返回简信CRM查看已导入的数据。";
            this.wizardPage2.AllowNext = false;
            this.wizardPage2.Controls.Add(this.pictureBox4);
            this.wizardPage2.Controls.Add(this.labelControl5);
            this.wizardPage2.Controls.Add(this.btnMapFields);
            this.wizardPage2.Controls.Add(this.pictureBox3);
            this.wizardPage2.Controls.Add(this.pictureBox2);
            this.wizardPage2.Name = "wizardPage2";
            this.wizardPage2.Size = new Size(0x1ee, 0xcc);
            this.wizardPage2.Text = "设置字段映射关系";
            this.pictureBox4.BackColor = Color.Transparent;
            this.pictureBox4.Image = (Image) resources.GetObject("pictureBox4.Image");
            this.pictureBox4.Location = new Point(3, 3);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(0x4d, 0x4d);
            this.pictureBox4.TabIndex = 7;
            this.pictureBox4.TabStop = false;
            this.labelControl5.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.labelControl5.Location = new Point(0x56, 7);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new Size(0x195, 0x1a);
            this.labelControl5.TabIndex = 6;
            this.labelControl5.Text = "字段映射是指外部数据源的字段与简信CRM系统中字段的对应关系。如外部数据源中的字段<Phone>表示电话，则应在映射操作中将<Phone>指向<电话>。";
            this.btnMapFields.Enabled = false;
            this.btnMapFields.Location = new Point(0x56, 0x30);
            this.btnMapFields.Name = "btnMapFields";
            this.btnMapFields.Size = new Size(0x85, 0x17);
            this.btnMapFields.TabIndex = 5;
            this.btnMapFields.Text = "设置字段映射(&M)";
            this.btnMapFields.Click += new EventHandler(this.btnMapFields_Click);
            this.pictureBox3.BackColor = Color.Transparent;
            this.pictureBox3.Image = (Image) resources.GetObject("pictureBox3.Image");
            this.pictureBox3.Location = new Point(0x1cf, 0xa9);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(0x10, 0x10);
            this.pictureBox3.TabIndex = 0;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Visible = false;
            this.pictureBox2.BackColor = Color.Transparent;
            this.pictureBox2.Image = (Image) resources.GetObject("pictureBox2.Image");
            this.pictureBox2.Location = new Point(0x1cf, 0xa9);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(0x10, 0x10);
            this.pictureBox2.TabIndex = 0;
            this.pictureBox2.TabStop = false;
            this.wizardPage3.Controls.Add(this.btnSetFilter);
            this.wizardPage3.Controls.Add(this.gridControl1);
            this.wizardPage3.Name = "wizardPage3";
            this.wizardPage3.Size = new Size(0x1ee, 0xcc);
            this.wizardPage3.Text = "数据预览";
            this.btnSetFilter.Enabled = false;
            this.btnSetFilter.Image = (Image) resources.GetObject("btnSetFilter.Image");
            this.btnSetFilter.Location = new Point(3, 3);
            this.btnSetFilter.Name = "btnSetFilter";
            this.btnSetFilter.Size = new Size(0x75, 0x17);
            this.btnSetFilter.TabIndex = 8;
            this.btnSetFilter.Text = "设定导入条件(&F)";
            this.btnSetFilter.Click += new EventHandler(this.btnSetFilter_Click);
            this.gridControl1.Location = new Point(3, 0x1b);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new Size(0x1e8, 180);
            this.gridControl1.TabIndex = 7;
            this.gridControl1.ViewCollection.AddRange(new BaseView[] { this.gridView1 });
            this.gridView1.ActiveFilterEnabled = false;
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsBehavior.SmartVertScrollBar = false;
            this.gridView1.OptionsCustomization.AllowFilter = false;
            this.gridView1.OptionsFilter.AllowFilterEditor = false;
            this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView1.OptionsView.ColumnAutoWidth = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.wizardPage4.AllowNext = false;
            this.wizardPage4.Controls.Add(this.lblWorking);
            this.wizardPage4.Controls.Add(this.progressBar);
            this.wizardPage4.Name = "wizardPage4";
            this.wizardPage4.Size = new Size(0x1ee, 0xcc);
            this.wizardPage4.Text = "开始导入";
            this.lblWorking.Location = new Point(14, 14);
            this.lblWorking.Name = "lblWorking";
            this.lblWorking.Size = new Size(0x5a, 13);
            this.lblWorking.TabIndex = 9;
            this.lblWorking.Text = "正在导入数据……";
            this.progressBar.Location = new Point(14, 0x67);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(0x1cf, 20);
            this.progressBar.TabIndex = 8;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x22a, 0x174);
            base.Controls.Add(this.wizardControl1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ImportWizardForm";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "导入数据";
            base.Load += new EventHandler(this.ImportWizardForm_Load);
            ((ISupportInitialize)this.wizardControl1).EndInit();
            this.wizardControl1.ResumeLayout(false);
            this.welcomeWizardPage1.ResumeLayout(false);
            this.welcomeWizardPage1.PerformLayout();
            this.rgImportType.Properties.EndInit();
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.wizardPage1.ResumeLayout(false);
            this.wizardPage1.PerformLayout();
            this.ddlTables.Properties.EndInit();
            this.beFile.Properties.EndInit();
            this.completionWizardPage1.ResumeLayout(false);
            this.completionWizardPage1.PerformLayout();
            this.wizardPage2.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox4).EndInit();
            ((ISupportInitialize)this.pictureBox3).EndInit();
            ((ISupportInitialize)this.pictureBox2).EndInit();
            this.wizardPage3.ResumeLayout(false);
            this.gridControl1.EndInit();
            this.gridView1.EndInit();
            this.wizardPage4.ResumeLayout(false);
            this.wizardPage4.PerformLayout();
            this.progressBar.Properties.EndInit();
            base.ResumeLayout(false);
        }

        private void ReadyToImport()
        {
            Tools.BeforeWork();
            if (this.ListTables(this.beFile.Text))
            {
                // Selecting the first entry raises SelectedIndexChanged, which resets state and
                // loads that sheet's schema. When the new file's first entry has the name that is
                // chosen already, such as "csv", it is chosen still and nothing is raised, so the
                // handler is called here.
                if (this.ddlTables.SelectedIndex == 0)
                {
                    this.ddlTables_SelectedIndexChanged(this.ddlTables, EventArgs.Empty);
                }
                else
                {
                    this.ddlTables.SelectedIndex = 0;
                }
                // The mapping and filter buttons work only once a sheet is selected, so they are
                // enabled here together with Next.
                this.btnMapFields.Enabled = true;
                this.btnSetFilter.Enabled = true;
                this.wizardPage1.AllowNext = true;
            }
            else
            {
                // A file that yields no entries leaves the wizard stuck on the file page.
                this.btnMapFields.Enabled = false;
                this.btnSetFilter.Enabled = false;
                this.wizardPage1.AllowNext = false;
            }
            Tools.AfterWork();
        }

        private void SetImportEvent(string Message)
        {
            // "OK" marks success, and Next then leads to the completion page.
            if (Message == "OK")
            {
                this.lblWorking.Text = "数据导入完毕";
                this.wizardPage4.AllowNext = true;
            }
            else if (Message.StartsWith("Error:"))
            {
                this.wizardPage4.AllowBack = true;
                this.wizardPage4.AllowNext = false;
                this.lblWorking.Text = "导入数据时发生错误";
                Tools.ShowError(Message.Substring(6));
            }
        }

        /// <summary>
        /// Maximum is set only when the total changes, and the value is carried in Text. With
        /// TotalRow 200 and CurrentRow 50, the bar shows 25%.
        /// </summary>
        private void SetImportProgress(int TotalRow, int CurrentRow)
        {
            if (this.progressBar.Properties.Maximum != TotalRow)
            {
                this.progressBar.Properties.Maximum = TotalRow;
                this.progressBar.Properties.PercentView = true;
                this.progressBar.Properties.ShowTitle = true;
            }
            this.progressBar.Text = CurrentRow.ToString();
        }

        /// <summary>
        /// Stops the background import before closing so it does not keep posting to a closed form.
        /// </summary>
        private void wizardControl1_CancelClick(object sender, CancelEventArgs e)
        {
            // importer is null when no import has been started.
            if (this.importer != null)
            {
                this.importer.Stop();
            }
            // Close leads to OnFormClosing, which waits for the worker thread to end.
            base.Close();
        }

        private void wizardControl1_FinishClick(object sender, CancelEventArgs e)
        {
            // Next on the import page is enabled only after "OK", so reaching Finish means the
            // import has ended.
            base.Close();
        }

        private void wizardControl1_NextClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            // The public-pool option applies only to customer imports, so it is cleared and
            // disabled for every other type.
            if (e.Page == this.welcomeWizardPage1)
            {
                if (this.ImportTable != "Customer_List")
                {
                    this.chkPublic.Checked = false;
                    this.chkPublic.Enabled = false;
                }
                else
                {
                    // Counts the existing rows in Customer_List that match AppId=1.
                    int count = SqlEntry.Count(Tools.Database, "Customer_List", "AppId=1");
                    // Above 30,000 existing customers the user must confirm. Declining closes the
                    // form.
                    if ((count >= 30000) && !Tools.ShowConfirm("数据库中现有" + count + "条客户数据，由于客户数据关联大量内容，因此导入过多客户数据将导致CRM运行缓慢，确定要导入吗？"))
                    {
                        base.Close();
                    }
                    this.chkPublic.Enabled = true;
                }
            }
            // Leaving the mapping page loads the preview with the current filter.
            if (e.Page == this.wizardPage2)
            {
                this.BindGrid();
            }
            else if (e.Page == this.wizardPage3)
            {
                // A new importer is built on each Next from the preview page. It captures the
                // file, sheet, filter, mapping, import type and both checkbox states as they are
                // at this moment.
                this.importer = new ImportTable(Tools.Database, this.beFile.Text, this.ddlTables.SelectedItem.ToString(), this.Filter, this.MapFields, this.ImportTable, this.chkPublic.Checked, this.chkReplace.Checked);
                this.importer.ImportRowEvent += new ImportTable.ImportRowEventHandler(this.importer_ImportRowEvent);
                this.importer.ImportEvent += new ImportTable.ImportEventHandler(this.importer_ImportEvent);
                // The import runs on its own thread so the wizard stays responsive. Its events
                // come back through Invoke.
                this.tImport = new Thread(new ThreadStart(this.importer.Start));
                this.tImport.Start();
                // Only the value is reset. Maximum keeps the earlier total until a row event
                // reports a different one.
                this.progressBar.Text = "0";
            }
        }

        /// <summary>
        /// Going back from the import page stops the running import.
        /// </summary>
        private void wizardControl1_PrevClick(object sender, WizardCommandButtonClickEventArgs e)
        {
            if ((e.Page == this.wizardPage4) && (this.importer != null))
            {
                this.importer.Stop();
            }
        }

        private void BindGrid()
        {
            try
            {
                // Source rows are loaded once per sheet and then only re-filtered, so changing the
                // filter does not reread the file.
                if (this.SourceTable == null)
                {
                    // A null result is reported below rather than thrown.
                    this.SourceTable = Tools.GetExternalDataTable(this.beFile.Text, this.ddlTables.SelectedItem.ToString(), "", 100);
                }
                if (this.SourceTable == null)
                {
                    Tools.ShowError("无法生成数据表");
                }
                else
                {
                    // The filter uses DataView expression syntax. An invalid expression throws,
                    // and the catch below reports it.
                    this.SourceTable.DefaultView.RowFilter = this.Filter;
                    // The grid is given a copy of the filtered rows, not the view itself.
                    this.gridControl1.DataSource = this.SourceTable.DefaultView.ToTable();
                }
            }
            catch (Exception exception)
            {
                Tools.ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Column names are cached until the sheet changes. Returns null when no schema can be
        /// read.
        /// </summary>
        private string[] GetSourceColumns(string fileName, string tableName)
        {
            if (this.SourceColumns == null)
            {
                // Reads the schema again rather than reusing SourceTableSchema. A null result is
                // not cached, so the next call tries again.
                DataTable schemaTable = Tools.GetDataTableSchema(fileName, tableName);
                if (schemaTable == null)
                {
                    return null;
                }
                ArrayList list = new ArrayList();
                for (int i = 0; i < schemaTable.Columns.Count; i++)
                {
                    list.Add(schemaTable.Columns[i].ColumnName);
                }
                // For example, a sheet with the columns Name and Phone gives ["Name", "Phone"], in
                // schema order.
                this.SourceColumns = (string[]) list.ToArray(typeof(string));
            }
            return this.SourceColumns;
        }

        /// <summary>
        /// Matches SetImportEvent, so the worker's message can be passed to Invoke as an object
        /// array.
        /// </summary>
        private delegate void SetImportEventDelegate(string Message);

        /// <summary>
        /// Matches SetImportProgress. Invoke boxes the two counts into an object array.
        /// </summary>
        private delegate void SetImportProgressDelegate(int TotalRow, int CurrentRow);
    }
}
