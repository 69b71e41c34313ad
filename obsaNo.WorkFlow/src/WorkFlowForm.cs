using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Lassalle.Flow;
using DevExpress.XtraEditors;
using BraraTia.XmlObjects;
using System.IO;
using System.Drawing.Imaging;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
namespace obsaNo.WorkFlow {
    /// <summary>
    /// 工作流窗体：通过它可以创建修改工作流，并保存到服务器
    /// </summary>
    public class WorkFlowForm : DevExpress.XtraEditors.XtraForm {

        private string FlowName = "";            //流程名称
        private int SelectedFormId = 0;                         //选中的表单ID
        private int SelectedFlowId = 0;                         //选中的工作流ID

        private int NodeWidth = 100;                            //新节点的宽度
        private int NodeHeight = 30;                            //新节点的高度
        private int NodeIndex = 1;                              //默认的分支编号
        private bool ApplyStyleOnly = false;                    //应用样式
        private string FlowXml = "";                            //XML流程描述

        private System.ComponentModel.IContainer components;
        private Lassalle.Flow.AddFlow flow;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem btnDelete;
        private DevExpress.XtraBars.BarButtonItem btnEdit;
        private DevExpress.XtraBars.BarButtonItem btnSave;
        private DevExpress.XtraBars.BarButtonItem btnUndo;
        private DevExpress.XtraBars.BarButtonItem btnRedo;
        private DevExpress.XtraBars.BarButtonItem btnSelectForm;
        private DevExpress.XtraBars.BarButtonItem btnZoomIn;
        private DevExpress.XtraBars.BarButtonItem btnZoomOut;
        private DevExpress.XtraBars.BarButtonItem btnZoom;
        private DevExpress.XtraBars.BarCheckItem btnShowGrid;
        private DevExpress.Utils.ImageCollection SmallImages;
        private DevExpress.XtraBars.BarStaticItem lblStatus;
        private DevExpress.XtraBars.BarButtonItem btnStyle;
        private System.ComponentModel.BackgroundWorker bgwSave;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuNew;
        private System.Windows.Forms.ToolStripMenuItem mnuEdit;
        private System.Windows.Forms.ToolStripMenuItem mnuDelete;
        private DevExpress.XtraBars.BarEditItem ProgressBar1;
        private DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar Progress1;
        private DevExpress.XtraBars.BarButtonItem btnDeleteFlow;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraBars.BarButtonItem btnUpload;
        private DevExpress.XtraBars.BarButtonItem btnImportData;
        private DevExpress.XtraBars.BarSubItem barSubItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;

        public WorkFlowForm() {
            // Required for Windows Form Designer support
            InitializeComponent();
        }


        /// <summary>
        /// 窗体加载事件
        /// </summary>
        private void WorkFlowForm_Load(object sender, System.EventArgs e) {
            this.Text = Tools.Options["AppCaption"].Value + "－工作流设计器";
            btnSave.Enabled = false;
            btnDeleteFlow.Enabled = false;
            InitFlow();
            btnSelectForm.Enabled = Tools.UserRole == 1;
            if (Tools.UserRole != 1) {
                lblStatus.Caption = "只有管理员才能创建或修改流程";
            }
            btnImportData.Visibility = (Tools.ShowImportButton) ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
        }


        /// <summary>
        /// 初始化流程设计界面
        /// </summary>
        private void InitFlow() {
            flow.Enabled = false;
            flow.Nodes.Clear();
            flow.PageUnit = GraphicsUnit.Pixel;
            flow.LinkCreationMode = LinkCreationMode.None;
            flow.CanDrawNode = false;
            flow.CanLabelEdit = false;
            flow.AllowDrop = true;
            flow.AutoScroll = true;
            flow.AutoScrollMinSize = new Size(560, 460);
            flow.JumpSize = JumpSize.Small;
            flow.ScrollbarsDisplayMode = ScrollbarsDisplayMode.Always;
            ApplyDefStyle();
        }


        /// <summary>
        /// 应用默认样式
        /// </summary>
        private void ApplyDefStyle() {
            flow.DefNodeProp.Dock = DockStyle.Fill;
            flow.DefNodeProp.DrawColor = Color.FromName(Tools.Options["NormalNodeDrawColor"].Value);
            flow.DefNodeProp.DrawWidth = int.Parse(Tools.Options["NormalNodeDrawWidth"].Value);
            flow.DefNodeProp.Shape = new Shape((ShapeStyle)Enum.Parse(typeof(ShapeStyle), Tools.Options["NormalNodeShape"].Value), ShapeOrientation.Normal);
            flow.DefNodeProp.TextColor = Color.FromName(Tools.Options["NormalNodeTextColor"].Value);
            flow.DefLinkProp.Jump = Jump.Round;
            flow.DefLinkProp.ArrowDst.Angle = ArrowAngle.Acute;
            flow.DefLinkProp.ArrowDst.Filled = true;
            flow.DefLinkProp.Line.Style = LineStyle.Cascade;
            flow.DefLinkProp.DrawColor = Color.FromName(Tools.Options["LinkColor"].Value);
            flow.DefLinkProp.TextColor = Color.FromName(Tools.Options["LinkTextColor"].Value);
            flow.DefLinkProp.DrawWidth = int.Parse(Tools.Options["LinkWidth"].Value);

        }


