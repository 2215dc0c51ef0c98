/*
 * Fills the agreement page with license text from an embedded resource; the reader detects the
 * encoding from a byte order mark and is disposed after reading.
 */
using System.IO;
using System.Reflection;
using System.Windows.Controls;

namespace EvroDor.Pages
{
    /// <summary>
    /// Interaction logic for Agreement.xaml
    /// </summary>
    public partial class Agreement : Page
    {
        public Agreement()
        {
            InitializeComponent();

            using (StreamReader streamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(@"EvroDor.Resources.eula.txt"), true))
            {
                eulaText.Text = streamReader.ReadToEnd();
            }
        }
    }
}
