/*
 * Shows a sortable list of the report's systems, with one column per result and a bar width per
 * cell scaled against that column's maximum, plus a detail grid for the selected system. Refresh
 * stores the report, rebuilds SystemItems through RefreshSystemData, rebuilds the GridView
 * columns, reattaches the list and then forces the default sort through Overview_Loaded. Each
 * column header carries its comparer in Tag. SortByColumn reads that comparer, flips the direction
 * on repeated clicks and moves a SortAdorner arrow. The sort state lives in listViewSortCol and
 * listViewSortAdorner, and Refresh resets both. Selecting a row tells QuickReport which baseline
 * was picked and rebuilds DetailGrid.
 */
namespace Jalrerel.ReportUI.XAML
{
    #region Using Directives

    using Jalrerel.PluginSDK.DataModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Data;
    using System.Windows.Controls.Primitives;
    using NETXPF.Library;
    using PluginSDK;
    
    #endregion

    /// <summary>
    /// Interaction logic for Overview.xaml
    /// </summary>
    public partial class Overview : UserControl, ISysInfoView
    {
        /// <summary>
        /// One result cell in a row: the formatted value plus a bar width, given in percent of the
        /// column maximum and stored as a string.
        /// </summary>
        public class ResultItem : IComparable
        {
            public ResultItem()
            {
            }

            public string ResultText { get; set; }
            
            public string GraphWidth { get; set; }

            /// <summary>
            /// Orders cells by bar width parsed as an integer, so cells compare by percent of the
            /// column maximum and not by the displayed text; for example "25" sorts before "100". A
            /// GraphWidth that is not an integer string makes int.Parse throw FormatException.
            /// </summary>
            public int CompareTo(Object obj)
            {
                if (!(obj is ResultItem))
                {
                    throw new ArgumentException("ResultItem(:IComparable): Cannot compare ResultItem and " + obj.GetType().ToString());
                }

                int thisValue = int.Parse(this.GraphWidth);
                int thatValue = int.Parse((obj as ResultItem).GraphWidth);

                return (thisValue.CompareTo(thatValue));
            }
        }

        /// <summary>
        /// One list row: a baseline, its display name and its result cells, in the same order as
        /// the result columns built in Refresh.
        /// </summary>
        public class SystemItem
        {
            public SystemItem()
            {
            }

            public string SystemName { get; set; }

            public ResultItem[] Results { get; set; }

            public Baseline Baseline { get; set; }

            /// <summary>
            /// Indexer over Results, so a comparer given an index can reach a single cell. An index
            /// past the end of the array throws IndexOutOfRangeException.
            /// </summary>
            public ResultItem this[int index]
            {
                get { return Results[index]; }
                set { Results[index] = value; }
            }
        }

        /// <summary>
        /// Header that is currently sorted on. Null means no sort is active, and Overview_Loaded
        /// takes that as the cue to apply the default sort.
        /// </summary>
        private GridViewColumnHeader listViewSortCol = null;
        
        /// <summary>
        /// Arrow drawn on listViewSortCol. Its Direction is read back to decide whether the next
        /// click on the same header flips the order.
        /// </summary>
        private SortAdorner listViewSortAdorner = null; 
        
        /// <summary>
        /// Backing collection for SystemList. Refresh refills and reattaches this same instance,
        /// and also locks on it.
        /// </summary>
        private ObservableCollection<SystemItem> SystemItems;
        
        private Report report;

        public Overview()
        {
            this.QuickReport = null;

            InitializeComponent();

            this.SystemItems = new ObservableCollection<SystemItem>();

            // Selection both notifies QuickReport and rebuilds the detail grid.
            this.SystemList.SelectionChanged += new SelectionChangedEventHandler(SystemList_SelectionChanged);

            // Loaded applies the default sort once the list has a visual tree that can host the
            // adorner.
            this.Loaded += new RoutedEventHandler(Overview_Loaded);


        }

        #region Ivar(QuickReport) & Property(QuickReport) - Public

        private QuickReport myQuickReport;

        public QuickReport QuickReport
        {
            get { return myQuickReport; }
            set { myQuickReport = value; }
        }

        #endregion

