// Stand-in for the host application: its main window, a menu, a toolbar and the client area,
// drawn from the command lists once the plug-in has added its own.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Jalrerel.PluginSDK;

namespace Jalrerel.Host
{
    class MainWindow : Window, IJalrerelWindow
    {
        readonly Menu menu = new Menu();
        readonly ToolBar toolbar = new ToolBar();
        readonly ContentControl clientArea = new ContentControl();

        public MainWindow()
        {
            Title = "Jalrerel";
            Width = 1000;
            Height = 700;
            var exit = new JalrerelCommand { ID = "exit", Title = "E_xit", Description = "Close the program." };
            exit.Execute += (sender, e) => Close();
            var benchmark = new JalrerelCommand { ID = "tbBenchmark", Title = "_Benchmark" };
            benchmark.Commands.Add(exit);
            var tools = new JalrerelCommand { ID = "tbTools1", Title = "_Tools" };
            foreach (string id in new[] { "Indexing.SaveAs", "Indexing.Export", "Indexing.Edit", "Indexing.Change", "ChooseSystems" })
            {
                var command = new JalrerelCommand { ID = id, Title = id };
                command.Execute += (sender, e) => MessageBox.Show(this, "The host's command " + id + " is not part of this example.", Title);
                tools.Commands.Add(command);
            }
            MenuCommands = new List<IJalrerelCommand> { benchmark, tools, new JalrerelCommand { ID = "tbHelp", Title = "_Help" } };
            ToolbarCommands = new List<IJalrerelCommand> { exit };

            var root = new DockPanel();
            DockPanel.SetDock(menu, Dock.Top);
            DockPanel.SetDock(toolbar, Dock.Top);
            root.Children.Add(menu);
            root.Children.Add(toolbar);
            root.Children.Add(clientArea);
            Content = root;
        }

        public IList<IJalrerelCommand> MenuCommands { get; }

        public IList<IJalrerelCommand> ToolbarCommands { get; }

        public object ClientAreaControl
        {
            get { return clientArea.Content; }
            set { clientArea.Content = value; }
        }

        /// <summary>Draws the menu and the toolbar from the command lists.</summary>
        public void BuildCommands()
        {
            foreach (IJalrerelCommand command in MenuCommands)
                menu.Items.Add(MenuItem(command));
            foreach (IJalrerelCommand command in ToolbarCommands)
            {
                if (command == JalrerelCommand.Separator)
                {
                    toolbar.Items.Add(new Separator());
                    continue;
                }
                var button = new Button { Content = command.Title, ToolTip = command.Description };
                button.Click += (sender, e) => command.DoExecute();
                toolbar.Items.Add(button);
            }
        }

        static Control MenuItem(IJalrerelCommand command)
        {
            if (command == JalrerelCommand.Separator)
                return new Separator();
            var item = new MenuItem { Header = command.Title, InputGestureText = command.Shortcut, ToolTip = command.Description };
            foreach (IJalrerelCommand child in command.Commands)
                item.Items.Add(MenuItem(child));
            if (command.Commands.Count == 0)
                item.Click += (sender, e) => command.DoExecute();
            return item;
        }
    }
}
