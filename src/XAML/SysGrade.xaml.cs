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
    using PluginSDK;
    
    #endregion

    /// <summary>
    /// Interaction logic for SysGrade.xaml
    /// </summary>
    public partial class SysGrade : UserControl, ISysInfoView
    {
        private string currentCpuGuid;
        
        public SysGrade()
        {
            InitializeComponent();
        }

        void UpdateDetails(string guid)
        {
            currentCpuGuid = guid;
            GradeGrid.Visibility = Visibility.Hidden;
            GradeGrid.Children.Clear();
            GradeGrid.RowDefinitions.Clear();

            if (currentCpuGuid != null && !Plugin.Application.TrialExpired)
            {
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

                int cnt = 1;
                foreach (SystemGradeCalculation sysCalc in Plugin.Application.Data.CurrentReport.SystemGrades)
                {
                    if (sysCalc.BaselineGUID.Equals(info.GUID))
                    {
                        double grade = sysCalc.SystemGrade;
                        double weak = sysCalc.LowestComponentGrade;
                        int weakCnt = sysCalc.ComponentWithLowestGrade;

                        if (grade > Double.Epsilon)
                        {
                            GradeGrid.RowDefinitions.Add(new RowDefinition());

                            TextBlock gradeNameLabel = new TextBlock();
                            gradeNameLabel.Text = sysCalc.GradeName;
                            gradeNameLabel.Margin = new Thickness(4);
                            gradeNameLabel.FontWeight = FontWeights.Bold;
                            gradeNameLabel.SetValue(Grid.RowProperty, cnt);
                            gradeNameLabel.SetValue(Grid.ColumnProperty, 0);

                            TextBlock gradeLabel2 = new TextBlock();
                            gradeLabel2.Text = grade.ToString(Constants.GradeFormat);
                            gradeLabel2.Margin = new Thickness(4);
                            gradeLabel2.FontSize = 14.0;
                            gradeLabel2.FontWeight = FontWeights.Medium;
                            gradeLabel2.SetValue(Grid.RowProperty, cnt);
                            gradeLabel2.SetValue(Grid.ColumnProperty, 1);

                            gradeLabel2.Foreground = new SolidColorBrush(Color.FromRgb(0, 144, 0));
                            if (grade < 8.0)
                            {
                                gradeLabel2.Foreground = new SolidColorBrush(Color.FromRgb(128, 160, 0));
                            }
                            if (grade < 7.0)
                            {
                                gradeLabel2.Foreground = new SolidColorBrush(Color.FromRgb(224, 128, 0));
                            }
                            if (grade < 6.0)
                            {
                                gradeLabel2.Foreground = new SolidColorBrush(Color.FromRgb(224, 0, 0));
                            }
                            if (grade < 5.0)
                            {
                                gradeLabel2.Foreground = new SolidColorBrush(Color.FromRgb(224, 0, 128));
                            }

                            TextBlock weakestLabel = new TextBlock();
                            weakestLabel.Text = Properties.Resources.Na;
                            weakestLabel.Margin = new Thickness(4);
                            weakestLabel.FontWeight = FontWeights.Medium;
                            if (weakCnt >= 0 && weak < 8.0)
                            {
                                string weakHeader = Properties.Resources.Unknown;

                                if (info.FindResult(weakCnt) != null)
                                    weakHeader = info.FindResult(weakCnt).Header;
                                if (weakCnt == 3 || weakCnt == 4)
                                    weakHeader = Properties.Resources.PhysicalMemory;
                                if (weakCnt == 1)
                                    weakHeader = Properties.Resources.Windows;
                                if (weakCnt == 128)
                                    weakHeader = Properties.Resources.Disk;
                                weakestLabel.Text = weakHeader + " (" + weak.ToString(Constants.GradeFormat) + ")";
                            }

                            weakestLabel.SetValue(Grid.RowProperty, cnt);
                            weakestLabel.SetValue(Grid.ColumnProperty, 2);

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
                            
                            TextBlock descLabel2 = new TextBlock();
                            descLabel2.Text = sysCalc.GradeDescription;
                            descLabel2.Margin = new Thickness(4);
                            descLabel2.TextWrapping = TextWrapping.WrapWithOverflow;
                            descLabel2.TextTrimming = TextTrimming.CharacterEllipsis;
                            descLabel2.SetValue(Grid.RowProperty, cnt);
                            descLabel2.SetValue(Grid.ColumnProperty, 3);

                            GradeGrid.Children.Add(gradeNameLabel);
                            GradeGrid.Children.Add(gradeLabel2);
                            GradeGrid.Children.Add(weakestLabel);
                            GradeGrid.Children.Add(descLabel2);

                            cnt += 1;
                        }
                    }
                }

                if (cnt > 1)
                {
                    GradeGrid.Visibility = Visibility.Visible;
                }
            }
        }

        #region ISysInfoView members

        public void Refresh(Report report)
        {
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