        private void Overview_Loaded(object sender, RoutedEventArgs e)
        {
            // The adorner layer exists only once the header is in the visual tree. Before that, no
            // sort is applied and no arrow is shown, and a later call from Refresh gets another
            // chance.
            if (AdornerLayer.GetAdornerLayer(((GridView)this.SystemList.View).Columns[0].Header as GridViewColumnHeader) != null)
            {
                if (listViewSortCol == null)
                {
                    // set a default sort
                    SortByColumn(((GridView)this.SystemList.View).Columns[0].Header, new RoutedEventArgs());
                    // The two calls are deliberate. The first sets ascending on column 0. The
                    // second sees the same column with an ascending arrow and switches to
                    // descending with Reversed false. The net result is column 0 (system name)
                    // marked descending.
                    SortByColumn(((GridView)this.SystemList.View).Columns[0].Header, new RoutedEventArgs());
                }
            }
        }

        /// <summary>
        /// Applies the comparer stored in the header's Tag to the default view. The first click on
        /// a header gives an ascending arrow with Reversed true. A second click on the same header
        /// while it is ascending gives a descending arrow with Reversed false, and a third click
        /// returns to ascending. The sender must be a GridViewColumnHeader holding a
        /// PropertyComparer&lt;SystemItem&gt; in Tag, and ItemsSource must be set so the view is a
        /// ListCollectionView.
        /// </summary>
        private void SortByColumn(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader column = sender as GridViewColumnHeader;

            ListCollectionView view = CollectionViewSource.GetDefaultView(this.SystemList.ItemsSource) as ListCollectionView;
            SortUtils.PropertyComparer<SystemItem> comparer = (SortUtils.PropertyComparer<SystemItem>)column.Tag;

            //remove the adorner from the old column
            if (listViewSortCol != null)
            {
                // Only one arrow is shown at a time, so the old one is removed before the new one
                // is added.
                AdornerLayer.GetAdornerLayer(listViewSortCol).Remove(listViewSortAdorner); 
            }


            //replace the sort parameters
            ListSortDirection newDir = ListSortDirection.Ascending;
            // Ascending is paired with Reversed true and descending with Reversed false. The arrow
            // and the comparer flag are set together so they stay in step.
            comparer.Reversed = true;
            if (listViewSortCol == column && listViewSortAdorner.Direction == newDir)
            {
                newDir = ListSortDirection.Descending;
                comparer.Reversed = false;
            }
            listViewSortCol = column;
            listViewSortAdorner = new SortAdorner(listViewSortCol, newDir);
            AdornerLayer.GetAdornerLayer(listViewSortCol).Add(listViewSortAdorner);

            // Setting CustomSort replaces any SortDescriptions on the view, and refreshing Items
            // makes the list re-read the order.
            view.CustomSort = comparer;
            this.SystemList.Items.Refresh();
        }

        /// <summary>
        /// Forwards the baseline GUID to QuickReport when one is attached and rebuilds DetailGrid
        /// for the selected system. With SelectedIndex -1, as after Refresh, the old details stay
        /// in place.
        /// </summary>
        void SystemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.QuickReport != null)
            {
                if (this.SystemList.SelectedIndex >= 0)
                {
                    this.QuickReport.SelectSystem(((SystemItem)this.SystemList.SelectedItem).Baseline.GUID);
                }
            }

