/*
 * Builds preconfigured BarCharts for a Report, with one bar for each of the report's baselines
 * that has a positive score. ResultChart charts a single result ID, and SystemGradeChart charts a
 * computed grade. Both methods set the titles and fill Results before returning; the chart draws
 * them when it loads.
 */
using Jalrerel.PluginSDK.DataModel;
using Jalrerel.PluginSDK;
using NETXPF.Library;
using System.Linq;
using System.Windows.Media;

namespace Jalrerel.ReportUI.Charts
{
    public class Factory
    {
        /// <summary>
        /// The constructor is private, so Factory is used only through its static methods.
        /// </summary>
        private Factory()
        {

        }

        /// <summary>
        /// The chart header and unit come from the current baseline's result for this ID. If the
        /// current baseline does not have it, they come from the first report baseline that does,
        /// and if no baseline has it, First throws InvalidOperationException.
        /// </summary>
        public static BarChart ResultChart(int resultID, Report report)
        {
            BarChart bc = new BarChart();
            // The LightBlue stop sits at offset 2, past the end of the brush, so at the far corner
            // the background has only reached the halfway blend between White and LightBlue.
            bc.chartGrid.Background = new LinearGradientBrush(new GradientStopCollection { new GradientStop(Colors.White, 0), new GradientStop(Colors.LightBlue, 2) });
            CompositeResult compositeResult = Plugin.Application.Data.CurrentBaseline.FindResult(resultID)
                ?? report.Baselines.Select(b => b.FindResult(resultID)).First(r => r != null);
            Result result = compositeResult.Root;
            var name = compositeResult.Header;
            var unit = result.Unit;
            bc.Title = name + " Scores by SSM";
            bc.ValueLabel = "Score (" + unit + ")";
            bc.KeyLabel = "Systems";
            foreach( var sys in report.Baselines)
            {
                // Systems without this result are skipped before FindRootResult is called, and
                // non-positive values are left out, so every bar added has a value above zero.
                if (sys.FindResult(resultID) == null) continue;
                Result r = sys.FindRootResult(resultID);
                if (r.Value <= 0) continue;
                bc.Results.Add(new BarChart.ResultWithKey {Key=sys.Name,Value=r.Value } );
            }
            return bc;
        }

        /// <summary>
        /// Adds one bar per report baseline whose ComputeGrade result is above zero; the grade is
        /// computed once per system.
        /// </summary>
        public static BarChart SystemGradeChart(SystemGrade gr, Report report)
        {
            BarChart bc = new BarChart();
            bc.chartGrid.Background = new LinearGradientBrush(new GradientStopCollection { new GradientStop(Colors.White, 0), new GradientStop(Colors.LightBlue, 2) });
            bc.Title = gr.Name + " Scores by SSM";
            bc.ValueLabel = "Grade";
            bc.KeyLabel = "Systems";
            foreach (var sys in report.Baselines)
            {
                var result = gr.ComputeGrade(sys);
                if (result > 0)
                    bc.Results.Add(new BarChart.ResultWithKey { Key = sys.Name, Value = result });
            }
            return bc;
        }
    }
}
