/*
 * Writes a report as XML and turns that XML into HTML or CSV files through the XSLT templates
 * embedded in this assembly, named as the plug-in names them (WISP.Jalrerel.ReportDomain.HTML.AdvReport.xsl).
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using Jalrerel.PluginSDK;
using Jalrerel.PluginSDK.DataModel;

namespace Jalrerel.ReportDomain
{
    public static class ReportBuilder
    {
        public static void SaveReport(Stream stream, Report report)
        {
            new XmlSerializer(typeof(Report)).Serialize(stream, report);
        }

        /// <summary>
        /// Transforms the report with the embedded template of that name into the output file, creating
        /// its folder. A report with no baseline throws ApplicationException.
        /// </summary>
        public static void BuildReport(IJalrerelApplication app, Report report, string template, string outputFile)
        {
            if (report.Baselines.Count == 0)
                throw new ApplicationException("The report holds no baseline.");
            app.WriteLog("Building report: " + outputFile + " from " + template);

            XslCompiledTransform transform = new XslCompiledTransform();
            using (Stream xsl = typeof(ReportBuilder).Assembly.GetManifestResourceStream(template))
                transform.Load(XmlReader.Create(xsl));

            MemoryStream xml = new MemoryStream();
            SaveReport(xml, report);
            xml.Position = 0;

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(outputFile)));
            using (XmlReader input = XmlReader.Create(xml))
            using (Stream output = File.Create(outputFile))
                transform.Transform(input, null, output);
        }

        /// <summary>The current report as HTML in Reports/Latest Report.htm, beside the graphs in Reports/graphs.</summary>
        public static void GenerateEntireReport(IJalrerelApplication app)
        {
            BuildReport(app, app.Data.CurrentReport, "WISP.Jalrerel.ReportDomain.HTML.AdvReport.xsl",
                Path.Combine(app.LocalPath, "Reports", "Latest Report.htm"));
        }
    }
}
