// Stand-in for the host application: what the host hands to the plug-in. Its trial has expired.
using System;
using System.IO;
using System.Windows;
using Jalrerel.PluginSDK;
using Jalrerel.PluginSDK.Batch;
using Jalrerel.PluginSDK.DataModel;

namespace Jalrerel.Host
{
    class HostApplication : IJalrerelApplication
    {
        public HostApplication(IJalrerelWindow window)
        {
            Window = window;
        }

        public IJalrerelWindow Window { get; }

        public PublicData Data { get; set; }

        /// <summary>The program's folder.</summary>
        public string LocalPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        public bool TrialExpired { get { return true; } }

        public bool TrialLock()
        {
            Notify("The trial has expired.");
            return true;
        }

        public void WriteLog(string text)
        {
            File.AppendAllText(Path.Combine(LocalPath, "Log.txt"), text + Environment.NewLine);
        }

        public void Notify(string message)
        {
            MessageBox.Show(message, "Jalrerel");
        }

        public event Action<Call> BatchCall;

        public void RaiseBatchCall(Call call)
        {
            BatchCall?.Invoke(call);
        }
    }
}
