// Stand-in for DevExpress (commercial, not served by any registry): XtraWizard. Next, Back, Cancel and
// Finish walk the pages in order; the pages' Allow* flags gate the buttons while the wizard is open.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWizard
{
    public enum WizardStyle { Wizard97, WizardAero }

    public class BaseWizardPage : Panel
    {
        internal WizardControl Wizard;
        private bool allowNext = true, allowBack = true, allowCancel = true;

        public BaseWizardPage() { Visible = false; }

        public bool AllowNext { get { return allowNext; } set { allowNext = value; Changed(); } }
        public bool AllowBack { get { return allowBack; } set { allowBack = value; Changed(); } }
        public bool AllowCancel { get { return allowCancel; } set { allowCancel = value; Changed(); } }

        private void Changed()
        {
            if (Wizard != null)
                Wizard.UpdateButtons();
        }
    }

    public class WizardPage : BaseWizardPage
    {
    }

    public class WelcomeWizardPage : BaseWizardPage
    {
        /// <summary>
        /// Stored only: the welcome page shows neither text, unlike DevExpress, which draws both on
        /// the page.
        /// </summary>
        public string IntroductionText { get; set; }
        public string ProceedText { get; set; }
    }

    public class CompletionWizardPage : BaseWizardPage
    {
    }

    public class WizardPageCollection : List<BaseWizardPage>
    {
        internal WizardControl Wizard;
        public void AddRange(BaseWizardPage[] pages)
        {
            foreach (BaseWizardPage page in pages)
                Add(page);
        }
        public new void Add(BaseWizardPage page)
        {
            page.Wizard = Wizard;
            base.Add(page);
            Wizard.Attach(page);
        }
    }

    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page) { Page = page; }
        public BaseWizardPage Page { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);

    public class WizardControl : Control, ISupportInitialize
    {
        private readonly WizardPageCollection pages = new WizardPageCollection();
        private readonly Panel body = new Panel();
        private readonly Label title = new Label();
        private readonly Button back = new Button(), next = new Button(), cancel = new Button();
        private int current = -1;

        public event CancelEventHandler CancelClick;
        public event CancelEventHandler FinishClick;
        public event WizardCommandButtonClickEventHandler NextClick;
        public event WizardCommandButtonClickEventHandler PrevClick;

        public WizardControl()
        {
            pages.Wizard = this;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 36;
            buttons.Controls.AddRange(new Control[] { cancel, next, back });
            title.Dock = DockStyle.Top;
            title.Height = 32;
            title.Font = new Font(Font.FontFamily, 11f, FontStyle.Bold);
            body.Dock = DockStyle.Fill;
            Controls.Add(body);
            Controls.Add(title);
            Controls.Add(buttons);
            back.Click += delegate { Back(); };
            next.Click += delegate { Next(); };
            cancel.Click += delegate { Cancel(); };
            PreviousText = "< 上一步";
            NextText = "下一步 >";
            CancelText = "取消";
            FinishText = "完成";
        }

        public WizardPageCollection Pages { get { return pages; } }
        /// <summary>
        /// WizardStyle, ImageLayout and HelpText are only kept and the look never changes, unlike
        /// DevExpress, where the style switches between the Wizard 97 and Aero layouts.
        /// </summary>
        public WizardStyle WizardStyle { get; set; }
        public ImageLayout ImageLayout { get; set; }
        public string HelpText { get; set; }
        public string PreviousText { get { return back.Text; } set { back.Text = value; } }
        /// <summary>
        /// Unlike PreviousText, setting NextText or FinishText reaches the button only at the next
        /// UpdateButtons call, such as on a page change or an Allow* change.
        /// </summary>
        public string NextText { get; set; }
        public string FinishText { get; set; }
        public string CancelText { get { return cancel.Text; } set { cancel.Text = value; } }

        private BaseWizardPage SelectedPage { get { return current < 0 ? null : pages[current]; } }

        /// <summary>Pages the designer adds as controls go into the body, one shown at a time.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is BaseWizardPage)
                Attach((BaseWizardPage)e.Control);
        }

        internal void Attach(BaseWizardPage page)
        {
            page.Wizard = this;
            if (page.Parent != body)
            {
                page.Dock = DockStyle.Fill;
                body.Controls.Add(page);
            }
            if (current < 0 && pages.Count > 0)
                Show(0);
            else
                UpdateButtons();
        }

        private void Show(int index)
        {
            current = index;
            for (int i = 0; i < pages.Count; i++)
                pages[i].Visible = i == index;
            title.Text = SelectedPage == null ? "" : SelectedPage.Text;
            UpdateButtons();
        }

        internal void UpdateButtons()
        {
            BaseWizardPage page = SelectedPage;
            bool last = current == pages.Count - 1;
            back.Enabled = page != null && current > 0 && page.AllowBack;
            next.Enabled = page != null && page.AllowNext;
            next.Text = last ? FinishText : NextText;
            cancel.Enabled = page == null || page.AllowCancel;
        }

        public void Next()
        {
            if (SelectedPage == null || !next.Enabled)
                return;
            if (current == pages.Count - 1)
            {
                if (FinishClick != null) FinishClick(this, new CancelEventArgs());
                return;
            }
            WizardCommandButtonClickEventArgs e = new WizardCommandButtonClickEventArgs(SelectedPage);
            if (NextClick != null) NextClick(this, e);
            if (!e.Handled && !IsDisposed)
                Show(current + 1);
        }

        public void Back()
        {
            if (SelectedPage == null || !back.Enabled)
                return;
            WizardCommandButtonClickEventArgs e = new WizardCommandButtonClickEventArgs(SelectedPage);
            if (PrevClick != null) PrevClick(this, e);
            if (!e.Handled && !IsDisposed)
                Show(current - 1);
        }

        public void Cancel()
        {
            if (!cancel.Enabled)
                return;
            if (CancelClick != null) CancelClick(this, new CancelEventArgs());
        }

        /// <summary>
        /// Both do nothing, so the designer's settings apply as each is made rather than after
        /// EndInit as in DevExpress.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }
}
