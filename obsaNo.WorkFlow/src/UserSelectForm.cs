/*
 * Dialog that shows groups and their members as a checkable tree and returns the checked members
 * as comma-separated ids and names. The caller presets SelectedUserIds to pre-check members, and
 * on OK both fields are rebuilt from the tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// 选择办理人员：部门树下列出成员，勾选的成员即为办理人
	/// </summary>
	public class UserSelectForm : XtraForm
	{
		private TreeView tvUsers;
		private SimpleButton btnOk;
		private SimpleButton btnCancel;

		/// <summary>
		/// 选中的用户ID，以逗号分隔
		/// </summary>
		public string SelectedUserIds = "";

		/// <summary>
		/// 选中的用户名称，以逗号分隔
		/// </summary>
		public string SelectedUserNames = "";

		public UserSelectForm()
		{
			InitializeComponent();
		}

		private void UserSelectForm_Load(object sender, EventArgs e)
		{
			// Empty entries are dropped, so "" gives no ids and "3,,7" gives 3 and 7.
			List<string> ids = new List<string>(SelectedUserIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			TreeNode root = tvUsers.Nodes.Add(Tools.RootName);
			// Top-level groups are those whose ParentId is "0".
			AddGroups(root, "0", ids);
			root.ExpandAll();
		}

		private void AddGroups(TreeNode parent, string parentId, List<string> ids)
		{
			foreach (DataRow group in Tools.GroupTable.Select("ParentId='" + parentId + "'"))
			{
				TreeNode node = parent.Nodes.Add(group["Name"].ToString());
				// Members are added before the subgroups, so under each group its users come
				// first.
				foreach (DataRow member in Tools.MemberTable.Select("GroupId='" + group["Id"] + "'"))
				{
					TreeNode user = node.Nodes.Add(member["Name"].ToString());
					user.Tag = member["Id"].ToString();
					user.Checked = ids.Contains(user.Tag.ToString());
				}
				AddGroups(node, group["Id"].ToString(), ids);
			}
		}

		private void tvUsers_AfterCheck(object sender, TreeViewEventArgs e)
		{
			// Programmatic changes, including CheckAll and the pre-checking during load, report
			// Unknown and so do not cascade again. Checking a group by hand sets every node below
			// it to the same state.
			if (e.Action == TreeViewAction.Unknown)
				return;
			foreach (TreeNode child in e.Node.Nodes)
				CheckAll(child, e.Node.Checked);
		}

		private void CheckAll(TreeNode node, bool value)
		{
			node.Checked = value;
			foreach (TreeNode child in node.Nodes)
				CheckAll(child, value);
		}

		private void Collect(TreeNodeCollection nodes, List<string> ids, List<string> names)
		{
			foreach (TreeNode node in nodes)
			{
				// Only user nodes carry a Tag. A user listed under two checked groups is kept
				// once, in tree order.
				if (node.Tag != null && node.Checked && !ids.Contains(node.Tag.ToString()))
				{
					ids.Add(node.Tag.ToString());
					names.Add(node.Text);
				}
				Collect(node.Nodes, ids, names);
			}
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			List<string> ids = new List<string>(), names = new List<string>();
			Collect(tvUsers.Nodes, ids, names);
			SelectedUserIds = string.Join(",", ids.ToArray());
			SelectedUserNames = string.Join(",", names.ToArray());
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.tvUsers = new TreeView();
			this.btnOk = new SimpleButton();
			this.btnCancel = new SimpleButton();
			this.SuspendLayout();
			this.tvUsers.CheckBoxes = true;
			this.tvUsers.Location = new Point(12, 12);
			this.tvUsers.Name = "tvUsers";
			this.tvUsers.Size = new Size(276, 300);
			this.tvUsers.TabIndex = 0;
			this.tvUsers.AfterCheck += new TreeViewEventHandler(this.tvUsers_AfterCheck);
			this.btnOk.Location = new Point(132, 322);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "确定(&O)";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(213, 322);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "取消(&C)";
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(300, 356);
			this.Controls.AddRange(new Control[] { this.tvUsers, this.btnOk, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserSelectForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "选择办理人员";
			this.Load += new EventHandler(this.UserSelectForm_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
