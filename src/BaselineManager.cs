/*
 * Shows the baseline library as a list of rows and lets the user import, delete, prune and mark
 * baselines for the report. Every change goes to Plugin.Application.Data.BaselineLibrary, is saved
 * with SaveLibrary, and is then shown again by LoadGridData, which rebuilds the whole row list
 * from the library. Each row is a BaselineItem that keeps a reference to its library entry. The
 * row-level handlers use that reference, taken from the clicked control's DataContext, to reach
 * the entry they change. The baseline in CurrentBaseline is protected: it cannot be deleted, and
 * it is the one entry kept by the keep-current action.
 */
namespace Jalrerel.ReportUI {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;
    using System.IO;
    using Jalrerel.PluginSDK.DataModel;
    using Jalrerel.PluginSDK;
    using Jalrerel.ReportDomain;
    using System.Collections.Generic;
    using static NETXPF.Library.SortUtils;
    using System.Reflection;
    using NETXPF.Library;
    
    public partial class BaselineManager : System.Windows.Window {
        
        public BaselineManager() {
            // The icon is set from a pack URI before InitializeComponent runs, so the window has
            // it from the start.
            this.Icon = BitmapFrame.Create(new System.Uri("pack://application:,,,/BenchmarkRatings;component/art/console.ico"));
            this.InitializeComponent();
            this.CloseButton.Click += new System.Windows.RoutedEventHandler(this.CloseButton_Click);
            this.Loaded += new System.Windows.RoutedEventHandler(this.BaselineManager_Loaded);
        }
        
        /// <summary>
        /// Logs, fills the list, and then closes the window right away if TrialLock returns true,
        /// so the data load happens even in that case.
        /// </summary>
        private void BaselineManager_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            Plugin.Application.WriteLog("Baseline Manager");
            LoadGridData();
            if (Plugin.Application.TrialLock()) Close();
        }
        
        /// <summary>
        /// Builds a new BaselineItem for every library entry on each call, so rows never carry over
        /// between reloads; the old ItemsSource is replaced rather than updated.
        /// </summary>
        private void LoadGridData() {
            List<BaselineItem> list = new List<BaselineItem>();
            foreach (BaselineLibraryItem item in Plugin.Application.Data.BaselineLibrary.Values) {
                // The three summary strings are SysInfo values with fixed substrings stripped by
                // Replace, which leaves any surrounding spaces in place; e.g. an Architecture
                // value of "Intel 64 Family 6 Model 158" becomes " 6 Model 158", and an OSBitCount
                // of "64" makes Summary3 start with "64-bit OS on ".
                list.Add(new BaselineItem {
                    DateStamp = item.System.DateStamp,
                    FriendlyDate = item.System.DateStamp.ToLongDateString(),
                    Name = item.System.Name,
                    LibraryItem = item,
                    Summary1 = item.System.FindSysInfo("Profile_Name", "Processor Dispatch", 0, "Architecture").Value.Replace("Intel 64 Family", string.Empty),
                    Summary2 = (item.System.FindSysInfo("Profile_Name", "Processor Dispatch", 0, "OS Revision").Value.Replace("Windows",
                    string.Empty).Replace("Version", string.Empty)),
                    Summary3=item.System.FindSysInfo("Profile_Name","Processor Dispatch",0,"OSBitCount").Value+"-bit OS on "
                            +item.System.FindSysInfo("Profile_Name","Processor Dispatch",0,"Attribute.DeviceDescription").Value.
                            Replace("AuthenticAMD family 21",string.Empty).Replace(" GenuineIntel family 6",string.Empty)
                });
            }
            // Rows are ordered by the DateStamp property with the comparer's Reversed flag set,
            // and the sorted array, not the list, becomes the ItemsSource.
            BaselineListBox.ItemsSource = list.SortedArray(new PropertyComparer<BaselineItem> {
                Reversed = true,
                PropertyName = "DateStamp"
            });
        }

