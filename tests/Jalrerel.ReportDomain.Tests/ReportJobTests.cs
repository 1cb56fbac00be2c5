// Each of the plug-in's jobs that ends in ReportDomain, called as the plug-in calls it.
using System;
using System.IO;
using System.Xml.Serialization;
using Jalrerel.PluginSDK.DataModel;
using Xunit;

namespace Jalrerel.ReportDomain.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own TestApplication, and
    /// Dispose deletes that application's temporary folder so no test sees another test's files.
    /// </summary>
    public sealed class ReportJobTests : IDisposable
    {
        /// <summary>
        /// Prefix of the embedded template names; a format and file name such as
        /// "HTML.AdvReport.xsl" is appended to pick one template.
        /// </summary>
        const string Templates = "WISP.Jalrerel.ReportDomain.";
        readonly TestApplication app = new TestApplication();

        public void Dispose()
        {
            app.Dispose();
        }

        /// <summary>
        /// Output path in the temp folder under LocalPath; no test creates that folder, so these
        /// tests rely on BuildReport to create it.
        /// </summary>
        string Temp(string name)
        {
            return Path.Combine(app.LocalPath, "temp", name);
        }

        /// <summary>The plug-in's report of one selected system, with that system's grades.</summary>
        Report SelectedSystemReport(Baseline selected)
        {
            Report report = new Report();
            report.Baselines.Add(selected);
            // Only grades whose BaselineGUID matches the selected system are copied, so a
            // per-system grade report never shows another system's grades.
            report.SystemGrades.AddRange(app.Data.CurrentReport.SystemGrades.FindAll(t => t.BaselineGUID.Equals(selected.GUID)));
            return report;
        }

        [Fact]
        public void SaveDatabase_ThenAddBaseline_ReadsTheCurrentBaselineBack()
        {
            string file = Path.Combine(app.LocalPath, "database.xml");
            // The baseline is saved to a file and then read back through LoadBaseline, so the
            // assertions check that the GUID, the name, a root result and a system info item
            // survive the round trip.
            BaselineLoader.SaveCurrentBaseline(app, file);

            Baseline baseline;
            using (Stream stream = File.OpenRead(file))
                baseline = BaselineLoader.LoadBaseline(stream);

            Assert.Equal(app.Data.CurrentBaseline.GUID, baseline.GUID);
            Assert.Equal("This Computer", baseline.Name);
            // Root result 2 is the Memory composite, which TestApplication gives the value 8.4.
            Assert.Equal(8.4, baseline.FindRootResult(2).Value);
            Assert.Equal("X64", baseline.FindSysInfo("Profile_Name", "Processor Dispatch", 0, "Architecture").Value);
        }

        [Fact]
        public void GenerateReport_WritesTheShownSystemsResultsChartsAndGrades()
        {
            ReportBuilder.GenerateEntireReport(app);

            string html = File.ReadAllText(Path.Combine(app.LocalPath, "Reports", "Latest Report.htm"));
            Assert.Contains("CPU Score (pts)", html);
            Assert.Contains("Memory Bandwidth (GB/s)", html);
            // The Disk Seek result exists only on this computer, and its header is expected to be
            // absent from the page while its chart, graphs/12.jpg, is still referenced.
            Assert.DoesNotContain("Disk Seek", html);
            Assert.Contains("<td>This Computer</td><td>120</td><td>8.4</td>", html);
            // The other system has no result 2, so its memory cell is expected to be empty rather
            // than zero.
            Assert.Contains("<td>Radeon HD 4890 Phenom II</td><td>80</td><td></td>", html);
            // The third library system has ShowInReport set to false, so its name must not appear
            // anywhere in the report.
            Assert.DoesNotContain("Old Laptop", html);
            Assert.Contains("src=\"graphs/1.jpg\"", html);
            Assert.Contains("src=\"graphs/12.jpg\"", html);
            Assert.Contains("<td>This Computer</td><td>Gaming</td><td>9.2</td>", html);
            Assert.Contains("<td>Radeon HD 4890 Phenom II</td><td>Gaming</td><td>8.0</td>", html);
            // Splitting on the chart reference and subtracting one counts how often it occurs:
            // Gaming gets one chart even though two systems carry that grade.
            Assert.Equal(1, html.Split(new[] { "src=\"graphs/systemGaming.jpg\"" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ViewHtml_OfEachTab_WritesThatTabsReportIntoTheTempFolder()
        {
            // All three views write to the same file and each one overwrites the last, so each
            // read checks only the view that was just built.
            ReportBuilder.BuildReport(app, app.Data.CurrentReport, Templates + "HTML.AdvReport.xsl", Temp("adv_overview.htm"));
            Assert.Contains("<td>Radeon HD 4890 Phenom II</td><td>80</td>", File.ReadAllText(Temp("adv_overview.htm")));

            // The report holds only the other system, so its own system info must appear, and this
            // computer's processor architecture value must not leak into it.
            ReportBuilder.BuildReport(app, SelectedSystemReport(app.Other), Templates + "HTML.SysInfoReport.xsl", Temp("adv_overview.htm"));
            string sysInfo = File.ReadAllText(Temp("adv_overview.htm"));
            Assert.Contains("<h1>Radeon HD 4890 Phenom II</h1>", sysInfo);
            Assert.Contains("2025-03-04", sysInfo);
            Assert.Contains("<td>Profile_Name</td><td>Processor Dispatch</td><td>OS Revision</td><td>Windows 7</td>", sysInfo);
            Assert.DoesNotContain("X64", sysInfo);

            ReportBuilder.BuildReport(app, SelectedSystemReport(app.Data.CurrentBaseline), Templates + "HTML.SysGradeReport.xsl", Temp("adv_overview.htm"));
            string grades = File.ReadAllText(Temp("adv_overview.htm"));
            Assert.Contains("<td>Gaming</td><td>9.2</td>", grades);
            // The regex allows whitespace around the component label, which shows its result
            // header and that system's value.
            Assert.Matches(@"<td>\s*Memory\s*\(8\.4\)\s*</td><td>Games at high settings</td>", grades);
        }

        [Fact]
        public void OpenWithExcel_OfTabs1And3_WritesOneLineForEachSystem()
        {
            // The CSV form has a header row and then one line per shown system, with names quoted
            // and numbers bare; the missing memory result becomes a trailing empty field.
            ReportBuilder.BuildReport(app, app.Data.CurrentReport, Templates + "CSV.AdvReport.xsl", Temp("adv_overview.csv"));
            Assert.Equal(new[]
            {
                "System,\"CPU Score (pts)\",\"Memory Bandwidth (GB/s)\"",
                "\"This Computer\",120,8.4",
                "\"Radeon HD 4890 Phenom II\",80,",
            }, File.ReadAllLines(Temp("adv_overview.csv")));

            ReportBuilder.BuildReport(app, app.Data.CurrentReport, Templates + "CSV.SysGradeReport.xsl", Temp("adv_overview.csv"));
            Assert.Equal(new[]
            {
                "System,Grade,Value",
                "\"This Computer\",\"Gaming\",9.2",
                "\"Radeon HD 4890 Phenom II\",\"Gaming\",8.0",
            }, File.ReadAllLines(Temp("adv_overview.csv")));
        }

        [Fact]
        public void OpenWithExcel_OfAReportWithNoBaseline_ThrowsTheErrorThatViewCsvCatches()
        {
            // A Report with no baselines must make BuildReport throw ApplicationException before
            // it writes anything, so no CSV file may be left behind.
            Assert.Throws<ApplicationException>(() =>
                ReportBuilder.BuildReport(app, new Report(), Templates + "CSV.AdvReport.xsl", Temp("adv_overview.csv")));
            Assert.False(File.Exists(Temp("adv_overview.csv")));
        }

        [Fact]
        public void BatchReport_WritesTheCurrentBaselineWithTheNamedTemplateToThePath()
        {
            Report report = new Report();
            report.Baselines.Add(app.Data.CurrentBaseline);
            // The batch folder does not exist beforehand, so BuildReport must create the missing
            // directories of the output path.
            string path = Path.Combine(app.LocalPath, "batch", "report.htm");
            ReportBuilder.BuildReport(app, report, Templates + "HTML.SysInfoReport.xsl", path);

            string html = File.ReadAllText(path);
            Assert.Contains("<h1>This Computer</h1>", html);
            Assert.Contains("<td>Architecture</td><td>X64</td>", html);
            Assert.DoesNotContain("Radeon", html);
        }

        [Fact]
        public void BatchSaveState_WritesTheReportAsXml()
        {
            Report report = new Report();
            report.Baselines.Add(app.Data.CurrentBaseline);
            string file = Path.Combine(app.LocalPath, "state.xml");
            // SaveReport writes to a stream the caller owns; the using block closes the file
            // before it is read back.
            using (Stream stream = File.Create(file))
                ReportBuilder.SaveReport(stream, report);

            Report saved;
            using (Stream stream = File.OpenRead(file))
                saved = (Report)new XmlSerializer(typeof(Report)).Deserialize(stream);
            Assert.Equal("This Computer", Assert.Single(saved.Baselines).Name);
            Assert.Equal(120, saved.Baselines[0].FindRootResult(1).Value);
        }
    }
}