        /// <summary>
        /// 应用当前样式到整个工作流设计器
        /// </summary>
        private void ApplyStyle() {
            //对不同的节点结点或连线应用不同的样式
            for (int i = 0; i < flow.Nodes.Count; i++) {
                Node aNode = flow.Nodes[i];
                int nodeType;
                if (aNode.Text == "开始") nodeType = 1;
                else if (aNode.Text == "结束") nodeType = 2;
                else nodeType = 3;
                SetNodeStyle(aNode, nodeType);
                for (int k = 0; k < aNode.Links.Count; k++) {
                    SetLinkStyle(aNode.Links[k]);
                }
            }
        }


        /// <summary>
        /// 默认创建开始／结束结点
        /// </summary>
        private void CreateNewFlow() {
            flow.BeginUpdate();
            flow.Nodes.Clear();
            AddNode(20, 20, 60, 60, "开始", null);
            AddNode(flow.Width - NodeWidth - 20, 20, 60, 60, "结束", null);
            AddLink("开始", "结束", null);
            flow.EndUpdate();
        }


        /// <summary>
        /// 添加节点
        /// </summary>
        private void AddNode(float left, float top, float width, float height, string text, object tag) {
            Node aNode = new Node(left, top, width, height, text, flow.DefNodeProp);
            aNode.Tag = tag;
            if (text == "开始") {
                SetNodeStyle(aNode, 1);
            } else if (text == "结束") {
                SetNodeStyle(aNode, 2);
            } else {
                SetNodeStyle(aNode, 3);
            }
            flow.Nodes.Add(aNode);
        }


        /// <summary>
        /// 设置节点样式
        /// </summary>
        private void SetNodeStyle(Node node, int nodeType) {
            if (node.Tag == null || ApplyStyleOnly) {
                if (nodeType == 1) {
                    //开始节点
                    node.Shape.Style = (ShapeStyle)Enum.Parse(typeof(ShapeStyle), Tools.Options["StartNodeShape"].Value);
                    if (Tools.Options["StartNodeColor"].Value != "Window") {
                        node.FillColor = Color.FromName(Tools.Options["StartNodeColor"].Value);
                    } else {
                        node.FillColor = Color.FromName(Tools.Options["StartNodeDrawColor"].Value);
                    }
                    node.TextColor = Color.FromName(Tools.Options["StartNodeTextColor"].Value);
                    node.DrawColor = Color.FromName(Tools.Options["StartNodeDrawColor"].Value);
                    node.DrawWidth = int.Parse(Tools.Options["StartNodeDrawWidth"].Value);
                } else if (nodeType == 2) {
                    //结束节点
                    node.Shape.Style = (ShapeStyle)Enum.Parse(typeof(ShapeStyle), Tools.Options["EndNodeShape"].Value);
                    if (Tools.Options["EndNodeColor"].Value != "Window") {
                        node.FillColor = Color.FromName(Tools.Options["EndNodeColor"].Value);
                    } else {
                        node.FillColor = Color.FromName(Tools.Options["EndNodeDrawColor"].Value);
                    }
                    node.TextColor = Color.FromName(Tools.Options["EndNodeTextColor"].Value);
                    node.DrawColor = Color.FromName(Tools.Options["EndNodeDrawColor"].Value);
                    node.DrawWidth = int.Parse(Tools.Options["EndNodeDrawWidth"].Value);
                } else if (nodeType == 3) {
                    //普通节点
                    node.Shape.Style = (ShapeStyle)Enum.Parse(typeof(ShapeStyle), Tools.Options["NormalNodeShape"].Value);
                    node.FillColor = Color.FromName(Tools.Options["NormalNodeColor"].Value);
                    node.TextColor = Color.FromName(Tools.Options["NormalNodeTextColor"].Value);
                    node.DrawColor = Color.FromName(Tools.Options["NormalNodeDrawColor"].Value);
                    node.DrawWidth = int.Parse(Tools.Options["NormalNodeDrawWidth"].Value);
                }
            } else {
                //已经创建过的节点单独进行设置
                XmlStep xStep = (XmlStep)node.Tag;      //获取节点标签
                node.Shape.Style = (ShapeStyle)Enum.Parse(typeof(ShapeStyle), xStep.nodeShape);
                if (xStep.nodeColor == "Window") {
                    if (xStep.text == "开始" || xStep.text == "结束") xStep.nodeColor = xStep.nodeDrawColor;
                }
                node.FillColor = Color.FromName(xStep.nodeColor);
                node.TextColor = Color.FromName(xStep.nodeTextColor);
                node.DrawColor = Color.FromName(xStep.nodeDrawColor);
                node.DrawWidth = xStep.nodeDrawWidth;
            }
        }


        /// <summary>
        /// 添加动作
        /// </summary>
        private void AddLink(string from, string to, object tag) {
            Link aLink = new Link();
            aLink.Tag = tag;
            SetLinkStyle(aLink);
            Node o = FindNode(from);
            Node d = FindNode(to);
            flow.AddLink(aLink, o, d);
        }


