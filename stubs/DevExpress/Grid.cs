// Stand-in for DevExpress (commercial, not served by any registry): XtraGrid shows its DataSource
// read-only, with the columns generated, in a DataGridView.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public class ViewRepositoryCollection : List<BaseView>
    {
        public void AddRange(BaseView[] views) { base.AddRange(views); }
    }

    /// <summary>
    /// Unlike DevExpress, which draws its own grid, this hosts a read-only DataGridView that always
    /// generates its columns. MainView, ViewCollection and the views' options are stored but never
    /// read.
    /// </summary>
    public class GridControl : Control, ISupportInitialize
    {
        private readonly DataGridView grid = new DataGridView();
        private readonly ViewRepositoryCollection views = new ViewRepositoryCollection();

        public GridControl()
        {
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoGenerateColumns = true;
            grid.RowHeadersVisible = false;
            Controls.Add(grid);
        }

        public BaseView MainView { get; set; }
        public ViewRepositoryCollection ViewCollection { get { return views; } }

        public object DataSource
        {
            get { return grid.DataSource; }
            set { grid.DataSource = value; }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }
        public string Name { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsBehavior { public bool Editable { get; set; } public bool SmartVertScrollBar { get; set; } }
    public class GridOptionsCustomization { public bool AllowFilter { get; set; } }
    public class GridOptionsFilter { public bool AllowFilterEditor { get; set; } }
    public class GridOptionsSelection { public bool EnableAppearanceFocusedCell { get; set; } }
    public class GridOptionsView { public bool ColumnAutoWidth { get; set; } public bool ShowGroupPanel { get; set; } }

    /// <summary>The view is read-only, with no grouping and no filtering, whatever its options say.</summary>
    public class GridView : BaseView
    {
        private readonly GridOptionsBehavior behavior = new GridOptionsBehavior();
        private readonly GridOptionsCustomization customization = new GridOptionsCustomization();
        private readonly GridOptionsFilter filter = new GridOptionsFilter();
        private readonly GridOptionsSelection selection = new GridOptionsSelection();
        private readonly GridOptionsView view = new GridOptionsView();
        public GridOptionsBehavior OptionsBehavior { get { return behavior; } }
        public GridOptionsCustomization OptionsCustomization { get { return customization; } }
        public GridOptionsFilter OptionsFilter { get { return filter; } }
        public GridOptionsSelection OptionsSelection { get { return selection; } }
        public GridOptionsView OptionsView { get { return view; } }
        public bool ActiveFilterEnabled { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    internal class Placeholder { }
}

namespace DevExpress.XtraGrid.Columns
{
    internal class Placeholder { }
}
