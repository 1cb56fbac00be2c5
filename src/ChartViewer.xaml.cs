/*
 * Shows a modal window that lists the current baseline's results and every system grade in a tree,
 * and draws one chart for the selected node using the chart factory and the current report. The
 * constructor fills the tree and selects the first result, which fires the selection handler so a
 * chart appears at once. The Loaded handler can close the window again when the trial lock
 * applies. Saving renders whatever the chart panel holds at 1.5 times screen resolution and picks
 * the encoder from the chosen file's extension, PNG for any other extension.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Jalrerel.PluginSDK.DataModel;
using Jalrerel.ReportUI.Charts;
using System.IO;

namespace Jalrerel.ReportUI
{
    /// <summary>
    /// Interaction logic for ChartViewer.xaml
    /// </summary>
    public partial class ChartViewer : Window
    {
        public ChartViewer()
        {
            this.Icon = BitmapFrame.Create(new Uri(@"pack://application:,,,/Images/JalrerelIcon.ico"));
            InitializeComponent();

            // Only results whose ID is below 10 are listed; each node keeps its result in Tag so
            // the selection handler can tell it from a grade node.
            foreach (CompositeResult r in Plugin.Application.Data.CurrentBaseline.Results)
            {
                if (r.ID < 10)
                {
                    TreeViewItem tvi = new TreeViewItem();
                    tvi.Header = r.Header;
                    tvi.Tag = r;

                    ResultsNode.Items.Add(tvi);

                    // Selecting the first added node raises SelectedItemChanged right here in the
                    // constructor, so the window opens with that result's chart already drawn.
                    if (ReportTree.SelectedItem == null)
                    {
                        tvi.IsSelected = true;
                    }
                }
            }

            foreach (SystemGrade sys in Plugin.Application.Data.SystemGrades)
            {
                TreeViewItem tvi = new TreeViewItem();
                tvi.Header = sys.Name;
                tvi.Tag = sys;
                GradesNode.Items.Add(tvi);
            }
            
            ResultsNode.IsExpanded = true;
            GradesNode.IsExpanded = true;

            Plugin.Application.WriteLog("Loading Charts...");
            this.Loaded += new RoutedEventHandler(ChartViewer_Loaded);
        }

        void ChartViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // The check runs once the window has loaded; closing here ends the ShowDialog call
            // that opened it.
            if (Plugin.Application.TrialLock())
            {
                this.Close();
            }
        }

        private void SaveChart_Click(object sender, RoutedEventArgs e)
        {
            Plugin.Application.WriteLog("Saving...");
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.DefaultExt = ".png";
            dlg.Filter = "PNG Image Files (.png)|*.png|GIF Image Files (.gif)|*.gif|JPG Image Files (.jpg)|*.jpg|BMP Image Files (.bmp)|*.bmp";
            dlg.AddExtension = true;
            dlg.RestoreDirectory = true;
            dlg.Title = "Save Chart As";

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                int height = (int)ChartPanel.ActualHeight;
                int width = (int)ChartPanel.ActualWidth;
                // Rendering at 144 DPI scales the pixel size by 144/96, so a 600 by 400 panel
                // gives a 900 by 600 image; multiplying before dividing truncates only once (601
                // gives 901).
                RenderTargetBitmap bmp = new RenderTargetBitmap(
                    width * 144 / 96, height * 144 / 96, 144, 144, PixelFormats.Pbgra32);

                bmp.Render(ChartPanel);

                String file = dlg.FileName;
                // Lowercasing lets a name such as CHART.PNG match the encoder tests below.
                String extension = Path.GetExtension(file).ToLower();
                
                Plugin.Application.WriteLog("Writing: " + file);

                BitmapEncoder encoder = null;
                if (extension == ".gif")
                    encoder = new GifBitmapEncoder();
                else if (extension == ".png")
                    encoder = new PngBitmapEncoder();
                else if (extension == ".jpg" || extension == ".jpeg")
                {
                    JpegBitmapEncoder je = new JpegBitmapEncoder();
                    je.QualityLevel = 96;
                    encoder = je;
                }
                else if (extension == ".bmp")
                    encoder = new BmpBitmapEncoder();
                else
                    encoder = new PngBitmapEncoder();

                encoder.Frames.Add(BitmapFrame.Create(bmp));

                using (Stream stream = File.Create(file))
                    encoder.Save(stream);
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Plugin.Application.WriteLog("Closing...");
            Close();
        }

        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The Results and System Grades group nodes have no Tag, so selecting them leaves the
            // current chart in place.
            if (ReportTree.SelectedItem != null && ((TreeViewItem)ReportTree.SelectedItem).Tag != null)
            {
                ChartPanel.Children.Clear();
              
                if (((TreeViewItem)ReportTree.SelectedItem).Tag is SystemGrade)
                {
                    SystemGrade sys = ((TreeViewItem)ReportTree.SelectedItem).Tag as SystemGrade;
                    Plugin.Application.WriteLog("Displaying: " + sys.Name);
                    ChartPanel.Children.Add(Factory.SystemGradeChart(sys, Plugin.Application.Data.CurrentReport));
                }
                else
                {
                    // Any tagged node that is not a grade is taken as a result, and its chart is
                    // built by ID against the current report.
                    CompositeResult r = ((TreeViewItem)ReportTree.SelectedItem).Tag as CompositeResult;
                    Plugin.Application.WriteLog("Displaying: " + r.Header);
                    ChartPanel.Children.Add(Factory.ResultChart(r.ID, Plugin.Application.Data.CurrentReport));                    
                }

                RenderOptions.SetBitmapScalingMode(ChartPanel, BitmapScalingMode.LowQuality);
            }
        }
    }
}
