// Stand-in for the NETXPF library: opening files and addresses with the system's handlers.
using System.Diagnostics;

namespace NETXPF.Library
{
    public static class ProcessLaunch
    {
        /// <summary>Opens the file with the system's handler; the process, or null when none was started.</summary>
        public static Process Start(string path)
        {
            return Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        /// <summary>Opens the address in the browser.</summary>
        public static void Web(string url)
        {
            Start(url)?.Close();
        }
    }
}
