// Stand-in for the host's plug-in SDK: a menu or toolbar command and its sub-commands.
using System;
using System.Collections.Generic;

namespace Jalrerel.PluginSDK
{
    public class JalrerelCommand : IJalrerelCommand
    {
        /// <summary>The one separator; the host draws it as a line between commands.</summary>
        public static readonly IJalrerelCommand Separator = new JalrerelCommand();

        public string ID { get; set; }
        public string Title { get; set; }
        public string Shortcut { get; set; }
        public Uri ImageSource { get; set; }
        public string Description { get; set; }
        public IList<IJalrerelCommand> Commands { get; } = new List<IJalrerelCommand>();

        public event EventHandler Execute;

        public void DoExecute()
        {
            Execute?.Invoke(this, EventArgs.Empty);
        }

        public IJalrerelCommand Find(string id)
        {
            return Find(Commands, id);
        }

        /// <summary>The command with that ID among the commands and their sub-commands at any depth, or null.</summary>
        public static IJalrerelCommand Find(IEnumerable<IJalrerelCommand> commands, string id)
        {
            foreach (IJalrerelCommand command in commands)
            {
                if (command.ID == id)
                    return command;
                IJalrerelCommand found = command.Find(id);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
