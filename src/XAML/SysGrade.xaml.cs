/*
 * Shows the grade calculations for one chosen system as a grid: a header row plus one row per
 * grade above zero, each with the grade name, a coloured value, the weakest component and a
 * description. Select and Refresh both call UpdateDetails. UpdateDetails remembers the GUID,
 * clears and hides GradeGrid, and rebuilds it from the current report's SystemGrades for the
 * matching baseline. The grid is made visible only when at least one grade row was added, so a
 * null GUID, an expired trial or no matching grades leave it hidden.
 */
namespace Jalrerel.ReportUI.XAML
{
    #region Using Directives

    using System;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows;
    using System.Windows.Media;
    using Jalrerel.PluginSDK.DataModel;
    using Jalrerel.PluginSDK;
    
    #endregion

    /// <summary>
    /// Interaction logic for SysGrade.xaml
    /// </summary>
    public partial class SysGrade : UserControl, ISysInfoView
    {
        /// <summary>
        /// GUID of the system being shown, kept so Refresh can rebuild the same system. It is null
        /// when nothing is selected.
        /// </summary>
        private string currentCpuGuid;
        
        public SysGrade()
        {
            InitializeComponent();
        }

        void UpdateDetails(string guid)
        {
            currentCpuGuid = guid;
            // Hidden up front and made visible at the end only if rows were added.
            GradeGrid.Visibility = Visibility.Hidden;
            GradeGrid.Children.Clear();
            GradeGrid.RowDefinitions.Clear();

            if (currentCpuGuid != null && !Plugin.Application.TrialExpired)
            {
                // Looked up by GUID in the baseline library; its GUID is then matched against each
                // grade calculation in the current report.
                Jalrerel.PluginSDK.DataModel.Baseline info = Plugin.Application.Data.BaselineLibrary[currentCpuGuid].System;

                GradeGrid.RowDefinitions.Add(new RowDefinition());

                #region Add Header
                    TextBlock systemLabel = new TextBlock();
                    systemLabel.Text = Properties.Resources.System;
                    systemLabel.FontWeight = FontWeights.Bold;
                    systemLabel.Margin = new Thickness(4);
                    systemLabel.SetValue(Grid.RowProperty, 0);
                    systemLabel.SetValue(Grid.ColumnProperty, 0);

                    TextBlock gradeLabel = new TextBlock();
                    gradeLabel.Text = Properties.Resources.Grade;
                    gradeLabel.FontWeight = FontWeights.Bold;
                    gradeLabel.Margin = new Thickness(4);
                    gradeLabel.SetValue(Grid.RowProperty, 0);
                    gradeLabel.SetValue(Grid.ColumnProperty, 1);

                    TextBlock weakLabel = new TextBlock();
                    weakLabel.Text = Properties.Resources.Weakest;
                    weakLabel.FontWeight = FontWeights.Bold;
                    weakLabel.Margin = new Thickness(4);
                    weakLabel.SetValue(Grid.RowProperty, 0);
                    weakLabel.SetValue(Grid.ColumnProperty, 2);

                    TextBlock descLabel = new TextBlock();
                    descLabel.Text = Properties.Resources.Comment;
                    descLabel.FontWeight = FontWeights.Bold;
                    descLabel.Margin = new Thickness(4);
                    descLabel.SetValue(Grid.RowProperty, 0);
                    descLabel.SetValue(Grid.ColumnProperty, 3);

                    GradeGrid.Children.Add(systemLabel);
                    GradeGrid.Children.Add(gradeLabel);
                    GradeGrid.Children.Add(weakLabel);
                    GradeGrid.Children.Add(descLabel);
                #endregion

                // Row 0 holds the headers, so data rows start at 1. cnt also tells, at the end,
                // whether any row was added.
                int cnt = 1;
                foreach (SystemGradeCalculation sysCalc in Plugin.Application.Data.CurrentReport.SystemGrades)
                {
                    // Only calculations for the selected baseline are shown; each matching
                    // calculation gets its own row.
                    if (sysCalc.BaselineGUID.Equals(info.GUID))
                    {
                        double grade = sysCalc.SystemGrade;
                        double weak = sysCalc.LowestComponentGrade;
                        int weakID = sysCalc.ComponentWithLowestGrade;

                        // Grades not above Double.Epsilon, meaning zero or negative, get no row.
                        if (grade > Double.Epsilon)
                        {
                            GradeGrid.RowDefinitions.Add(new RowDefinition());

                            TextBlock gradeNameLabel = new TextBlock();
                            gradeNameLabel.Text = sysCalc.GradeName;
                            gradeNameLabel.Margin = new Thickness(4);
                            gradeNameLabel.FontWeight = FontWeights.Bold;
                            gradeNameLabel.SetValue(Grid.RowProperty, cnt);
                            gradeNameLabel.SetValue(Grid.ColumnProperty, 0);

                            TextBlock gradeValueLabel = new TextBlock();
                            gradeValueLabel.Text = grade.ToString(Constants.GradeFormat);
                            gradeValueLabel.Margin = new Thickness(4);
                            gradeValueLabel.FontSize = 14.0;
                            gradeValueLabel.FontWeight = FontWeights.Medium;
                            gradeValueLabel.SetValue(Grid.RowProperty, cnt);
                            gradeValueLabel.SetValue(Grid.ColumnProperty, 1);

                            // Colours are set in falling bands, with later checks overriding
                            // earlier ones: 8 and up green, below 8 yellow-green, below 7 orange,
                            // below 6 red, below 5 pink. For example, 6.5 passes the below-8 and
                            // below-7 checks and ends up orange.
                            gradeValueLabel.Foreground = new SolidColorBrush(Color.FromRgb(0, 144, 0));
                            if (grade < 8.0)
                            {
                                gradeValueLabel.Foreground = new SolidColorBrush(Color.FromRgb(128, 160, 0));
                            }
                            if (grade < 7.0)
                            {
                                gradeValueLabel.Foreground = new SolidColorBrush(Color.FromRgb(224, 128, 0));
                            }
                            if (grade < 6.0)
                            {
                                gradeValueLabel.Foreground = new SolidColorBrush(Color.FromRgb(224, 0, 0));
                            }
                            if (grade < 5.0)
                            {
                                gradeValueLabel.Foreground = new SolidColorBrush(Color.FromRgb(224, 0, 128));
                            }

                            TextBlock weakestLabel = new TextBlock();
                            weakestLabel.Text = Properties.Resources.Na;
                            weakestLabel.Margin = new Thickness(4);
                            weakestLabel.FontWeight = FontWeights.Medium;
                            // The weakest component is named only when there is a component ID and
                            // its grade is below 8; otherwise the cell shows the Na text.
                            if (weakID >= 0 && weak < 8.0)
                            {
                                string weakHeader = Properties.Resources.Unknown;

                                // The name comes from the baseline's result with that ID. Fixed
                                // labels replace it for IDs 3 and 4 (physical memory), 1 (Windows)
                                // and 128 (disk). If none of these apply, the Unknown text stays.
                                if (info.FindResult(weakID) != null)
                                    weakHeader = info.FindResult(weakID).Header;
                                if (weakID == 3 || weakID == 4)
                                    weakHeader = Properties.Resources.PhysicalMemory;
                                if (weakID == 1)
                                    weakHeader = Properties.Resources.Windows;
                                if (weakID == 128)
                                    weakHeader = Properties.Resources.Disk;
                                weakestLabel.Text = weakHeader + " (" + weak.ToString(Constants.GradeFormat) + ")";
                            }

                            weakestLabel.SetValue(Grid.RowProperty, cnt);
                            weakestLabel.SetValue(Grid.ColumnProperty, 2);

                            // Grey by default, which also covers the Na case, then the same lower
                            // bands as the grade: below 7 orange, below 6 red, below 5 pink.
                            weakestLabel.Foreground = new SolidColorBrush(Color.FromRgb(128, 128, 128));
                            if (weak < 7.0)
                            {
                                weakestLabel.Foreground = new SolidColorBrush(Color.FromRgb(224, 128, 0));
                            }
                            if (weak < 6.0)
                            {
                                weakestLabel.Foreground = new SolidColorBrush(Color.FromRgb(224, 0, 0));
                            }
                            if (weak < 5.0)
                            {
                                weakestLabel.Foreground = new SolidColorBrush(Color.FromRgb(224, 0, 128));
                            }
                            
                            TextBlock descValueLabel = new TextBlock();
                            descValueLabel.Text = sysCalc.GradeDescription;
                            descValueLabel.Margin = new Thickness(4);
                            descValueLabel.TextWrapping = TextWrapping.WrapWithOverflow;
                            // Long descriptions wrap and are cut off with an ellipsis when space
                            // runs out.
                            descValueLabel.TextTrimming = TextTrimming.CharacterEllipsis;
                            descValueLabel.SetValue(Grid.RowProperty, cnt);
                            descValueLabel.SetValue(Grid.ColumnProperty, 3);

                            GradeGrid.Children.Add(gradeNameLabel);
                            GradeGrid.Children.Add(gradeValueLabel);
                            GradeGrid.Children.Add(weakestLabel);
                            GradeGrid.Children.Add(descValueLabel);

                            cnt += 1;
                        }
                    }
                }

                // cnt still equal to 1 means no grade rows were added, so the grid stays hidden
                // instead of showing the header alone.
                if (cnt > 1)
                {
                    GradeGrid.Visibility = Visibility.Visible;
                }
            }
        }

        #region ISysInfoView members

        public void Refresh(Report report)
        {
            // The report argument is not used; the current system is rebuilt from
            // Plugin.Application.Data.CurrentReport.
            UpdateDetails(currentCpuGuid);
        }
        
        public UIElement Control
        {
            get 
            {
                return this;
            }
        }

        public bool IsTabSelected
        {
            get { return isTabSelected; }
            set { isTabSelected = value; }
        }
        private bool isTabSelected;

        /// <summary>
        /// A null item clears and hides the grid; otherwise the grid is rebuilt for that item's
        /// system.
        /// </summary>
        public void Select(Jalrerel.PluginSDK.DataModel.BaselineLibraryItem bli)
        {
            if (bli != null)
            {
                UpdateDetails(bli.System.GUID);
            }
            else
            {
                UpdateDetails(null);
            }
        }

        #endregion
    }
}
