// Stand-in for the host's plug-in SDK: the interfaces between the host application and a plug-in.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Jalrerel.PluginSDK.Batch;
using Jalrerel.PluginSDK.DataModel;

namespace Jalrerel.PluginSDK
{
    public interface IJalrerelPlugin
    {
        void Load(IJalrerelApplication application);
        void Unload();
    }

    public interface IJalrerelApplication
    {
        IJalrerelWindow Window { get; }
        PublicData Data { get; set; }
        /// <summary>The host's data folder.</summary>
        string LocalPath { get; }
        /// <summary>True when the feature is locked by the trial, and nothing is to be done.</summary>
        bool TrialLock();
        bool TrialExpired { get; }
        void WriteLog(string text);
        void Notify(string message);
        event Action<Call> BatchCall;
    }

    /// <summary>The host's main window; the host's implementation is a WPF Window.</summary>
    public interface IJalrerelWindow
    {
        IList<IJalrerelCommand> MenuCommands { get; }
        IList<IJalrerelCommand> ToolbarCommands { get; }
        object ClientAreaControl { get; set; }
        event KeyEventHandler KeyDown;
        event CancelEventHandler Closing;
    }

    public interface IJalrerelCommand
    {
        string ID { get; set; }
        string Title { get; set; }
        string Shortcut { get; set; }
        Uri ImageSource { get; set; }
        string Description { get; set; }
        IList<IJalrerelCommand> Commands { get; }
        event EventHandler Execute;
        void DoExecute();
        IJalrerelCommand Find(string id);
    }
}
