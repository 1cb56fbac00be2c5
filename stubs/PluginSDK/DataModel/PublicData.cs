// Stand-in for the host's plug-in SDK: the host's data, kept in XML files under the application's LocalPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Jalrerel.PluginSDK.DataModel
{
    public class PublicData
    {
        const string LibraryFile = "Library.xml";
        const string SystemGradesFile = "SystemGrades.xml";
        const string ProfileTopic = "Profile_Name";
        const string ProcessorCategory = "Processor Dispatch";

        readonly IJalrerelApplication app;

        public PublicData(IJalrerelApplication app)
        {
            this.app = app;
            BaselineLibrary = (Read<List<BaselineLibraryItem>>(LibraryFile) ?? new List<BaselineLibraryItem>())
                .ToDictionary(item => item.System.GUID);
            SystemGrades = Read<List<SystemGrade>>(SystemGradesFile) ?? new List<SystemGrade>();
            CurrentBaseline = BaselineLibrary.Values.Select(item => item.System).FirstOrDefault(b => b.Name == Constants.ThisCompSystemName);
            if (CurrentBaseline == null)
            {
                CurrentBaseline = new Baseline { Name = Constants.ThisCompSystemName, GUID = Guid.NewGuid().ToString(), DateStamp = DateTime.Now };
                BaselineLibrary.Add(CurrentBaseline.GUID, new BaselineLibraryItem { System = CurrentBaseline, ShowInReport = true });
            }
            BuildCurrentReport();
        }

        /// <summary>The baseline library by each baseline's GUID.</summary>
        public Dictionary<string, BaselineLibraryItem> BaselineLibrary { get; }

        public List<SystemGrade> SystemGrades { get; }

        /// <summary>This computer's baseline.</summary>
        public Baseline CurrentBaseline { get; }

        /// <summary>The baselines shown in the report and their system grades.</summary>
        public Report CurrentReport { get; private set; }

        public event EventHandler CurrentReportChanged;

        public bool IsExtendedSysInfoReady { get; private set; }

        /// <summary>Writes the library, builds the current report anew and tells of it.</summary>
        public void SaveLibrary()
        {
            SaveCurrentBaseline();
            BuildCurrentReport();
            CurrentReportChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SaveCurrentBaseline()
        {
            using (Stream stream = File.Create(Path.Combine(app.LocalPath, LibraryFile)))
                new XmlSerializer(typeof(List<BaselineLibraryItem>)).Serialize(stream, BaselineLibrary.Values.ToList());
        }

        /// <summary>Reads what .NET tells of this computer into the current baseline's system information.</summary>
        public void RequestExtendedSysInfo()
        {
            CurrentBaseline.SystemInfo.RemoveAll(i => i.Topic == ProfileTopic && i.Category == ProcessorCategory);
            var values = new[]
            {
                new[] { "Architecture", RuntimeInformation.OSArchitecture.ToString() },
                new[] { "OS Revision", Environment.OSVersion.VersionString },
                new[] { "OSBitCount", Environment.Is64BitOperatingSystem ? "64" : "32" },
                new[] { "Attribute.DeviceDescription", Environment.ProcessorCount + " x " + RuntimeInformation.ProcessArchitecture + " processors" },
                new[] { "Computer Name", Environment.MachineName },
            };
            for (int i = 0; i < values.Length; i++)
            {
                CurrentBaseline.SystemInfo.Add(new SystemInfoItem
                {
                    Topic = ProfileTopic, Category = ProcessorCategory, Header = values[i][0], Value = values[i][1], Position = i
                });
            }
            IsExtendedSysInfoReady = true;
        }

        void BuildCurrentReport()
        {
            var report = new Report();
            foreach (BaselineLibraryItem item in BaselineLibrary.Values.Where(item => item.ShowInReport))
            {
                report.Baselines.Add(item.System);
                foreach (SystemGrade grade in SystemGrades)
                    report.SystemGrades.Add(new SystemGradeCalculation(grade, item.System));
            }
            CurrentReport = report;
        }

        T Read<T>(string name) where T : class
        {
            string file = Path.Combine(app.LocalPath, name);
            if (!File.Exists(file))
                return null;
            using (Stream stream = File.OpenRead(file))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
