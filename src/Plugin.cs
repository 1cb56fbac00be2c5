/*
 * Plugs the report features into the host benchmark application. Load stores the host in a static
 * field that the plugin's windows read through Application, creates the shared data object, then
 * adds menu and toolbar commands and a key handler that routes shortcuts to the same handlers. The
 * QuickReport placed in the client area is shared state that report building, the CSV and HTML
 * views and tab selection all act on. Batch calls from the host go to OnMessage, and Unload saves
 * the current baseline.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using Jalrerel.PluginSDK;
using Jalrerel.PluginSDK.DataModel;
using Jalrerel.ReportDomain;
using NETXPF.Library;
using Jalrerel.PluginSDK.Batch;
using Jalrerel.ReportUI.Charts;
using System.IO;
using System.Diagnostics;

namespace Jalrerel.ReportUI
{
    public class Plugin : IJalrerelPlugin
    {
        /// <summary>
        /// Holds the failure from the last report build; it is reset at the start of each build and
        /// afterwards decides whether the error is shown or the report is opened.
        /// </summary>
        Exception buildException = null;
        /// <summary>
        /// Static so ChartViewer and the other windows reach the host through Plugin.Application;
        /// it stays null until Load runs.
        /// </summary>
        static IJalrerelApplication app;
        QuickReport contentArea;

        public Plugin() { }

        public static IJalrerelApplication Application { get { return app; } }

        /// <summary>
        /// Must run after app is set, because it reads the host window's menus through Application.
        /// The same command objects go into both the menus and the toolbar, so each Execute handler
        /// is attached once and fires from either place.
        /// </summary>
        void AddToolbarOptions()
        {
            //Menu Commands
            IJalrerelCommand cGenerate = new JalrerelCommand() { ID = "generate", Title = "_Generate Report", Shortcut = "Ctrl+R", ImageSource = new Uri("pack://application:,,,/Images/Jalrerel.png"), Description = "Generate the HTML report." };
            cGenerate.Execute += new EventHandler(generate_Execute);

            IJalrerelCommand cCharts = new JalrerelCommand() { ID = "charts", Title = "View Char_ts", Shortcut = "Ctrl+G", ImageSource = new Uri("pack://application:,,,/Images/Charts.png"), Description = "View an enlarged version of the charts." };
            cCharts.Execute += new EventHandler(viewCharts_Execute);

            //View
            IJalrerelCommand view = new JalrerelCommand() { ID = "view", Title = "_View" };
            view.Commands.Add(new JalrerelCommand() { ID = "tab-1", Title = "Tab _1", Description = "Show the first report tab." });
            view.Commands.Add(new JalrerelCommand() { ID = "tab-2", Title = "Tab _2", Description = "Show the second report tab." });
            view.Commands.Add(new JalrerelCommand() { ID = "tab-3", Title = "Tab _3", Description = "Show the third report tab." });
            view.Commands.Add(JalrerelCommand.Separator);
            view.Commands.Add(new JalrerelCommand() { ID = "view-html", Title = "_View HTML Results", Shortcut = "Ctrl+H", Description = "View HTML results for internet browser." });
            view.Commands.Add(new JalrerelCommand() { ID = "view-csv", Title = "_Open with Excel", Shortcut = "Ctrl+E", Description = "Open the results in Excel." });

            IJalrerelCommand tbBenchmark = JalrerelCommand.Find(Plugin.Application.Window.MenuCommands, "tbBenchmark");
            IJalrerelCommand tbTools1 = JalrerelCommand.Find(Plugin.Application.Window.MenuCommands, "tbTools1");
            IJalrerelCommand tbHelp = JalrerelCommand.Find(Plugin.Application.Window.MenuCommands, "tbHelp");

            // Inserting the separator and then the generate command at index 0 puts Generate at
            // the top of the tools menu, with the separator below it.
            tbTools1.Commands.Insert(0, JalrerelCommand.Separator);
            tbTools1.Commands.Insert(0, cGenerate);

            tbHelp.Commands.Add(JalrerelCommand.Separator);
            tbHelp.Commands.Add(view);
            tbHelp.Commands.Add(JalrerelCommand.Separator);
            tbHelp.Commands.Add(cCharts);

            //Tool Bar
            Plugin.Application.Window.ToolbarCommands.Insert(Plugin.Application.Window.ToolbarCommands.Count - 1, JalrerelCommand.Separator);
            Plugin.Application.Window.ToolbarCommands.Insert(Plugin.Application.Window.ToolbarCommands.Count - 2, cCharts);
            Plugin.Application.Window.ToolbarCommands.Insert(Plugin.Application.Window.ToolbarCommands.Count - 3, cGenerate);

            //Benchmark Menu
            int i = tbBenchmark.Commands.Count - 1;
            tbBenchmark.Commands.Insert(i, new JalrerelCommand() { ID = "baselines", Title = "_Open Baselines", Shortcut = "Ctrl+O", ImageSource = new Uri("pack://application:,,,/Images/Open.png"), Description = "Manage the baselines." });
            i = tbBenchmark.Commands.Count - 1;
            tbBenchmark.Commands.Insert(i, new JalrerelCommand() { ID = "save", Title = "_Save Database", Shortcut = "Ctrl+S", ImageSource = new Uri("pack://application:,,,/Images/Save.png"), Description = "Save the database to a file." });
            i = tbBenchmark.Commands.Count - 1;
            tbBenchmark.Commands.Insert(i, new JalrerelCommand() { ID = "web-trojan", Title = "Beyond3d Trojan", ImageSource = new Uri("pack://application:,,,/Images/Trojan.png"), Description = "Launch Beyond3d UE3 testcase homepage." });
            tbBenchmark.Commands.Insert(tbBenchmark.Commands.Count - 1, JalrerelCommand.Separator);

            // Offsets 4, 5 and 6 again all resolve to N-1 of the original count, so Save, Open
            // Baselines and a separator end up just before Generate.
            Plugin.Application.Window.ToolbarCommands.Insert(Plugin.Application.Window.ToolbarCommands.Count - 4, JalrerelCommand.Separator);
            Plugin.Application.Window.ToolbarCommands.Insert(Plugin.Application.Window.ToolbarCommands.Count - 5, tbBenchmark.Find("baselines"));
            Plugin.Application.Window.ToolbarCommands.Insert(Plugin.Application.Window.ToolbarCommands.Count - 6, tbBenchmark.Find("save"));

            //Quick Report
            contentArea = new QuickReport();
            // The report view is kept in contentArea because the build, view and tab handlers all
            // call into it.
            Plugin.Application.Window.ClientAreaControl = contentArea;
            
            //Command Actions
            view.Find("tab-1").Execute += new EventHandler(tab1_Execute);
            view.Find("tab-2").Execute += new EventHandler(tab2_Execute);
            view.Find("tab-3").Execute += new EventHandler(tab3_Execute);
            tbBenchmark.Find("save").Execute += new EventHandler(file_save_Execute);
            tbBenchmark.Find("baselines").Execute += new EventHandler(view_base_Execute);
            tbBenchmark.Find("web-trojan").Execute += new EventHandler(webTrojan_Execute);
            tbHelp.Find("view-html").Execute += new EventHandler(view_html_Execute);
            tbHelp.Find("view-csv").Execute += new EventHandler(view_csv_Execute);
            
            //Helpful
            Plugin.Application.Window.KeyDown += new KeyEventHandler(InterceptKeyboard);
        }

        /// <summary>
        /// Modifiers are tested by mask, so Ctrl with Shift or Alt added still matches; each Ctrl
        /// letter calls the same handler as its command.
        /// </summary>
        private void InterceptKeyboard(object sender, KeyEventArgs e) 
        {
            if (e.Key == Key.O && (e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) 
            {
                view_base_Execute(sender, e);
            }

            if (e.Key == Key.S && (e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                file_save_Execute(sender, e);
            }
            
            if (e.Key == Key.G && (e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) 
            {
                viewCharts_Execute(sender, e);
            }

            if (e.Key == Key.R && (e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                generate_Execute(sender, e);
            }

            // Ctrl+F5 opens the CSV view; the else keeps plain F5, which opens the HTML view, from
            // also firing on Ctrl+F5.
            if (e.Key == Key.F5 && (e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                view_csv_Execute(sender, e);
            }
            else if (e.Key == Key.F5)
            {
                view_html_Execute(sender, e);
            }
        }

        void webTrojan_Execute(object sender, EventArgs e)
        {
            ProcessLaunch.Web("http://www.jalrerel.example/trojan.php?from=plugin&submit.x=51&submit.y=5&submit=be+mine+Googler");
        }

        void generate_Execute(object sender, EventArgs e)
        {
            // When TrialLock returns true, nothing is built.
            if (Application.TrialLock())
                return;

            buildException = null;

            // The host window shows the busy cursor during the build, and it is restored after the
            // try whether or not the build failed, since every exception is caught.
            System.Windows.Input.Cursor previousCursor = ((Window)Plugin.Application.Window).Cursor;
            ((Window)Plugin.Application.Window).Cursor = System.Windows.Input.Cursors.AppStarting;
            
            // Only the first baseline with this one fixed name matters; extended system info is
            // requested for it only when not yet ready, with the wait window up while the call
            // blocks.
            lock (Application.Data.CurrentReport.Baselines) 
            {
                foreach (Baseline b in Application.Data.CurrentReport.Baselines) 
                {
                    if (b.Name.Equals("Radeon HD 4890 Phenom II")) 
                    {
                        if (Application.Data.IsExtendedSysInfoReady)
                            break;

                        ProgressWindow win = new ProgressWindow();
                        win.Show();
                        Application.Data.RequestExtendedSysInfo();
                        win.Close();
                        break;
                    }
                }
            }
            
            try
            {
                // The Reports folder under the host's local path is created when missing, since
                // both the graphs and the report are written there.
                if (!Directory.Exists(Plugin.Application.LocalPath + @"\Reports"))
                    Directory.CreateDirectory(Plugin.Application.LocalPath + @"\Reports");

                // Graphs are built before the whole report; if either step throws, the error is
                // stored and no report is opened.
                contentArea.BuildGraphs(Plugin.Application.LocalPath + @"\Reports");
                ReportBuilder.GenerateEntireReport(app);
            }
            catch(Exception ex)
            {
                buildException = ex;
            }

            ((Window)Plugin.Application.Window).Cursor = previousCursor;
    
            if (buildException != null)
            {
                // The full exception goes to the log, while the user sees only its message.
                Plugin.Application.WriteLog(buildException.ToString());
                Plugin.Application.Notify(buildException.Message);
            }
            else
            {
                // Start may return null, hence the check; Close frees only this process handle and
                // leaves the opened page running.
                Process p = ProcessLaunch.Start(Application.LocalPath + @"\Reports\Latest Report.htm");
                if (p != null) p.Close();
            }
        }

        void view_csv_Execute(object sender, EventArgs e)
        {
            contentArea.ViewCSV();
        }

        void view_html_Execute(object sender, EventArgs e)
        {
            contentArea.ViewHTML();
        }

        void viewCharts_Execute(object sender, EventArgs e)
        {
            // Each call builds a new ChartViewer and blocks until it closes, so its tree shows the
            // data as it is when opened.
            new ChartViewer().ShowDialog();
        }

        void view_base_Execute(object sender, EventArgs e)
        {
            new BaselineManager().ShowDialog();
        }

        /// <summary>
        /// Saves the current baseline to an XML file the user picks, starting in the Documents
        /// folder; the wait window closes on success and also when an IOException is reported.
        /// </summary>
        void file_save_Execute(object sender, EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.AutoUpgradeEnabled = true;
            dlg.DefaultExt = ".xml";
            dlg.Filter = "XML Data Files (.xml)|*.xml|All Files (*.*)|*.*";
            dlg.AddExtension = true;
            dlg.RestoreDirectory = true;
            dlg.Title = "Save Database As";
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ProgressWindow win = new ProgressWindow();
                win.Show();

                try
                {
                    BaselineLoader.SaveCurrentBaseline(app, dlg.FileName);
                    win.Close();
                    Plugin.Application.Notify("Database was saved to '" + Path.GetFileName(dlg.FileName) + "'");
                }
                catch (IOException IOe)
                {
                    win.Close();
                    Plugin.Application.Notify("Couldn't save Database: " + IOe.Message);
                }
            }
        }

        void tab1_Execute(object sender, EventArgs e)
        {
            // Tab commands select report tabs by zero-based index, so Tab 1 is index 0.
            contentArea.SelectTab(0);
        }

        void tab2_Execute(object sender, EventArgs e)
        {
            contentArea.SelectTab(1);
        }

        void tab3_Execute(object sender, EventArgs e)
        {
            contentArea.SelectTab(2);
        }

        /// <summary>
        /// Order matters: app must be set before AddToolbarOptions reads Application, and Data is
        /// created before the commands so handlers and windows find it. The first log entry
        /// measures the PublicData construction, the second the whole load.
        /// </summary>
        public void Load(IJalrerelApplication application)
        {
            app = application;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            app.Data = new PublicData(app);

            app.WriteLog("Start Load: " + sw.ElapsedMilliseconds);
            AddToolbarOptions();
            app.WriteLog("Finished Load: " + sw.ElapsedMilliseconds);
            sw.Stop();

            app.BatchCall += new Action<Call>(OnMessage);
        }

        /// <summary>
        /// Commands are matched exactly and case-sensitively, and unknown commands are ignored.
        /// Each report written here holds only the current baseline.
        /// </summary>
        void OnMessage(Call message)
        {
            //File
            if (message.Command.Equals("db-open"))
            {
                string file = message.Param("location");
                Baseline baseline;
                using (Stream stream = File.OpenRead(file))
                    baseline = BaselineLoader.LoadBaseline(stream);
                // As in the baseline manager's import, a baseline the library does not hold yet is added.
                if (!app.Data.BaselineLibrary.ContainsKey(baseline.GUID))
                {
                    app.Data.BaselineLibrary.Add(baseline.GUID, new BaselineLibraryItem { System = baseline, ShowInReport = false });
                    app.Data.SaveLibrary();
                }
            }
            
            //Generate Report
            if (message.Command.Equals("report"))
            {
                string path = message.Param("path");
                string template = message.Param("template");

                Report report = new Report();
                report.Baselines.Add(app.Data.CurrentBaseline);
                ReportBuilder.BuildReport(app, report, template, path);
            }

            if (message.Command.Equals("save-state"))
            {
                string file = message.Param("location");

                Report report = new Report();
                report.Baselines.Add(app.Data.CurrentBaseline);
                // File.Create overwrites any existing file at that location.
                using (Stream stream = File.Create(file))
                    ReportBuilder.SaveReport(stream, report);
            }
        }

        public void Unload()
        {
            // Saves the current baseline through the data object when the host unloads the plugin.
            Application.Data.SaveCurrentBaseline();
        }
    }
}
