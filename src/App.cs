/*
 * Startup handler that creates the main window and shows it with ShowDialog, which blocks inside
 * the handler until that window closes; exceptions thrown meanwhile are caught here.
 */
using System;
using System.Windows;


namespace Radio2MP3Project
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        MainWindow _main;
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                _main = new MainWindow();
                _main.ShowDialog();
            }
            catch (Exception )
            {
            }
            
        
        }
    }
}
