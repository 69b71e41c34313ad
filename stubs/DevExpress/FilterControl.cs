// Stand-in for DevExpress (commercial, not served by any registry): the filter editor. The user builds
// conditions over the columns of a DataTable; FilterString uses the syntax that both DataView.RowFilter
// and SQL read: [Field] = 'v', <>, >, >=, <, <=, Is Null, Is Not Null, Like, Not Like, joined by And/Or.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Filtering;

namespace DevExpress.XtraEditors.Filtering
{
    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(DXPopupMenu menu) { Menu = menu; }
        public DXPopupMenu Menu { get; private set; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
}

namespace DevExpress.XtraEditors
{
    public class FilterControl : Control
    {
        /// <summary>
        /// Only these ten operators are offered and read back. DevExpress also offers others, such
        /// as between, any of, begins with and contains, and Parse drops them here.
        /// </summary>
        private static readonly string[][] Operators = new string[][] {
            new string[] { "Equals", "Equal", "=" },
            new string[] { "Does not equal", "NotEqual", "<>" },
            new string[] { "Is greater than", "Greater", ">" },
            new string[] { "Is greater than or equal to", "GreaterOrEqual", ">=" },
            new string[] { "Is less than", "Less", "<" },
            new string[] { "Is less than or equal to", "LessOrEqual", "<=" },
            new string[] { "Is like", "Like", "Like" },
            new string[] { "Is not like", "NotLike", "Not Like" },
            new string[] { "Is null", "IsNull", "Is Null" },
            new string[] { "Is not null", "IsNotNull", "Is Not Null" } };
        private static readonly string[][] GroupItems = new string[][] {
            new string[] { "And", "And" }, new string[] { "Or", "Or" }, new string[] { "Not And", "NotAnd" },
            new string[] { "Not Or", "NotOr" }, new string[] { "Add Condition", "AddCondition" }, new string[] { "Clear All", "ClearAll" } };

        private class Condition
        {
            public string Field;
            public string Op = "=";
            public string Value = "";
        }

        private readonly List<Condition> conditions = new List<Condition>();
        private readonly FlowLayoutPanel rows = new FlowLayoutPanel();
        private string group = "And";
        private bool negate;
        private DataTable table;
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        public FilterControl()
        {
            rows.Dock = DockStyle.Fill;
            rows.FlowDirection = FlowDirection.TopDown;
            rows.WrapContents = false;
            rows.AutoScroll = true;
            rows.BackColor = SystemColors.Window;
            Controls.Add(rows);
            Build();
        }

        /// <summary>A DataTable whose columns are the fields; a column's Caption is shown for it.</summary>
        public object SourceControl
        {
            get { return table; }
            // A value that is not a DataTable, such as a grid control, is stored as null here,
            // whereas DevExpress also accepts controls like a GridControl as its source.
            set { table = value as DataTable; Build(); }
        }

        public string FilterString
        {
            get { return Compose(); }
            set { Parse(value ?? ""); Build(); }
        }

        private string Compose()
        {
            List<string> parts = new List<string>();
            foreach (Condition c in conditions)
            {
                if (string.IsNullOrEmpty(c.Field))
                    continue;
                string s = "[" + c.Field + "] " + c.Op;
                if (!c.Op.StartsWith("Is "))
                    s += " " + Literal(c);
                parts.Add(s);
            }
            if (parts.Count == 0)
                return "";
            string joined = string.Join(" " + group + " ", parts.ToArray());
            return negate ? "Not (" + joined + ")" : joined;
        }

        private string Literal(Condition c)
        {
            decimal d;
            if (table != null && table.Columns.Contains(c.Field) && IsNumeric(table.Columns[c.Field].DataType)
                && decimal.TryParse(c.Value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out d))
                return c.Value;
            return "'" + (c.Value ?? "").Replace("'", "''") + "'";
        }

        private static bool IsNumeric(Type t)
        {
            return t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(decimal) || t == typeof(double) || t == typeof(float) || t == typeof(byte);
        }

