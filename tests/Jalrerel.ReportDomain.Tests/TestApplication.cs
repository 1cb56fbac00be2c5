// The host's part for the tests: an application over a temporary LocalPath whose PublicData holds
// this computer's baseline, one more shown in the report, one hidden, and one system grade.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Jalrerel.PluginSDK;
using Jalrerel.PluginSDK.Batch;
using Jalrerel.PluginSDK.DataModel;

namespace Jalrerel.ReportDomain.Tests
{
    /// <summary>
    /// Only Data, LocalPath and Other carry state; the window is null, the trial properties return
    /// true, the log and notify calls discard their text, and the batch event ignores its handlers.
    /// </summary>
    public sealed class TestApplication : IJalrerelApplication, IDisposable
    {
        public TestApplication()
        {
            // A random name under the system temp folder gives each instance its own LocalPath, so
            // tests running in parallel do not share files.
            LocalPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(LocalPath);
            var gaming = new SystemGrade { Name = "Gaming", Description = "Games at high settings" };
            // The Gaming grade combines result 1 against a reference of 100 and result 2 against a
            // reference of 10, each with weight 1.
            gaming.Components.Add(new SystemGradeComponent { ResultID = 1, Reference = 100, Weight = 1 });
            gaming.Components.Add(new SystemGradeComponent { ResultID = 2, Reference = 10, Weight = 1 });
            // The grade file is written to LocalPath before PublicData is created, which is how
            // the Gaming grade reaches the report's SystemGrades.
            using (Stream stream = File.Create(Path.Combine(LocalPath, "SystemGrades.xml")))
                new XmlSerializer(typeof(List<SystemGrade>)).Serialize(stream, new List<SystemGrade> { gaming });

            Data = new PublicData(this);
            // CurrentBaseline comes from PublicData, and the results and system info below are
            // added to it in place.
            Baseline current = Data.CurrentBaseline;
            current.Results.Add(Composite(1, "CPU", "CPU Score", 120, "pts"));
            current.Results.Add(Composite(2, "Memory", "Memory Bandwidth", 8.4, "GB/s"));
            // Result 12 is given only to this computer, so the other system has nothing to show
            // for it.
            current.Results.Add(Composite(12, "Disk Detail", "Disk Seek", 55, "ms"));
            current.SystemInfo.Add(new SystemInfoItem { Topic = "Profile_Name", Category = "Processor Dispatch", Header = "Architecture", Value = "X64" });

            Other = new Baseline { Name = "Radeon HD 4890 Phenom II", GUID = "other-guid", DateStamp = new DateTime(2025, 3, 4) };
            Other.Results.Add(Composite(1, "CPU", "CPU Score", 80, "pts"));
            Other.SystemInfo.Add(new SystemInfoItem { Topic = "Profile_Name", Category = "Processor Dispatch", Header = "OS Revision", Value = "Windows 7" });
            // The library is keyed by GUID, and ShowInReport set to true puts this system into the
            // generated reports.
            Data.BaselineLibrary.Add(Other.GUID, new BaselineLibraryItem { System = Other, ShowInReport = true });

            var hidden = new Baseline { Name = "Old Laptop", GUID = "hidden-guid" };
            hidden.Results.Add(Composite(1, "CPU", "CPU Score", 33, "pts"));
            Data.BaselineLibrary.Add(hidden.GUID, new BaselineLibraryItem { System = hidden, ShowInReport = false });
            // The library is saved only after both systems are added, so the saved library holds
            // the shown system and the hidden one.
            Data.SaveLibrary();
        }

        static CompositeResult Composite(int id, string header, string rootHeader, double value, string unit)
        {
            return new CompositeResult { ID = id, Header = header, Root = new Result { Header = rootHeader, Value = value, Unit = unit } };
        }

        /// <summary>The shown baseline that is not this computer's.</summary>
        public Baseline Other { get; }

        public IJalrerelWindow Window { get { return null; } }
        public PublicData Data { get; set; }
        public string LocalPath { get; }
        public bool TrialExpired { get { return true; } }
        public bool TrialLock() { return true; }
        public void WriteLog(string text) { }
        public void Notify(string message) { }
        public event Action<Call> BatchCall { add { } remove { } }

        public void Dispose()
        {
            // The recursive delete removes LocalPath together with every file the tests wrote
            // under it.
            Directory.Delete(LocalPath, true);
        }
    }
}
