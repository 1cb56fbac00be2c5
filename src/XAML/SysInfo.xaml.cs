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
        string _lastSelected;
        DataModel.SystemInfoItem _goToItem;
        bool _isSearching;

        ProgressWindow pWin;

        public SysInfo()
        {
            InitializeComponent();
        }

        void Lst_Systems_SelectedItemChanged(string guid)
        {
            if (guid != null ? guid.Equals(_lastSelected) : _lastSelected == null)
            {
                return;
            }
            _lastSelected = guid;
            topicTree.Items.Clear();
            Lst_Items_SelectedItemChanged(null);

            if (_lastSelected != null)
            {
                var bData = Plugin.Application.Data.BaselineLibrary[_lastSelected].System;
                var hash = new Dictionary<string, TreeViewItem>();
                var hash_cat = new Dictionary<string, TreeViewItem>();

                var itmAll = new TreeViewItem
                {
                    Header = ReportUI.Resources.ITM_ALL
                };
                var itemAll = new TreeViewItem
                {
                    Header = ReportUI.Resources.ITEM_ALL,
                };
                itmAll.Items.Add(itemAll);

                hash.Add(ReportUI.Resources.ITM_ALL, itmAll);

                itmAll.Selected += ITM_All_Selected;
                itemAll.Selected += Tree_SysInfo_Sel;

                itemAll.Tag = bData.SystemInfo;
                hash_cat.Add(ReportUI.Resources.CAT_ALL, itemAll);

                topicTree.Items.Add(itmAll);

                foreach (var item in bData.SystemInfo.SortedArray(
                    new PropertyComparer<DataModel.SystemInfoItem>("Topic")))
                {
                    if (hash.ContainsKey(item.Topic))
                    {
                        continue;
                    }
                    var itmCat = new TreeViewItem
                    {
                        Header = item.Topic
                    };

                    itmCat.Selected += ITM_All_Selected;

                    var con = new Object[] { item.Topic };
                    var catItems = bData.SystemInfo.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>("Category"),
                        new[] { "Topic" }, con);

                    var catColl = new ObservableCollection<DataModel.SystemInfoItem>(catItems);

                    foreach (var cat in catItems)
                    {
                        if (hash_cat.ContainsKey(item.Topic + '-' + cat.Category))
                        {
                            continue;
                        }

                        var itmCategory = new TreeViewItem
                        {
                            Header = cat.Category,
                        };

                        var contxt = new Object[] { item.Topic, cat.Category, ReportUI.Resources.ITEM_ALL };
                        var catSubItems = catColl.SortedArray(null, new[] { "Topic", "Category", "Header" },
                            contxt);

                        var catSubItemsColl = new ObservableCollection<DataModel.SystemInfoItem>(catSubItems);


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

                        var cnt = new[] { "Topic", "Category" };
                        var con2 = new Object[] { item.Topic, cat.Category };
                        var subItems = catColl.SortedArray(null, cnt, con2);

                        if (catSubItemsColl.Count > 1)
                        {
                            foreach (var si in catSubItemsColl.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>(
                                "Instance")))
                            {
                                var i = new TreeViewItem
                                {
                                    Header = si.Value,
                                    Tag = si.Instance
                                };

                                i.Selected += Lst_Items_SelectedItemChanged;

                                itmCategory.Items.Add(i);
                            }
                        }

                        if (catSubItemsColl.Count > 0)
                        {
                            itmCategory.Tag = subItems;

                            if (itmCategory.Items.Count <= 0)
                            {
                                itmCategory.Selected += Lst_Items_SelectedItemChanged;
                            }
                            else
                            {
                                itmCategory.Selected += ITM_All_Selected;
                            }
                            itmCat.Items.Add(itmCategory);
                        }
                        hash_cat.Add(item.Topic + '-' + cat.Category, itmCategory);
                    }
                    topicTree.Items.Add(itmCat);
                    hash.Add(item.Topic, itmCat);
                }
            }
        }

        void ITM_All_Selected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource != null)
            {
                if (e.OriginalSource is TreeViewItem && ((e.OriginalSource as TreeViewItem).Tag == null
                    ||
                    ((TreeViewItem)e.OriginalSource).Items.Count > 0))
                {
                    Lst_Items_SelectedItemChanged(null);
                }
            }
        }

        void Lst_Items_SelectedItemChanged(object sender, RoutedEventArgs e)
        {
            var itm = sender as TreeViewItem;
            Lst_Items_SelectedItemChanged(null);
            if (itm != null)
            {
                if (itm.Tag is DataModel.SystemInfoItem[])
                {
                    var bData = (DataModel.SystemInfoItem[])itm.Tag;
                    var bColl = new ObservableCollection<DataModel.SystemInfoItem>(bData);

                    bData = bColl.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>("Header"));
                    Lst_Items_SelectedItemChanged(bData);
                    return;
                }
                var catItm = (TreeViewItem)itm.Parent;
                var sItm = (DataModel.SystemInfoItem[])catItm.Tag;
                var colItm = new ObservableCollection<DataModel.SystemInfoItem>(sItm);
                var contxt2 = new Object[] { itm.Tag };
                sItm = colItm.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>("Header"),
                    new[] { "Instance" }, contxt2);

                Lst_Items_SelectedItemChanged(sItm);
            }
        }

        void Lst_Items_SelectedItemChanged(DataModel.SystemInfoItem[] si)
        {
            itemList.ItemsSource = si;
            if (si != null)
            {
                var itm = VisualTreeHelper.GetChild(itemList, 0);
                if (itm != null)
                {
                    var sv = (ScrollViewer)((Decorator)itm).Child;
                    sv.ScrollToTop();
                }
                Lst_Items_Load(this, new RoutedEventArgs());
            }        }

        void Tree_SysInfo_Sel(object sender, RoutedEventArgs e)
        {
            var itm = sender as TreeViewItem;
            if (itm != null)
            {
                var coll = (ICollection<DataModel.SystemInfoItem>)itm.Tag;
                var data =
                    coll.SortedArray(new PropertyComparer<DataModel.SystemInfoItem>("Header"),
                        new[] { "Category" }, new Object[] { ReportUI.Resources.ITEM_ALL });
                Lst_Items_SelectedItemChanged(data);
            }
        }

        #region Interface

        public void Refresh(DataModel.Report report)
        {
            var tmp = _lastSelected;
            _lastSelected = null;
            Lst_Systems_SelectedItemChanged(tmp);
        }

        public UIElement Control
        {
            get { return this; }
        }

        void Srch_Search(object sender, RoutedEventArgs e)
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

            var stCat = -1;
            if (itemList.SelectedItem != null)
            {
                stCat = itemList.SelectedIndex;
            }
            var ix = -9999999;

            if (topicTree.SelectedItem == null || itemList.Items.Count <= 0 || stCat == -1)
            {
                ix = 0;
            }


            foreach (var i in topicTree.Items)
            {
                var itm = (TreeViewItem)i;
                foreach (var itm2 in itm.Items)
                {
                    var tvi = (TreeViewItem)itm2;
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
                            if (ix <= stCat)
                            {
                                ix++;
                                continue;
                            }
                            if ((s.Category.ToLower().Contains(srchTxt) && s.Header.Equals(ReportUI.Resources.ITE_CSNAMEPING))
                                || (s.Header.ToLower().Contains(srchTxt) || s.Value.ToLower().Contains(srchTxt)))
                            {
                                Lst_Items_GoTo(s);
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
                                if (ix <= stCat)
                                {
                                    ix++;
                                    continue;
                                }
                                if ((s.Category.ToLower().Contains(srchTxt) && s.Header.Equals(ReportUI.Resources.ITE_CSNAMEPING))
                                    || (s.Header.ToLower().Contains(srchTxt) || s.Value.ToLower().Contains(srchTxt)))
                                {
                                    Lst_Items_GoTo(s);
                                    _isSearching = false;
                                    return;
                                }
                                ix++;
                            }
                        }
                    }
                }
            }

            if (itemList.SelectedItem != null)
            {
                itemList.SelectedItem = null;
                _isSearching = false;
                Srch_Search(sender, e);
                return;
            }

            Plugin.Application.Notify(
                ReportUI.Resources.ITE_SrchNotFound1 + srchTxt + ReportUI.Resources.ITE_SrchNotFound2);
            _isSearching = false;
        }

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

        void Lst_Items_GoTo(DataModel.SystemInfoItem itm)
        {
            var cat = GetTreeItem(itm.Topic, topicTree.Items);
            var subCat = GetTreeItem(itm.Category, cat.Items);
            var subSubCat = GetTreeItem(itm.Instance.ToString(), subCat.Items);

            _goToItem = itm;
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

        void Lst_Items_Load(object sender, RoutedEventArgs e)
        {
            if (_goToItem != null)
            {
                itemList.SelectedItem = _goToItem;
                itemList.ScrollIntoView(_goToItem);
                _goToItem = null;
            }
        }

        void Search_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.F3)
            {
                Srch_Search(sender, e);
            }
        }

        void This_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F3)
            {
                Srch_Search(searchBox, e);
            }
        }

        public bool IsTabSelected { get; set; }

        void Lst_Items_SelectedItemChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        public void Select(DataModel.BaselineLibraryItem bli)
        {
            if (bli != null)
            {
                if (IsTabSelected && bli.System.Name.Equals(ReportUI.Resources.LOCALDEVICENAME) && !Plugin.Application.Data.IsExtendedSysInfoReady
                 && pWin == null)
                {
                    pWin = new ProgressWindow();
                    lock (pWin)
                    {
                        pWin.Show();
                        Plugin.Application.Data.RequestExtendedSysInfo();
                        pWin.Closed += PWin_Closed;
                        pWin.Close();

                    }
                }
                Lst_Systems_SelectedItemChanged(bli.System.GUID);
                return;
            }
            Lst_Systems_SelectedItemChanged(null);
        }

        void PWin_Closed(object sender, EventArgs e)
        {
            Plugin.Application.Data.SaveLibrary();
            pWin = null;
        }

        void _TxtBlock_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            var dataItem = (DataModel.SystemInfoItem)((TextBlock)sender).DataContext;

            var pan = (DockPanel)((TextBlock)sender).ToolTip;
            var tbTill = (TextBlock)pan.Children[0];
            var tbText = (TextBlock)pan.Children[2];

            var key = DataModel.SystemInfoDictionary.BuildKey(dataItem.Topic, dataItem.Category, dataItem.Header);
            var text =
                Plugin.Application.Data.BaselineLibrary[_lastSelected].System
                    .SystemInfoDictionary[key];

            if (text == null)
            {
                tbText.Text = "TID: ";
                tbTill.Text = dataItem.Header;
                return;
            }

            tbText.Text = text;
            tbTill.Text = dataItem.Header;
        }

        #endregion
    }
}
