// Stand-in for the host's plug-in SDK: a system's benchmark run, its results and system information.
using System;
using System.Collections.Generic;

namespace Jalrerel.PluginSDK.DataModel
{
    public class Result
    {
        public string Header { get; set; }
        public double Value { get; set; }
        public string Unit { get; set; }
        public string Description { get; set; }
    }

    public class CompositeResult
    {
        public int ID { get; set; }
        public string Header { get; set; }
        public Result Root { get; set; }
    }

    public class SystemInfoItem
    {
        public string Topic { get; set; }
        public string Category { get; set; }
        public string Header { get; set; }
        public string Value { get; set; }
        public int Instance { get; set; }
        public int Position { get; set; }
    }

    public class SystemInfoDescription
    {
        public string Key { get; set; }
        public string Text { get; set; }
    }

    /// <summary>Descriptions of system information items, by the key that BuildKey makes.</summary>
    public class SystemInfoDictionary : List<SystemInfoDescription>
    {
        public static string BuildKey(string topic, string category, string header)
        {
            return topic + "/" + category + "/" + header;
        }

        /// <summary>The description for the key, or null.</summary>
        public string this[string key]
        {
            get { return Find(d => d.Key == key)?.Text; }
        }
    }

    public class Baseline
    {
        public string Name { get; set; }
        public string GUID { get; set; }
        public DateTime DateStamp { get; set; }
        public List<CompositeResult> Results { get; set; } = new List<CompositeResult>();
        public List<SystemInfoItem> SystemInfo { get; set; } = new List<SystemInfoItem>();
        public SystemInfoDictionary SystemInfoDictionary { get; set; } = new SystemInfoDictionary();

        /// <summary>The result with that ID, or null.</summary>
        public CompositeResult FindResult(int id)
        {
            return Results.Find(r => r.ID == id);
        }

        public Result FindRootResult(int id)
        {
            return FindResult(id)?.Root;
        }

        /// <summary>The matching item; when there is none, an item with an empty value.</summary>
        public SystemInfoItem FindSysInfo(string topic, string category, int instance, string header)
        {
            return SystemInfo.Find(i => i.Topic == topic && i.Category == category && i.Instance == instance && i.Header == header)
                ?? new SystemInfoItem { Topic = topic, Category = category, Instance = instance, Header = header, Value = string.Empty };
        }
    }

    public class BaselineLibraryItem
    {
        public Baseline System { get; set; }
        public bool ShowInReport { get; set; }
        public string Name { get { return System.Name; } }
    }

    public class Report
    {
        public List<Baseline> Baselines { get; set; } = new List<Baseline>();
        public List<SystemGradeCalculation> SystemGrades { get; set; } = new List<SystemGradeCalculation>();
    }
}
