/*
 * Shows the system information of one baseline library entry as a topic, category and instance
 * tree beside a list of items. Select or Refresh passes a GUID to ShowSystem, which rebuilds the
 * tree and tags each node with the items it stands for. The tree's selection handlers filter those
 * tags and pass the result to ShowItems. Search walks the same tree in display order, starting
 * after the current list selection. GoToItem selects the matching node and parks the hit in
 * _goToItem, so ShowItems can select it once the list reloads; _lastSelected names the shown
 * system for rebuilds and tooltips.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using NETXPF.Library;
using static NETXPF.Library.SortUtils;
using DataModel = Jalrerel.PluginSDK.DataModel;
using WPF = NETXPF.WPF;

namespace Jalrerel.ReportUI.XAML
{
    /// <summary>
    /// Interaction logic for SysInfo.xaml
    /// </summary>
    public partial class SysInfo : UserControl, ISysInfoView
    {
        /// <summary>
        /// GUID of the system currently in the tree, or null when none is shown; ShowSystem
        /// compares against it to skip rebuilds, and the tooltip handler reads it to find the
        /// system.
        /// </summary>
        string _lastSelected;
        /// <summary>
        /// Search hit waiting to be selected in the list; GoToItem sets it and the next ShowItems
        /// call with data consumes it.
        /// </summary>
        DataModel.SystemInfoItem _goToItem;
        /// <summary>
        /// Guards SearchBox_Search against re-entry; every exit path resets it, including the one
        /// before the wrap-around recursive call.
        /// </summary>
        bool _isSearching;

        /// <summary>
        /// Non-null only while the extended-info progress window exists, so Select does not open a
        /// second one.
        /// </summary>
        ProgressWindow progressWindow;

        public SysInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the tree for the system with this GUID, or leaves it empty for null. Nothing
        /// happens when the GUID equals _lastSelected, so Refresh clears that field first to force
        /// a rebuild.
        /// </summary>
        void ShowSystem(string guid)
        {
            if (guid != null ? guid.Equals(_lastSelected) : _lastSelected == null)
            {
                return;
            }
            _lastSelected = guid;
            topicTree.Items.Clear();
            ShowItems(null);

            if (_lastSelected != null)
            {
                var bData = Plugin.Application.Data.BaselineLibrary[_lastSelected].System;
                var topicItems = new Dictionary<string, TreeViewItem>();
                var categoryItems = new Dictionary<string, TreeViewItem>();

                // Top node grouping the summary; its Tag stays null, so GroupItem_Selected clears
                // the list when it is selected itself.
                var allInfoItem = new TreeViewItem
                {
                    Header = ReportUI.Resources.ITM_ALL
                };
                var summaryItem = new TreeViewItem
                {
                    Header = ReportUI.Resources.ITEM_ALL,
                };
                allInfoItem.Items.Add(summaryItem);

                topicItems.Add(ReportUI.Resources.ITM_ALL, allInfoItem);

                allInfoItem.Selected += GroupItem_Selected;
                summaryItem.Selected += SummaryItem_Selected;

                // The summary node carries the whole collection, which SummaryItem_Selected
                // narrows to the items whose Category is ITEM_ALL.
                summaryItem.Tag = bData.SystemInfo;
                categoryItems.Add(ReportUI.Resources.CAT_ALL, summaryItem);

                topicTree.Items.Add(allInfoItem);

                // Items arrive ordered by Topic, and the topicItems check makes each topic produce
                // one node, built on its first item.
                foreach (var item in bData.SystemInfo.SortedArray(
                    new PropertyComparer<DataModel.SystemInfoItem>("Topic")))
                {
                    if (topicItems.ContainsKey(item.Topic))
                    {
                        continue;
                    }
                    var itmCat = new TreeViewItem
                    {
                        Header = item.Topic
                    };

                    itmCat.Selected += GroupItem_Selected;

                    var con = new Object[] { item.Topic };
                    // All items of this topic, ordered by Category and matched on the Topic
                    // property with the value in con; the category loop and catColl work from this
                    // set.
                    var catItems = bData.SystemInfo.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>("Category"),
                        new[] { "Topic" }, con);

                    var catColl = new ObservableCollection<DataModel.SystemInfoItem>(catItems);

                    foreach (var cat in catItems)
                    {
                        // Categories are keyed as topic-category, so a category name that appears
                        // under several topics still gets its own node in each.
                        if (categoryItems.ContainsKey(item.Topic + '-' + cat.Category))
                        {
                            continue;
                        }

                        var itmCategory = new TreeViewItem
                        {
                            Header = cat.Category,
                        };

                        // Items of this category whose Header is ITEM_ALL decide whether the
                        // category is shown and how many instance children it gets.
                        var contxt = new Object[] { item.Topic, cat.Category, ReportUI.Resources.ITEM_ALL };
                        var catSubItems = catColl.SortedArray(null, new[] { "Topic", "Category", "Header" },
                            contxt);

                        var catSubItemsColl = new ObservableCollection<DataModel.SystemInfoItem>(catSubItems);


                        // With no ITEM_ALL header, the Workgroup header is tried and then the
                        // CSNAMEPING header; any hits are appended so the count checks below apply
                        // to them.
                        if (catSubItemsColl.Count <= 0) //Element 'Workgroup'
                        {
                            contxt[2] = ReportUI.Resources.ITE_Workgroup;
                            catSubItems = catColl.SortedArray(null, new[] { "Topic", "Category", "Header" },
                                contxt);

                            if (catSubItems.Length <= 0) // No workgroup - so we check for single
                            {
                                contxt[2] = ReportUI.Resources.ITE_CSNAMEPING;
                                catSubItems = catColl.SortedArray(null, new[] { "Topic", "Category", "Header" },
                                    contxt);
                            }

                            foreach (var si in catSubItems)
                            {
                                catSubItemsColl.Add(si);
                            }
                        }

                        var filterProperties = new[] { "Topic", "Category" };
                        var filterValues = new Object[] { item.Topic, cat.Category };
                        // Every item of the topic and category, whatever its Header; this becomes
                        // the node's Tag, which TreeItem_Selected shows or filters.
                        var subItems = catColl.SortedArray(null, filterProperties, filterValues);

                        // Two or more header items mean several instances: each gets a child
                        // labelled with its Value and tagged with its Instance, which
                        // TreeItem_Selected and the search use to filter the parent's Tag. With
                        // exactly one, no children are made and the category itself is the leaf.
                        if (catSubItemsColl.Count > 1)
                        {
                            foreach (var si in catSubItemsColl.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>(
                                "Instance")))
                            {
                                var instanceItem = new TreeViewItem
                                {
                                    Header = si.Value,
                                    Tag = si.Instance
                                };

                                instanceItem.Selected += TreeItem_Selected;

                                itmCategory.Items.Add(instanceItem);
                            }
                        }

                        // A category with no header item gets no node, yet its key is still
                        // recorded below, so later items of that category are skipped.
                        if (catSubItemsColl.Count > 0)
                        {
                            itmCategory.Tag = subItems;

                            // Leaf categories show their items directly; categories with instance
                            // children only clear the list when they are selected themselves.
                            if (itmCategory.Items.Count <= 0)
                            {
                                itmCategory.Selected += TreeItem_Selected;
                            }
                            else
                            {
                                itmCategory.Selected += GroupItem_Selected;
                            }
                            itmCat.Items.Add(itmCategory);
                        }
                        categoryItems.Add(item.Topic + '-' + cat.Category, itmCategory);
                    }
                    topicTree.Items.Add(itmCat);
                    topicItems.Add(item.Topic, itmCat);
                }
            }
        }

        /// <summary>
        /// Selected bubbles from a node up through its ancestors, so this checks OriginalSource.
        /// The list is cleared only when the node actually selected has no Tag or has children, not
        /// when a leaf below it was picked and has already filled the list.
        /// </summary>
        void GroupItem_Selected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource != null)
            {
                if (e.OriginalSource is TreeViewItem && ((e.OriginalSource as TreeViewItem).Tag == null
                    ||
                    ((TreeViewItem)e.OriginalSource).Items.Count > 0))
                {
                    ShowItems(null);
                }
            }
        }

        /// <summary>
        /// Handles leaf categories, whose Tag is the item array, and instance nodes, whose Tag is
        /// an Instance value used to filter the parent category's array.
        /// </summary>
        void TreeItem_Selected(object sender, RoutedEventArgs e)
        {
            var itm = sender as TreeViewItem;
            ShowItems(null);
            if (itm != null)
            {
                if (itm.Tag is DataModel.SystemInfoItem[])
                {
                    var bData = (DataModel.SystemInfoItem[])itm.Tag;
                    var bColl = new ObservableCollection<DataModel.SystemInfoItem>(bData);

                    bData = bColl.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>("Header"));
                    ShowItems(bData);
                    return;
                }
                var catItm = (TreeViewItem)itm.Parent;
                var sItm = (DataModel.SystemInfoItem[])catItm.Tag;
                var colItm = new ObservableCollection<DataModel.SystemInfoItem>(sItm);
                // Keeps only items whose Instance equals this node's Tag, sorted by Header; for
                // instance 1 of a two-instance category, only the items with Instance 1 appear.
                var contxt2 = new Object[] { itm.Tag };
                sItm = colItm.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>("Header"),
                    new[] { "Instance" }, contxt2);

                ShowItems(sItm);
            }
        }

        /// <summary>
        /// Sets the list source, and null clears it. For data, it scrolls back to the top and then
        /// applies any pending search hit.
        /// </summary>
        void ShowItems(DataModel.SystemInfoItem[] si)
        {
            itemList.ItemsSource = si;
            if (si != null)
            {
                // The list's first visual child is cast to a Decorator holding the ScrollViewer,
                // which works only while the control template has that shape.
                var itm = VisualTreeHelper.GetChild(itemList, 0);
                if (itm != null)
                {
                    var sv = (ScrollViewer)((Decorator)itm).Child;
                    sv.ScrollToTop();
                }
                SelectGoToItem(this, new RoutedEventArgs());
            }        }

        /// <summary>
        /// Shows every item of the system whose Category is ITEM_ALL, ordered by Header.
        /// </summary>
        void SummaryItem_Selected(object sender, RoutedEventArgs e)
        {
            var itm = sender as TreeViewItem;
            if (itm != null)
            {
                var coll = (ICollection<DataModel.SystemInfoItem>)itm.Tag;
                var data =
                    coll.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>("Header"),
                        new[] { "Category" }, new Object[] { ReportUI.Resources.ITEM_ALL });
                ShowItems(data);
            }
        }

        #region Interface

        /// <summary>
        /// Clears _lastSelected before calling ShowSystem so its same-GUID check does not skip
        /// rebuilding the current system.
        /// </summary>
        public void Refresh(DataModel.Report report)
        {
            var tmp = _lastSelected;
            _lastSelected = null;
            ShowSystem(tmp);
        }

        public UIElement Control
        {
            get { return this; }
        }

        /// <summary>
        /// Finds the next item after the list selection whose Header or Value contains the text,
        /// ignoring case, or whose Category does when its Header is CSNAMEPING. Nodes are walked in
        /// tree order, each node's items in the Header order the list shows.
        /// </summary>
        void SearchBox_Search(object sender, RoutedEventArgs e)
        {
            var tb = (WPF.SearchTextBox)sender;

            if (_isSearching)
            {
                return;
            }
            _isSearching = true;
            if (tb.Text == null || tb.Text.Length <= 0)
            {
                _isSearching = false;
                return;
            }

            var srchTxt = tb.Text.ToLower();

            Plugin.Application.WriteLog("Search to: " + srchTxt);

            // Position of the current list selection within the shown node; -1 means the search
            // starts at the very first item.
            var selectedIndex = -1;
            if (itemList.SelectedItem != null)
            {
                selectedIndex = itemList.SelectedIndex;
            }
            // ix counts the items walked, and any item at or below selectedIndex is skipped.
            // Starting far below zero skips every node before the selected one. Reaching the
            // selected node resets ix to 0, so with selectedIndex 2 its items 0 to 2 are skipped
            // and testing starts at item 3; later nodes are tested in full.
            var ix = -9999999;

            // With no tree selection, an empty list or no list selection, ix starts at 0 against
            // -1, so every item is a candidate.
            if (topicTree.SelectedItem == null || itemList.Items.Count <= 0 || selectedIndex == -1)
            {
                ix = 0;
            }


            foreach (var i in topicTree.Items)
            {
                var itm = (TreeViewItem)i;
                foreach (var itm2 in itm.Items)
                {
                    var tvi = (TreeViewItem)itm2;
                    // Leaf categories are searched as one block; categories with instance children
                    // are searched per instance in the else branch, matching what
                    // TreeItem_Selected shows for each node.
                    if (tvi.Tag is DataModel.SystemInfoItem[] && tvi.Items.Count <= 0)
                    {
                        var v = (DataModel.SystemInfoItem[])tvi.Tag;
                        var coll = new ObservableCollection<DataModel.SystemInfoItem>(v);
                        v = coll.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>("Header"));

                        if (tvi.IsSelected)
                        {
                            ix = 0;
                        }

                        foreach (var s in v)
                        {
                            if (ix <= selectedIndex)
                            {
                                ix++;
                                continue;
                            }
                            if ((s.Category.ToLower().Contains(srchTxt) && s.Header.Equals(ReportUI.Resources.ITE_CSNAMEPING))
                                || (s.Header.ToLower().Contains(srchTxt) || s.Value.ToLower().Contains(srchTxt)))
                            {
                                GoToItem(s);
                                _isSearching = false;
                                return;
                            }
                            ix++;
                        }
                    }
                    else
                    {
                        foreach (var itemChild in tvi.Items)
                        {
                            var v = (DataModel.SystemInfoItem[])tvi.Tag;
                            var coll = new ObservableCollection<DataModel.SystemInfoItem>(v);
                            var argument = new object[] { ((TreeViewItem)itemChild).Tag };
                            v = coll.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>("Header"),
                                new[] { "Instance" },
                                argument);

                            if (((TreeViewItem)itemChild).IsSelected)
                            {
                                ix = 0;
                            }

                            foreach (var s in v)
                            {
                                if (ix <= selectedIndex)
                                {
                                    ix++;
                                    continue;
                                }
                                if ((s.Category.ToLower().Contains(srchTxt) && s.Header.Equals(ReportUI.Resources.ITE_CSNAMEPING))
                                    || (s.Header.ToLower().Contains(srchTxt) || s.Value.ToLower().Contains(srchTxt)))
                                {
                                    GoToItem(s);
                                    _isSearching = false;
                                    return;
                                }
                                ix++;
                            }
                        }
                    }
                }
            }

            // Nothing matched after the selection, so clearing it and searching again wraps around
            // to the start. The second pass finds no selection, so it either finds a hit or
            // reaches the not-found notice and never recurses again.
            if (itemList.SelectedItem != null)
            {
                itemList.SelectedItem = null;
                _isSearching = false;
                SearchBox_Search(sender, e);
                return;
            }

            Plugin.Application.Notify(
                ReportUI.Resources.ITE_SrchNotFound1 + srchTxt + ReportUI.Resources.ITE_SrchNotFound2);
            _isSearching = false;
        }

        /// <summary>
        /// Returns the first node whose Header equals name, or whose Tag's string form does, which
        /// is how instance nodes are found by Instance; null when none matches.
        /// </summary>
        TreeViewItem GetTreeItem(string name, ItemCollection col)
        {
            foreach (TreeViewItem itm in col)
            {
                if (itm.Header.Equals(name) || itm.Tag != null && itm.Tag.ToString().Equals(name))
                {
                    return itm;
                }
            }
            return null;
        }

        /// <summary>
        /// Expands and selects the node showing itm, storing itm so SelectGoToItem can pick it once
        /// the list reloads. The topic node is selected first so the target's IsSelected changes
        /// and raises Selected even if the target was already selected. That first selection only
        /// calls ShowItems(null), which leaves _goToItem in place.
        /// </summary>
        void GoToItem(DataModel.SystemInfoItem itm)
        {
            var cat = GetTreeItem(itm.Topic, topicTree.Items);
            var subCat = GetTreeItem(itm.Category, cat.Items);
            var subSubCat = GetTreeItem(itm.Instance.ToString(), subCat.Items);

            _goToItem = itm;
            // No instance child means itm belongs to a leaf category, so the category node itself
            // is selected.
            if (subSubCat == null)
            {
                cat.IsSelected = true;
                subCat.IsSelected = true;
                cat.IsExpanded = true;
                return;
            }
            cat.IsSelected = true;
            subSubCat.IsSelected = true;
            subCat.IsExpanded = true;
            cat.IsExpanded = true;
        }

        /// <summary>
        /// Clears _goToItem after using it, so later list reloads do not select the same hit again.
        /// </summary>
        void SelectGoToItem(object sender, RoutedEventArgs e)
        {
            if (_goToItem != null)
            {
                itemList.SelectedItem = _goToItem;
                itemList.ScrollIntoView(_goToItem);
                _goToItem = null;
            }
        }

        void SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.F3)
            {
                SearchBox_Search(sender, e);
            }
        }

        /// <summary>
        /// F3 in the list repeats the search; searchBox is passed as sender because
        /// SearchBox_Search casts its sender to SearchTextBox.
        /// </summary>
        void ItemList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F3)
            {
                SearchBox_Search(searchBox, e);
            }
        }

        public bool IsTabSelected { get; set; }

        void ItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Shows the system of bli, or clears the tree for null. It first requests extended info
        /// behind a progress window for the local device, if this tab is selected, the extended
        /// info is not ready and no progress window is open.
        /// </summary>
        public void Select(DataModel.BaselineLibraryItem bli)
        {
            if (bli != null)
            {
                if (IsTabSelected && bli.System.Name.Equals(ReportUI.Resources.LOCALDEVICENAME) && !Plugin.Application.Data.IsExtendedSysInfoReady
                 && progressWindow == null)
                {
                    progressWindow = new ProgressWindow();
                    lock (progressWindow)
                    {
                        progressWindow.Show();
                        Plugin.Application.Data.RequestExtendedSysInfo();
                        // The handler is attached before Close, so closing the window saves the
                        // library and resets progressWindow, letting a later Select open a new
                        // one.
                        progressWindow.Closed += ProgressWindow_Closed;
                        progressWindow.Close();

                    }
                }
                ShowSystem(bli.System.GUID);
                return;
            }
            ShowSystem(null);
        }

        void ProgressWindow_Closed(object sender, EventArgs e)
        {
            Plugin.Application.Data.SaveLibrary();
            progressWindow = null;
        }

        /// <summary>
        /// Fills the tooltip built in XAML: child 0 of the DockPanel gets the item's Header, and
        /// child 2 gets the text found by Topic, Category and Header in the shown system's
        /// dictionary. When there is no entry, child 2 falls back to the fixed "TID: " text.
        /// </summary>
        void HeaderText_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            var dataItem = (DataModel.SystemInfoItem)((TextBlock)sender).DataContext;

            var pan = (DockPanel)((TextBlock)sender).ToolTip;
            var tbTitle = (TextBlock)pan.Children[0];
            var tbText = (TextBlock)pan.Children[2];

            var key = DataModel.SystemInfoDictionary.BuildKey(dataItem.Topic, dataItem.Category, dataItem.Header);
            var text =
                Plugin.Application.Data.BaselineLibrary[_lastSelected].System
                    .SystemInfoDictionary[key];

            if (text == null)
            {
                tbText.Text = "TID: ";
                tbTitle.Text = dataItem.Header;
                return;
            }

            tbText.Text = text;
            tbTitle.Text = dataItem.Header;
        }

        #endregion
    }
}
