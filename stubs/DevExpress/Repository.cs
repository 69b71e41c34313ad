// Stand-in for DevExpress (commercial, not served by any registry): editor items, buttons and the
// Properties objects of the editors, with only the members the designer uses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Close, Right, Left, Up, Down, OK, Plus, Minus, Redo, Undo, Combo, SpinUp, SpinDown, Search, Clear, Glyph, Delete }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public enum RadioGroupItemsLayout { Default, Column, Flow }

    public class EditorButton
    {
        internal EditorButtonCollection Collection;
        private bool enabled = true;

        public EditorButton() : this(ButtonPredefines.Ellipsis) { }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
            Caption = "";
        }

        /// <summary>
        /// Of these arguments only kind, caption, width, enabled, image, toolTip and tag are kept.
        /// Visible, isLeft, imageLocation, shortcut, appearance, superTip and
        /// enableImageTransparency are ignored here, unlike DevExpress, which applies them.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip,
            object tag, SuperToolTip superTip, bool enableImageTransparency) : this(kind)
        {
            Caption = caption ?? "";
            Width = width;
            this.enabled = enabled;
            Image = image;
            ToolTip = toolTip;
            Tag = tag;
        }

        public ButtonPredefines Kind { get; private set; }
        public string Caption { get; private set; }
        public int Width { get; private set; }
        public Image Image { get; private set; }
        public string ToolTip { get; private set; }
        public object Tag { get; private set; }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; if (Collection != null) Collection.OnChanged(); }
        }

        public int Index { get { return Collection == null ? -1 : Collection.IndexOf(this); } }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
        internal event EventHandler Changed;
        internal void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }

        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton b in buttons)
                b.Collection = this;
            base.AddRange(buttons);
            OnChanged();
        }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    /// <summary>A list that tells its editor when it changes.</summary>
    public class NotifyingList<T> : List<T>
    {
        internal event EventHandler Changed;
        internal void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }

        public new int Add(T item) { base.Add(item); OnChanged(); return Count - 1; }
        public new void AddRange(IEnumerable<T> items) { base.AddRange(items); OnChanged(); }
        public new void Clear() { base.Clear(); OnChanged(); }
    }

    public class ComboBoxItemCollection : NotifyingList<object>
    {
    }

    public class ImageComboBoxItem : IComparable
    {
        public ImageComboBoxItem() : this("", null, -1) { }

        /// <summary>An item with no value of its own takes its image index as Value, so ("", -1) has Value -1.</summary>
        public ImageComboBoxItem(string description, int imageIndex) : this(description, imageIndex, imageIndex) { }

        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
            ImageIndex = imageIndex;
        }

        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; }

        public int CompareTo(object obj)
        {
            return string.Compare(Description, ((ImageComboBoxItem)obj).Description, StringComparison.CurrentCulture);
        }

        public override string ToString() { return Description; }
    }

    public class ImageComboBoxItemCollection : NotifyingList<ImageComboBoxItem>
    {
    }

    public class CheckedListBoxItem
    {
        internal CheckedListBoxItemCollection Collection;
        private CheckState state;

        public string Description { get; set; }
        public object Value { get; set; }

        public CheckState CheckState
        {
            get { return state; }
            set { state = value; if (Collection != null) Collection.OnChanged(); }
        }

        internal void SetState(CheckState value) { state = value; }
        public override string ToString() { return Description; }
    }

    public class CheckedListBoxItemCollection : NotifyingList<CheckedListBoxItem>
    {
        public new int Add(CheckedListBoxItem item) { item.Collection = this; return base.Add(item); }
    }

    public class RadioGroupItem
    {
        public RadioGroupItem(object value, string description)
        {
            Value = value;
            Description = description;
        }
        public object Value { get; private set; }
        public string Description { get; private set; }
    }

    public class RadioGroupItemCollection : NotifyingList<RadioGroupItem>
    {
        public void AddRange(RadioGroupItem[] items) { base.AddRange(items); }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public class MaskProperties
    {
        public string EditMask { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        private BaseEdit owner;
        public string Name { get; set; }

        internal virtual EditorButtonCollection ButtonsInternal { get { return null; } }

        internal BaseEdit Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                if (ButtonsInternal != null)
                    ButtonsInternal.Changed += delegate { owner.RefreshButtons(); };
                OnOwnerSet();
            }
        }

        internal virtual void OnOwnerSet() { }

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) { base.AddRange(items); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();
        private bool readOnly;
        internal override EditorButtonCollection ButtonsInternal { get { return buttons; } }
        public EditorButtonCollection Buttons { get { return buttons; } }

        public TextEditStyles TextEditStyle
        {
            // Write-only here and applied only when the item already has an owner, so a value set
            // earlier is lost, whereas DevExpress keeps it. Any style other than Standard just
            // makes the box read-only, whereas DevExpress hides the text box for HideTextEditor.
            set { if (Owner != null) ((TextEdit)Owner).Box.ReadOnly = value != TextEditStyles.Standard || readOnly; }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; if (Owner != null) ((TextEdit)Owner).Box.ReadOnly = value; }
        }
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        private readonly ComboBoxItemCollection items = new ComboBoxItemCollection();
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();
        internal override EditorButtonCollection ButtonsInternal { get { return buttons; } }
        public ComboBoxItemCollection Items { get { return items; } }
        public EditorButtonCollection Buttons { get { return buttons; } }
        /// <summary>
        /// The style reaches the editor only if an owner is already set, and it is not kept for
        /// later.
        /// </summary>
        public TextEditStyles TextEditStyle { set { if (Owner != null) ((ComboBoxEdit)Owner).SetStyle(value); } }
        public bool PopupSizeable { get; set; }
    }

    public class RepositoryItemImageComboBox : RepositoryItem
    {
        private readonly ImageComboBoxItemCollection items = new ImageComboBoxItemCollection();
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();
        internal override EditorButtonCollection ButtonsInternal { get { return buttons; } }
        public ImageComboBoxItemCollection Items { get { return items; } }
        public EditorButtonCollection Buttons { get { return buttons; } }
        public object SmallImages { get; set; }
        /// <summary>
        /// DropDownRows and Sorted are write-only and take effect only on an existing owner; a
        /// value set before that is dropped.
        /// </summary>
        public int DropDownRows { set { if (Owner != null) ((ImageComboBoxEdit)Owner).SetDropDownRows(value); } }
        public bool Sorted { set { if (Owner != null) ((ImageComboBoxEdit)Owner).SetSorted(value); } }
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItem
    {
        private readonly CheckedListBoxItemCollection items = new CheckedListBoxItemCollection();
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();
        internal override EditorButtonCollection ButtonsInternal { get { return buttons; } }
        public CheckedListBoxItemCollection Items { get { return items; } }
        public EditorButtonCollection Buttons { get { return buttons; } }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption = "";
        public string Caption
        {
            get { return caption; }
            set { caption = value; if (Owner != null) ((CheckEdit)Owner).SetCaption(value); }
        }
        internal override void OnOwnerSet() { ((CheckEdit)Owner).SetCaption(caption); }
    }

    public class RepositoryItemSpinEdit : RepositoryItem
    {
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();
        /// <summary>
        /// Mask.EditMask is stored but not applied to the editor here, unlike DevExpress, which
        /// formats input by the mask. These buttons also have no link to the owner's refresh.
        /// </summary>
        private readonly DevExpress.XtraEditors.Mask.MaskProperties mask = new DevExpress.XtraEditors.Mask.MaskProperties();
        private decimal min, max;
        private bool isFloat = true;
        public EditorButtonCollection Buttons { get { return buttons; } }
        public DevExpress.XtraEditors.Mask.MaskProperties Mask { get { return mask; } }
        public bool IsFloatValue { get { return isFloat; } set { isFloat = value; Apply(); } }
        public decimal MinValue { get { return min; } set { min = value; Apply(); } }
        public decimal MaxValue { get { return max; } set { max = value; Apply(); } }
        private void Apply() { if (Owner != null) ((SpinEdit)Owner).ApplyLimits(); }
    }

    public class RepositoryItemColorEdit : RepositoryItem
    {
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();
        internal override EditorButtonCollection ButtonsInternal { get { return buttons; } }
        public EditorButtonCollection Buttons { get { return buttons; } }
        /// <summary>
        /// These three flags are stored only; nothing here reads them.
        /// </summary>
        public bool ShowColorDialog { get; set; }
        public bool ShowCustomColors { get; set; }
        public bool ShowSystemColors { get; set; }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        private readonly RadioGroupItemCollection items = new RadioGroupItemCollection();
        private int columns;
        public RadioGroupItemCollection Items { get { return items; } }
        public int Columns { get { return columns; } set { columns = value; if (Owner != null) ((RadioGroup)Owner).Build(); } }
        /// <summary>
        /// ItemsLayout is stored only; it does not change the layout here.
        /// </summary>
        public RadioGroupItemsLayout ItemsLayout { get; set; }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        private int maximum = 100;
        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; if (Owner != null) ((ProgressBarControl)Owner).Bar.Maximum = value; }
        }
        /// <summary>
        /// PercentView and ShowTitle are stored only, so no text is drawn on the bar here.
        /// </summary>
        public bool PercentView { get; set; }
        public bool ShowTitle { get; set; }
    }

    public class RepositoryItemMarqueeProgressBar : RepositoryItem
    {
    }
}
