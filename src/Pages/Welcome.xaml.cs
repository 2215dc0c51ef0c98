/*
 * Shows the assembly's major.minor version, prefixed with "v", on the welcome page.
 */
using System.Windows.Controls;

namespace EvroDor.Pages
{
    /// <summary>
    /// Interaction logic for Welcome.xaml
    /// </summary>
    public partial class Welcome : Page
    {
        public Welcome()
        {
            InitializeComponent();

            versionString.Text = "v"+MainWindow.GetVersionString();
        }
    }
}
