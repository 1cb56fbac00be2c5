// Stand-in for the host application: starts the plug-in, shows its window, or runs one batch call.
using System;
using System.Collections.Generic;
using Jalrerel.PluginSDK.Batch;
using Jalrerel.ReportUI;

namespace Jalrerel.Host
{
    static class Program
    {
        /// <summary>
        /// With no arguments, shows the window until it closes. With a command and name=value
        /// parameters, raises that batch call instead and exits.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            var wpf = new System.Windows.Application();
            var window = new MainWindow();
            var app = new HostApplication(window);
            var plugin = new Plugin();
            plugin.Load(app);
            window.BuildCommands();
            try
            {
                if (args.Length > 0)
                {
                    var parameters = new Dictionary<string, string>();
                    for (int i = 1; i < args.Length; i++)
                    {
                        string[] pair = args[i].Split(new[] { '=' }, 2);
                        parameters[pair[0]] = pair.Length > 1 ? pair[1] : string.Empty;
                    }
                    app.RaiseBatchCall(new Call(args[0], parameters));
                }
                else
                {
                    wpf.Run(window);
                }
            }
            finally
            {
                plugin.Unload();
            }
        }
    }
}
