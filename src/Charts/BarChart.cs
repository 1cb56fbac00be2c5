/*
 * Draws a horizontal bar chart by adding rows to chartGrid in code, one row per keyed value.
 * InitChart rebuilds all the dynamic rows from Results each time it runs, and it runs on Loaded
 * and on every SizeChanged, so bar widths follow the grid's current width. The first two row
 * definitions and the first five children of the grid are left in place; everything after them is
 * removed and created again. Each entry becomes a key label in column 0, a coloured bar in column
 * 1, and a translucent overlay on the bar that shows the value. An empty Results collection gives
 * a single N/A row.
 */
namespace Jalrerel.ReportUI.Charts {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Collections.ObjectModel;
    using Jalrerel.PluginSDK.DataModel;
    using NETXPF.Library;
    using static NETXPF.Library.SortUtils;
    
    public partial class BarChart : System.Windows.Controls.UserControl {

        /// <summary>
        /// Results is created here, so callers can add entries before the control loads; those
        /// entries are drawn at the first InitChart.
        /// </summary>
        public BarChart() {
            this.InitializeComponent();
            this.Results = new ObservableCollection<ResultWithKey>();
            this.Loaded += new System.Windows.RoutedEventHandler(this.BarChart_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(this.BarChart_SizeChanged);
        }

        public string Title { get; set; }

        public string KeyLabel { get; set; }

        public string ValueLabel { get; set; }

        public ObservableCollection<ResultWithKey> Results { get; set; }

        private void BarChart_SizeChanged(object sender, SizeChangedEventArgs e) => InitChart();

        private void BarChart_Loaded(object sender, System.Windows.RoutedEventArgs e) => InitChart();

        /// <summary>
        /// Redraws the titles and all bars from the current property values; changing Results
        /// afterwards has no effect until InitChart runs again.
        /// </summary>
        public void InitChart() {
            this.titleUnderline.Inlines.Clear();
            this.titleUnderline.Inlines.Add(Title);
            this.valueLabelText.Text = ValueLabel;
            this.keyLabelText.Text = KeyLabel;
            // Entries are ordered by the Key property with the comparer's Reversed flag set, so
            // rows appear in that order from the top.
            var array = Results.SortedArray(new PropertyComparer<ResultWithKey> {
                Reversed = true,
                PropertyName = "Key"
            });

            // cindex counts rows already added, places each row at grid row 2 + cindex, and picks
            // its colour.
            int cindex = 0;
            byte[] color = new byte[3];
            byte[][] colorList = new byte[][]{
                    new byte[]{255,000,0},
                    new byte[]{224,224,0},
                    new byte[]{0,128,255},
                    new byte[]{255,128,0},
                    new byte[]{128,255,0},
                    new byte[]{0,255,255},
                    new byte[]{0,255,128},
                    new byte[]{255,0,128},
                    new byte[]{255,0,255},
                    new byte[]{128,0,255},
                    new byte[]{128,0,0},
                    new byte[]{0,128,0},
                    new byte[]{0,0,128},
                    new byte[]{64,64,64}
        };
            // Row definitions beyond the first two and children beyond the first five are treated
            // as dynamic, and are removed before a redraw so that repeated resizes do not stack up
            // duplicate rows.
            if (this.chartGrid.RowDefinitions.Count > 2) {
                this.chartGrid.RowDefinitions.RemoveRange(2, this.chartGrid.RowDefinitions.Count - 2);
                this.chartGrid.Children.RemoveRange(5, this.chartGrid.Children.Count - 5);
            }
            // max starts at 0, so it ends as the largest value if any value is positive.
            var max = 0d;
            foreach (var res in array) {
                if (res.Value > max)
                    max = res.Value;
            }
            foreach (var res in array) {
                this.chartGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(24) });
                TextBlock t = new TextBlock() { Padding = new Thickness(8), VerticalAlignment = System.Windows.VerticalAlignment.Center, Text = res.Key, FontFamily = new FontFamily("Verdana"), FontSize = 14 };
                t.SetValue(Grid.ColumnProperty, 0);
                t.SetValue(Grid.RowProperty, 2 + cindex);
                this.chartGrid.Children.Add(t);
                // Bar widths run from 50 up to 50 + (width - 210), with the grid width taken as at
                // least 250; e.g. at an ActualWidth of 650 the span is 440, so a value of half the
                // maximum is 50 + 0.5 × 440 = 270, and below a width of 250 every bar stays
                // between 50 and 90.
                var width = 50 + (res.Value / max) * (Math.Max(this.chartGrid.ActualWidth, 250) - 210);
                // The palette has 14 entries and is indexed modulo its length, so the 15th row
                // reuses the first colour.
                color = colorList[cindex % colorList.Length];
                // The outline uses the full palette colour, and the fill darkens it with integer
                // arithmetic: red and blue ×6/8, green ×5/8; e.g. a component of 128 becomes 96 in
                // red or blue and 80 in green.
                Border rect = new Border() {
                    Margin = new Thickness(2),
                    Width = width,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    SnapsToDevicePixels = true,
                    CornerRadius = new CornerRadius(5),
                    BorderThickness = new Thickness(1),
                    BorderBrush = new SolidColorBrush(Color.FromRgb(color[0], color[1], color[2])),
                    Background = new SolidColorBrush(Color.FromRgb((byte)(color[0] * 6 / 8), (byte)(color[1] * 5 / 8), (byte)(color[2] * 6 / 8)))
                };
                rect.SetValue(Grid.ColumnProperty, 1);
                rect.SetValue(Grid.RowProperty, 2 + cindex);
                this.chartGrid.Children.Add(rect);

                // A second border with the same width and cell is laid over the bar; its vertical
                // white gradient, which steps sharply at the midpoint, gives the bar a two-tone
                // shine and holds the value label.
                var overlay = new Border() {
                    Margin = new Thickness(2),
                    Width = width,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    SnapsToDevicePixels = true,
                    CornerRadius = new CornerRadius(5),
                    Background = new LinearGradientBrush { GradientStops = new GradientStopCollection(new GradientStop[] { new GradientStop(Color.FromArgb(160, 255, 255, 255), 0), new GradientStop(Color.FromArgb(80, 255, 255, 255), 0.5), new GradientStop(Color.FromArgb(20, 255, 255, 255), 0.5), new GradientStop(Color.FromArgb(64, 255, 255, 255), 1) }), EndPoint = new Point(0, 1) }
                };

                // The value is formatted by FormatSigDigits with 3 as its digit argument and
                // centred in white on the bar.
                var label = new TextBlock() { Text = Format.FormatSigDigits(res.Value, 3), FontFamily = new FontFamily("Verdana"), FontSize = 12, HorizontalAlignment = System.Windows.HorizontalAlignment.Center, VerticalAlignment = System.Windows.VerticalAlignment.Center, FontWeight = FontWeights.Medium, Foreground = new SolidColorBrush(Colors.White) };
                overlay.Child = label;
                overlay.SetValue(Grid.ColumnProperty, 1);
                overlay.SetValue(Grid.RowProperty, 2 + cindex);
                this.chartGrid.Children.Add(overlay);
                cindex++;
            }
            // When there are no entries, a single N/A text spans both columns in row 2.
            if (array.Length <= 0) {
                this.chartGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(24) });
                TextBlock t = new TextBlock() { Padding = new Thickness(8), VerticalAlignment = System.Windows.VerticalAlignment.Center, Text = "N/A", FontFamily = new FontFamily("Verdana"), FontSize = 14 };
                t.SetValue(Grid.ColumnProperty, 0);
                t.SetValue(Grid.RowProperty, 2);
                t.SetValue(Grid.ColumnSpanProperty, 2);
                this.chartGrid.Children.Add(t);
            }
        }
        /// <summary>
        /// One bar: Key is both the row label and the sort key, and Value sets the bar length
        /// relative to the largest Value.
        /// </summary>
        public class ResultWithKey
        {
            public string Key { get; set; }
            public double Value { get; set; }
        }
    }
}
