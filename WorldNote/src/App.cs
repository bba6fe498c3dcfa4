using System;
using System.Windows;

namespace WorldNote
{
    /// <summary>
    /// The program's start. MainWindow closes itself in its constructor when the system does not
    /// start; its controls are then never created and it is not shown.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            App app = new App();
            MainWindow wnd = new MainWindow();
            if (wnd.vmNM != null)
            {
                app.Run(wnd);
            }
        }
    }
}