        private static readonly Regex ConditionPattern = new Regex(
            @"^\s*\[(?<f>[^\]]+)\]\s*(?<op>Is\s+Not\s+Null|Is\s+Null|Not\s+Like|Like|<>|>=|<=|=|>|<)\s*(?<v>.*?)\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Only a flat list of conditions is read, under one optional Not (...) and one joining
        /// word. Nested groups, functions and parts that do not match ConditionPattern are silently
        /// dropped, whereas DevExpress parses the full criteria language into a tree.
        /// </summary>
        private void Parse(string filter)
        {
            conditions.Clear();
            group = "And";
            negate = false;
            string s = filter.Trim();
            Match not = Regex.Match(s, @"^Not\s*\((?<body>.*)\)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (not.Success)
            {
                negate = true;
                s = not.Groups["body"].Value;
            }
            foreach (string part in SplitTopLevel(s))
            {
                Match m = ConditionPattern.Match(part);
                if (!m.Success)
                    continue;
                Condition c = new Condition();
                c.Field = m.Groups["f"].Value;
                c.Op = NormalOp(m.Groups["op"].Value);
                string v = m.Groups["v"].Value;
                if (v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'"))
                    v = v.Substring(1, v.Length - 2).Replace("''", "'");
                c.Value = v;
                conditions.Add(c);
            }
        }

        private static string NormalOp(string op)
        {
            op = Regex.Replace(op, @"\s+", " ");
            foreach (string[] o in Operators)
                if (string.Compare(o[2], op, StringComparison.OrdinalIgnoreCase) == 0)
                    return o[2];
            return op;
        }

        /// <summary>Splits at And/Or outside quotes and brackets, and takes the joining word as the group's.</summary>
        private IEnumerable<string> SplitTopLevel(string s)
        {
            List<string> parts = new List<string>();
            StringBuilder current = new StringBuilder();
            bool quoted = false, bracket = false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (ch == '\'' && !bracket) quoted = !quoted;
                else if (ch == '[' && !quoted) bracket = true;
                else if (ch == ']' && !quoted) bracket = false;
                if (!quoted && !bracket && ch == ' ')
                {
                    Match m = Regex.Match(s.Substring(i), @"^\s+(And|Or)\s+", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        // The last And or Or seen applies to the whole filter, so "[a] = 1 And [b]
                        // = 2 Or [c] = 3" comes back as three conditions all joined by Or.
                        group = char.ToUpper(m.Groups[1].Value[0]) + m.Groups[1].Value.Substring(1).ToLower();
                        parts.Add(current.ToString());
                        current.Length = 0;
                        i += m.Length - 1;
                        continue;
                    }
                }
                current.Append(ch);
            }
            parts.Add(current.ToString());
            return parts;
        }

        private void Build()
        {
            rows.SuspendLayout();
            rows.Controls.Clear();
            LinkLabel groupLink = new LinkLabel();
            groupLink.AutoSize = true;
            foreach (string[] g in GroupItems)
                if (g[1] == (negate ? "Not" : "") + group)
                    groupLink.Text = Offer(new string[][] { g })[0].Caption;
            groupLink.LinkClicked += delegate { ShowMenu(GroupItems, groupLink, GroupChosen); };
            rows.Controls.Add(groupLink);
            foreach (Condition c in conditions)
                rows.Controls.Add(BuildRow(c));
            rows.ResumeLayout();
        }

        private Control BuildRow(Condition c)
        {
            FlowLayoutPanel row = new FlowLayoutPanel();
            row.AutoSize = true;
            row.WrapContents = false;
            row.Margin = new Padding(16, 0, 0, 0);
            ComboBox field = new ComboBox();
            field.DropDownStyle = ComboBoxStyle.DropDownList;
            field.Width = 110;
            if (table != null)
                foreach (DataColumn col in table.Columns)
                {
                    field.Items.Add(string.IsNullOrEmpty(col.Caption) ? col.ColumnName : col.Caption);
                    if (col.ColumnName == c.Field)
                        field.SelectedIndex = field.Items.Count - 1;
                }
            field.SelectedIndexChanged += delegate { c.Field = table.Columns[field.SelectedIndex].ColumnName; };
            LinkLabel op = new LinkLabel();
            op.AutoSize = true;
            op.Text = OpCaption(c.Op);
            op.LinkClicked += delegate
            {
                ShowMenu(Operators, op, delegate (string tag)
                {
                    foreach (string[] o in Operators)
                        if (o[1] == tag) c.Op = o[2];
                    Build();
                });
            };
            TextBox value = new TextBox();
            value.Width = 90;
            value.Text = c.Value;
            value.Visible = !c.Op.StartsWith("Is ");
            value.TextChanged += delegate { c.Value = value.Text; };
            Button remove = new Button();
            remove.Text = "×";
            remove.Size = new Size(22, 22);
            remove.Click += delegate { conditions.Remove(c); Build(); };
            row.Controls.AddRange(new Control[] { field, op, value, remove });
            return row;
        }

        private string OpCaption(string op)
        {
            foreach (string[] o in Operators)
                if (o[2] == op)
                    return Offer(new string[][] { o })[0].Caption;
            return op;
        }

        /// <summary>Raises PopupMenuShowing so that a handler may rename or hide the items.</summary>
        private DXMenuItemCollection Offer(string[][] entries)
        {
            // PopupMenuShowing fires here whenever a caption is computed. It therefore also fires
            // on every Build for the group and operator labels, not only when a menu opens as in
            // DevExpress.
            DXPopupMenu menu = new DXPopupMenu();
            foreach (string[] entry in entries)
                menu.Items.Add(new DXMenuItem(entry[0], entry[1]));
            if (PopupMenuShowing != null)
                PopupMenuShowing(this, new PopupMenuShowingEventArgs(menu));
            return menu.Items;
        }

        private void ShowMenu(string[][] entries, Control at, Action<string> chosen)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (DXMenuItem item in Offer(entries))
            {
                if (!item.Visible)
                    continue;
                string tag = item.Tag.ToString();
                strip.Items.Add(item.Caption, item.Image, delegate { chosen(tag); });
            }
            strip.Show(at, new Point(0, at.Height));
        }

        private void GroupChosen(string tag)
        {
            if (tag == "AddCondition")
            {
                Condition c = new Condition();
                if (table != null && table.Columns.Count > 0)
                    c.Field = table.Columns[0].ColumnName;
                conditions.Add(c);
            }
            else if (tag == "ClearAll")
                conditions.Clear();
            else
            {
                negate = tag.StartsWith("Not");
                group = tag.EndsWith("And") ? "And" : "Or";
            }
            Build();
        }
    }
}