        private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            Plugin.Application.WriteLog("Close Baseline Manager");
            Close();
        }

        /// <summary>
        /// Imports one or more XML baseline files chosen by the user, starting in the Baselines
        /// folder next to the executing assembly.
        /// </summary>
        private void AddBaselineButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            Plugin.Application.WriteLog("Add Baseline");
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog {
                DefaultExt = "xml",
                CheckFileExists = true,
                CheckPathExists = true,
                AutoUpgradeEnabled = true,
                DereferenceLinks = true,
                Filter = "Baseline Files (*.xml)|*.xml|All Files (*.*)|*.*",
                RestoreDirectory = true,
                Multiselect = true,
                InitialDirectory = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Baselines",
                Title = "Import Baseline"
            };
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                // Multiselect is on, so each chosen file is read and added in turn.
                foreach (string fileName in dialog.FileNames) {
                    Plugin.Application.WriteLog("Importing baseline: " + fileName);
                    Baseline baseline;
                    // The stream is closed before the library is touched, so a file stays open
                    // only while it is parsed.
                    using (Stream stream = File.OpenRead(fileName))
                        baseline = BaselineLoader.LoadBaseline(stream);
                    // A baseline whose GUID is already in the library is skipped without any
                    // message, and then nothing is saved or reloaded for it; each newly added file
                    // saves the library and reloads the list separately.
                    if (!Plugin.Application.Data.BaselineLibrary.ContainsKey(baseline.GUID)) {
                        Plugin.Application.Data.BaselineLibrary.Add(baseline.GUID, new BaselineLibraryItem {
                            System = baseline,
                            ShowInReport = false
                        });
                        Plugin.Application.Data.SaveLibrary();
                        LoadGridData();
                    }
                }
            }
        }

        /// <summary>
        /// The handler does not set ShowInReport itself. It logs the entry's current value and
        /// saves the whole library, so the flag that gets saved is whatever has already changed it.
        /// </summary>
        private void ShowInReportCheckBox_Changed(object sender, System.Windows.RoutedEventArgs e) {
            BaselineLibraryItem item = ((BaselineItem)((CheckBox)sender).DataContext).LibraryItem;
            Plugin.Application.WriteLog("Show in report: " + item.ShowInReport + " for " + item.System.Name);
            Plugin.Application.Data.SaveLibrary();
        }

        private void DeleteBaselineButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            BaselineLibraryItem item = ((BaselineItem)((Button)sender).DataContext).LibraryItem;
            Plugin.Application.WriteLog("Delete baseline: " + item.System.Name);
            // The CurrentBaseline check runs before any change is made, so a refused delete leaves
            // both the library and the list unchanged.
            if (item.System.GUID.Equals(Plugin.Application.Data.CurrentBaseline.GUID)) {
                Plugin.Application.WriteLog("Current baseline cannot be deleted");
                MessageBox.Show(this, "The baseline currently in use cannot be removed from the library.", "Baseline Manager", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // The entry is removed by its GUID, then the library is saved and the list is rebuilt
            // so the deleted row disappears.
            Plugin.Application.Data.BaselineLibrary.Remove(item.System.GUID);
            Plugin.Application.Data.SaveLibrary();
            LoadGridData();
        }

        private void KeepCurrentButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            Plugin.Application.WriteLog("Keep current baseline only");
            // Looks up the current baseline's entry by GUID before clearing, which requires that
            // entry to be present in the library; it is then the only entry re-added.
            BaselineLibraryItem current = Plugin.Application.Data.BaselineLibrary[Plugin.Application.Data.CurrentBaseline.GUID];
            Plugin.Application.Data.BaselineLibrary.Clear();
            Plugin.Application.Data.BaselineLibrary.Add(current.System.GUID, current);
            Plugin.Application.Data.SaveLibrary();
            LoadGridData();
        }

        private void WebsiteLinkButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            ProcessLaunch.Web("https://www.vendor.example/");
        }

        private void SupportLinkButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            ProcessLaunch.Web("https://www.vendor.example/support");
        }

        private void HelpLinkButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            ProcessLaunch.Web("https://www.vendor.example/help/baselines");
        }

        /// <summary>
        /// A row model for the list box: display strings computed once in LoadGridData, the
        /// DateStamp used for sorting, and LibraryItem, the link back to the library entry that the
        /// handlers change.
        /// </summary>
        public class BaselineItem {
            public DateTime DateStamp { get; set; }
            public string FriendlyDate { get; set; }
            public string Name { get; set; }
            public string Summary1 { get; set; }
            public string Summary2 { get; set; }
            public string Summary3 { get; set; }
            public BaselineLibraryItem LibraryItem { get; set; }
        }
    }
}
