/*
 * Hosts a three-tab report view (overview, system info, system grade) beside a list of the systems
 * marked to show in the report, and offers HTML, CSV, and chart-image output of the current
 * report. Tab index, panel index and view index line up, so ReportTabs.SelectedIndex picks both
 * the view to select into and the stylesheet to build. When the report changes or the control
 * loads, the system list is rebuilt on the dispatcher, the previous selection is restored by GUID,
 * and one view or all views are refreshed. Once the main window starts closing, refresh requests
 * are ignored.
 */
using Jalrerel.PluginSDK;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Jalrerel.ReportUI
{
    public partial class QuickReport : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// One row of SystemList, pairing the display name with the library entry it came from.
        /// </summary>
        public class QListItem
        {
            public QListItem() { }
            public string Name { get; set; }
            public PluginSDK.DataModel.BaselineLibraryItem Item { get; set; }
        }

        /// <summary>
        /// Parallel to views: panels[i] hosts views[i].Control, and index i is also the tab index.
        /// </summary>
        private List<DockPanel> panels;
        private List<ISysInfoView> views;
        private int selectedTab = -1;
        private bool isClosing = false;
        private System.Collections.ObjectModel.ObservableCollection<QListItem> listItems;

        /// <summary>
        /// The panel and view lists must be filled in the same order as the tabs, because every
        /// handler indexes views with ReportTabs.SelectedIndex. The overview alone gets a
        /// back-reference to this control, and it starts selected because tab 0 is selected.
        /// </summary>
        public QuickReport()
        {
            this.InitializeComponent();
            panels = new List<DockPanel>();
            views = new List<ISysInfoView>();
            listItems = new System.Collections.ObjectModel.ObservableCollection<QListItem>();
            SystemList.ItemsSource = listItems;
            panels.Add(OverviewPanel); panels.Add(SysInfoPanel); panels.Add(SysGradePanel);
            XAML.Overview overview = new XAML.Overview();
            overview.QuickReport = this;
            overview.IsTabSelected = true;
            views.Add(overview);
            views.Add(new XAML.SysInfo());
            views.Add(new XAML.SysGrade());

            // Places each view's control into the panel at the same index.
            int x = 0;
            foreach (var item in panels)
            {
                item.Children.Add(views[x].Control);
                x++;
            }
            ReportTabs.SelectedIndex = 0;

            // Handlers are attached after tab 0 is selected, so that initial selection does not
            // run ReportTabs_SelectionChanged.
            ReportTabs.SelectionChanged += this.ReportTabs_SelectionChanged;
            Plugin.Application.Data.CurrentReportChanged += Data_CurrentReportChanged;
            this.SaveAsButton.Click += SaveAsButton_Click;
            this.ExportButton.Click += ExportButton_Click;
            this.Loaded += QuickReport_Loaded;
            Plugin.Application.Window.Closing += Window_Closing;
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            JalrerelCommand.Find(Plugin.Application.Window.MenuCommands, "Indexing.Export").DoExecute();
        }

        /// <summary>
        /// Marks the control as closing so later refresh requests are no longer dispatched.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            isClosing = true;

            listItems.Clear();
        }

        private void QuickReport_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshSelectedView();
        }

        private void SaveAsButton_Click(object sender, RoutedEventArgs e)
        {
            JalrerelCommand.Find(Plugin.Application.Window.MenuCommands, "Indexing.SaveAs").DoExecute();
        }

        /// <summary>
        /// Lays the chart out off-screen at a fixed 400-unit width, with a height that grows by 24
        /// per result. For example, 5 results give 20+16+120+32 = 188. The chart is rendered at 144
        /// DPI, which scales 400 x 188 to a 600 x 282 pixel bitmap, and written as a JPEG at
        /// quality 96.
        /// </summary>
        public void SaveChart(ReportUI.Charts.BarChart result, string file)
        {
            Plugin.Application.WriteLog("Saving Chart to : " + file);

            result.InitChart();
            double cw = 400.0;
            double ch = 20 + 16 + result.Results.Count * 24 + 32;
            // A solid white background gives the JPEG a filled backdrop instead of relying on
            // unpainted bitmap pixels.
            result.Background = new 
                System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            result.Width = cw;
            result.Height = ch;
            // Measure and Arrange give the detached chart a real size before rendering. InitChart
            // runs again once that size exists.
            result.Measure(new System.Windows.Size(cw, ch));
            result.Arrange(new Rect(0, 0, cw, ch));
            result.InitChart();
            result.UpdateLayout();
            System.Windows.Media.Imaging.RenderTargetBitmap rtb =
                new System.Windows.Media.Imaging.RenderTargetBitmap(
                    (int)cw * 144 / 96, (int)ch * 144 / 96, 144, 144, System.Windows.Media.PixelFormats.Pbgra32);
            rtb.Render(result);

            System.Windows.Media.Imaging.JpegBitmapEncoder jpgEncoder =
                new System.Windows.Media.Imaging.JpegBitmapEncoder();
            jpgEncoder.QualityLevel = 96;
            jpgEncoder.Frames.Add(System.Windows.
                Media.Imaging.BitmapFrame.Create(rtb));
            using (System.IO.Stream sd = System.IO.File.Create(file))
                jpgEncoder.Save(sd);
        }

        /// <summary>
        /// Writes one JPEG per result of the first baseline, named by result ID, and one per system
        /// grade, named "system" plus the grade name, into a graphs subfolder. If the report has no
        /// baselines, nothing is drawn, not even the grade charts.
        /// </summary>
        public void BuildGraphs(string destinationPath)
        {
            if (!System.IO.Directory.Exists(destinationPath + @"\graphs"))
            {
                System.IO.Directory.CreateDirectory(destinationPath + @"\graphs");
            }
            if (Plugin.Application.Data.CurrentReport.Baselines.Count > 0)
            {
                foreach (PluginSDK.DataModel.CompositeResult itr in 
                Plugin.Application.Data.CurrentReport.Baselines[0].Results)
                {
                    ReportUI.Charts.BarChart bc = ReportUI.Charts.Factory.ResultChart(itr.ID, 
                    Plugin.Application.Data.CurrentReport);
                    SaveChart(bc, destinationPath + @"\graphs\" + itr.ID.ToString() + ".jpg");
                }
                foreach (PluginSDK.DataModel.SystemGrade sg in 
                         Plugin.Application.Data.SystemGrades)
                {
                    ReportUI.Charts.BarChart bc = ReportUI.Charts.Factory.SystemGradeChart(sg, 
                    Plugin.Application.Data.CurrentReport);
                    SaveChart(bc, destinationPath + @"\graphs\system" + sg.Name + ".jpg");
                }
            }
        }

        /// <summary>
        /// Builds the HTML for the current tab into one shared temp file and opens it. Each call
        /// overwrites the previous output. If the trial lock is active, nothing is built.
        /// </summary>
        public void ViewHTML()
        {
            if(Plugin.Application.TrialLock())
            {
                return;
            }
            Plugin.Application.WriteLog("Viewing HTML Version for : " + ReportTabs.SelectedIndex);

            // Tab 0 renders the whole current report. It also writes the chart images into the
            // temp folder beside the page.
            if (ReportTabs.SelectedIndex == 0)
            {
                ReportDomain.ReportBuilder.BuildReport(Plugin.Application, 
                Plugin.Application.Data.CurrentReport, "WISP.Jalrerel.ReportDomain.HTML.AdvReport.xsl",
                Plugin.Application.LocalPath + @"\temp\" + @"adv_overview.htm");

                BuildGraphs(Plugin.Application.LocalPath + @"\temp");

                System.Diagnostics.Process p;
                p = NETXPF.Library.ProcessLaunch.Start(Plugin.Application.LocalPath + 
                                                       "\\temp\\adv_overview.htm");
                if (p != null)
                {
                    p.Close();
                }
            }
            if (ReportTabs.SelectedIndex == 1)
            {
                // Tabs 1 and 2 need a system selected in the list; without one the user is told
                // and nothing is built.
                if (SystemList.SelectedItem == null)
                {
                    Plugin.Application.Notify("Please select a system.");
                    return;
                }
                // A new report holding only the selected system's baseline, so the stylesheet sees
                // just that system.
                PluginSDK.DataModel.Report r = new PluginSDK.DataModel.Report();
                r.Baselines.Add(((QListItem)SystemList.SelectedItem).Item.System);
                ReportDomain.ReportBuilder.BuildReport(Plugin.Application, r, 
                "WISP.Jalrerel.ReportDomain.HTML.SysInfoReport.xsl",
                Plugin.Application.LocalPath + @"\temp\" + @"adv_overview.htm");

                System.Diagnostics.Process p;
                p = NETXPF.Library.ProcessLaunch.Start(Plugin.Application.LocalPath + 
                                                       "\\temp\\adv_overview.htm");
                if (p != null)
                {
                    p.Close();
                }
            }
            if (ReportTabs.SelectedIndex == 2)
            {
                if (SystemList.SelectedItem == null)
                {
                    Plugin.Application.Notify("Please select a system.");
                    return;
                }
                PluginSDK.DataModel.Report r = new PluginSDK.DataModel.Report();
                r.Baselines.Add(((QListItem)SystemList.SelectedItem).Item.System);
                // Copies in only the grade calculations whose BaselineGUID matches the selected
                // system.
                foreach (PluginSDK.DataModel.SystemGradeCalculation t in 
                         Plugin.Application.Data.CurrentReport.SystemGrades)
                {
                    if (t.BaselineGUID.Equals(((QListItem)SystemList.SelectedItem).Item.System.GUID))
                    {
                        r.SystemGrades.Add(t);
                    }
                }
                ReportDomain.ReportBuilder.BuildReport(Plugin.Application, r, 
                "WISP.Jalrerel.ReportDomain.HTML.SysGradeReport.xsl",
                Plugin.Application.LocalPath + @"\temp\" + @"adv_overview.htm");

                System.Diagnostics.Process p;
                p = NETXPF.Library.ProcessLaunch.Start(Plugin.Application.LocalPath + 
                                                       "\\temp\\adv_overview.htm");
                if (p != null)
                {
                    p.Close();
                }
            }
        }

        /// <summary>
        /// Builds CSV output for the current tab and opens it. Tab 1 has no CSV form. The trial
        /// lock is checked only for tab 2.
        /// </summary>
        public void ViewCSV()
        {
            Plugin.Application.WriteLog("Viewing CSV Version for : " + ReportTabs.SelectedIndex);
            try
            {
                if (ReportTabs.SelectedIndex == 0)
                {
                    ReportDomain.ReportBuilder.BuildReport(Plugin.Application, 
                    Plugin.Application.Data.CurrentReport, 
                    "WISP.Jalrerel.ReportDomain.CSV.AdvReport.xsl",
                    Plugin.Application.LocalPath + @"\temp\" + @"adv_overview.csv");

                    System.Diagnostics.Process c;
                    c = NETXPF.Library.ProcessLaunch.Start(
                        Plugin.Application.LocalPath + @"\temp\" + @"adv_overview.csv");
                    if (c != null)
                    {
                        c.Close();
                    }
                }
                if (ReportTabs.SelectedIndex == 1)
                {
                    Plugin.Application.Notify("Export of current system data is not supported.");
                }
                if (ReportTabs.SelectedIndex == 2)
                {
                    if (Plugin.Application.TrialLock())
                    {
                        return;
                    }
                    ReportDomain.ReportBuilder.BuildReport(Plugin.Application, 
                    Plugin.Application.Data.CurrentReport, 
                    "WISP.Jalrerel.ReportDomain.CSV.SysGradeReport.xsl",
                    Plugin.Application.LocalPath + @"\temp\" + @"adv_overview.csv");

                    System.Diagnostics.Process c;
                    c = NETXPF.Library.ProcessLaunch.Start(Plugin.Application.LocalPath + 
                                                           @"\temp\" + @"adv_overview.csv");
                    if (c != null)
                    {
                        c.Close();
                    }
                }
            }
            catch (ApplicationException)
            {
                Plugin.Application.Notify("You must save the current report before exporting to CSV.");
            }
        }

        private void Data_CurrentReportChanged(object sender, EventArgs e)
        {
            RefreshAllViews();
        }

        /// <summary>
        /// Marshals onto the UI thread by invoking the string overload of the same name;
        /// string.Empty fills its unused parameter.
        /// </summary>
        private void RefreshAllViews()
        {
            if (!isClosing)
            {
                this.Dispatcher.Invoke(new Action<string>(RefreshAllViews), 
                                       System.Windows.Threading.DispatcherPriority.Normal,
                                       string.Empty);
            }
        }

        /// <summary>
        /// Same dispatch pattern as RefreshAllViews, but it ends in the single-view overload.
        /// </summary>
        private void RefreshSelectedView()
        {
            if (!isClosing)
            {
                this.Dispatcher.Invoke(new Action<string>(RefreshSelectedView),
                                       System.Windows.Threading.DispatcherPriority.Normal,
                                       string.Empty);
            }
        }

        /// <summary>
        /// SelectionChanged is a routed event, so selection changes in selectors nested inside the
        /// tabs also bubble up here. Only the tab control's own changes are handled.
        /// </summary>
        private void ReportTabs_SelectionChanged(object sender, 
                                                System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != ReportTabs)
            {
                return;
            }
            // Every view is deselected before the new one is marked, so at most one view has
            // IsTabSelected set.
            foreach (ISysInfoView item in views)
            {
                item.IsTabSelected = false;
            }

            Plugin.Application.WriteLog("Changed Selection : " + ReportTabs.SelectedIndex);

            // On tab 2 the trial check runs, and the tab switch continues whatever it returns.
            if(ReportTabs.SelectedIndex == 2)
            {
                Plugin.Application.TrialLock();
            }

            views[ReportTabs.SelectedIndex].IsTabSelected = true;

            selectedTab = ReportTabs.SelectedIndex;

            // The newly shown view receives the list's current system, or null when none is
            // selected.
            if (SystemList.SelectedIndex >= 0)
            {
                views[ReportTabs.SelectedIndex].Select(((QListItem)SystemList.SelectedItem).Item);
            }
            else
            {
                views[ReportTabs.SelectedIndex].Select(null);
            }
        }

        public void SelectTab(int index)
        {
            ReportTabs.SelectedIndex = index;
        }

        /// <summary>
        /// Forwards the list selection to the view of the current tab only; other views pick it up
        /// when their tab is shown.
        /// </summary>
        private void SystemList_SelectionChanged(object sender, 
                                                System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (SystemList.SelectedIndex >= 0)
            {
                Plugin.Application.WriteLog("Selection : " + ((QListItem)SystemList.SelectedItem).Name);

                views[ReportTabs.SelectedIndex].Select(((QListItem)SystemList.SelectedItem).Item);
            }
            else
            {
                views[ReportTabs.SelectedIndex].Select(null);
            }
        }

        private void ChooseSystems_Click(object sender, RoutedEventArgs e)
        {
            Jalrerel.PluginSDK.JalrerelCommand.Find(Plugin.Application.Window.MenuCommands, "ChooseSystems").DoExecute();
        }

        private void EditIndexing_Click(object sender, RoutedEventArgs e)
        {
            Jalrerel.PluginSDK.JalrerelCommand.Find(Plugin.Application.Window.MenuCommands, "Indexing.Edit").DoExecute();
        }

        private void ChangeIndexing_Click(object sender, RoutedEventArgs e)
        {
            Jalrerel.PluginSDK.JalrerelCommand.Find(Plugin.Application.Window.MenuCommands, "Indexing.Change").DoExecute();
        }

        /// <summary>
        /// The button's DataContext is the list row it sits in. Hiding the entry and saving the
        /// library keeps it out of later list rebuilds, which filter on ShowInReport.
        /// </summary>
        private void RemoveFromCompare_Click(object sender, RoutedEventArgs e)
        {
            QListItem item = (QListItem)((Button)sender).DataContext;
            item.Item.ShowInReport = false;
            Plugin.Application.WriteLog("Remove From Compare : " + item.Item.System.Name);

            Plugin.Application.Data.SaveLibrary();
        }


        /// <summary>
        /// Selects the first row whose system GUID matches. The selection is assigned only when it
        /// differs, so an already-selected row does not raise a selection change. If no GUID
        /// matches, the current selection is kept.
        /// </summary>
        public void SelectSystem(string guid)
        {
            foreach(QListItem item in listItems)
            {
                if(item.Item.System.GUID.Equals(guid))
                {
                    if(SystemList.SelectedItem != item)
                    {
                        SystemList.SelectedItem = item;
                    }
                    break;
                }
            }
        }


        /// <summary>
        /// Rebuilds the list from the baseline library sorted by Name, keeping only entries with
        /// ShowInReport set. The earlier selection is restored by GUID, then every view gets the
        /// selection and is refreshed with the current report.
        /// </summary>
        private void RefreshAllViews(string nothing)
        {
            string s = string.Empty;
            if (SystemList.SelectedIndex >= 0)
            {
                s = listItems[SystemList.SelectedIndex].Item.System.GUID;
            }
            // The selection is dropped before the rows are cleared and is set again only if the
            // same system reappears.
            SystemList.SelectedIndex = -1;

            listItems.Clear();
            // y counts only the rows actually added, so it equals the row's index in listItems.
            // For example, with A shown, B hidden and C shown, C lands at y = 1.
            int y = 0;
            foreach (PluginSDK.DataModel.BaselineLibraryItem itr in NETXPF.Library.SortUtils.SortedArray<PluginSDK.DataModel.BaselineLibraryItem>(Plugin.Application.Data.BaselineLibrary.Values, new NETXPF.Library.SortUtils.PropertyComparer<PluginSDK.DataModel.BaselineLibraryItem>("Name")))
            {
                if (itr.ShowInReport)
                {
                    listItems.Add(new QListItem() { Item = itr, Name = itr.System.Name });
                    if (itr.System.GUID.Equals(s))
                    {
                        SystemList.SelectedIndex = y;
                    }
                    y++;
                }
            }
            foreach (ISysInfoView item in views)
            {
                if (SystemList.SelectedIndex >= 0)
                {
                    item.Select(((QListItem)SystemList.SelectedItem).Item);
                }
                else
                {
                    item.Select(null);
                }
                item.Refresh(Plugin.Application.Data.CurrentReport);
            }
        }

        /// <summary>
        /// Does the same list rebuild and selection restore as RefreshAllViews(string), but selects
        /// into and refreshes only the view of the current tab.
        /// </summary>
        private void RefreshSelectedView(string nothing)
        {
            string s = string.Empty;
            if (SystemList.SelectedIndex >= 0)
            {
                s = listItems[SystemList.SelectedIndex].Item.System.GUID;
            }
            SystemList.SelectedIndex = -1;

            listItems.Clear();
            int y = 0;
            foreach (PluginSDK.DataModel.BaselineLibraryItem itr in NETXPF.Library.SortUtils.SortedArray<PluginSDK.DataModel.BaselineLibraryItem>(Plugin.Application.Data.BaselineLibrary.Values, new NETXPF.Library.SortUtils.PropertyComparer<PluginSDK.DataModel.BaselineLibraryItem>("Name")))
            {
                if (itr.ShowInReport)
                {
                    listItems.Add(new QListItem() { Item = itr, Name = itr.System.Name });
                    if (itr.System.GUID.Equals(s))
                    {
                        SystemList.SelectedIndex = y;
                    }
                    y++;
                }
            }
            if (SystemList.SelectedIndex >= 0)
            {
                views[ReportTabs.SelectedIndex].Select(((QListItem)SystemList.SelectedItem).Item);
            }
            else
            {
                views[ReportTabs.SelectedIndex].Select(null);
            }

            views[ReportTabs.SelectedIndex].Refresh(Plugin.Application.Data.CurrentReport);
        }



    }
}
