/*
 * Indeterminate wait window with the benchmark icon; callers show it before slow blocking work,
 * such as saving the database, and close it themselves afterwards.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Jalrerel.ReportUI
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public ProgressWindow()
        {
            this.Icon = BitmapFrame.Create(new Uri(@"pack://application:,,,/Images/JalrerelIcon.ico"));
            InitializeComponent();
        }
    }
}