            if (this.SystemList.SelectedIndex >= 0)
            {
                // Rows and children are built by hand each time, so both are cleared first to
                // avoid stacking old cells.
                this.DetailGrid.RowDefinitions.Clear();
                this.DetailGrid.Children.Clear();

                SystemItem item = (SystemItem)this.SystemList.SelectedItem;

                // setup the details grid defs
                this.DetailGrid.RowDefinitions.Add(new RowDefinition());
                this.SystemNameLabel.Content = Properties.Resources.System + " " + item.SystemName;

                // first line is the selected information
                TextBlock titleOsNameLabel = new TextBlock();
                titleOsNameLabel.Text = Properties.Resources.OperatingSystem;
                titleOsNameLabel.Margin = new Thickness(2);
                titleOsNameLabel.SetValue(Grid.RowProperty, 0);
                titleOsNameLabel.SetValue(Grid.ColumnProperty, 0);

                TextBlock osNameData = new TextBlock();
                // The OS name is looked up with fixed keys in the baseline's system info, and its
                // Value is used as returned.
                osNameData.Text = item.Baseline.FindSysInfo("Profile_Name", "Processor Dispatch", 0, "OS Revision").Value;
                osNameData.TextWrapping = TextWrapping.WrapWithOverflow;
                osNameData.Margin = new Thickness(2);
                osNameData.SetValue(Grid.RowProperty, 0);
                osNameData.SetValue(Grid.ColumnProperty, 1);
                this.DetailGrid.Children.Add(titleOsNameLabel);
                this.DetailGrid.Children.Add(osNameData);

                // get the system info item array in sorted order
                SystemInfoItem[] items = SortUtils.SortedArray<SystemInfoItem>(item.Baseline.SystemInfo, new SortUtils.PropertyComparer<SystemInfoItem>("Position"));

                // One row per item is more than needed, since pairs share rows, but it ensures
                // curRow never runs past the defined rows.
                foreach (SystemInfoItem info in items)
                {
                    this.DetailGrid.RowDefinitions.Add(new RowDefinition());
                }

                // The left slot of row 0 holds the OS name, so layout starts in the right slot
                // (columns 2 and 3).
                int curRow = 0;
                int curCol = 2;
                foreach (SystemInfoItem info in items)
                {
                    // Only items in the overview category are shown; the others are skipped
                    // without using a slot.
                    if (info.Category.Equals(Jalrerel.Shared.Constants.OverviewCategoryList))
                    {
                        TextBlock titleLabel = new TextBlock();
                        titleLabel.Text = info.Header;
                        titleLabel.Margin = new Thickness(2);
                        titleLabel.SetValue(Grid.RowProperty, curRow);
                        titleLabel.SetValue(Grid.ColumnProperty, curCol);

                        TextBlock infoValue = new TextBlock();
                        infoValue.Text = info.Value;
                        infoValue.TextWrapping = TextWrapping.WrapWithOverflow;
                        infoValue.Margin = new Thickness(2);
                        infoValue.SetValue(Grid.RowProperty, curRow);
                        infoValue.SetValue(Grid.ColumnProperty, curCol + 1);
                        this.DetailGrid.Children.Add(titleLabel);
                        this.DetailGrid.Children.Add(infoValue);

                        // Alternates between the left slot (columns 0–1) and the right slot
                        // (columns 2–3), moving down a row after each right slot. Trace: the first
                        // item goes to row 0 column 2, then row 1 column 0, row 1 column 2, and
                        // row 2 column 0.
                        if (curCol == 0)
                        {
                            curCol += 2;
                        }
                        else
                        {
                            curCol = 0;
                            curRow++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Small triangle drawn over a column header to show the sort direction. Direction is fixed
        /// at construction, so changing direction means creating a new adorner.
        /// </summary>
        public class SortAdorner : Adorner
        {
            public SortAdorner(UIElement element, ListSortDirection dir)
                : base(element)
            {
                this.Direction = dir;
            }

            /// <summary>
            /// Triangle 7 units wide and 4 tall, pointing up.
            /// </summary>
            private static readonly Geometry ascGeometry =
                Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");

            /// <summary>
            /// The same triangle pointing down.
            /// </summary>
            private static readonly Geometry descGeometry =
                Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");

            public ListSortDirection Direction { get; private set; }

            protected override void OnRender(DrawingContext drawingContext)
            {
                base.OnRender(drawingContext);

                // Get the render size of the Adorned UIElement.
                Size renderSize = this.AdornedElement.RenderSize;
                // Headers narrower than 20 get no arrow, so it does not cover the text.
                if (renderSize.Width < 20) return;

                

                // Places the triangle 15 units from the right edge and about centred vertically;
                // the Pop below undoes this transform.
                drawingContext.PushTransform(
                        new TranslateTransform(
                            this.AdornedElement.RenderSize.Width - 15,
                            (this.AdornedElement.RenderSize.Height - 5) / 2));

                // Fill is half-transparent black (alpha 127 of 255), with no outline.
                drawingContext.DrawGeometry(
                    new SolidColorBrush(Color.FromArgb(127, 0, 0, 0)),
                    null,
                    this.Direction == ListSortDirection.Ascending ?
                        ascGeometry : descGeometry);

                drawingContext.Pop();
            }
        }

        #region Method:Refresh()
        /// <summary>
        /// Rebuild the list columns and the system items from the report.
        /// </summary>
        /// <param name="report"></param>
        public void Refresh(Report report)
        {
            // The sort state belongs to the old columns, which are about to be replaced. The arrow
            // and custom sort are therefore removed and both fields nulled, which also lets
            // Overview_Loaded apply the default sort afterwards.
            if (this.listViewSortCol != null)
            {
                AdornerLayer.GetAdornerLayer(listViewSortCol).Remove(listViewSortAdorner);
                ListCollectionView view = CollectionViewSource.GetDefaultView(this.SystemList.ItemsSource) as ListCollectionView;
                view.CustomSort = null;


                this.listViewSortCol = null;
                this.listViewSortAdorner = null;
            }

            // Detached while SystemItems and the columns are rebuilt, then attached again below.
            this.SystemList.ItemsSource = null;

            lock (this.SystemItems)
            {
                this.report = report;

                // Must run after report is set, because it reads this.report.
                RefreshSystemData();

                #region Create Column Definitions
                // cnt counts only kept results, so it matches the index l used for Results in
                // RefreshSystemData, which skips the same IDs in the same order.
                int cnt = 0;
                GridView gridView = (GridView)this.SystemList.View;
                gridView.Columns.Clear();

                GridViewColumnHeader hdrSystem = new GridViewColumnHeader();

                hdrSystem.Content = Properties.Resources.System;
                // Note: PropertyName is set on SystemItem
                hdrSystem.Tag = new NETXPF.Library.SortUtils.PropertyComparer<SystemItem>("SystemName");

                hdrSystem.Click += new RoutedEventHandler(ColumnHeader_Click);

                hdrSystem.Padding = new Thickness(6, 4, 8, 4);

                hdrSystem.ToolTip = new ToolTip { Content = new TextBlock { Text = Properties.Resources.ResultsOverview_ClickToSortBySystemName } };

                GridViewColumn gvcSystem = new GridViewColumn();
                gvcSystem.Width = 140;
                gvcSystem.Header = hdrSystem;
                // The cell look comes from a template in RootPanel's resources.
                gvcSystem.CellTemplate = (DataTemplate)this.RootPanel.Resources["systemTemplate"];

                gridView.Columns.Add(gvcSystem);

                #region Create a column for each baseline item

                // Columns follow the first baseline's results; with no baselines, only the system
                // column exists.
                if (report.Baselines.Count > 0)
                {
                    cnt = 0;
                    foreach (CompositeResult compOsc in report.Baselines[0].Results)
                    {
                        // Results with ID 10 or higher get no column. RefreshSystemData skips the
                        // same ones, so columns and cells line up.
                        if (compOsc.ID >= 10)
                            continue;

                        Result osc = compOsc.Root;

                        GridViewColumnHeader hdrColumn = new GridViewColumnHeader();

                        hdrColumn.Content = osc.Header + " (" + osc.Unit + ")";

                        // Note: PropertyName & PropertyIndexer is set on SystemItem
                        hdrColumn.Tag = new NETXPF.Library.SortUtils.PropertyComparer<SystemItem> { PropertyName = "Results", PropertyIndexers = new object[] { cnt } };

                        hdrColumn.Click += new RoutedEventHandler(ColumnHeader_Click);

                        hdrColumn.Padding = new Thickness(6, 4, 8, 4);
                        hdrColumn.ToolTip = new ToolTip { Content = new TextBlock { Text = osc.Description } };

                        GridViewColumn gvc = new GridViewColumn();
                        gvc.Width = 120;
                        gvc.Header = hdrColumn;
                        // Each column uses a template keyed by the prefix plus its index, so the
                        // resources must hold one template per kept result index.
                        gvc.CellTemplate = (DataTemplate)this.RootPanel.Resources[Jalrerel.PluginSDK.Constants.PrefixUniqueDataTemplate + cnt];
                        gridView.Columns.Add(gvc);

                        cnt++;
                    }
                }

                #endregion

                #endregion
            }

            // note that ItemsSource is used so that the sorting column will remain the same.
            this.SystemList.ItemsSource = SystemItems;
            // Clears the selection so the previous system does not stay selected across reports.
            this.SystemList.SelectedIndex = -1;
            // When the tab is showing, the local machine's entry is selected by name. That fires
            // SelectionChanged, which fills in the details.
            if (this.IsTabSelected)
            {
                foreach (SystemItem item in this.SystemList.ItemsSource)
                {
                    if (item.SystemName.Equals(Jalrerel.PluginSDK.Constants.ThisCompSystemName))
                    {
                        this.SystemList.SelectedItem = item;
                        break;
                    }
                }
            }

            // force a sort
            Overview_Loaded(this, new RoutedEventArgs());
        }
        #endregion







        /// <summary>
        /// Column header event handler that results in the sorting of the system items.
        /// </summary>
        /// <param name="sender">the GridViewColumnHeader that triggered the event.</param>
        /// <param name="e">the event args.</param>
        private void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Plugin.Application.WriteLog("User clicked on a column header to interactively change the sorting of the list results.");
            SortByColumn(sender, e);
        }

        /// <summary>
        /// Refresh the list of system result items from the report.
        /// </summary>
        private void RefreshSystemData()
        {
            // Refills the shared collection from this.report; with no baselines, the list stays
            // empty.
            this.SystemItems.Clear();
            if (this.report.Baselines.Count <= 0)
                return;

            // Holds the per-result maximum over all baselines, sized from the first baseline.
            // Index j counts only kept results (ID below 10).
            double[] localMax = new double[this.report.Baselines[0].Results.Count];

            for (int iResCnt = 0; iResCnt < localMax.Length; iResCnt++)
            {
                localMax[iResCnt] = 0;
            }

            foreach (Baseline baseline in this.report.Baselines)
            {
                int j = 0;
                foreach (CompositeResult compOsc in baseline.Results)
                {
                    if (compOsc.ID >= 10)
                        continue;

                    Result osc = compOsc.Root;
                    // Each maximum starts at 0, so negative values never raise it. A column of
                    // zeros keeps 0 and later gets width "0".
                    if (osc.Value > localMax[j])
                    {
                        localMax[j] = osc.Value;
                    }
                    j++;
                }
            }

            int k = 0;

            foreach (Baseline baseline in this.report.Baselines)
            {
                this.SystemItems.Add(new SystemItem { SystemName = baseline.Name});
                // Sized to all results, including skipped ones; slots are filled in order only for
                // kept results.
                this.SystemItems[k].Results = new ResultItem[baseline.Results.Count];
                this.SystemItems[k].Baseline = baseline;

                int l = 0;
                foreach (CompositeResult compOsc in baseline.Results)
                {
                    if (compOsc.ID >= 10)
                        continue;

                    Result osc = compOsc.Root;
                    this.SystemItems[k].Results[l] = new ResultItem();
                    // Formatted with up to four decimals in the current culture.
                    this.SystemItems[k].Results[l].ResultText = (String)new FormattingConverter().Convert(osc.Value, typeof(String), "0.####", System.Globalization.CultureInfo.CurrentCulture);

                    // Avoids dividing by a zero maximum.
                    if (localMax[l].Equals(0))
                    {
                        this.SystemItems[k].Results[l].GraphWidth = "0";
                    }
                    else
                    {
                        // Bar width in percent of the column maximum, truncated. A value of 50
                        // with a maximum of 200 gives 25, and the maximum itself gives 100.
                        this.SystemItems[k].Results[l].GraphWidth = ((int)(100 * (osc.Value / localMax[l]))).ToString();
                    }

                    // Zero values show an empty cell rather than "0"; their width is still
                    // computed above.
                    if (osc.Value.Equals(0))
                        this.SystemItems[k].Results[l].ResultText = String.Empty;

                    l++;
                }
                k++;
            }
        }

        #region Property(Control) Implementation - Public

        /// <summary>
        /// Get the control for the tab.
        /// </summary>
        public UIElement Control
        {
            get { return this; }
        }

        #endregion Property(Control) Implementation

        #region Property(IsTabSelected) Implementation - Public

        private Boolean myIsTabSelected;

        /// <summary>
        /// Set or get whether the tab is selected.
        /// </summary>
        public Boolean IsTabSelected
        {
            get { return this.myIsTabSelected; }
            set { this.myIsTabSelected = value; }
        }

        #endregion Property(IsTabSelected) Implementation

        #region Method:Select() - Public

        /// <summary>
        /// Select a system in the list. 
        /// </summary>
        /// <param name="bli">The library item whose system is selected.</param>
        public void Select(BaselineLibraryItem bli)
        {
            // A null item leaves the selection unchanged, and a GUID with no matching row changes
            // nothing either.
            if (bli != null)
            {
                foreach (SystemItem item in this.SystemItems)
                {
                    if (item.Baseline.GUID.Equals(bli.System.GUID))
                    {
                        // Setting SelectedItem fires SelectionChanged, which rebuilds the details
                        // and notifies QuickReport.
                        this.SystemList.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        #endregion

        private void mainListGridView_ColumnHeaderToolTipOpening(object sender, ToolTipEventArgs e)
        {
        }
    }
}