        /// <summary>
        /// 设置动作样式
        /// </summary>
        private void SetLinkStyle(Link link) {
            //应用通用设置
            link.Jump = flow.DefLinkProp.Jump;
            link.ArrowDst.Angle = flow.DefLinkProp.ArrowDst.Angle;
            link.ArrowDst.Filled = flow.DefLinkProp.ArrowDst.Filled;
            link.Line.Style = flow.DefLinkProp.Line.Style;
            //应用动作单独设置
            if (link.Tag == null || ApplyStyleOnly) {
                link.DrawColor = flow.DefLinkProp.DrawColor;
                link.TextColor = flow.DefLinkProp.TextColor;
                link.DrawWidth = flow.DefLinkProp.DrawWidth;
            } else {
                XmlAction xAction = (XmlAction)link.Tag;      //获取边标签
                link.DrawColor = Color.FromName(xAction.linkColor);
                link.TextColor = Color.FromName(xAction.linkTextColor);
                link.DrawWidth = xAction.linkWidth;
                link.Text = xAction.text;
            }
        }


        /// <summary>
        /// 根据结点ID查找对象
        /// </summary>
        private Node FindNode(string NodeId) {
            for (int i = 0; i < flow.Nodes.Count; i++) {
                if (flow.Nodes[i].Text == NodeId) return flow.Nodes[i];
            }
            return null;
        }


        /// <summary>
        /// 新建节点
        /// </summary>
        private void NewNode(int x, int y) {
            while (x >= 50 && y >= 50) {
                while (FindNode("节点" + NodeIndex) != null) {
                    NodeIndex++;
                }
                Node aNode = new Node(x - NodeWidth / 2, y - NodeHeight / 2, NodeWidth, NodeHeight, "节点" + NodeIndex, flow.DefNodeProp);
                flow.Nodes.Add(aNode);
                NodeIndex++;
                break;
            }
        }


        /// <summary>
        /// 删除功能：可删除结点和边
        /// </summary>
        private void btnDelete_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (flow.SelectedItem == null) return;
            if (flow.SelectedItem.GetType() == typeof(Link)) {
                flow.DeleteSel();
            } else if (flow.SelectedItem.GetType() == typeof(Node)) {
                Node node = (Node)flow.SelectedItem;
                if (node.Text == "开始" || node.Text == "结束") {
                    Tools.ShowError("开始和结束节点不允许删除");
                    return;
                } else flow.DeleteSel();
            }
        }

