/*
 * Hosts the installer wizard. The constructor fills a queue of page steps, and each click dequeues
 * one, setting the frame page, the button caption and the support text visibility. Once the queue
 * is empty, a click opens the first PDF in the documents folder where InstallCore puts the guide,
 * then exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace EvroDor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public static string GetVersionString()
        {
            var assemblyName = AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location);
            var version = assemblyName.Version;

            return String.Format("{0}.{1}", version.Major, version.Minor);
        }

        private Queue<PageStep> steps = new Queue<PageStep>();

        public MainWindow()
        {
            InitializeComponent();

            steps.Enqueue(new PageStep() { Uri = new Uri(@"Pages/Welcome.xaml", UriKind.Relative), ButtonText = "NEXT", ShowHelp = false });
            steps.Enqueue(new PageStep() { Uri = new Uri(@"Pages/Agreement.xaml", UriKind.Relative), ButtonText = "AGREE, NEXT", ShowHelp = false });
            steps.Enqueue(new PageStep() { Uri = new Uri(@"Pages/Installation.xaml", UriKind.Relative), ButtonText = "OPEN GUIDE", ShowHelp = true });

            // Called directly to show the first step, leaving two queued; the last caption "OPEN
            // GUIDE" matches the empty-queue branch reached on the click after it.
            NextPage(this, null);

            Title = "Weather Preset Pro Installer (v" + GetVersionString() + ")";
        }

        private void NextPage(object sender, RoutedEventArgs e)
        {
            if (steps.Count == 0)
            {
                // Must match the path built by InstallCore.GetDocumentLocation, or the guide is
                // never found.
                string docLoc = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Weather Preset Pro");
                string pdfDoc = null;

                if (Directory.Exists(docLoc))
                {
                    pdfDoc = Directory.GetFiles(docLoc, "*.pdf").FirstOrDefault();
                }
                    

                if(pdfDoc != null)
                {
                    Process.Start(pdfDoc);
                    // Exit happens only after a PDF was launched; otherwise the window stays so
                    // the user can install first.
                    Environment.Exit(0);
                }
                else
                {
                    MessageBox.Show("We couldn't find the guide PDF. Have you installed Weather Preset Pro yet?", "Weather Preset Pro", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                var nextPage = steps.Dequeue();

                mainFrame.Source = nextPage.Uri;
                nextButton.Content = nextPage.ButtonText;

                supportText.Visibility = nextPage.ShowHelp ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void OpenSupport(object sender, RoutedEventArgs e)
        {
            Process.Start(@"https://zendeza.io/support");
        }
    }

    public class PageStep
    {
        public Uri Uri { get; set; }
        public string ButtonText { get; set; }
        public bool ShowHelp { get; set; }
    }
}
