// Stand-in for the AddFlow diagram control (Lassalle.Flow, commercial, not served by any registry):
// the diagram's items, with only the members the designer uses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Lassalle.Flow
{
    /// <summary>
    /// Holds the diagram's item types: each node keeps its bounds and a list of every link that
    /// touches it, and each link keeps its origin and destination nodes. The public Node
    /// constructor copies the look of a template node, or of a fresh default node when none is
    /// given, and gives the new node its own Shape. A link drawn by the user copies its look from
    /// the control's template link through CopyLook. NodeCollection.Add and LinkCollection.Add pass
    /// the change to the owning control, which records it for undo. Links wraps the node's live
    /// list, while InLinks wraps a filtered copy. The before-event arguments carry a
    /// CancelEventArgs that a handler sets to veto the change.
    /// </summary>
    public enum ShapeStyle { RoundRectangle, Ellipse, RoundRect, Triangle, Hexagon, Card, MagneticDisk, MultiDocument, Data, Decision, Transport }
    public enum ShapeOrientation { Normal, DiagonalUp }
    public enum LineStyle { Spline, Cascade }
    public enum ArrowAngle { Edge360, Acute }
    public enum Jump { None, Round }
    public enum JumpSize { Small, Medium, Large }
    public enum ScrollbarsDisplayMode { Always, BothEx }
    public enum LinkCreationMode { None, DragDstNode }
    public enum CursorSetting { Nothing }

    public abstract class Item
    {
        public object Tag { get; set; }
    }

    public class Shape
    {
        public Shape(ShapeStyle style, ShapeOrientation orientation)
        {
            Style = style;
            Orientation = orientation;
        }
        public ShapeStyle Style { get; set; }
        public ShapeOrientation Orientation { get; set; }
        public override string ToString() { return Style + ";" + Orientation; }
    }

    public class Arrow
    {
        public ArrowAngle Angle { get; set; }
        public bool Filled { get; set; }
    }

    public class Line
    {
        public LineStyle Style { get; set; }
    }

    public class Zoom
    {
        private float x = 1, y = 1;
        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
    }

    public class Grid
    {
        public bool Draw { get; set; }
        public bool Snap { get; set; }
        internal int Size { get { return 16; } }
    }

    public class Node : Item
    {
        internal AddFlow Owner;
        internal readonly List<Link> AllLinks = new List<Link>();
        internal RectangleF Bounds;

        /// <summary>Template node of a control.</summary>
        internal Node()
        {
            Shape = new Shape(ShapeStyle.RoundRect, ShapeOrientation.Normal);
            FillColor = Color.White;
            GradientColor = Color.White;
            DrawColor = Color.Black;
            TextColor = Color.Black;
            DrawWidth = 1;
            Text = "";
        }

        /// <summary>A node that copies the template's look; the node owns its own Shape.</summary>
        public Node(float left, float top, float width, float height, string text, Node defProp)
        {
            Bounds = new RectangleF(left, top, width, height);
            Text = text;
            Node t = defProp ?? new Node();
            Shape = new Shape(t.Shape.Style, t.Shape.Orientation);
            FillColor = t.FillColor;
            GradientColor = t.GradientColor;
            DrawColor = t.DrawColor;
            TextColor = t.TextColor;
            DrawWidth = t.DrawWidth;
            Gradient = t.Gradient;
            GradientMode = t.GradientMode;
            Dock = t.Dock;
        }

        public string Text { get; set; }
        public Shape Shape { get; set; }
        public Color FillColor { get; set; }
        public Color GradientColor { get; set; }
        public Color DrawColor { get; set; }
        public Color TextColor { get; set; }
        public int DrawWidth { get; set; }
        public bool Gradient { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public DockStyle Dock { get; set; }

        public AddFlow AddFlow { get { return Owner; } }
        public PointF Location { get { return Bounds.Location; } }
        public RectangleF Rect { get { return Bounds; } }
        public int Index { get { return Owner == null ? -1 : Owner.Nodes.IndexOf(this); } }

        /// <summary>Every link of the node, both in and out; Add makes a link from this node.</summary>
        public LinkCollection Links { get { return new LinkCollection(this, AllLinks); } }
        public LinkCollection InLinks { get { return new LinkCollection(this, AllLinks.FindAll(l => l.Dst == this)); } }
    }

    public class Link : Item
    {
        private readonly Arrow arrowDst = new Arrow();
        private readonly Line line = new Line();

        public Link()
        {
            Text = "";
            DrawColor = Color.Black;
            TextColor = Color.Black;
            DrawWidth = 1;
            arrowDst.Filled = true;
            line.Style = LineStyle.Cascade;
        }

        public string Text { get; set; }
        public Node Org { get; internal set; }
        public Node Dst { get; internal set; }
        public Jump Jump { get; set; }
        public Arrow ArrowDst { get { return arrowDst; } }
        public Line Line { get { return line; } }
        public Color DrawColor { get; set; }
        public Color TextColor { get; set; }
        public int DrawWidth { get; set; }

        internal void CopyLook(Link t)
        {
            Jump = t.Jump;
            arrowDst.Angle = t.ArrowDst.Angle;
            arrowDst.Filled = t.ArrowDst.Filled;
            line.Style = t.Line.Style;
            DrawColor = t.DrawColor;
            TextColor = t.TextColor;
            DrawWidth = t.DrawWidth;
        }
    }

    public class NodeCollection
    {
        private readonly AddFlow owner;
        internal readonly List<Node> List = new List<Node>();

        internal NodeCollection(AddFlow owner) { this.owner = owner; }

        public int Count { get { return List.Count; } }
        public Node this[int index] { get { return List[index]; } }
        public int IndexOf(Node node) { return List.IndexOf(node); }
        public void Add(Node node) { owner.AddNode(node, true); }
        public void Clear() { owner.ClearAll(); }
    }

    public class LinkCollection
    {
        private readonly Node node;
        private readonly List<Link> list;

        internal LinkCollection(Node node, List<Link> list)
        {
            this.node = node;
            this.list = list;
        }

        public int Count { get { return list.Count; } }
        public Link this[int index] { get { return list[index]; } }

        /// <summary>Links the node to dst.</summary>
        public void Add(Link link, Node dst)
        {
            node.Owner.AddLink(link, node, dst);
        }
    }

    public class BeforeAddLinkEventArgs : EventArgs
    {
        public BeforeAddLinkEventArgs(Node org, Node dst)
        {
            Org = org;
            Dst = dst;
            Cancel = new CancelEventArgs();
        }
        public Node Org { get; private set; }
        public Node Dst { get; private set; }
        public CancelEventArgs Cancel { get; private set; }
    }

    public class BeforeChangeDstEventArgs : EventArgs
    {
        public BeforeChangeDstEventArgs(Link link, Node dst)
        {
            Link = link;
            Dst = dst;
            Cancel = new CancelEventArgs();
        }
        public Link Link { get; private set; }
        public Node Dst { get; private set; }
        public CancelEventArgs Cancel { get; private set; }
    }
}
