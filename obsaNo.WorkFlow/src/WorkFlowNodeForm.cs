/*
 * Shows a dialog that edits one flow-chart node, covering both how it is drawn and the step
 * settings it carries. When the form loads, BindControls fills the shape, position, permission and
 * field lists from the shared Tools tables, then copies in the node's colours, width, shape and
 * any XmlStep stored in node.Tag. The OK handler checks the name, the handlers chosen and name
 * clashes with the node's siblings before it writes anything back, then stores the settings in a
 * new or existing XmlStep in the Tag. The caller sets node and SelectedFormId before the form is
 * shown. The member ids travel in beMembers.Tag, apart from the names shown in its text.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Lassalle.Flow;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// A modal dialog for one node. It ends with DialogResult.OK only through btnOk_Click, and the
	/// cancel button ends it with Cancel and leaves the node as it was.
	/// </summary>
	public class WorkFlowNodeForm : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// The node being edited. BindControls reads it, and btnOk_Click writes to it and goes
		/// through node.AddFlow.Nodes for the name check. btnOk_Click uses it with no null check,
		/// so it must be set before the dialog can be confirmed.
		/// </summary>
		public Lassalle.Flow.Node node;
        /// <summary>
        /// The Id of a row in Tools.WorkFlowType. It goes straight into a Select filter string, and
        /// BindControls reads the first matching row, so the value must match at least one row or
        /// the load fails.
        /// </summary>
        public int SelectedFormId = 0;

		private System.ComponentModel.IContainer components;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage3;
        private SpinEdit DrawWidth;
        private SpinEdit txtStepHours;
        private ColorEdit TextColor;
        private ColorEdit DrawColor;
        private ColorEdit NodeColor;
        private ImageComboBoxEdit ddlShape;
        private DevExpress.XtraEditors.LabelControl labelControl11;
        private DevExpress.XtraEditors.LabelControl labelControl12;
        private DevExpress.XtraEditors.LabelControl labelControl13;
        private DevExpress.XtraEditors.LabelControl labelControl14;
        private DevExpress.XtraEditors.LabelControl labelControl15;
        private TextEdit txtName;
        private LabelControl labelControl1;
        /// <summary>
        /// The button edit whose Tag holds the comma-separated member ids and whose text holds the
        /// matching names. It is filled by BindControls and beMembers_ButtonClick and read by
        /// btnOk_Click.
        /// </summary>
        private ButtonEdit beMembers;
        private CheckEdit chkViewResult;
        private CheckEdit chkUserPicker;
        private CheckEdit chkMultiSign;
        /// <summary>
        /// A checked drop-down whose item values are the three negative codes followed by the
        /// TitleTable ids. GetTitleIds turns the checked items into the saved titleId.
        /// </summary>
        private CheckedComboBoxEdit ddlTitle;
        private LabelControl labelControl6;
        private LabelControl labelControl5;
        private LabelControl labelControl4;
        private LabelControl labelControl3;
        private LabelControl labelControl2;
        private LabelControl labelControl10;
        /// <summary>
        /// One item per form column, with the column name as its value. The checked items become
        /// XmlStep.editableFields.
        /// </summary>
        private CheckedListBoxControl chkEditableFields;
        /// <summary>
        /// Built in the same column order as chkEditableFields. The checked items become
        /// XmlStep.visibleFields.
        /// </summary>
        private CheckedListBoxControl chkVisibleFields;
        private SimpleButton btnCancel;
        private SimpleButton btnOk;
        private CheckEdit chkSelect2;
        private CheckEdit chkSelect1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage4;
        private TextEdit txtFunction2;
        private TextEdit txtFunction1;
        private LabelControl labelControl8;
        private LabelControl labelControl7;
        private ImageComboBoxEdit ddlRight;
        private LabelControl labelControl9;

        /// <summary>
        /// Only the controls are built here. The data is bound in the Load handler, so node and
        /// SelectedFormId can still be set after the form is made, as long as that happens before
        /// it is shown.
        /// </summary>
        public WorkFlowNodeForm()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Load runs when the form is first shown, so every list is filled from whatever node and
        /// SelectedFormId hold at that moment.
        /// </summary>
        private void WorkFlowNodeForm_Load(object sender, EventArgs e)
        {
            BindControls();
        }
        /// <summary>
        /// 绑定控件
        /// </summary>
        private void BindControls()
        {
            // The controls are filled only when the caller has set node, and with no node every
            // list stays empty.
            if (node != null)
            {
                for (int i = 0; i < Tools.Shapes.Length; i++)
                {
                    DevExpress.XtraEditors.Controls.ImageComboBoxItem Item = new DevExpress.XtraEditors.Controls.ImageComboBoxItem();
                    // Each entry in Tools.Shapes has the form "description,value". The value part
                    // is later parsed as a ShapeStyle when the dialog is saved.
                    Item.Description = Tools.Shapes[i].Split(',')[0];
                    // Index 1 must exist, so every entry needs at least one comma or the load
                    // throws. Text after a second comma is dropped.
                    Item.Value = Tools.Shapes[i].Split(',')[1];
                    ddlShape.Properties.Items.Add(Item);
                }

                // Only the part of the shape's string before the first ';' is used to pick the
                // entry in the shape list.
                string ShapeStyle = node.Shape.ToString().Split(';')[0];
                Tools.SelectValue(ddlShape, ShapeStyle);

                txtName.Text = node.Text;
                // "开始" and "结束" are the start and end nodes. Their names are locked, and the tabs
                // that do not apply to them are turned off below.
                if (txtName.Text == "开始" || txtName.Text == "结束")
                {
                    txtName.Enabled = false;
                }

                if (node.Text == "开始")
                {
                    xtraTabPage2.PageEnabled = false;
                }
                // The end node has no handlers and no fields, so both the flow-control tab and the
                // field tab are turned off.
                if (node.Text == "结束")
                {
                    xtraTabPage2.PageEnabled = false;
                    xtraTabPage3.PageEnabled = false;
                }

                // The three colours and the width are read here and written back in btnOk_Click as
                // matching pairs, so a change to one side must be made on the other too.
                NodeColor.Color = node.FillColor;
                DrawColor.Color = node.DrawColor;
                TextColor.Color = node.TextColor;
                // The designer limits this spin editor to whole numbers from 1 to 10.
                DrawWidth.Value = node.DrawWidth;

                // These three entries use the negative values -1, -2 and -3 and are listed before
                // the real positions from TitleTable. The stored titleId can mix these codes with
                // real ids.
                DevExpress.XtraEditors.Controls.CheckedListBoxItem titleItem = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
                titleItem.Description = "流程发起人";
                titleItem.Value = "-1";
                this.ddlTitle.Properties.Items.Add(titleItem);

                titleItem = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
                titleItem.Description = "流程发起人的部门经理";
                titleItem.Value = "-2";
                this.ddlTitle.Properties.Items.Add(titleItem);
                titleItem = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
                titleItem.Description = "审批人的上级";
                titleItem.Value = "-3";
                this.ddlTitle.Properties.Items.Add(titleItem);

                for (int i = 0; i < Tools.TitleTable.Rows.Count; i++)
                {
                    titleItem = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
                    titleItem.Description = Tools.TitleTable.Rows[i]["Name"].ToString();
                    // The raw Id cell is stored as the value. Both the match against titleId and
                    // GetTitleIds use its ToString form, so it works for a column of any type.
                    titleItem.Value = Tools.TitleTable.Rows[i]["Id"];
                    this.ddlTitle.Properties.Items.Add(titleItem);
                }

                // The first entry has the value -1, and btnOk_Click also saves -1 when nothing is
                // chosen, so both mean "no permission".
                ddlRight.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", -1));
                if (Tools.RightTable != null)
                {
                    for (int i = 0; i < Tools.RightTable.Rows.Count; i++)
                    {

                        DevExpress.XtraEditors.Controls.ImageComboBoxItem _listItem = new DevExpress.XtraEditors.Controls.ImageComboBoxItem();
                        // The same pattern as the position list. The ids are kept as raw cell
                        // objects, and btnOk_Click turns the chosen one into an int.
                        _listItem.Description = Tools.RightTable.Rows[i]["Name"].ToString();
                        _listItem.Value = Tools.RightTable.Rows[i]["Id"];
                        ddlRight.Properties.Items.Add(_listItem);
                    }
                }

                // The step's form is found through SelectedFormId. That row's Name names the table
                // in Tools.SmartForm whose columns become the field lists, so the caller must set
                // SelectedFormId before the form loads.
                DataRow[] _rows = Tools.WorkFlowType.Select("Id=" + SelectedFormId);
                // If the filter matches nothing, _rows is empty and indexing it throws.
                string _tbname = _rows[0]["Name"].ToString();
                // Tools.SmartForm must hold a table with exactly this name, because the loop below
                // reads _dt.Columns with no null check.
                DataTable _dt = Tools.SmartForm.Tables[_tbname];
                // The visible list and the editable list each get their own item per column, in
                // the same order. Checking a box in one list does not check it in the other.
                for (int i = 0; i < _dt.Columns.Count; i++)
                {
                    DevExpress.XtraEditors.Controls.CheckedListBoxItem _item = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
                    _item.Value = _dt.Columns[i].ColumnName;
                    _item.Description = _dt.Columns[i].Caption;
                    this.chkVisibleFields.Items.Add(_item);

                    _item = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
                    _item.Value = _dt.Columns[i].ColumnName;
                    _item.Description = _dt.Columns[i].Caption;
                    this.chkEditableFields.Items.Add(_item);
                }

                // A node with no Tag has never been saved through this dialog. Every field is then
                // marked visible and editable, which also fires the select-all handlers, and
                // nothing stored is read back.
                if (node.Tag == null)
                {
                    chkSelect1.Checked = true;
                    chkSelect2.Checked = true;                    
                    // Returning here leaves the flow-control settings at their designer defaults.
                    // No position or member is chosen, the step hours are 0, and the "view
                    // results" box is checked.
                    return;
                }

                // The Tag must hold an XmlStep, because a direct cast throws on any other type.
                XmlStep _xmlStep = (XmlStep)node.Tag;

                // titleId is a comma-separated list of item values. Each part is compared as a
                // string with every entry, so a value not in the list is passed over.
                string[] _ids = _xmlStep.titleId.Split(',');
                for (int i = 0; i < _ids.Length; i++)
                {
                    for (int j = 0; j < this.ddlTitle.Properties.Items.Count; j++)
                    {
                        if (this.ddlTitle.Properties.Items[j].Value.ToString() == _ids[i])
                        {
                            this.ddlTitle.Properties.Items[j].CheckState = CheckState.Checked;
                        }
                    }
                }

                // A stored -1 picks the blank first entry that BindControls added for "none".
                Tools.SelectValue(ddlRight, _xmlStep.permissionId.ToString());

                // The member ids live in the Tag, and Text holds only the display names. Saving
                // reads the Tag, so the ids are kept even when a name lookup fails.
                this.beMembers.Tag = _xmlStep.userId;

                // With an empty id list the name lookup is skipped, and the text keeps its
                // designer value.
                if (_xmlStep.userId != "")
                {
                    // For example, "3,7" where only id 3 has a row gives text showing just the
                    // name for 3, while the Tag still holds "3,7".
                    string[] _sids = _xmlStep.userId.Split(',');
                    string _text = "";
                    for (int i = 0; i < _sids.Length; i++)
                    {
                        // Single quotes in each id are doubled before it goes into the DataTable
                        // filter. An id with no row in MemberTable is left out of the text without
                        // any error.
                        DataRow[] _memberRows = Tools.MemberTable.Select("Id='" + _sids[i].Replace("'", "''") + "'");
                        if (_memberRows != null && _memberRows.Length > 0)
                        {
                            if (_text != "")
                            {
                                _text += ",";
                            }
                            _text += _memberRows[0]["Name"].ToString();
                        }
                    }
                    this.beMembers.Text = _text;
                }

                // stepHours is written back in btnOk_Click through Convert.ToInt32 on this spin
                // editor's value.
                this.txtStepHours.Value = _xmlStep.stepHours;
                this.chkMultiSign.Checked = _xmlStep.multiSign;
                chkUserPicker.Checked = _xmlStep.userPicker;

                chkViewResult.Checked = _xmlStep.viewResult;

                this.txtFunction1.Text = _xmlStep.function1;
                this.txtFunction2.Text = _xmlStep.function2;

                // An empty stored list leaves every box as it was after loading. The form's list
                // is not cleared here, so an empty value never unchecks anything.
                if (_xmlStep.visibleFields != "")
                {
                    // The commas added at both ends let the first and last names in the list match
                    // with the same pattern as the ones in the middle.
                    string _visibleFields = "," + _xmlStep.visibleFields + ",";
                    for (int i = 0; i < chkVisibleFields.Items.Count; i++)
                    {
                        // Values are matched with a comma on both sides, so a field named "A" is
                        // not checked just because "AB" is stored. For example, stored "Name,Dept"
                        // becomes ",Name,Dept,", and only ",Name," or ",Dept," are found in it.
                        if (_visibleFields.IndexOf("," + chkVisibleFields.Items[i].Value.ToString() + ",") >= 0)
                        {
                            chkVisibleFields.Items[i].CheckState = CheckState.Checked;
                        }
                        else
                        {
                            chkVisibleFields.Items[i].CheckState = CheckState.Unchecked;
                        }
                    }
                }

                // Follows the same padded-comma matching as the visible list. For example, stored
                // "Remark" becomes ",Remark," and checks only the item whose value is exactly
                // "Remark".
                if (_xmlStep.editableFields != "")
                {
                    string _editableFields = "," + _xmlStep.editableFields + ",";
                    for (int i = 0; i < chkEditableFields.Items.Count; i++)
                    {
                        if (_editableFields.IndexOf("," + chkEditableFields.Items[i].Value.ToString() + ",") >= 0)
                        {
                            chkEditableFields.Items[i].CheckState = CheckState.Checked;
                        }
                        else
                        {
                            chkEditableFields.Items[i].CheckState = CheckState.Unchecked;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// 取得职位列表
        /// </summary>
        /// <returns></returns>
        private string GetTitleIds()
        {
            // This builds a comma-separated list of the checked values in list order, with no
            // comma at either end. It returns an empty string if nothing is checked.
            String _titleIds = "";
            for (int j = 0; j < this.ddlTitle.Properties.Items.Count; j++)
            {
                if (this.ddlTitle.Properties.Items[j].CheckState == CheckState.Checked)
                {
                    if (_titleIds != "")
                    {
                        _titleIds += ",";
                    }
                    // For example, if "流程发起人" and a row with Id 5 are checked, the result is
                    // "-1,5". This is the same format BindControls splits apart when it reloads
                    // the node.
                    _titleIds += this.ddlTitle.Properties.Items[j].Value.ToString();
                }
            }
            return _titleIds;
        }
        /// <summary>
        /// 按确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Quotes and angle brackets are removed first, so the checks below see the name that is saved.
            string _name = txtName.Text.Replace("\"", "").Replace("<", "").Replace(">", "").Trim();

            // A name made only of stripped characters or spaces, such as "<>", also ends up empty
            // here and is rejected.
            if (_name == "")
            {                
                Tools.ShowError("节点名称不能为空");
                txtName.Focus();
                return;
            }

            string _titleId = GetTitleIds();
            int _permissionId = -1;
            // An empty or null choice keeps the value -1. Otherwise the value is converted to an
            // int.
            if (ddlRight.EditValue != null && ddlRight.EditValue.ToString() != "")
            {
                // EditValue holds either -1 from the blank entry or a TitleTable-style Id object,
                // and both convert to int.
                _permissionId = Convert.ToInt32(ddlRight.EditValue);
            }

            // The start and end nodes may have no handler. Every other node needs at least one
            // position or one person chosen.
            if (_name!="开始" && _name!="结束" && (_titleId == "" && this.beMembers.Text == ""))
            {               
                Tools.ShowError("【流程控制】中的办理人职位或办理人至少需要选定一个");                
                return;
            }

            //检查是否有同名的结点
            for (int i = 0; i < node.AddFlow.Nodes.Count; i++)
            {
                // The node being edited is skipped by reference, so keeping its own name is
                // allowed. Any other node with exactly the same text, compared case-sensitively,
                // blocks the save.
                Node _currentNode = node.AddFlow.Nodes[i];
                if (_currentNode != node)
                {
                    if (_currentNode.Text == _name)
                    {
                        Tools.ShowError("已有相同名称的节点");
                        txtName.Focus();
                        return;
                    }
                }
            }

            // Nothing is written to the node until every check above has passed. A rejected save
            // therefore leaves the node unchanged.
            node.FillColor = NodeColor.Color;
            node.DrawColor = DrawColor.Color;
            // The spin editor accepts only whole numbers, so the conversion from decimal does not
            // need to round.
            node.DrawWidth = Convert.ToInt32(DrawWidth.Value);
            node.TextColor = TextColor.Color;

            // ddlShape.EditValue must hold the name of a ShapeStyle member, or Enum.Parse will
            // throw.
            node.Shape.Style = (ShapeStyle)Enum.Parse(typeof(ShapeStyle), ddlShape.EditValue.ToString());

            // The text is set only after the duplicate check, which compared the stripped and
            // trimmed name that is saved here.
            node.Text = _name;

            XmlStep _xmlStep;
            // The XmlStep is made only the first time the node is saved. After that the same
            // object in the Tag is updated in place.
            if (node.Tag == null)
            {
                _xmlStep = new XmlStep();
                // The new XmlStep is attached to the Tag before it is filled. Because it is a
                // reference, the assignments below also reach the node.
                node.Tag = _xmlStep;
            }
            else
            {
                _xmlStep = (XmlStep)node.Tag;
            }

            _xmlStep.titleId = _titleId;

            // A null Tag means no one was ever picked, and it is saved as an empty id list.
            if (this.beMembers.Tag == null)
            {
                _xmlStep.userId = "";
            }
            else
            {
                // The Tag holds whatever the member picker last returned, or the string loaded
                // from the XmlStep, so it is saved as text without any checking.
                _xmlStep.userId = this.beMembers.Tag.ToString();
            }

            _xmlStep.multiSign = chkMultiSign.Checked;
            _xmlStep.userPicker = chkUserPicker.Checked;
            _xmlStep.viewResult = chkViewResult.Checked;
            _xmlStep.function1 = txtFunction1.Text;
            _xmlStep.function2 = txtFunction2.Text;
            // -1 is saved when no permission entry was chosen.
            _xmlStep.permissionId = _permissionId;

            _xmlStep.stepHours = Convert.ToInt32(this.txtStepHours.Value);
            // The visible and editable lists are saved in the same comma-joined form that
            // BindControls reads back.
            string _visibleFields = "";
            for (int i = 0; i < chkVisibleFields.Items.Count; i++)
            {
                if (chkVisibleFields.Items[i].CheckState == CheckState.Checked)
                {
                    if (_visibleFields != "")
                    {
                        _visibleFields += ",";
                    }
                    // The value is the column name set in BindControls, so the saved list uses
                    // column names rather than the captions shown.
                    _visibleFields += chkVisibleFields.Items[i].Value;
                }
            }
            _xmlStep.visibleFields = _visibleFields;

            string _editableFields = "";
            for (int i = 0; i < chkEditableFields.Items.Count; i++)
            {
                if (chkEditableFields.Items[i].CheckState == CheckState.Checked)
                {
                    if (_editableFields != "")
                    {
                        _editableFields += ",";
                    }
                    _editableFields += chkEditableFields.Items[i].Value;
                }
            }
            _xmlStep.editableFields = _editableFields;

            // DialogResult is set only after every check has passed and the node has been written,
            // so OK always means the node was changed.
            this.DialogResult = DialogResult.OK;
            // DialogResult is already OK, so the caller sees OK once Close returns.
            this.Close();
        }
        /// <summary>
        /// 选择人员事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void beMembers_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // The picker is a new form each time, so it holds no choice from earlier except the
            // ids passed in below.
            UserSelectForm _frm = new UserSelectForm();
            // The current ids are passed in so the picker opens with them already chosen. If the
            // picker is cancelled, the ids and the names stay as they were.
            if (beMembers.Tag != null)
            {
                // The ids are sent as the same comma-separated string that is stored on
                // beMembers.Tag.
                _frm.SelectedUserIds = beMembers.Tag.ToString();
            }
            if (_frm.ShowDialog() == DialogResult.OK)
            {
                // Ids and names are replaced together, which keeps the Tag and the text in step
                // after a confirmed pick.
                beMembers.Tag = _frm.SelectedUserIds;
                beMembers.Text = _frm.SelectedUserNames;
            }
            // The picker is disposed on every path once it has closed, whatever the result was.
            _frm.Dispose();
        }
        /// <summary>
        /// 当办理人可见的字段事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSelect1_CheckedChanged(object sender, EventArgs e)
        {
            // Checking or clearing this box applies to every field in the visible list. Any boxes
            // ticked one at a time are overwritten.
            if (chkSelect1.Checked)
            {
                // This also fires when BindControls sets Checked for a node with no Tag, which is
                // how a new node gets every field marked visible.
                this.chkVisibleFields.CheckAll();
            }
            else
            {
                this.chkVisibleFields.UnCheckAll();
            }
        }
        /// <summary>
        /// 当办理人可编辑的字段事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSelect2_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors chkSelect1_CheckedChanged for the editable list. Its effect on individual
            // boxes is the same, so boxes set one by one are overwritten.
            if (chkSelect2.Checked)
            {
                this.chkEditableFields.CheckAll();
            }
            else
            {
                this.chkEditableFields.UnCheckAll();
            }
        }
		#region Release Resource

		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			// Only the components container is released here. The controls added to the form are
			// disposed through the base form.
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		
		// Required method for the Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent()
		{            
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            this.txtName = new DevExpress.XtraEditors.TextEdit();
            this.DrawWidth = new DevExpress.XtraEditors.SpinEdit();
            this.txtStepHours = new DevExpress.XtraEditors.SpinEdit();
            this.TextColor = new DevExpress.XtraEditors.ColorEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.DrawColor = new DevExpress.XtraEditors.ColorEdit();
            this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
            this.NodeColor = new DevExpress.XtraEditors.ColorEdit();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this.ddlShape = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
            this.beMembers = new DevExpress.XtraEditors.ButtonEdit();
            this.chkViewResult = new DevExpress.XtraEditors.CheckEdit();
            this.chkUserPicker = new DevExpress.XtraEditors.CheckEdit();
            this.chkMultiSign = new DevExpress.XtraEditors.CheckEdit();
            this.ddlRight = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.ddlTitle = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.xtraTabPage3 = new DevExpress.XtraTab.XtraTabPage();
            this.chkSelect1 = new DevExpress.XtraEditors.CheckEdit();
            this.chkSelect2 = new DevExpress.XtraEditors.CheckEdit();
            this.chkEditableFields = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.chkVisibleFields = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.xtraTabPage4 = new DevExpress.XtraTab.XtraTabPage();
            this.txtFunction2 = new DevExpress.XtraEditors.TextEdit();
            this.txtFunction1 = new DevExpress.XtraEditors.TextEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DrawWidth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStepHours.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DrawColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NodeColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlShape.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beMembers.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkViewResult.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUserPicker.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMultiSign.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlRight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlTitle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSelect1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSelect2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEditableFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkVisibleFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFunction2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFunction1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Location = new System.Drawing.Point(14, 13);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl1.Size = new System.Drawing.Size(511, 269);
            this.xtraTabControl1.TabIndex = 0;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1,
            this.xtraTabPage2,
            this.xtraTabPage3,
            this.xtraTabPage4});
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Controls.Add(this.txtName);
            this.xtraTabPage1.Controls.Add(this.DrawWidth);
            this.xtraTabPage1.Controls.Add(this.TextColor);
            this.xtraTabPage1.Controls.Add(this.labelControl1);
            this.xtraTabPage1.Controls.Add(this.labelControl15);
            this.xtraTabPage1.Controls.Add(this.DrawColor);
            this.xtraTabPage1.Controls.Add(this.labelControl14);
            this.xtraTabPage1.Controls.Add(this.NodeColor);
            this.xtraTabPage1.Controls.Add(this.labelControl13);
            this.xtraTabPage1.Controls.Add(this.ddlShape);
            this.xtraTabPage1.Controls.Add(this.labelControl12);
            this.xtraTabPage1.Controls.Add(this.labelControl11);
            this.xtraTabPage1.Enabled = true;
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(505, 240);
            this.xtraTabPage1.Text = "基本属性";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(77, 8);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(163, 20);
            this.txtName.TabIndex = 1;
            // 
            // DrawWidth
            // 
            this.DrawWidth.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.DrawWidth.Location = new System.Drawing.Point(322, 64);
            this.DrawWidth.Name = "DrawWidth";
            this.DrawWidth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.DrawWidth.Properties.IsFloatValue = false;
            this.DrawWidth.Properties.Mask.EditMask = "N00";
            this.DrawWidth.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.DrawWidth.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.DrawWidth.Size = new System.Drawing.Size(163, 20);
            this.DrawWidth.TabIndex = 11;
            // 
            // txtStepHours
            // 
            this.txtStepHours.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.txtStepHours.Location = new System.Drawing.Point(107, 64);
            this.txtStepHours.Name = "txtStepHours";
            this.txtStepHours.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtStepHours.Properties.IsFloatValue = false;
            this.txtStepHours.Properties.Mask.EditMask = "N00";
            this.txtStepHours.Properties.MaxValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.txtStepHours.Properties.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.txtStepHours.Size = new System.Drawing.Size(163, 20);
            this.txtStepHours.TabIndex = 4;
            // 
            // TextColor
            // 
            this.TextColor.EditValue = System.Drawing.Color.Empty;
            this.TextColor.Location = new System.Drawing.Point(322, 36);
            this.TextColor.Name = "TextColor";
            this.TextColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.TextColor.Properties.ShowColorDialog = false;
            this.TextColor.Properties.ShowCustomColors = false;
            this.TextColor.Properties.ShowSystemColors = false;
            this.TextColor.Size = new System.Drawing.Size(163, 20);
            this.TextColor.TabIndex = 7;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(14, 11);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(48, 14);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "节点名称";
            // 
            // labelControl15
            // 
            this.labelControl15.Location = new System.Drawing.Point(259, 11);
            this.labelControl15.Name = "labelControl15";
            this.labelControl15.Size = new System.Drawing.Size(24, 14);
            this.labelControl15.TabIndex = 2;
            this.labelControl15.Text = "形状";
            // 
            // DrawColor
            // 
            this.DrawColor.EditValue = System.Drawing.Color.Empty;
            this.DrawColor.Location = new System.Drawing.Point(77, 64);
            this.DrawColor.Name = "DrawColor";
            this.DrawColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.DrawColor.Properties.ShowColorDialog = false;
            this.DrawColor.Properties.ShowCustomColors = false;
            this.DrawColor.Properties.ShowSystemColors = false;
            this.DrawColor.Size = new System.Drawing.Size(163, 20);
            this.DrawColor.TabIndex = 9;
            // 
            // labelControl14
            // 
            this.labelControl14.Location = new System.Drawing.Point(14, 41);
            this.labelControl14.Name = "labelControl14";
            this.labelControl14.Size = new System.Drawing.Size(24, 14);
            this.labelControl14.TabIndex = 4;
            this.labelControl14.Text = "颜色";
            // 
            // NodeColor
            // 
            this.NodeColor.EditValue = System.Drawing.Color.Empty;
            this.NodeColor.Location = new System.Drawing.Point(77, 36);
            this.NodeColor.Name = "NodeColor";
            this.NodeColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.NodeColor.Properties.ShowColorDialog = false;
            this.NodeColor.Properties.ShowCustomColors = false;
            this.NodeColor.Properties.ShowSystemColors = false;
            this.NodeColor.Size = new System.Drawing.Size(163, 20);
            this.NodeColor.TabIndex = 5;
            // 
            // labelControl13
            // 
            this.labelControl13.Location = new System.Drawing.Point(14, 67);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(48, 14);
            this.labelControl13.TabIndex = 8;
            this.labelControl13.Text = "边框颜色";
            // 
            // ddlShape
            // 
            this.ddlShape.Location = new System.Drawing.Point(322, 8);
            this.ddlShape.Name = "ddlShape";
            this.ddlShape.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ddlShape.Properties.DropDownRows = 10;
            this.ddlShape.Size = new System.Drawing.Size(163, 20);
            this.ddlShape.TabIndex = 3;
            // 
            // labelControl12
            // 
            this.labelControl12.Location = new System.Drawing.Point(259, 67);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(48, 14);
            this.labelControl12.TabIndex = 10;
            this.labelControl12.Text = "边框宽度";
            // 
            // labelControl11
            // 
            this.labelControl11.Location = new System.Drawing.Point(259, 41);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(48, 14);
            this.labelControl11.TabIndex = 6;
            this.labelControl11.Text = "文字颜色";
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Controls.Add(this.beMembers);
            this.xtraTabPage2.Controls.Add(this.chkViewResult);
            this.xtraTabPage2.Controls.Add(this.chkUserPicker);
            this.xtraTabPage2.Controls.Add(this.chkMultiSign);
            this.xtraTabPage2.Controls.Add(this.ddlRight);
            this.xtraTabPage2.Controls.Add(this.txtStepHours);
            this.xtraTabPage2.Controls.Add(this.ddlTitle);
            this.xtraTabPage2.Controls.Add(this.labelControl6);
            this.xtraTabPage2.Controls.Add(this.labelControl5);
            this.xtraTabPage2.Controls.Add(this.labelControl4);
            this.xtraTabPage2.Controls.Add(this.labelControl9);
            this.xtraTabPage2.Controls.Add(this.labelControl3);
            this.xtraTabPage2.Controls.Add(this.labelControl2);
            this.xtraTabPage2.Controls.Add(this.labelControl10);
            this.xtraTabPage2.Enabled = true;
            this.xtraTabPage2.Name = "xtraTabPage2";
            this.xtraTabPage2.Size = new System.Drawing.Size(505, 240);
            this.xtraTabPage2.Text = "流程控制";
            // 
            // beMembers
            // 
            this.beMembers.Location = new System.Drawing.Point(107, 36);
            this.beMembers.Name = "beMembers";
            this.beMembers.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beMembers.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.beMembers.Size = new System.Drawing.Size(377, 20);
            this.beMembers.TabIndex = 3;
            this.beMembers.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.beMembers_ButtonClick);
            // 
            // chkViewResult
            // 
            this.chkViewResult.EditValue = true;
            this.chkViewResult.Location = new System.Drawing.Point(105, 145);
            this.chkViewResult.Name = "chkViewResult";
            this.chkViewResult.Properties.Caption = "选定的办理人可以查看流程转至自己之前所有的办理结果";
            this.chkViewResult.Size = new System.Drawing.Size(379, 19);
            this.chkViewResult.TabIndex = 9;
            // 
            // chkUserPicker
            // 
            this.chkUserPicker.Location = new System.Drawing.Point(105, 118);
            this.chkUserPicker.Name = "chkUserPicker";
            this.chkUserPicker.Properties.Caption = "用户可从本节点指定的人员中选择一个或多个办理人";
            this.chkUserPicker.Size = new System.Drawing.Size(323, 19);
            this.chkUserPicker.TabIndex = 7;
            // 
            // chkMultiSign
            // 
            this.chkMultiSign.Location = new System.Drawing.Point(105, 92);
            this.chkMultiSign.Name = "chkMultiSign";
            this.chkMultiSign.Properties.Caption = "所有指定的节点办理人全部审批通过后再转到下一流程";
            this.chkMultiSign.Size = new System.Drawing.Size(310, 19);
            this.chkMultiSign.TabIndex = 5;
            // 
            // ddlRight
            // 
            this.ddlRight.Location = new System.Drawing.Point(107, 64);
            this.ddlRight.Name = "ddlRight";
            this.ddlRight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ddlRight.Properties.DropDownRows = 12;
            this.ddlRight.Size = new System.Drawing.Size(240, 20);
            this.ddlRight.TabIndex = 1;
            this.ddlRight.Visible = false;
            // 
            // ddlTitle
            // 
            this.ddlTitle.EditValue = "";
            this.ddlTitle.Location = new System.Drawing.Point(107, 8);
            this.ddlTitle.Name = "ddlTitle";
            this.ddlTitle.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ddlTitle.Size = new System.Drawing.Size(377, 20);
            this.ddlTitle.TabIndex = 1;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(14, 148);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(72, 14);
            this.labelControl6.TabIndex = 8;
            this.labelControl6.Text = "查看办理结果";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(14, 121);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(48, 14);
            this.labelControl5.TabIndex = 6;
            this.labelControl5.Text = "自由节点";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(14, 94);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(24, 14);
            this.labelControl4.TabIndex = 4;
            this.labelControl4.Text = "会签";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(14, 67);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(72, 14);
            this.labelControl9.TabIndex = 0;
            this.labelControl9.Text = "可办理的权限";
            this.labelControl9.Visible = false;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(14, 39);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(36, 14);
            this.labelControl3.TabIndex = 2;
            this.labelControl3.Text = "办理人";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(14, 67);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(36, 14);
            this.labelControl10.TabIndex = 2;
            this.labelControl10.Text = "办理限时(小时)";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(14, 11);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(60, 14);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "办理人职位";
            // 
            // xtraTabPage3
            // 
            this.xtraTabPage3.Controls.Add(this.chkSelect1);
            this.xtraTabPage3.Controls.Add(this.chkSelect2);
            this.xtraTabPage3.Controls.Add(this.chkEditableFields);
            this.xtraTabPage3.Controls.Add(this.chkVisibleFields);
            this.xtraTabPage3.Enabled = true;
            this.xtraTabPage3.Name = "xtraTabPage3";
            this.xtraTabPage3.Size = new System.Drawing.Size(505, 240);
            this.xtraTabPage3.Text = "字段控制";
            // 
            // chkSelect1
            // 
            this.chkSelect1.Location = new System.Drawing.Point(12, 9);
            this.chkSelect1.Name = "chkSelect1";
            this.chkSelect1.Properties.Caption = "办理人可见的字段";
            this.chkSelect1.Size = new System.Drawing.Size(174, 19);
            this.chkSelect1.TabIndex = 4;
            this.chkSelect1.CheckedChanged += new System.EventHandler(this.chkSelect1_CheckedChanged);
            // 
            // chkSelect2
            // 
            this.chkSelect2.Location = new System.Drawing.Point(252, 9);
            this.chkSelect2.Name = "chkSelect2";
            this.chkSelect2.Properties.Caption = "办理人可编辑的字段";
            this.chkSelect2.Size = new System.Drawing.Size(174, 19);
            this.chkSelect2.TabIndex = 4;
            this.chkSelect2.CheckedChanged += new System.EventHandler(this.chkSelect2_CheckedChanged);
            // 
            // chkEditableFields
            // 
            this.chkEditableFields.CheckOnClick = true;
            this.chkEditableFields.Location = new System.Drawing.Point(254, 31);
            this.chkEditableFields.Name = "chkEditableFields";
            this.chkEditableFields.Size = new System.Drawing.Size(233, 194);
            this.chkEditableFields.TabIndex = 3;
            // 
            // chkVisibleFields
            // 
            this.chkVisibleFields.CheckOnClick = true;
            this.chkVisibleFields.Location = new System.Drawing.Point(14, 31);
            this.chkVisibleFields.Name = "chkVisibleFields";
            this.chkVisibleFields.Size = new System.Drawing.Size(233, 194);
            this.chkVisibleFields.TabIndex = 1;
            // 
            // xtraTabPage4
            // 
            this.xtraTabPage4.Controls.Add(this.txtFunction2);
            this.xtraTabPage4.Controls.Add(this.txtFunction1);
            this.xtraTabPage4.Controls.Add(this.labelControl8);
            this.xtraTabPage4.Controls.Add(this.labelControl7);
            this.xtraTabPage4.Enabled = true;
            this.xtraTabPage4.Name = "xtraTabPage4";
            this.xtraTabPage4.PageEnabled = false;
            this.xtraTabPage4.PageVisible = false;
            this.xtraTabPage4.Size = new System.Drawing.Size(505, 240);
            this.xtraTabPage4.Text = "事件驱动";
            // 
            // txtFunction2
            // 
            this.txtFunction2.Location = new System.Drawing.Point(135, 39);
            this.txtFunction2.Name = "txtFunction2";
            this.txtFunction2.Size = new System.Drawing.Size(349, 20);
            this.txtFunction2.TabIndex = 1;
            // 
            // txtFunction1
            // 
            this.txtFunction1.Location = new System.Drawing.Point(135, 11);
            this.txtFunction1.Name = "txtFunction1";
            this.txtFunction1.Size = new System.Drawing.Size(349, 20);
            this.txtFunction1.TabIndex = 1;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(16, 42);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(96, 14);
            this.labelControl8.TabIndex = 0;
            this.labelControl8.Text = "当结点驳回时执行";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(16, 14);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(96, 14);
            this.labelControl7.TabIndex = 0;
            this.labelControl7.Text = "当结点通过时执行";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(432, 289);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 25);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消(&C)";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(337, 289);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 25);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "确定(&O)";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // WorkFlowNodeForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(535, 327);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.xtraTabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WorkFlowNodeForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "工作流节点属性";
            this.Load += new System.EventHandler(this.WorkFlowNodeForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DrawWidth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtStepHours.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DrawColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NodeColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlShape.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beMembers.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkViewResult.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkUserPicker.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMultiSign.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlRight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ddlTitle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSelect1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSelect2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkEditableFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkVisibleFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFunction2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFunction1.Properties)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion	
	}
}
