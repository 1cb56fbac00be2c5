// Stand-in for the host's plug-in SDK: a batch call, a command and its named parameters.
using System.Collections.Generic;

namespace Jalrerel.PluginSDK.Batch
{
    public class Call
    {
        readonly IDictionary<string, string> parameters;

        public Call(string command, IDictionary<string, string> parameters)
        {
            Command = command;
            this.parameters = parameters;
        }

        public string Command { get; }

        /// <summary>The parameter's value, or null when the call has none of that name.</summary>
        public string Param(string name)
        {
            string value;
            return parameters.TryGetValue(name, out value) ? value : null;
        }
    }
}
