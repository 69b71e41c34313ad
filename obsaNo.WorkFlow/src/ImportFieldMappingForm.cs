/*
 * A mapping dialog that draws source columns as nodes on the left and destination columns on the
 * right, and lets the user link each source to one destination. InitFlowAppoint adds the source
 * nodes first, at indices 0 to nSrcColumns-1, then the destination nodes. FindNode, the link
 * guards and btnOk_Click all depend on that split of indices. Links come from the mappings already
 * in MapFields or, when MapFields is null, are guessed from the column names. OK writes each
 * source's linked destination, or "" for no link, back into MapFields.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Lassalle.Flow;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// ImportFieldMappingForm 的摘要说明。
	/// </summary>
	public class ImportFieldMappingForm : DevExpress.XtraEditors.XtraForm
	{
		private System.ComponentModel.IContainer components;
		private Lassalle.Flow.AddFlow flowAppoint;
		private DevExpress.XtraEditors.SimpleButton btnDeleteLink;
		private DevExpress.XtraEditors.SimpleButton btnReset;
		private DevExpress.XtraEditors.SimpleButton btnOk;
		private DevExpress.XtraEditors.SimpleButton btnCancel;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Keyed by source column name, with the destination column name as the value; "" marks a
		/// source that is not mapped. btnOk_Click creates it if it is null.
		/// </summary>
		public System.Collections.Hashtable MapFields;
		public string[] srcColumns;
		/// <summary>
		/// Must be set before the form loads: InitFlowAppoint reads its Length without checking for
		/// null, unlike srcColumns.
		/// </summary>
		public string[] destColumns;

		public ImportFieldMappingForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		private void ImportFieldMappingForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				InitFlowAppoint();
			}
			catch(Exception E)
			{
                Tools.ShowError(E.Message);
			}
		}
		/// <summary>
		/// Treats a null srcColumns as 0. The value is also the index of the first destination
		/// node.
		/// </summary>
		private int nSrcColumns
		{
			get
			{
				if (this.srcColumns==null) return 0;
				return this.srcColumns.Length;
			}
		}
		/// <summary>
		/// Gives links created in code the same spline line, no jumps and filled arrow that
		/// DefLinkProp sets for links the user draws.
		/// </summary>
		private Link GetNewLink()
		{
			return new Link(){Line ={ Style = LineStyle.Spline },
								Jump = Jump.None,
								ArrowDst = { Angle = ArrowAngle.Edge360,Filled = true }};
		}
		private void InitFlowAppoint()
		{
			this.flowAppoint.Nodes.Clear();
			this.flowAppoint.PageUnit = GraphicsUnit.Pixel;
			this.flowAppoint.LinkCreationMode = LinkCreationMode.DragDstNode;
			this.flowAppoint.CanDrawNode  = false;
			this.flowAppoint.CanLabelEdit  = false;
			this.flowAppoint.AllowDrop = true;
			this.flowAppoint.AutoScroll = true;
			this.flowAppoint.AutoScrollMinSize = new System.Drawing.Size(556, 447);
			this.flowAppoint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.flowAppoint.JumpSize = Lassalle.Flow.JumpSize.Small;
			this.flowAppoint.ScrollbarsDisplayMode = Lassalle.Flow.ScrollbarsDisplayMode.BothEx;
			this.flowAppoint.DefNodeProp.Dock = DockStyle.Fill;
			this.flowAppoint.DefNodeProp.Gradient = true;
			this.flowAppoint.DefNodeProp.GradientColor = Color.LightBlue;
			this.flowAppoint.DefNodeProp.GradientMode = LinearGradientMode.Horizontal;
			this.flowAppoint.DefNodeProp.Shape = new Shape(ShapeStyle.RoundRectangle, ShapeOrientation.DiagonalUp);
			this.flowAppoint.DefLinkProp.Jump = Jump.None;
			this.flowAppoint.DefLinkProp.ArrowDst.Angle = ArrowAngle.Edge360;
			this.flowAppoint.DefLinkProp.ArrowDst.Filled = true;

			this.flowAppoint.DefLinkProp.Line.Style = LineStyle.Spline;

			this.flowAppoint.BeginUpdate();
			//左侧字段，右侧字段
			for(int i=0;i<this.nSrcColumns;i++)
			{
				// Source nodes are 100x30 at x=4, 40 pixels apart; for example, i=2 is placed at
				// y=84.
				Node node = new Node(4, 4+i*40, 100, 30, this.srcColumns[i], flowAppoint.DefNodeProp);
				this.flowAppoint.Nodes.Add(node);
			}
			// Destination nodes are created after the default gradient is switched to light green,
			// so they are coloured apart from the light blue source nodes.
			this.flowAppoint.DefNodeProp.GradientColor = Color.LightGreen;
			for(int i=0;i<this.destColumns.Length;i++)
			{
				// Destination nodes use the same row spacing at x=364, so row i of each side lines
				// up.
				Node node = new Node(300+64, 4+i*40, 100, 30, this.destColumns[i], flowAppoint.DefNodeProp);
				this.flowAppoint.Nodes.Add(node);
			}
			Node dstNode;
            //按已设置的字段添加对应线条
			if (MapFields!=null)
			{
				for(int i=0;i<this.nSrcColumns;i++)
				{
					if (MapFields.Contains(this.srcColumns[i]))
					{
						string dstFieldName = MapFields[this.srcColumns[i]].ToString();
						if (dstFieldName!="")
						{
							Link link = GetNewLink();					
							// FindNode starts at nSrcColumns, so it matches only destination
							// nodes. A destination name that is not in destColumns gives null, and
							// no link is drawn.
							dstNode = FindNode(this.nSrcColumns, dstFieldName);
							// Nodes[i] is the i-th source node, because the source nodes were
							// added first.
							if (dstNode!=null) this.flowAppoint.Nodes[i].Links.Add(link, dstNode);
						}
					}
				}
			}
			else  //根据字段名称，系统猜测
			{
				//判断规则：如果某左侧字段存在没有设定线条的目标字段，则赋值作为线条
                for (int i = 0; i < this.nSrcColumns; i++)
                {
                    // For each source, picks the first destination in order that has no incoming
                    // link and whose name equals, contains, or is contained in the source name.
                    // For example, source "CustName" links to "Name" if "Name" is still free. An
                    // empty destination name matches any source, because IndexOf("") returns 0.
                    string fieldName = this.srcColumns[i];
                    if (fieldName == "") continue;
                    int j;
                    for (j = 0; j < destColumns.Length; j++)
                    {
                        string dstFieldName = this.destColumns[j];
                        dstNode = FindNode(this.nSrcColumns, dstFieldName);
                        //判断目标字段是否已存在线条
                        if (dstNode.InLinks.Count ==0 && 
                            (fieldName == dstFieldName ||
                            fieldName.IndexOf(dstFieldName)>=0 ||
                            dstFieldName.IndexOf(fieldName) >=0||
                            FindSimilarText(fieldName ,dstFieldName, 0)))
                        {
                            // Leaves j at the matching destination; if nothing matches, j ends at
                            // destColumns.Length.
                            break;
                        }
                    }
                    if (j < destColumns.Length)
                    {//目标字段存在左侧字段最贴近相等的关系
                        Link link = GetNewLink();
                        dstNode = FindNode(this.nSrcColumns, destColumns[j]);
                        if (dstNode != null) this.flowAppoint.Nodes[i].Links.Add(link, dstNode);
                    }
                }
			}

			// Closes the BeginUpdate batch, so the nodes and links added above are drawn together.
			this.flowAppoint.EndUpdate();
		}
        /// <summary>
        /// With limit at 0 or below, this is plain equality. Otherwise it slides a window of limit
        /// characters over s1 and returns true if any window contains s2 or lies inside s2. For
        /// example, s1="ABCD", s2="BC", limit=2 gives windows "AB" then "BC", so it returns true.
        /// If either string is shorter than limit, it returns false.
        /// </summary>
        private bool FindSimilarText(string s1, string s2, int limit)
        {
            if (limit<=0)
            {
                return (s1 == s2);
            }
            if (s1.Length < limit || s2.Length < limit) return false;
            for(int i=0;i<= s1.Length - limit;i++)
            {
                string substring = s1.Substring(i, limit);
                if (substring.IndexOf(s2)>=0 || s2.IndexOf(substring)>=0)
                    return true;
            }
            return false;        
        }
		/// <summary>
		/// A linear scan from StartIndex that returns the first node whose text is equal to
		/// NodeText, or null.
		/// </summary>
		private Node FindNode(int StartIndex,string NodeText)
		{
            for (int i = StartIndex; i < this.flowAppoint.Nodes.Count; i++)
			{
				if (this.flowAppoint.Nodes[i].Text==NodeText)
				{
					return this.flowAppoint.Nodes[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Skips empty source names, then updates or adds the entry. MapFields must not be null;
		/// btnOk_Click makes sure of that.
		/// </summary>
		private void SetMapTo(string srcName,string dstName)
		{
			if (srcName=="") return;
            if (MapFields.Contains(srcName))
                MapFields[srcName] = dstName;
            else MapFields.Add(srcName, dstName);
		}

		/// <summary>
		/// Keeps the mapping one-to-one and left-to-right. It cancels the link if the origin
		/// already has a link or is a destination node, or if the target is a source node or
		/// already has an incoming link.
		/// </summary>
		private void flowAppoint_BeforeAddLink(object sender, Lassalle.Flow.BeforeAddLinkEventArgs e)
		{
			//只能由左侧连接右侧，限制为一条连线
			if (e.Org.Links.Count>0 || e.Org.Index >= this.nSrcColumns || e.Dst.Index <this.nSrcColumns ||
				e.Dst.InLinks.Count>0)
			{
				e.Cancel.Cancel = true;
			}

		}

		private void flowAppoint_BeforeChangeDst(object sender, Lassalle.Flow.BeforeChangeDstEventArgs e)
		{
			// Applies the same rule when an existing link's end is moved: it may not land on a
			// source node or on a destination that is already linked.
			if (e.Dst.Index < this.nSrcColumns || e.Dst.InLinks.Count>0)
			{
				e.Cancel.Cancel = true;
			}
		}

		private void flowAppoint_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				// Sends the Delete key through the button so that both use the same links-only
				// deletion.
				this.btnDeleteLink.PerformClick();
			}
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Unlinked sources are written as "" so that any earlier mapping for them is cleared
			// rather than kept.
			if (this.MapFields==null) this.MapFields = new Hashtable();
			for(int i=0;i<this.nSrcColumns;i++)
			{
				if (flowAppoint.Nodes[i].Links.Count>0)
				{
					//保存
					SetMapTo(flowAppoint.Nodes[i].Text, flowAppoint.Nodes[i].Links[0].Dst.Text);
				}
				else   //如果字段原来已有对应关系则应取消该关系
				{
					SetMapTo(flowAppoint.Nodes[i].Text, "");
				}
			}
			this.Close();
		}

        /// <summary>
        /// Rebuilds the view from MapFields as it stands (or guesses again if it is null),
        /// discarding links drawn since the form opened.
        /// </summary>
        private void btnReset_Click(object sender, System.EventArgs e)
		{
			//从新初始化对应关系
			InitFlowAppoint();
		}

		private void btnDeleteLink_Click(object sender, System.EventArgs e)
		{
			if (this.flowAppoint.SelectedItem==null) return;
            // Deletes only when a link is selected; a selected node is left in place.
            if (this.flowAppoint.SelectedItem.GetType() == typeof(Link))
            {
                this.flowAppoint.DeleteSel();
            }
		}
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
            this.flowAppoint = new Lassalle.Flow.AddFlow();
            this.btnDeleteLink = new DevExpress.XtraEditors.SimpleButton();
            this.btnReset = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // flowAppoint
            // 
            this.flowAppoint.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowAppoint.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.flowAppoint.Location = new System.Drawing.Point(12, 63);
            this.flowAppoint.Name = "flowAppoint";
            this.flowAppoint.Size = new System.Drawing.Size(540, 544);
            this.flowAppoint.TabIndex = 0;
            this.flowAppoint.BeforeAddLink += new Lassalle.Flow.AddFlow.BeforeAddLinkEventHandler(this.flowAppoint_BeforeAddLink);
            this.flowAppoint.BeforeChangeDst += new Lassalle.Flow.AddFlow.BeforeChangeDstEventHandler(this.flowAppoint_BeforeChangeDst);
            this.flowAppoint.KeyDown += new System.Windows.Forms.KeyEventHandler(this.flowAppoint_KeyDown);
            // 
            // btnDeleteLink
            // 
            this.btnDeleteLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDeleteLink.Location = new System.Drawing.Point(12, 613);
            this.btnDeleteLink.Name = "btnDeleteLink";
            this.btnDeleteLink.Size = new System.Drawing.Size(134, 23);
            this.btnDeleteLink.TabIndex = 1;
            this.btnDeleteLink.Text = "删除选定的映射(&D)";
            this.btnDeleteLink.Click += new System.EventHandler(this.btnDeleteLink_Click);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnReset.Location = new System.Drawing.Point(152, 613);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(83, 23);
            this.btnReset.TabIndex = 2;
            this.btnReset.Text = "重设映射(&R)";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(396, 613);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "确定(&O)";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(477, 613);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消(&C)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(541, 39);
            this.label1.TabIndex = 5;
            this.label1.Text = "1、左侧为Excel表格中的字段，右侧为CRM字段。在左侧向右侧字段画线以设置字段对应关系。\r\n2、如果字段过多导致不好画线，可以拖动字段（鼠标点击字段边缘不放）拖动到易画连接线的位置。\r\n3、可以选择线条并删除以取消字段" +
                "对应关系（即不导入该字段）";
            // 
            // ImportFieldMappingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(564, 648);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnDeleteLink);
            this.Controls.Add(this.flowAppoint);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(420, 430);
            this.Name = "ImportFieldMappingForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "字段映射";
            this.Load += new System.EventHandler(this.ImportFieldMappingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion
	}
}
