/*
 * Installs and removes the preset product for one detected simulator. Install refuses to run while
 * a FlightSimulator process exists. It then reads an embedded zip, writing .wpr entries into the
 * simulator's weather preset folder and .pdf entries into a folder under the user's documents. It
 * records the .wpr entry names in weather_preset_pro_files.txt, so Uninstall can delete exactly
 * those files before deleting the whole documents folder. GetWeatherLocation derives the preset
 * folder from the config file path, so Install, Uninstall and the Installation page agree on where
 * the list file lives.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;

namespace EvroDor
{
    public class InstallCore
    {
        public static bool Install(Simulator sim)
        {
            // Returning false makes the caller skip its success message and leave the button
            // caption unchanged.
            if (Process.GetProcessesByName("FlightSimulator").Any())
            {
                MessageBox.Show("Please ensure Microsoft Flight Simulator is not running before clicking install.", "Weather Preset Pro", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            Stream productZip = Assembly.GetExecutingAssembly().GetManifestResourceStream("EvroDor.Resources.product.zip");
            StringBuilder filesExtracted = new StringBuilder();

            string weatherLocation = GetWeatherLocation(sim);
            string documentLocation = GetDocumentLocation();

            Directory.CreateDirectory(documentLocation);
            Directory.CreateDirectory(weatherLocation);

            using (var input = new ZipArchive(productZip, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry file in input.Entries)
                {
                    string fileLocation = null;
                    // Lowercasing makes the match case-insensitive, so "A.WPR" counts as a preset;
                    // any other extension is skipped.
                    string fileExtension = Path.GetExtension(file.FullName).ToLower();

                    switch (fileExtension)
                    {
                        case ".wpr":
                            // Only presets are listed; Uninstall removes the PDFs by deleting the
                            // documents folder instead.
                            filesExtracted.AppendLine(file.FullName);
                            fileLocation = Path.Combine(weatherLocation, file.FullName);
                            break;
                        case ".pdf":
                            fileLocation = Path.Combine(documentLocation, file.FullName);
                            break;
                    }

                    if (fileLocation != null)
                    {
                        try
                        {
                            // Overwrite is true, so a reinstall replaces presets of the same name.
                            // A failure is swallowed after the name was already listed, which is
                            // why Uninstall checks File.Exists.
                            file.ExtractToFile(fileLocation, true);
                        }
                        catch { }
                    }
                }
            }

            // Written after extraction; the Installation page treats this file's presence as
            // "installed". With no .wpr entries it is written empty.
            File.WriteAllText(Path.Combine(weatherLocation, "weather_preset_pro_files.txt"), filesExtracted.ToString());

            return true;
        }

        /// <summary>
        /// Returns false when a file or folder could not be deleted. The list file then stays if it
        /// was not yet deleted, so another uninstall can finish the work.
        /// </summary>
        public static bool Uninstall(Simulator sim)
        {
            string weatherLocation = GetWeatherLocation(sim);
            string documentLocation = GetDocumentLocation();
            string fileList = Path.Combine(weatherLocation, "weather_preset_pro_files.txt");

            try
            {
                if (File.Exists(fileList))
                {
                    foreach (string file in File.ReadAllLines(fileList))
                    {
                        string fileLocation = Path.Combine(weatherLocation, file);

                        if (File.Exists(fileLocation))
                        {
                            File.Delete(fileLocation);
                        }
                    }

                    File.Delete(fileList);
                }
                    
                if(Directory.Exists(documentLocation))
                {
                    Directory.Delete(documentLocation, true);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static string GetWeatherLocation(Simulator sim)
        {
            // The title embeds the config key from SimulatorFinder, and for that key the preset
            // folder sits beside the config file.
            if (sim.Title.Contains("Steam"))
            {
                return Path.Combine(Path.GetDirectoryName(sim.ConfigFileLocation), "Weather", "Presets");
            }
            else
            {
                // Here the config file is in LocalCache, so two levels up is the package folder:
                // ...\X\LocalCache\UserCfg.opt becomes ...\X\LocalState\Weather\Presets.
                return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sim.ConfigFileLocation)), "LocalState", "Weather", "Presets");
            }
        }

        private static string GetDocumentLocation()
        {
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Weather Preset Pro");
        }
    }
}
