/*
 * Lists detected simulators, each with a button whose Tag holds its Simulator. LoadSimulators
 * marks a simulator as installed when its preset list file exists. DoButtonAction picks Install or
 * Uninstall by the button's current caption, and a successful call flips that caption, so the
 * caption is the page's install state.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace EvroDor.Pages
{
    /// <summary>
    /// Interaction logic for Installation.xaml
    /// </summary>
    public partial class Installation : Page
    {
        public ObservableCollection<Simulator> Simulators
        {
            get;
        } = new ObservableCollection<Simulator>();

        public Installation()
        {
            InitializeComponent();

            // Binding to the page itself exposes Simulators to the XAML.
            DataContext = this;
        }

        private async void LoadSimulators(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps rows from doubling if the handler runs again.
            Simulators.Clear();

            foreach (var sim in await SimulatorFinder.FindAsync())
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(InstallCore.GetWeatherLocation(sim), "weather_preset_pro_files.txt")))
                {
                    sim.ButtonInitial = "UNINSTALL";
                }

                Simulators.Add(sim);
            }
        }

        private void Install(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;

            if (!InstallCore.Install((Simulator)btn.Tag))
            {
                return;
            }

            MessageBox.Show("Weather Preset Pro has been installed to Microsoft Flight Simulator. Read the manual to see how to inject the presets in your simulator.");

            btn.Content = "UNINSTALL";
        }

        private void Uninstall(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;

            if (!InstallCore.Uninstall((Simulator)btn.Tag))
            {
                return;
            }

            btn.Content = "INSTALL";
        }

        private void DoButtonAction(object sender, RoutedEventArgs e)
        {
            // Any caption other than exactly "INSTALL", such as "UNINSTALL", runs Uninstall.
            if((string)((Button)sender).Content == "INSTALL")
            {
                Install(sender, e);
            }
            else
            {
                Uninstall(sender, e);
            }
        }
    }
}
