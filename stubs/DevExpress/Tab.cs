// Stand-in for DevExpress (commercial, not served by any registry): XtraTab on the WinForms TabControl.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
        internal XtraTabControl Owner;
        private bool pageVisible = true;

        /// <summary>A disabled page cannot be entered.</summary>
        public bool PageEnabled { get; set; } = true;

        /// <summary>A hidden page is taken out of the tabs until it is shown again.</summary>
        public bool PageVisible
        {
            get { return pageVisible; }
            set
            {
                pageVisible = value;
                if (Owner != null)
                    Owner.Refresh(this);
            }
        }
    }

    /// <summary>
    /// Only AddRange shows a page; a plain Add, unlike DevExpress, leaves it off the tabs.
    /// </summary>
    public class XtraTabPageCollection : List<XtraTabPage>
    {
        internal XtraTabControl Owner;
        public void AddRange(XtraTabPage[] pages)
        {
            foreach (XtraTabPage p in pages)
            {
                p.Owner = Owner;
                Add(p);
                Owner.Refresh(p);
            }
        }
    }

    public class XtraTabControl : TabControl, ISupportInitialize
    {
        private readonly XtraTabPageCollection pages = new XtraTabPageCollection();

        public XtraTabControl() { pages.Owner = this; }

        public new XtraTabPageCollection TabPages { get { return pages; } }

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set { SelectedTab = value; }
        }

        internal void Refresh(XtraTabPage page)
        {
            bool shown = base.TabPages.Contains(page);
            if (page.PageVisible && !shown)
            {
                int at = 0;
                foreach (XtraTabPage p in pages)
                {
                    if (p == page) break;
                    if (base.TabPages.Contains(p)) at++;
                }
                base.TabPages.Insert(at, page);
            }
            else if (!page.PageVisible && shown)
                base.TabPages.Remove(page);
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            XtraTabPage page = e.TabPage as XtraTabPage;
            // Disabling only blocks selecting the tab; unlike DevExpress, the tab is not greyed
            // out.
            if (page != null && !page.PageEnabled)
                e.Cancel = true;
            base.OnSelecting(e);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
