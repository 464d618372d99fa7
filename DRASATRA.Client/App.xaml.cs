using System.Windows;

namespace DRASATRA.Client
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            new DRASATRA.Client.Page.MainWindow().Show();
        }
    }
}