        /// <summary>
        /// 撤消功能
        /// </summary>
        private void btnUndo_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            flow.Undo();
        }

        /// <summary>
        /// 恢复功能
        /// </summary>
        private void btnRedo_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            flow.Redo();
        }

        /// <summary>
        /// 放大视图
        /// </summary>
        private void btnZoomIn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (flow.Enabled) {
                flow.BeginUpdate();
                flow.Zoom.X = flow.Zoom.X + 0.2f;
                flow.Zoom.Y = flow.Zoom.Y + 0.2f;
                flow.EndUpdate();
            }
        }

        /// <summary>
        /// 缩小视图
        /// </summary>
        private void btnZoomOut_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (flow.Enabled) {
                flow.BeginUpdate();
                if (flow.Zoom.X > 1) flow.Zoom.X = flow.Zoom.X - 0.2f;
                if (flow.Zoom.Y > 1) flow.Zoom.Y = flow.Zoom.Y - 0.2f;
                flow.EndUpdate();
            }
        }

        /// <summary>
        /// 原始比例
        /// </summary>
        private void btnZoom_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (flow.Enabled) {
                flow.BeginUpdate();
                flow.Zoom.X = 1;
                flow.Zoom.Y = 1;
                flow.EndUpdate();
            }
        }

        /// <summary>
        /// 显示网格
        /// </summary>
        private void btnShowGrid_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            flow.BeginUpdate();
            flow.Grid.Draw = flow.Grid.Snap = btnShowGrid.Checked;
            flow.EndUpdate();
        }

        /// <summary>
        /// 保存按钮：可以保存工作流数据
        /// </summary>
        private void btnSave_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (SelectedFlowId == 0) {
                SaveWorkFlow();
            } else {
                if (Tools.ShowConfirm("确定保存对流程的改动？注意：如果有正在办理的流程，对结点的修改可能会导致流程错误！")) {
                    SaveWorkFlow();
                }
            }
        }

        /// <summary>
        /// 选择表单
        /// </summary>
        private void btnSelectForm_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            WorkFlowSelectForm frm = new WorkFlowSelectForm();
            frm.SelectedFormId = SelectedFormId;
            frm.SelectedFlowId = SelectedFlowId;
            frm.FlowName = FlowName;
            if (frm.ShowDialog() == DialogResult.OK) {
                SelectedFormId = frm.SelectedFormId;
                SelectedFlowId = frm.SelectedFlowId;
                FlowName = frm.FlowName;
                flow.Enabled = true;
                btnSave.Enabled = true;
                btnDeleteFlow.Enabled = (SelectedFlowId != 0);
                DrawFlow();
            }
            frm.Dispose();
        }


        /// <summary>
        /// 绘制流程
        /// </summary>
        private void DrawFlow() {
            string FormName = Tools.WorkFlowType.Select("Id=" + SelectedFormId)[0]["Name"].ToString();
            if (SelectedFlowId == 0) {
                CreateNewFlow();
                lblStatus.Caption = string.Format("操作：{0}｜智能表单：{1}｜流程名称：{2}", "新建", FormName, FlowName);
            } else {
                DataRow[] rows = Tools.WorkFlowChart.Select("Id=" + SelectedFlowId);
                if (rows == null || rows.Length == 0) return;
                flow.BeginUpdate();
                flow.Nodes.Clear();
                string strFlowXml = rows[0]["FlowXml"].ToString();
                if (strFlowXml != "") {
                    WebFlow aWebFlow = new WebFlow();
                    //先把字符编码替换一下让aWebFlow.FromXmlString能CheckSyntax通过
                    strFlowXml = strFlowXml.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"");
                    aWebFlow.FromXmlString(strFlowXml);
                    //绘制结点
                    for (int i = 0; i < aWebFlow.Steps.Count; i++) {
                        XmlStep xStep = aWebFlow.Steps[i];
                        AddNode(xStep.x, xStep.y, xStep.width, xStep.height, xStep.text, xStep);
                    }
                    //绘制动作
                    for (int i = 0; i < aWebFlow.Actions.Count; i++) {
                        XmlAction xAction = aWebFlow.Actions[i];
                        AddLink(xAction.from, xAction.to, xAction);
                    }
                }
                flow.EndUpdate();
                lblStatus.Caption = string.Format("操作：{0}｜智能表单：{1}｜流程名称：{2}", "修改", FormName, FlowName);
            }
        }


        /// <summary>
        /// 默认样式设置
        /// </summary>
        private void btnStyle_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            WorkFlowStyleForm frm = new WorkFlowStyleForm();
            if (frm.ShowDialog() == DialogResult.OK) {
                //应用新样式
                ApplyDefStyle();
                if (frm.ApplyNow) {
                    ApplyStyleOnly = true;
                    ApplyStyle();
                    ApplyStyleOnly = false;
                }
            }
            frm.Dispose();
        }

        /// <summary>
        /// 编辑对象
        /// </summary>
        private void btnEdit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (flow.SelectedItem == null) return;
            //动作对象
            if (flow.SelectedItem.GetType() == typeof(Link)) {
                Link aLink = (Link)flow.SelectedItem;
                WorkFlowLinkForm frm = new WorkFlowLinkForm();
                frm.link = aLink;
                frm.SelectedFormId = SelectedFormId;
                frm.ShowDialog();
                frm.Dispose();
            }
            //节点对象
            if (flow.SelectedItem.GetType() == typeof(Node)) {
                Node aNode = (Node)flow.SelectedItem;
                WorkFlowNodeForm frm = new WorkFlowNodeForm();
                frm.node = aNode;
                frm.SelectedFormId = SelectedFormId;
                frm.ShowDialog();
                frm.Dispose();
            }
        }


        /// <summary>
        /// 保存流程到服务器
        /// </summary>
        private void SaveWorkFlow() {
            //保存流程界面中显示的新结点和连线
            WebFlow aFlow = GetXmlFlow();
            FlowXml = "";
            if (!CheckFlow(aFlow)) {
                return;
            }
            FlowXml = aFlow.ToXmlString();
            //需要去除不必要的字符
            FlowXml = FlowXml.Replace("\r", "").Replace("\n", "").Replace("\f", "").Replace("\t", "");
            //开始保存
            btnSave.Enabled = false;
            flow.Enabled = false;
            Rectangle aRect = new Rectangle();
            aRect.Height = flow.Height;
            aRect.Width = flow.Width;
            aRect.X = 0;
            aRect.Y = 0;
            Bitmap bmp = new Bitmap(flow.Width, flow.Height);
            flow.DrawToBitmap(bmp, aRect);
            ProgressBar1.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            bgwSave.RunWorkerAsync(bmp);
        }


        /// <summary>
        /// 从当前的工作流界面获取整个工作流
        /// </summary>
        private WebFlow GetXmlFlow() {
            WebFlow aFlow = new WebFlow();
            aFlow.flowName = FlowName;
            //赋值结点
            ArrayList dictLink = new ArrayList();
            for (int i = 0; i < flow.Nodes.Count; i++) {
                Node aNode = flow.Nodes[i];
                XmlStep xStep;
                if (aNode.Tag == null) {
                    xStep = new XmlStep();
                } else {
                    xStep = (XmlStep)aNode.Tag;
                }
                xStep.text = aNode.Text;
                xStep.nodeColor = aNode.FillColor.Name;
                xStep.nodeDrawColor = aNode.DrawColor.Name;
                xStep.nodeDrawWidth = aNode.DrawWidth;
                xStep.nodeShape = aNode.Shape.Style.ToString();
                xStep.nodeTextColor = aNode.TextColor.Name;
                xStep.x = aNode.Location.X;
                xStep.y = aNode.Location.Y;
                xStep.width = aNode.Rect.Width;
                xStep.height = aNode.Rect.Height;
                aFlow.Steps.Add(xStep);
                for (int k = 0; k < aNode.Links.Count; k++) {
                    Link aLink = aNode.Links[k];
                    if (!dictLink.Contains(aLink)) {
                        XmlAction xAction;
                        if (aLink.Tag == null) {
                            xAction = new XmlAction();
                        } else {
                            xAction = (XmlAction)aLink.Tag;
                        }
                        xAction.from = aLink.Org.Text;
                        xAction.to = aLink.Dst.Text;
                        xAction.linkColor = aLink.DrawColor.Name;
                        xAction.linkTextColor = aLink.TextColor.Name;
                        xAction.linkWidth = aLink.DrawWidth;
                        xAction.text = aLink.Text;
                        aFlow.Actions.Add(xAction);
                        dictLink.Add(aLink);
                    }
                }
            }
            dictLink.Clear();
            return aFlow;
        }


        /// <summary>
        /// 检查输入的流程是否正确：至少需要一个中间结点
        /// </summary>
        private bool CheckFlow(WebFlow flow) {
            if (flow == null) return false;
            //检查是否有开始和结束节点
            int i;
            string beginId = "", endId = "";
            for (i = 0; i < flow.Steps.Count; i++) {
                XmlStep xStep = flow.Steps[i];
                if (xStep.text == "开始") beginId = xStep.text;
                else if (xStep.text == "结束") endId = xStep.text;
            }
            if (beginId == "") {
                Tools.ShowError("没有设置起始节点");
                return false;
            }
            if (endId == "") {
                Tools.ShowError("没有设置结束节点");
                return false;
            }
            //检查是否具有中间结点：否则不能直接进行办理
            if (flow.Steps.Count <= 2) {
                Tools.ShowError("请至少设置一个中间结点");
                return false;
            }
            //从开始结点开始
            for (i = 0; i < flow.Actions.Count; i++) {
                XmlAction xAction = flow.Actions[i];
                if (xAction.from == beginId) break;
            }
            if (i >= flow.Actions.Count) {
                Tools.ShowError("流程没有从起始节点开始");
                return false;
            }
            //并到结束结点结束
            for (i = 0; i < flow.Actions.Count; i++) {
                XmlAction xAction = flow.Actions[i];
                if (xAction.to == endId) break;
            }
            if (i >= flow.Actions.Count) {
                Tools.ShowError("没有流向结束节点的流程");
                return false;
            }
            //结束结点不为出发点
            for (i = 0; i < flow.Actions.Count; i++) {
                XmlAction xAction = flow.Actions[i];
                if (xAction.from == endId) break;
            }
            if (i < flow.Actions.Count) {
                Tools.ShowError("结束节点不应指向任何节点");
                return false;
            }
            //不存在原地打转的节点：会导致误判节点指派者
            for (i = 0; i < flow.Actions.Count; i++) {
                XmlAction xAction = flow.Actions[i];
                if (xAction.from == xAction.to) break;
            }
            if (i < flow.Actions.Count) {
                Tools.ShowError("某个节点动作指向了自身");
                return false;
            }
            return true;
        }


        /// <summary>
        /// 保存工作流程设计，由于网速慢必须异步保存
        /// </summary>
        private void bgwSave_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
            //获取当前的截屏图片
            Bitmap bmp = (Bitmap)e.Argument;
            MemoryStream ms = new MemoryStream();
            bmp.Save(ms, ImageFormat.Png);  //降低存储图像尺寸
            bmp.Dispose();
            byte[] bytShape;
            bytShape = ms.ToArray();
            ms.Close();
            //提交给WebMethod
            object[] parameters = new object[]{
                    Tools.AppId,                    //应用程序ID
                    SelectedFormId,                 //选定的表单ID
                    SelectedFlowId,                 //选定的工作流ID
                    FlowXml,                        //工作流描述（XML）
                    bytShape,                       //截屏图像
                    Tools.RequestKey                //证书通行码
                  };
            string strResult = (Tools.Post(Tools.AppUrl, "SaveWorkFlow", parameters) ?? "无法连接应用服务器，请检查网络后重试").ToString();        //远程调用方法
            e.Result = strResult;
        }
        /// <summary>
        /// 保存工作流程设计完成事件
        /// </summary>
        private void bgwSave_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e) {
            btnSave.Enabled = true;
            flow.Enabled = true;
            ProgressBar1.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            string strResult = e.Result.ToString();
            if (!strResult.StartsWith("OK")) {
                Tools.ShowError(strResult);
                return;
            }
            SelectedFlowId = int.Parse(strResult.Split(' ')[1]);
            //存储到客户端
            DataRow[] rows = Tools.WorkFlowChart.Select("Id=" + SelectedFlowId);
            DataRow aRow;
            if (rows == null || rows.Length == 0) {
                aRow = Tools.WorkFlowChart.NewRow();
                Tools.WorkFlowChart.Rows.Add(aRow);
            } else aRow = rows[0];
            aRow["Id"] = SelectedFlowId;
            aRow["Name"] = FlowName;
            aRow["FormId"] = SelectedFormId;
            aRow["FlowXml"] = FlowXml;
            btnDeleteFlow.Enabled = true;
        }


        /// <summary>
        /// 鼠标双击事件
        /// </summary>
        private void flow_MouseDoubleClick(object sender, MouseEventArgs e) {
            if (flow.SelectedItem == null) {
                NewNode(e.X, e.Y);
                return;
            } else {
                btnEdit.PerformClick();
            }
        }


        /// <summary>
        /// 在此位置创建节点
        /// </summary>
        private void mnuNew_Click(object sender, System.EventArgs e) {
            NewNode(MousePosition.X - Left, MousePosition.Y - Top - 26 - 20);
        }

        /// <summary>
        /// 编辑对象属性
        /// </summary>
        private void mnuEdit_Click(object sender, System.EventArgs e) {
            btnEdit.PerformClick();
        }

        /// <summary>
        /// 删除对象
        /// </summary>
        private void mnuDelete_Click(object sender, System.EventArgs e) {
            btnDelete.PerformClick();
        }


        /// <summary>
        /// 删除工作流
        /// </summary>
        private void btnDeleteFlow_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (SelectedFlowId == 0) return;
            if (!Tools.ShowConfirm("确定要删除当前工作流吗？注意：该操作不可还原！")) return;
            //构造SQL语句
            string strSql = "Delete From WorkFlow_Node_Actions Where SettingId={0};Delete From WorkFlow_Node_Settings Where Id={0}";
            strSql = string.Format(strSql, SelectedFlowId);
            Tools.PostExecuteSqlQuery(Tools.AppUrl, strSql);
            //本地缓存的流程表删除
            DataRow[] rows = Tools.WorkFlowChart.Select("Id=" + SelectedFlowId);
            Tools.WorkFlowChart.Rows.Remove(rows[0]);
            //窗体控件清空操作
            flow.Nodes.Clear();
            flow.Enabled = false;
            btnSave.Enabled = false;
            btnDeleteFlow.Enabled = false;
            lblStatus.Caption = "当前没有选定的工作流";
        }


        /// <summary>
        /// 快捷菜单：刷新菜单状态
        /// </summary>
        private void contextMenuStrip1_Opened(object sender, System.EventArgs e) {
            mnuDelete.Enabled = mnuEdit.Enabled = (flow.SelectedItem != null);
        }


        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        private void WorkFlowForm_FormClosing(object sender, FormClosingEventArgs e) {
            e.Cancel = !Tools.ShowConfirm("确定退出工作流设计器？");
        }


        /// <summary>
        /// 导入数据
        /// </summary>
        private void btnImportData_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            ImportWizardForm wizard = new ImportWizardForm();
            wizard.Show();
        }


        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkFlowForm));
            this.flow = new Lassalle.Flow.AddFlow();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuNew = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btnSelectForm = new DevExpress.XtraBars.BarButtonItem();
            this.btnStyle = new DevExpress.XtraBars.BarButtonItem();
            this.btnShowGrid = new DevExpress.XtraBars.BarCheckItem();
            this.btnZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this.btnZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.btnZoom = new DevExpress.XtraBars.BarButtonItem();
            this.btnUndo = new DevExpress.XtraBars.BarButtonItem();
            this.btnRedo = new DevExpress.XtraBars.BarButtonItem();
            this.btnDelete = new DevExpress.XtraBars.BarButtonItem();
            this.btnEdit = new DevExpress.XtraBars.BarButtonItem();
            this.btnSave = new DevExpress.XtraBars.BarButtonItem();
            this.btnDeleteFlow = new DevExpress.XtraBars.BarButtonItem();
            this.btnImportData = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.lblStatus = new DevExpress.XtraBars.BarStaticItem();
            this.ProgressBar1 = new DevExpress.XtraBars.BarEditItem();
            this.Progress1 = new DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.SmallImages = new DevExpress.Utils.ImageCollection(this.components);
            this.btnUpload = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItem1 = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.bgwSave = new System.ComponentModel.BackgroundWorker();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Progress1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SmallImages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flow
            // 
            this.flow.BackColor = System.Drawing.Color.White;
            this.flow.CanMultiLink = false;
            this.flow.ContextMenuStrip = this.contextMenuStrip1;
            this.flow.CursorSetting = Lassalle.Flow.CursorSetting.Nothing;
            this.flow.DefNodeProp.GradientColor = System.Drawing.SystemColors.Window;
            this.flow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flow.Location = new System.Drawing.Point(2, 2);
            this.flow.MultiSel = false;
            this.flow.Name = "flow";
            this.flow.ScrollbarsDisplayMode = Lassalle.Flow.ScrollbarsDisplayMode.Always;
            this.flow.Size = new System.Drawing.Size(915, 536);
            this.flow.TabIndex = 3;
            this.flow.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.flow_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuNew,
            this.mnuEdit,
            this.mnuDelete});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 70);
            this.contextMenuStrip1.Opened += new System.EventHandler(this.contextMenuStrip1_Opened);
            // 
            // mnuNew
            // 
            this.mnuNew.Image = ((System.Drawing.Image)(resources.GetObject("mnuNew.Image")));
            this.mnuNew.Name = "mnuNew";
            this.mnuNew.Size = new System.Drawing.Size(152, 22);
            this.mnuNew.Text = "新增办理节点";
            this.mnuNew.Click += new System.EventHandler(this.mnuNew_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Image = ((System.Drawing.Image)(resources.GetObject("mnuEdit.Image")));
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.Size = new System.Drawing.Size(152, 22);
            this.mnuEdit.Text = "编辑对象属性";
            this.mnuEdit.Click += new System.EventHandler(this.mnuEdit_Click);
            // 
            // mnuDelete
            // 
            this.mnuDelete.Image = ((System.Drawing.Image)(resources.GetObject("mnuDelete.Image")));
            this.mnuDelete.Name = "mnuDelete";
            this.mnuDelete.Size = new System.Drawing.Size(152, 22);
            this.mnuDelete.Text = "删除对象";
            this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Images = this.SmallImages;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnDelete,
            this.btnEdit,
            this.btnSave,
            this.btnUndo,
            this.btnRedo,
            this.btnSelectForm,
            this.btnZoomIn,
            this.btnZoomOut,
            this.btnZoom,
            this.btnShowGrid,
            this.lblStatus,
            this.btnStyle,
            this.ProgressBar1,
            this.btnDeleteFlow,
            this.btnUpload,
            this.btnImportData,
            this.barSubItem1,
            this.barButtonItem1,
            this.barButtonItem2,
            this.barButtonItem3,
            this.barButtonItem4});
            this.barManager1.MaxItemId = 24;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.Progress1});
            this.barManager1.StatusBar = this.bar2;
            // 
            // bar1
            // 
            this.bar1.BarName = "bar1";
            this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSelectForm),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnStyle, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnShowGrid),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomIn),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnZoom),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnUndo, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnRedo),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnSave, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDeleteFlow),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnImportData, true)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableClose = true;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.OptionsBar.UseWholeRow = true;
            this.bar1.Text = "工作流设计器";
            // 
            // btnSelectForm
            // 
            this.btnSelectForm.Caption = "选择流程表单";
            this.btnSelectForm.Hint = "选择表单并进行流程的创建或修改";
            this.btnSelectForm.Id = 5;
            this.btnSelectForm.ImageIndex = 0;
            this.btnSelectForm.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O));
            this.btnSelectForm.Name = "btnSelectForm";
            this.btnSelectForm.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnSelectForm.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSelectForm_ItemClick);
            // 
            // btnStyle
            // 
            this.btnStyle.Caption = "预设样式";
            this.btnStyle.Hint = "编辑预设的样式，可以应用到当前流程。";
            this.btnStyle.Id = 13;
            this.btnStyle.ImageIndex = 10;
            this.btnStyle.Name = "btnStyle";
            this.btnStyle.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnStyle.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnStyle_ItemClick);
            // 
            // btnShowGrid
            // 
            this.btnShowGrid.Caption = "显示网格";
            this.btnShowGrid.Hint = "显示网格以进行更精确的拖动设计";
            this.btnShowGrid.Id = 9;
            this.btnShowGrid.ImageIndex = 1;
            this.btnShowGrid.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G));
            this.btnShowGrid.Name = "btnShowGrid";
            this.btnShowGrid.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.btnShowGrid_CheckedChanged);
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.Caption = "放大";
            this.btnZoomIn.Hint = "放大视图";
            this.btnZoomIn.Id = 6;
            this.btnZoomIn.ImageIndex = 2;
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnZoomIn_ItemClick);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.Caption = "缩小";
            this.btnZoomOut.Hint = "缩小视图";
            this.btnZoomOut.Id = 7;
            this.btnZoomOut.ImageIndex = 3;
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnZoomOut_ItemClick);
            // 
            // btnZoom
            // 
            this.btnZoom.Caption = "正常";
            this.btnZoom.Hint = "正常比例";
            this.btnZoom.Id = 8;
            this.btnZoom.ImageIndex = 4;
            this.btnZoom.Name = "btnZoom";
            this.btnZoom.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnZoom_ItemClick);
            // 
            // btnUndo
            // 
            this.btnUndo.Caption = "撤销";
            this.btnUndo.Hint = "返回上一步操作";
            this.btnUndo.Id = 3;
            this.btnUndo.ImageIndex = 5;
            this.btnUndo.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z));
            this.btnUndo.Name = "btnUndo";
            this.btnUndo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnUndo_ItemClick);
            // 
            // btnRedo
            // 
            this.btnRedo.Caption = "重做";
            this.btnRedo.Hint = "继续下一步操作";
            this.btnRedo.Id = 4;
            this.btnRedo.ImageIndex = 6;
            this.btnRedo.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y));
            this.btnRedo.Name = "btnRedo";
            this.btnRedo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnRedo_ItemClick);
            // 
            // btnDelete
            // 
            this.btnDelete.Caption = "删除对象";
            this.btnDelete.Hint = "删除一个节点或动作";
            this.btnDelete.Id = 0;
            this.btnDelete.ImageIndex = 7;
            this.btnDelete.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Delete);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDelete_ItemClick);
            // 
            // btnEdit
            // 
            this.btnEdit.Caption = "编辑对象属性";
            this.btnEdit.Hint = "编辑一个节点或动作的属性";
            this.btnEdit.Id = 1;
            this.btnEdit.ImageIndex = 8;
            this.btnEdit.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E));
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnEdit_ItemClick);
            // 
            // btnSave
            // 
            this.btnSave.Caption = "保存至服务器";
            this.btnSave.Hint = "将流程图和设置保存至服务器";
            this.btnSave.Id = 2;
            this.btnSave.ImageIndex = 9;
            this.btnSave.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S));
            this.btnSave.Name = "btnSave";
            this.btnSave.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSave_ItemClick);
            // 
            // btnDeleteFlow
            // 
            this.btnDeleteFlow.Caption = "移除工作流";
            this.btnDeleteFlow.Hint = "移除当前工作流";
            this.btnDeleteFlow.Id = 15;
            this.btnDeleteFlow.ImageIndex = 12;
            this.btnDeleteFlow.Name = "btnDeleteFlow";
            this.btnDeleteFlow.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnDeleteFlow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDeleteFlow_ItemClick);
            // 
            // btnImportData
            // 
            this.btnImportData.Caption = "数据导入";
            this.btnImportData.Id = 18;
            this.btnImportData.ImageIndex = 13;
            this.btnImportData.Name = "btnImportData";
            this.btnImportData.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnImportData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnImportData_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "bar2";
            this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.lblStatus),
            new DevExpress.XtraBars.LinkPersistInfo(this.ProgressBar1)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "状态栏";
            // 
            // lblStatus
            // 
            this.lblStatus.Caption = "请先选择流程表单，您可以为表单新建一个流程或者进行修改。";
            this.lblStatus.Id = 12;
            this.lblStatus.ImageIndex = 11;
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.lblStatus.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // ProgressBar1
            // 
            this.ProgressBar1.Edit = this.Progress1;
            this.ProgressBar1.EditWidth = 100;
            this.ProgressBar1.Id = 14;
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // Progress1
            // 
            this.Progress1.Name = "Progress1";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(919, 31);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 571);
            this.barDockControlBottom.Size = new System.Drawing.Size(919, 27);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 31);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 540);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(919, 31);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 540);
            // 
            // SmallImages
            // 
            this.SmallImages.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("SmallImages.ImageStream")));
            this.SmallImages.InsertGalleryImage("newitem_16x16.png", "devav/actions/newitem_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("devav/actions/newitem_16x16.png"), 0);
            this.SmallImages.Images.SetKeyName(0, "newitem_16x16.png");
            this.SmallImages.InsertGalleryImage("pagemargins_16x16.png", "office2013/pages/pagemargins_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("office2013/pages/pagemargins_16x16.png"), 1);
            this.SmallImages.Images.SetKeyName(1, "pagemargins_16x16.png");
            this.SmallImages.InsertGalleryImage("zoomin_16x16.png", "office2013/zoom/zoomin_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("office2013/zoom/zoomin_16x16.png"), 2);
            this.SmallImages.Images.SetKeyName(2, "zoomin_16x16.png");
            this.SmallImages.InsertGalleryImage("zoomout_16x16.png", "office2013/zoom/zoomout_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("office2013/zoom/zoomout_16x16.png"), 3);
            this.SmallImages.Images.SetKeyName(3, "zoomout_16x16.png");
            this.SmallImages.InsertGalleryImage("fittopage_16x16.png", "devav/actions/fittopage_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("devav/actions/fittopage_16x16.png"), 4);
            this.SmallImages.Images.SetKeyName(4, "fittopage_16x16.png");
            this.SmallImages.InsertGalleryImage("undo_16x16.png", "devav/actions/undo_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("devav/actions/undo_16x16.png"), 5);
            this.SmallImages.Images.SetKeyName(5, "undo_16x16.png");
            this.SmallImages.InsertGalleryImage("redo_16x16.png", "devav/actions/redo_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("devav/actions/redo_16x16.png"), 6);
            this.SmallImages.Images.SetKeyName(6, "redo_16x16.png");
            this.SmallImages.InsertGalleryImage("cancel_16x16.png", "office2013/actions/cancel_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("office2013/actions/cancel_16x16.png"), 7);
            this.SmallImages.Images.SetKeyName(7, "cancel_16x16.png");
            this.SmallImages.InsertGalleryImage("edit_16x16.png", "devav/actions/edit_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("devav/actions/edit_16x16.png"), 8);
            this.SmallImages.Images.SetKeyName(8, "edit_16x16.png");
            this.SmallImages.InsertGalleryImage("export_16x16.png", "devav/actions/export_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("devav/actions/export_16x16.png"), 9);
            this.SmallImages.Images.SetKeyName(9, "export_16x16.png");
            this.SmallImages.InsertGalleryImage("palette_16x16.png", "office2013/miscellaneous/palette_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("office2013/miscellaneous/palette_16x16.png"), 10);
            this.SmallImages.Images.SetKeyName(10, "palette_16x16.png");
            this.SmallImages.InsertGalleryImage("about_16x16.png", "devav/actions/about_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("devav/actions/about_16x16.png"), 11);
            this.SmallImages.Images.SetKeyName(11, "about_16x16.png");
            this.SmallImages.InsertGalleryImage("deletelist_16x16.png", "office2013/actions/deletelist_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("office2013/actions/deletelist_16x16.png"), 12);
            this.SmallImages.Images.SetKeyName(12, "deletelist_16x16.png");
            this.SmallImages.Images.SetKeyName(13, "ConvertToRange_16x16.png");
            // 
            // btnUpload
            // 
            this.btnUpload.Id = 17;
            this.btnUpload.Name = "btnUpload";
            // 
            // barSubItem1
            // 
            this.barSubItem1.Caption = "数据导入";
            this.barSubItem1.Id = 19;
            this.barSubItem1.Name = "barSubItem1";
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "导入客户";
            this.barButtonItem1.Id = 20;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.Caption = "导入联系人";
            this.barButtonItem2.Id = 21;
            this.barButtonItem2.Name = "barButtonItem2";
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.Caption = "导入产品";
            this.barButtonItem3.Id = 22;
            this.barButtonItem3.Name = "barButtonItem3";
            // 
            // barButtonItem4
            // 
            this.barButtonItem4.Caption = "导入订单";
            this.barButtonItem4.Id = 23;
            this.barButtonItem4.Name = "barButtonItem4";
            // 
            // bgwSave
            // 
            this.bgwSave.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwSave_DoWork);
            this.bgwSave.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwSave_RunWorkerCompleted);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.flow);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 31);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(919, 540);
            this.panelControl1.TabIndex = 8;
            // 
            // WorkFlowForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(919, 598);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "WorkFlowForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "工作流引擎设计器";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WorkFlowForm_FormClosing);
            this.Load += new System.EventHandler(this.WorkFlowForm_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Progress1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SmallImages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
