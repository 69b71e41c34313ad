// Stand-in for the AddFlow diagram control (Lassalle.Flow, commercial, not served by any registry):
// a custom-painted ScrollableControl. Click selects, dragging moves or resizes a node, dragging from a
// node's link handle (or, with DragDstNode, from inside it) onto another node draws a link, dragging a
// selected link's end re-targets it, and Undo/Redo walk the user's edits.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Lassalle.Flow
{
    /// <summary>
    /// Paints a diagram of nodes and links on a scrollable control, shifted by the scroll offset
    /// and scaled by the zoom, and turns mouse drags into moving, resizing, linking and
    /// re-targeting. Mouse down picks a drag mode from the selected item's handles or from whatever
    /// item was hit, mouse move updates the node's bounds or the dashed rubber-band line, and mouse
    /// up commits the edit. Before a link is added or re-targeted, it raises BeforeAddLink or
    /// BeforeChangeDst, and a handler can cancel the change. Each edit is stored as an undo and
    /// redo action pair at a cursor that Undo and Redo step through. Recording a new edit drops any
    /// redo tail, and edits made while a BeginUpdate is still open are not recorded. Changed only
    /// ever grows the scroll area to fit the nodes and then repaints, and it does nothing until
    /// EndUpdate brings the nesting count back to zero.
    /// </summary>
    public class AddFlow : ScrollableControl
    {
        public delegate void BeforeAddLinkEventHandler(object sender, BeforeAddLinkEventArgs e);
        public delegate void BeforeChangeDstEventHandler(object sender, BeforeChangeDstEventArgs e);
        public event BeforeAddLinkEventHandler BeforeAddLink;
        public event BeforeChangeDstEventHandler BeforeChangeDst;

        private const int HandleSize = 6;
        private readonly NodeCollection nodes;
        private readonly List<Link> links = new List<Link>();
        private readonly Node defNode = new Node();
        private readonly Link defLink = new Link();
        private readonly Zoom zoom = new Zoom();
        private readonly Grid grid = new Grid();
        private readonly List<KeyValuePair<Action, Action>> history = new List<KeyValuePair<Action, Action>>();
        private int historyPos;
        private int updating;
        private Item selected;
        private BorderStyle borderStyle = BorderStyle.None;

        private enum Drag { None, Move, Resize, NewLink, ChangeDst }
        private Drag drag;
        private PointF dragStart, dragNow;
        private RectangleF dragOrigin;
        private int resizeHandle;

        public AddFlow()
        {
            nodes = new NodeCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.White;
        }

        public NodeCollection Nodes { get { return nodes; } }
        public Node DefNodeProp { get { return defNode; } }
        public Link DefLinkProp { get { return defLink; } }
        public Item SelectedItem { get { return selected; } }
        public Zoom Zoom { get { return zoom; } }
        public Grid Grid { get { return grid; } }
        public GraphicsUnit PageUnit { get; set; }
        public LinkCreationMode LinkCreationMode { get; set; }
        public bool CanDrawNode { get; set; }
        public bool CanLabelEdit { get; set; }
        public bool CanMultiLink { get; set; } = true;
        public bool MultiSel { get; set; } = true;
        public JumpSize JumpSize { get; set; }
        public ScrollbarsDisplayMode ScrollbarsDisplayMode { get; set; }
        public CursorSetting CursorSetting { get; set; }
        public BorderStyle BorderStyle { get { return borderStyle; } set { borderStyle = value; Invalidate(); } }

        public void BeginUpdate() { updating++; }

        public void EndUpdate()
        {
            if (updating > 0) updating--;
            if (updating == 0) Changed();
        }

        private void Changed()
        {
            if (updating > 0) return;
            float w = 0, h = 0;
            foreach (Node n in nodes.List)
            {
                w = Math.Max(w, n.Bounds.Right);
                h = Math.Max(h, n.Bounds.Bottom);
            }
            Size min = new Size((int)((w + 40) * zoom.X), (int)((h + 40) * zoom.Y));
            if (min.Width > AutoScrollMinSize.Width || min.Height > AutoScrollMinSize.Height)
                AutoScrollMinSize = new Size(Math.Max(min.Width, AutoScrollMinSize.Width), Math.Max(min.Height, AutoScrollMinSize.Height));
            Invalidate();
        }

        #region Graph

        /// <summary>Records a user's edit; edits made between BeginUpdate and EndUpdate are not undoable.</summary>
        private void Record(Action undo, Action redo)
        {
            if (updating > 0) return;
            history.RemoveRange(historyPos, history.Count - historyPos);
            history.Add(new KeyValuePair<Action, Action>(undo, redo));
            historyPos = history.Count;
        }

        internal void AddNode(Node node, bool record)
        {
            node.Owner = this;
            nodes.List.Add(node);
            if (record) Record(() => RemoveNode(node), () => AddNode(node, false));
            Changed();
        }

        private void RemoveNode(Node node)
        {
            foreach (Link l in node.AllLinks.ToArray())
                RemoveLink(l);
            nodes.List.Remove(node);
            if (selected == node) selected = null;
            Changed();
        }

        internal void ClearAll()
        {
            nodes.List.Clear();
            links.Clear();
            selected = null;
            history.Clear();
            historyPos = 0;
            Changed();
        }

        public void AddLink(Link link, Node org, Node dst)
        {
            Connect(link, org, dst);
            Record(() => RemoveLink(link), () => Connect(link, org, dst));
        }

        private void Connect(Link link, Node org, Node dst)
        {
            link.Org = org;
            link.Dst = dst;
            links.Add(link);
            org.AllLinks.Add(link);
            if (dst != org) dst.AllLinks.Add(link);
            Changed();
        }

        private void RemoveLink(Link link)
        {
            links.Remove(link);
            link.Org.AllLinks.Remove(link);
            link.Dst.AllLinks.Remove(link);
            if (selected == link) selected = null;
            Changed();
        }

        private void SetDst(Link link, Node dst)
        {
            link.Dst.AllLinks.Remove(link);
            link.Dst = dst;
            if (!dst.AllLinks.Contains(link)) dst.AllLinks.Add(link);
            Changed();
        }

        /// <summary>Deletes the selection; a node takes its links with it.</summary>
        public void DeleteSel()
        {
            Node node = selected as Node;
            Link link = selected as Link;
            if (node != null)
            {
                List<Link> gone = new List<Link>(node.AllLinks);
                RemoveNode(node);
                Record(() => { AddNode(node, false); foreach (Link l in gone) Connect(l, l.Org, l.Dst); }, () => RemoveNode(node));
            }
            else if (link != null)
            {
                RemoveLink(link);
                Record(() => Connect(link, link.Org, link.Dst), () => RemoveLink(link));
            }
        }

        public void Undo()
        {
            if (historyPos == 0) return;
            historyPos--;
            history[historyPos].Key();
            Changed();
        }

        public void Redo()
        {
            if (historyPos >= history.Count) return;
            history[historyPos].Value();
            historyPos++;
            Changed();
        }

        private bool Linked(Node org, Node dst)
        {
            return links.Exists(l => (l.Org == org && l.Dst == dst) || (l.Org == dst && l.Dst == org));
        }

        #endregion

        #region Mouse

        private PointF ToDiagram(Point p)
        {
            return new PointF((p.X - AutoScrollPosition.X) / zoom.X, (p.Y - AutoScrollPosition.Y) / zoom.Y);
        }

        private Node NodeAt(PointF p)
        {
            for (int i = nodes.List.Count - 1; i >= 0; i--)
                if (nodes.List[i].Bounds.Contains(p)) return nodes.List[i];
            return null;
        }

        private Link LinkAt(PointF p)
        {
            foreach (Link l in links)
            {
                PointF[] pts = Route(l);
                for (int i = 0; i + 1 < pts.Length; i++)
                    if (Distance(p, pts[i], pts[i + 1]) <= 4 + l.DrawWidth) return l;
            }
            return null;
        }

        private static float Distance(PointF p, PointF a, PointF b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float len = dx * dx + dy * dy;
            float t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
            float x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
            return (float)Math.Sqrt(x * x + y * y);
        }

        private static RectangleF[] Handles(RectangleF r)
        {
            float h = HandleSize;
            return new RectangleF[] {
                new RectangleF(r.Left - h / 2, r.Top - h / 2, h, h), new RectangleF(r.Right - h / 2, r.Top - h / 2, h, h),
                new RectangleF(r.Right - h / 2, r.Bottom - h / 2, h, h), new RectangleF(r.Left - h / 2, r.Bottom - h / 2, h, h) };
        }

        /// <summary>The handle at a selected node's centre from which a link is drawn.</summary>
        private static RectangleF LinkHandle(RectangleF r)
        {
            return new RectangleF(r.X + r.Width / 2 - HandleSize, r.Y + r.Height / 2 - HandleSize, HandleSize * 2, HandleSize * 2);
        }

        private static bool NearEdge(RectangleF r, PointF p)
        {
            RectangleF inner = RectangleF.Inflate(r, -HandleSize, -HandleSize);
            return !inner.Contains(p);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            PointF p = ToDiagram(e.Location);
            dragStart = dragNow = p;
            drag = Drag.None;
            Node selNode = selected as Node;
            Link selLink = selected as Link;
            if (e.Button == MouseButtons.Left && selNode != null)
            {
                RectangleF[] hs = Handles(selNode.Bounds);
                for (int i = 0; i < hs.Length; i++)
                    if (hs[i].Contains(p)) { drag = Drag.Resize; resizeHandle = i; dragOrigin = selNode.Bounds; return; }
                if (LinkCreationMode == LinkCreationMode.None && LinkHandle(selNode.Bounds).Contains(p)) { drag = Drag.NewLink; return; }
            }
            if (e.Button == MouseButtons.Left && selLink != null)
            {
                PointF[] pts = Route(selLink);
                PointF end = pts[pts.Length - 1];
                if (Math.Abs(end.X - p.X) <= HandleSize && Math.Abs(end.Y - p.Y) <= HandleSize) { drag = Drag.ChangeDst; return; }
            }
            Node node = NodeAt(p);
            selected = node != null ? (Item)node : LinkAt(p);
            if (node != null && e.Button == MouseButtons.Left)
            {
                dragOrigin = node.Bounds;
                drag = LinkCreationMode == LinkCreationMode.DragDstNode && !NearEdge(node.Bounds, p) ? Drag.NewLink : Drag.Move;
            }
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            PointF p = ToDiagram(e.Location);
            Node node = selected as Node;
            if (drag == Drag.Move && node != null)
            {
                node.Bounds.Location = Snap(new PointF(dragOrigin.X + p.X - dragStart.X, dragOrigin.Y + p.Y - dragStart.Y));
                Changed();
            }
            else if (drag == Drag.Resize && node != null)
            {
                node.Bounds = Resized(dragOrigin, resizeHandle, p.X - dragStart.X, p.Y - dragStart.Y);
                Changed();
            }
            else if (drag == Drag.NewLink || drag == Drag.ChangeDst)
            {
                dragNow = p;
                Invalidate();
            }
            else
            {
                Node over = NodeAt(p);
                Cursor = over != null && LinkCreationMode == LinkCreationMode.DragDstNode && !NearEdge(over.Bounds, p) ? Cursors.Cross
                    : over != null ? Cursors.SizeAll : Cursors.Default;
            }
        }

        private RectangleF Resized(RectangleF r, int handle, float dx, float dy)
        {
            float l = r.Left, t = r.Top, ri = r.Right, b = r.Bottom;
            if (handle == 0 || handle == 3) l += dx; else ri += dx;
            if (handle == 0 || handle == 1) t += dy; else b += dy;
            PointF a = Snap(new PointF(Math.Min(l, ri - 10), Math.Min(t, b - 10)));
            return RectangleF.FromLTRB(a.X, a.Y, Math.Max(ri, a.X + 10), Math.Max(b, a.Y + 10));
        }

        private PointF Snap(PointF p)
        {
            if (!grid.Snap) return p;
            return new PointF((float)Math.Round(p.X / grid.Size) * grid.Size, (float)Math.Round(p.Y / grid.Size) * grid.Size);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Drag was = drag;
            drag = Drag.None;
            PointF p = ToDiagram(e.Location);
            Node node = selected as Node;
            if ((was == Drag.Move || was == Drag.Resize) && node != null && node.Bounds != dragOrigin)
            {
                RectangleF before = dragOrigin, after = node.Bounds;
                Record(() => { node.Bounds = before; Changed(); }, () => { node.Bounds = after; Changed(); });
            }
            else if (was == Drag.NewLink && node != null)
            {
                Node dst = NodeAt(p);
                if (dst != null && dst != node)
                    TryAddLink(node, dst);
            }
            else if (was == Drag.ChangeDst && selected is Link)
            {
                Link link = (Link)selected;
                Node dst = NodeAt(p);
                if (dst != null && dst != link.Dst && dst != link.Org)
                {
                    BeforeChangeDstEventArgs args = new BeforeChangeDstEventArgs(link, dst);
                    if (BeforeChangeDst != null) BeforeChangeDst(this, args);
                    if (!args.Cancel.Cancel && (CanMultiLink || !Linked(link.Org, dst)))
                    {
                        Node old = link.Dst;
                        SetDst(link, dst);
                        Record(() => SetDst(link, old), () => SetDst(link, dst));
                    }
                }
            }
            Invalidate();
        }

        /// <summary>A link drawn by the user: BeforeAddLink may veto it, and it takes the DefLinkProp look.</summary>
        private void TryAddLink(Node org, Node dst)
        {
            if (!CanMultiLink && Linked(org, dst))
                return;
            BeforeAddLinkEventArgs args = new BeforeAddLinkEventArgs(org, dst);
            if (BeforeAddLink != null) BeforeAddLink(this, args);
            if (args.Cancel.Cancel)
                return;
            Link link = new Link();
            link.CopyLook(defLink);
            AddLink(link, org, dst);
            selected = link;
        }

        #endregion

        #region Drawing

        private static PointF Center(RectangleF r) { return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2); }

        /// <summary>The points of a link: right-angled for Cascade, the ends of the curve for Spline.</summary>
        private PointF[] Route(Link l)
        {
            RectangleF a = l.Org.Bounds, b = l.Dst.Bounds;
            PointF ca = Center(a), cb = Center(b);
            if (l.Org == l.Dst)
                return new PointF[] { new PointF(a.Right, ca.Y), new PointF(a.Right + 20, ca.Y), new PointF(a.Right + 20, a.Top - 20), new PointF(ca.X, a.Top - 20), new PointF(ca.X, a.Top) };
            bool horizontal = Math.Abs(cb.X - ca.X) - (a.Width + b.Width) / 2 >= Math.Abs(cb.Y - ca.Y) - (a.Height + b.Height) / 2;
            if (horizontal)
            {
                PointF s = new PointF(cb.X > ca.X ? a.Right : a.Left, ca.Y), t = new PointF(cb.X > ca.X ? b.Left : b.Right, cb.Y);
                if (l.Line.Style == LineStyle.Spline || s.Y == t.Y) return new PointF[] { s, t };
                float mx = (s.X + t.X) / 2;
                return new PointF[] { s, new PointF(mx, s.Y), new PointF(mx, t.Y), t };
            }
            else
            {
                PointF s = new PointF(ca.X, cb.Y > ca.Y ? a.Bottom : a.Top), t = new PointF(cb.X, cb.Y > ca.Y ? b.Top : b.Bottom);
                if (l.Line.Style == LineStyle.Spline || s.X == t.X) return new PointF[] { s, t };
                float my = (s.Y + t.Y) / 2;
                return new PointF[] { s, new PointF(s.X, my), new PointF(t.X, my), t };
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            g.ScaleTransform(zoom.X, zoom.Y);
            if (grid.Draw)
                DrawGrid(g);
            List<PointF[]> drawn = new List<PointF[]>();
            foreach (Link l in links)
            {
                PointF[] pts = Route(l);
                DrawLink(g, l, pts, drawn);
                drawn.Add(pts);
            }
            foreach (Node n in nodes.List)
                DrawNode(g, n);
            DrawSelection(g);
            g.ResetTransform();
            if (borderStyle != BorderStyle.None)
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        private void DrawGrid(Graphics g)
        {
            float w = Math.Max(ClientSize.Width, AutoScrollMinSize.Width) / zoom.X, h = Math.Max(ClientSize.Height, AutoScrollMinSize.Height) / zoom.Y;
            using (Pen pen = new Pen(Color.Gainsboro))
            {
                for (float x = 0; x < w; x += grid.Size) g.DrawLine(pen, x, 0, x, h);
                for (float y = 0; y < h; y += grid.Size) g.DrawLine(pen, 0, y, w, y);
            }
        }

        internal static GraphicsPath ShapePath(ShapeStyle style, RectangleF r)
        {
            GraphicsPath p = new GraphicsPath();
            float x = r.X, y = r.Y, w = r.Width, h = r.Height;
            switch (style)
            {
                case ShapeStyle.Ellipse:
                    p.AddEllipse(r);
                    break;
                case ShapeStyle.Triangle:
                    p.AddPolygon(new PointF[] { new PointF(x + w / 2, y), new PointF(x + w, y + h), new PointF(x, y + h) });
                    break;
                case ShapeStyle.Hexagon:
                    p.AddPolygon(new PointF[] { new PointF(x + w / 4, y), new PointF(x + w * 3 / 4, y), new PointF(x + w, y + h / 2), new PointF(x + w * 3 / 4, y + h), new PointF(x + w / 4, y + h), new PointF(x, y + h / 2) });
                    break;
                case ShapeStyle.Card:
                    p.AddPolygon(new PointF[] { new PointF(x + w / 5, y), new PointF(x + w, y), new PointF(x + w, y + h), new PointF(x, y + h), new PointF(x, y + h / 5) });
                    break;
                case ShapeStyle.MagneticDisk:
                    float e = h / 5;
                    p.AddArc(x, y, w, e, 180, 180);
                    p.AddLine(x + w, y + e / 2, x + w, y + h - e / 2);
                    p.AddArc(x, y + h - e, w, e, 0, 180);
                    p.CloseFigure();
                    p.AddArc(x, y, w, e, 0, 180);
                    break;
                case ShapeStyle.MultiDocument:
                    float o = Math.Min(w, h) / 10;
                    p.AddRectangle(new RectangleF(x + 2 * o, y, w - 2 * o, h - 2 * o));
                    p.AddRectangle(new RectangleF(x + o, y + o, w - 2 * o, h - 2 * o));
                    p.AddLine(x, y + 2 * o, x + w - 2 * o, y + 2 * o);
                    p.AddLine(x + w - 2 * o, y + 2 * o, x + w - 2 * o, y + h - o);
                    p.AddBezier(x + w - 2 * o, y + h - o, x + (w - 2 * o) * 3 / 4, y + h - 3 * o, x + (w - 2 * o) / 4, y + h + o, x, y + h - o);
                    p.CloseFigure();
                    break;
                case ShapeStyle.Data:
                    p.AddPolygon(new PointF[] { new PointF(x + w / 5, y), new PointF(x + w, y), new PointF(x + w * 4 / 5, y + h), new PointF(x, y + h) });
                    break;
                case ShapeStyle.Decision:
                    p.AddPolygon(new PointF[] { new PointF(x + w / 2, y), new PointF(x + w, y + h / 2), new PointF(x + w / 2, y + h), new PointF(x, y + h / 2) });
                    break;
                case ShapeStyle.Transport:
                    p.AddPolygon(new PointF[] { new PointF(x, y + h / 2), new PointF(x + w / 4, y), new PointF(x + w / 4, y + h / 4), new PointF(x + w * 3 / 4, y + h / 4), new PointF(x + w * 3 / 4, y),
                        new PointF(x + w, y + h / 2), new PointF(x + w * 3 / 4, y + h), new PointF(x + w * 3 / 4, y + h * 3 / 4), new PointF(x + w / 4, y + h * 3 / 4), new PointF(x + w / 4, y + h) });
                    break;
                default:
                    float d = Math.Min(Math.Min(w, h) / 3, 16);
                    if (d <= 0) { p.AddRectangle(r); break; }
                    p.AddArc(x, y, d, d, 180, 90);
                    p.AddArc(x + w - d, y, d, d, 270, 90);
                    p.AddArc(x + w - d, y + h - d, d, d, 0, 90);
                    p.AddArc(x, y + h - d, d, d, 90, 90);
                    p.CloseFigure();
                    break;
            }
            return p;
        }

        private void DrawNode(Graphics g, Node n)
        {
            RectangleF r = n.Bounds;
            if (r.Width <= 0 || r.Height <= 0) return;
            using (GraphicsPath path = ShapePath(n.Shape.Style, r))
            {
                Brush fill = n.Gradient ? (Brush)new LinearGradientBrush(r, n.FillColor, n.GradientColor, n.GradientMode) : new SolidBrush(n.FillColor);
                using (fill)
                    g.FillPath(fill, path);
                using (Pen pen = new Pen(n.DrawColor, n.DrawWidth))
                    g.DrawPath(pen, path);
            }
            using (Brush text = new SolidBrush(n.TextColor))
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                g.DrawString(n.Text ?? "", Font, text, r, sf);
            }
        }

        private void DrawLink(Graphics g, Link l, PointF[] pts, List<PointF[]> earlier)
        {
            using (Pen pen = new Pen(l.DrawColor, l.DrawWidth))
            {
                if (l.Line.Style == LineStyle.Spline && pts.Length == 2)
                {
                    PointF s = pts[0], t = pts[1];
                    bool h = s.Y == Center(l.Org.Bounds).Y;
                    PointF c1 = h ? new PointF((s.X + t.X) / 2, s.Y) : new PointF(s.X, (s.Y + t.Y) / 2);
                    PointF c2 = h ? new PointF((s.X + t.X) / 2, t.Y) : new PointF(t.X, (s.Y + t.Y) / 2);
                    g.DrawBezier(pen, s, c1, c2, t);
                    DrawArrow(g, l, c2, t);
                }
                else
                {
                    for (int i = 0; i + 1 < pts.Length; i++)
                        DrawSegment(g, pen, l, pts[i], pts[i + 1], earlier);
                    DrawArrow(g, l, pts[pts.Length - 2], pts[pts.Length - 1]);
                }
            }
            if (!string.IsNullOrEmpty(l.Text))
            {
                PointF a = pts[(pts.Length - 1) / 2], b = pts[pts.Length / 2];
                PointF m = new PointF((a.X + b.X) / 2, (a.Y + b.Y) / 2);
                using (Brush text = new SolidBrush(l.TextColor))
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Far;
                    g.DrawString(l.Text, Font, text, m, sf);
                }
            }
        }

        /// <summary>A horizontal segment hops over the vertical segments of links drawn before it.</summary>
        private void DrawSegment(Graphics g, Pen pen, Link l, PointF a, PointF b, List<PointF[]> earlier)
        {
            float r = JumpSize == JumpSize.Small ? 4 : JumpSize == JumpSize.Medium ? 6 : 8;
            List<float> hops = new List<float>();
            if (l.Jump == Jump.Round && a.Y == b.Y)
                foreach (PointF[] other in earlier)
                    for (int i = 0; i + 1 < other.Length; i++)
                    {
                        PointF c = other[i], d = other[i + 1];
                        if (c.X == d.X && c.X > Math.Min(a.X, b.X) + r && c.X < Math.Max(a.X, b.X) - r && a.Y > Math.Min(c.Y, d.Y) && a.Y < Math.Max(c.Y, d.Y))
                            hops.Add(c.X);
                    }
            if (hops.Count == 0)
            {
                g.DrawLine(pen, a, b);
                return;
            }
            float dir = b.X > a.X ? 1 : -1;
            hops.Sort((p, q) => dir * p.CompareTo(q) > 0 ? 1 : dir * p.CompareTo(q) < 0 ? -1 : 0);
            float x = a.X;
            foreach (float hx in hops)
            {
                g.DrawLine(pen, x, a.Y, hx - dir * r, a.Y);
                g.DrawArc(pen, hx - r, a.Y - r, 2 * r, 2 * r, dir > 0 ? 180 : 0, dir > 0 ? 180 : -180);
                x = hx + dir * r;
            }
            g.DrawLine(pen, x, a.Y, b.X, b.Y);
        }

        private static void DrawArrow(Graphics g, Link l, PointF from, PointF to)
        {
            double angle = Math.Atan2(to.Y - from.Y, to.X - from.X);
            double spread = l.ArrowDst.Angle == ArrowAngle.Acute ? 0.35 : 0.6;
            float len = 8 + l.DrawWidth;
            PointF[] tri = {
                to,
                new PointF(to.X - len * (float)Math.Cos(angle - spread), to.Y - len * (float)Math.Sin(angle - spread)),
                new PointF(to.X - len * (float)Math.Cos(angle + spread), to.Y - len * (float)Math.Sin(angle + spread)) };
            if (l.ArrowDst.Filled)
                using (Brush b = new SolidBrush(l.DrawColor)) g.FillPolygon(b, tri);
            else
                using (Pen p = new Pen(l.DrawColor)) g.DrawPolygon(p, tri);
        }

        private void DrawSelection(Graphics g)
        {
            Node n = selected as Node;
            Link l = selected as Link;
            if (drag == Drag.NewLink && n != null)
                using (Pen p = new Pen(Color.Gray) { DashStyle = DashStyle.Dash })
                    g.DrawLine(p, Center(n.Bounds), dragNow);
            if (drag == Drag.ChangeDst && l != null)
                using (Pen p = new Pen(Color.Gray) { DashStyle = DashStyle.Dash })
                    g.DrawLine(p, Route(l)[0], dragNow);
            if (n != null)
            {
                foreach (RectangleF h in Handles(n.Bounds))
                {
                    g.FillRectangle(Brushes.White, h);
                    g.DrawRectangle(Pens.Black, h.X, h.Y, h.Width, h.Height);
                }
                if (LinkCreationMode == LinkCreationMode.None)
                {
                    RectangleF lh = LinkHandle(n.Bounds);
                    g.FillEllipse(Brushes.LightSkyBlue, lh);
                    g.DrawEllipse(Pens.SteelBlue, lh);
                }
            }
            else if (l != null)
            {
                foreach (PointF pt in Route(l))
                    g.FillRectangle(Brushes.Black, pt.X - HandleSize / 2f, pt.Y - HandleSize / 2f, HandleSize, HandleSize);
            }
        }

        #endregion
    }
}
