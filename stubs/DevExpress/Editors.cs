// Stand-in for DevExpress (commercial, not served by any registry): the XtraEditors controls, written on
// System.Windows.Forms with only the members the designer uses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }

    /// <summary>A Button, and so an IButtonControl for AcceptButton and CancelButton.</summary>
    public class SimpleButton : Button
    {
    }

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    public class LabelControl : Label
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;

        public LabelControl()
        {
            AutoSize = true;
            appearance.Changed += delegate { if (appearance.Font != null) Font = appearance.Font; };
        }

        public AppearanceObject Appearance { get { return appearance; } }

        /// <summary>Vertical wraps the text at the label's width and grows its height to fit.</summary>
        public new LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.Vertical && value != LabelAutoSizeMode.None; FitHeight(); }
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }

        private void FitHeight()
        {
            if (autoSizeMode != LabelAutoSizeMode.Vertical || Width <= 0)
                return;
            int h = TextRenderer.MeasureText(Text, Font, new Size(Width, int.MaxValue), TextFormatFlags.WordBreak).Height;
            if (h != Height)
                Height = h;
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public PanelControl() { BorderStyle = BorderStyle.FixedSingle; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>Base of the editors: an inner control with the Properties' extra buttons on its right.</summary>
    public abstract class BaseEdit : Control
    {
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
        private object editValue;
        public event EventHandler EditValueChanged;
        public event ButtonPressedEventHandler ButtonClick;

        protected BaseEdit()
        {
            buttonPanel.Dock = DockStyle.Right;
            buttonPanel.AutoSize = true;
            buttonPanel.WrapContents = false;
            buttonPanel.Margin = Padding.Empty;
            buttonPanel.Padding = Padding.Empty;
            Controls.Add(buttonPanel);
            Size = new Size(100, 20);
        }

        protected abstract Control Inner { get; }
        internal abstract RepositoryItem PropertiesBase { get; }

        protected void Attach(Control inner)
        {
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            inner.BringToFront();
            PropertiesBase.Owner = this;
        }

        public virtual object EditValue
        {
            get { return editValue; }
            set { SetEditValue(value); }
        }

        protected void SetEditValue(object value)
        {
            if (Equals(editValue, value))
                return;
            editValue = value;
            OnEditValueChanged();
        }

        protected virtual void OnEditValueChanged()
        {
            if (EditValueChanged != null)
                EditValueChanged(this, EventArgs.Empty);
        }

        /// <summary>Builds a button for every editor button but the drop-down one, which the inner control draws.</summary>
        internal void RefreshButtons()
        {
            buttonPanel.Controls.Clear();
            EditorButtonCollection buttons = PropertiesBase.ButtonsInternal;
            if (buttons == null)
                return;
            foreach (EditorButton b in buttons)
            {
                if (b.Kind == ButtonPredefines.Combo || b.Kind == ButtonPredefines.SpinUp || b.Kind == ButtonPredefines.SpinDown)
                    continue;
                EditorButton eb = b;
                Button btn = new Button();
                btn.Text = eb.Caption != "" ? eb.Caption : eb.Kind == ButtonPredefines.Glyph ? "?" : "...";
                btn.Image = eb.Image;
                btn.Enabled = eb.Enabled && Enabled;
                btn.Margin = Padding.Empty;
                btn.Size = new Size(eb.Width > 0 ? eb.Width + 6 : 22, 20);
                btn.FlatStyle = FlatStyle.System;
                btn.Click += delegate { RaiseButtonClick(eb); };
                buttonPanel.Controls.Add(btn);
            }
        }

        internal void RaiseButtonClick(EditorButton button)
        {
            if (ButtonClick != null)
                ButtonClick(this, new ButtonPressedEventArgs(button));
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            RefreshButtons();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (Inner != null) Inner.Focus();
        }
    }

    public class TextEdit : BaseEdit
    {
        internal readonly TextBox Box = new TextBox();
        private readonly RepositoryItemTextEdit properties;

        public TextEdit() : this(new RepositoryItemTextEdit()) { }

        internal TextEdit(RepositoryItemTextEdit properties)
        {
            this.properties = properties;
            Attach(Box);
            Box.TextChanged += delegate { base.Text = Box.Text; SetEditValue(Box.Text); };
        }

        protected override Control Inner { get { return Box; } }
        internal override RepositoryItem PropertiesBase { get { return properties; } }
        public RepositoryItemTextEdit Properties { get { return properties; } }

        public override string Text
        {
            get { return Box.Text; }
            set { Box.Text = value; }
        }

        public override object EditValue
        {
            get { return Box.Text; }
            set { Box.Text = value == null ? "" : value.ToString(); }
        }
    }

    public class ButtonEdit : TextEdit
    {
        public ButtonEdit() : base(new RepositoryItemButtonEdit()) { }
        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }
    }

    public class ComboBoxEdit : BaseEdit
    {
        private readonly ComboBox combo = new ComboBox();
        private readonly RepositoryItemComboBox properties = new RepositoryItemComboBox();
        public event EventHandler SelectedIndexChanged;

        public ComboBoxEdit()
        {
            Attach(combo);
            combo.SelectedIndexChanged += delegate
            {
                SetEditValue(combo.SelectedItem);
                if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
            };
            properties.Items.Changed += delegate
            {
                combo.Items.Clear();
                combo.Items.AddRange(properties.Items.ToArray());
            };
        }

        protected override Control Inner { get { return combo; } }
        internal override RepositoryItem PropertiesBase { get { return properties; } }
        public RepositoryItemComboBox Properties { get { return properties; } }
        internal void SetStyle(TextEditStyles style) { combo.DropDownStyle = style == TextEditStyles.DisableTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }

        public int SelectedIndex
        {
            get { return combo.SelectedIndex; }
            set { combo.SelectedIndex = value; }
        }

        public object SelectedItem { get { return combo.SelectedItem; } }
    }

    /// <summary>
    /// A drop-down list of ImageComboBoxItems; EditValue is the selected item's Value. It keeps its value when
    /// the items change and shows the item with that value whenever there is one.
    /// </summary>
    public class ImageComboBoxEdit : BaseEdit
    {
        private readonly ComboBox combo = new ComboBox();
        private readonly RepositoryItemImageComboBox properties = new RepositoryItemImageComboBox();
        private bool syncing;

        public ImageComboBoxEdit()
        {
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.DrawMode = DrawMode.OwnerDrawFixed;
            combo.DrawItem += DrawItem;
            Attach(combo);
            combo.SelectedIndexChanged += delegate { if (!syncing) SetEditValue(SelectedIndex < 0 ? null : properties.Items[SelectedIndex].Value); };
            properties.Items.Changed += delegate
            {
                syncing = true;
                combo.BeginUpdate();
                combo.Items.Clear();
                combo.Items.AddRange(properties.Items.ToArray());
                combo.EndUpdate();
                combo.SelectedIndex = properties.Items.FindIndex(item => Equals(item.Value, EditValue));
                syncing = false;
            };
        }

        private void DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                ImageComboBoxItem item = properties.Items[e.Index];
                int x = e.Bounds.X + 2;
                ImageCollection images = properties.SmallImages as ImageCollection;
                if (images != null && images.Images[item.ImageIndex] != null)
                {
                    e.Graphics.DrawImage(images.Images[item.ImageIndex], x, e.Bounds.Y + (e.Bounds.Height - 16) / 2, 16, 16);
                    x += 18;
                }
                TextRenderer.DrawText(e.Graphics, item.Description, e.Font, new Point(x, e.Bounds.Y + 1), e.ForeColor);
            }
            e.DrawFocusRectangle();
        }

        protected override Control Inner { get { return combo; } }
        internal override RepositoryItem PropertiesBase { get { return properties; } }
        public RepositoryItemImageComboBox Properties { get { return properties; } }

        public int SelectedIndex
        {
            get { return combo.SelectedIndex; }
            set { combo.SelectedIndex = value; }
        }

        public override object EditValue
        {
            get { return base.EditValue; }
            set
            {
                for (int i = 0; i < properties.Items.Count; i++)
                    if (Equals(properties.Items[i].Value, value)) { SelectedIndex = i; return; }
                SelectedIndex = -1;
            }
        }

        internal void SetDropDownRows(int rows) { combo.MaxDropDownItems = Math.Max(1, rows); }
        internal void SetSorted(bool sorted)
        {
            if (sorted)
                properties.Items.Sort();
        }
    }

    /// <summary>A read-only text of the checked items' descriptions with a drop-down list of check boxes.</summary>
    public class CheckedComboBoxEdit : BaseEdit
    {
        private readonly TextBox box = new TextBox();
        private readonly Button drop = new Button();
        private readonly RepositoryItemCheckedComboBoxEdit properties = new RepositoryItemCheckedComboBoxEdit();

        public CheckedComboBoxEdit()
        {
            box.ReadOnly = true;
            Attach(box);
            drop.Text = "▼";
            drop.Dock = DockStyle.Right;
            drop.Width = 20;
            drop.Click += delegate { ShowPopup(); };
            Controls.Add(drop);
            properties.Items.Changed += delegate { UpdateText(); };
        }

        protected override Control Inner { get { return box; } }
        internal override RepositoryItem PropertiesBase { get { return properties; } }
        public RepositoryItemCheckedComboBoxEdit Properties { get { return properties; } }

        /// <summary>Setting it checks the items whose values it lists (comma separated); "" unchecks all.</summary>
        public override object EditValue
        {
            get { return base.EditValue; }
            set
            {
                string s = value == null ? "" : value.ToString();
                List<string> ids = new List<string>(s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                foreach (CheckedListBoxItem item in properties.Items)
                    item.CheckState = item.Value != null && ids.Contains(item.Value.ToString().Trim()) ? CheckState.Checked : CheckState.Unchecked;
                UpdateText();
            }
        }

        private void UpdateText()
        {
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            foreach (CheckedListBoxItem item in properties.Items)
                if (item.CheckState == CheckState.Checked)
                {
                    names.Add(item.Description);
                    values.Add(item.Value == null ? "" : item.Value.ToString());
                }
            box.Text = string.Join(", ", names.ToArray());
            SetEditValue(string.Join(",", values.ToArray()));
        }

        private void ShowPopup()
        {
            CheckedListBox list = new CheckedListBox();
            list.CheckOnClick = true;
            foreach (CheckedListBoxItem item in properties.Items)
                list.Items.Add(item.Description, item.CheckState == CheckState.Checked);
            list.ItemCheck += delegate (object s, ItemCheckEventArgs e) { properties.Items[e.Index].CheckState = e.NewValue; UpdateText(); };
            list.Size = new Size(Math.Max(Width, 120), Math.Min(200, 18 * Math.Max(1, properties.Items.Count) + 6));
            ToolStripDropDown popup = new ToolStripDropDown();
            ToolStripControlHost host = new ToolStripControlHost(list);
            host.Margin = Padding.Empty;
            popup.Padding = Padding.Empty;
            popup.Items.Add(host);
            popup.Show(this, new Point(0, Height));
        }
    }

    public class CheckedListBoxControl : Control, ISupportInitialize
    {
        private readonly CheckedListBox list = new CheckedListBox();
        private readonly CheckedListBoxItemCollection items = new CheckedListBoxItemCollection();
        private bool syncing;

        public CheckedListBoxControl()
        {
            list.Dock = DockStyle.Fill;
            list.IntegralHeight = false;
            Controls.Add(list);
            items.Changed += delegate { Sync(); };
            list.ItemCheck += delegate (object s, ItemCheckEventArgs e)
            {
                if (!syncing) { syncing = true; items[e.Index].CheckState = e.NewValue; syncing = false; }
            };
        }

        private void Sync()
        {
            if (syncing) return;
            syncing = true;
            list.BeginUpdate();
            if (list.Items.Count != items.Count)
            {
                list.Items.Clear();
                foreach (CheckedListBoxItem item in items)
                    list.Items.Add(item.Description ?? "");
            }
            for (int i = 0; i < items.Count; i++)
                list.SetItemCheckState(i, items[i].CheckState);
            list.EndUpdate();
            syncing = false;
        }

        public CheckedListBoxItemCollection Items { get { return items; } }
        public bool CheckOnClick { get { return list.CheckOnClick; } set { list.CheckOnClick = value; } }

        public void CheckAll() { SetAll(CheckState.Checked); }
        public void UnCheckAll() { SetAll(CheckState.Unchecked); }

        private void SetAll(CheckState state)
        {
            foreach (CheckedListBoxItem item in items)
                item.SetState(state);
            Sync();
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CheckEdit : BaseEdit
    {
        private readonly CheckBox check = new CheckBox();
        private readonly RepositoryItemCheckEdit properties = new RepositoryItemCheckEdit();
        public event EventHandler CheckedChanged;

        public CheckEdit()
        {
            Attach(check);
            check.CheckedChanged += delegate
            {
                SetEditValue(check.Checked);
                if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty);
            };
        }

        protected override Control Inner { get { return check; } }
        internal override RepositoryItem PropertiesBase { get { return properties; } }
        public RepositoryItemCheckEdit Properties { get { return properties; } }
        internal void SetCaption(string caption) { check.Text = caption; }

        public bool Checked
        {
            get { return check.Checked; }
            set { check.Checked = value; }
        }

        public override object EditValue
        {
            get { return check.Checked; }
            set { Checked = value is bool ? (bool)value : value != null && Convert.ToBoolean(value); }
        }
    }

    /// <summary>A number box; MinValue and MaxValue both 0 mean no limit.</summary>
    public class SpinEdit : BaseEdit
    {
        private readonly NumericUpDown spin = new NumericUpDown();
        private readonly RepositoryItemSpinEdit properties = new RepositoryItemSpinEdit();

        public SpinEdit()
        {
            Attach(spin);
            ApplyLimits();
            spin.ValueChanged += delegate { SetEditValue(spin.Value); };
        }

        protected override Control Inner { get { return spin; } }
        internal override RepositoryItem PropertiesBase { get { return properties; } }
        public RepositoryItemSpinEdit Properties { get { return properties; } }

        internal void ApplyLimits()
        {
            bool unlimited = properties.MinValue == 0 && properties.MaxValue == 0;
            spin.Minimum = unlimited ? decimal.MinValue : properties.MinValue;
            spin.Maximum = unlimited ? decimal.MaxValue : properties.MaxValue;
            spin.DecimalPlaces = properties.IsFloatValue ? 2 : 0;
        }

        public decimal Value
        {
            get { return spin.Value; }
            set { spin.Value = Math.Max(spin.Minimum, Math.Min(spin.Maximum, value)); }
        }

        public override object EditValue
        {
            get { return spin.Value; }
            set { Value = value == null ? 0 : Convert.ToDecimal(value); }
        }
    }

    /// <summary>Offers the named web colours only, because colours are saved by name.</summary>
    public class ColorEdit : BaseEdit
    {
        private readonly ComboBox combo = new ComboBox();
        private readonly RepositoryItemColorEdit properties = new RepositoryItemColorEdit();

        public ColorEdit()
        {
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.DrawMode = DrawMode.OwnerDrawFixed;
            foreach (KnownColor k in Enum.GetValues(typeof(KnownColor)))
            {
                Color c = Color.FromKnownColor(k);
                if (!c.IsSystemColor && c.A == 255)
                    combo.Items.Add(c.Name);
            }
            combo.DrawItem += delegate (object s, DrawItemEventArgs e)
            {
                e.DrawBackground();
                if (e.Index >= 0)
                {
                    string name = (string)combo.Items[e.Index];
                    using (Brush b = new SolidBrush(Color.FromName(name)))
                        e.Graphics.FillRectangle(b, e.Bounds.X + 2, e.Bounds.Y + 2, 20, e.Bounds.Height - 4);
                    TextRenderer.DrawText(e.Graphics, name, e.Font, new Point(e.Bounds.X + 26, e.Bounds.Y + 1), e.ForeColor);
                }
            };
            Attach(combo);
            combo.SelectedIndexChanged += delegate { SetEditValue(Color); };
        }

        protected override Control Inner { get { return combo; } }
        internal override RepositoryItem PropertiesBase { get { return properties; } }
        public RepositoryItemColorEdit Properties { get { return properties; } }

        public Color Color
        {
            get { return combo.SelectedIndex < 0 ? Color.Empty : Color.FromName((string)combo.SelectedItem); }
            set
            {
                int i = value.IsEmpty ? -1 : combo.Items.IndexOf(value.Name);
                if (i < 0 && !value.IsEmpty)
                    i = combo.Items.Add(value.Name);
                combo.SelectedIndex = i;
            }
        }

        public override object EditValue
        {
            get { return Color; }
            set { Color = value is Color ? (Color)value : Color.Empty; }
        }
    }

    public class RadioGroup : BaseEdit
    {
        private readonly TableLayoutPanel panel = new TableLayoutPanel();
        private readonly RepositoryItemRadioGroup properties = new RepositoryItemRadioGroup();
        private readonly List<RadioButton> buttons = new List<RadioButton>();
        private object pending;

        public RadioGroup()
        {
            Attach(panel);
            properties.Items.Changed += delegate { Build(); };
        }

        protected override Control Inner { get { return panel; } }
        internal override RepositoryItem PropertiesBase { get { return properties; } }
        public RepositoryItemRadioGroup Properties { get { return properties; } }

        internal void Build()
        {
            panel.SuspendLayout();
            panel.Controls.Clear();
            buttons.Clear();
            int columns = properties.Columns > 0 ? properties.Columns : properties.Items.Count;
            panel.ColumnCount = Math.Max(1, columns);
            panel.ColumnStyles.Clear();
            for (int i = 0; i < panel.ColumnCount; i++)
                panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / panel.ColumnCount));
            for (int i = 0; i < properties.Items.Count; i++)
            {
                RadioButton rb = new RadioButton();
                rb.Text = properties.Items[i].Description;
                rb.AutoSize = true;
                RadioGroupItem item = properties.Items[i];
                rb.CheckedChanged += delegate { if (rb.Checked) SetEditValue(item.Value); };
                buttons.Add(rb);
                panel.Controls.Add(rb);
            }
            panel.ResumeLayout();
            if (pending != null)
                EditValue = pending;
        }

        public int SelectedIndex
        {
            get { return buttons.FindIndex(b => b.Checked); }
        }

        public override object EditValue
        {
            get { return base.EditValue; }
            set
            {
                pending = value;
                for (int i = 0; i < properties.Items.Count && i < buttons.Count; i++)
                    if (Equals(properties.Items[i].Value, value))
                        buttons[i].Checked = true;
                SetEditValue(value);
            }
        }
    }

    /// <summary>Setting Text to a number sets the position.</summary>
    public class ProgressBarControl : BaseEdit
    {
        private readonly ProgressBar bar = new ProgressBar();
        private readonly RepositoryItemProgressBar properties = new RepositoryItemProgressBar();

        public ProgressBarControl()
        {
            Attach(bar);
        }

        protected override Control Inner { get { return bar; } }
        internal override RepositoryItem PropertiesBase { get { return properties; } }
        public RepositoryItemProgressBar Properties { get { return properties; } }
        internal ProgressBar Bar { get { return bar; } }

        public override string Text
        {
            get { return bar.Value.ToString(); }
            set
            {
                int v;
                if (int.TryParse(value, out v))
                    bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, v));
            }
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    internal class Placeholder { }
}
