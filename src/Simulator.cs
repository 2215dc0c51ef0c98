/*
 * Finds simulator installs by checking two fixed config file paths and reading each one that
 * exists. Each line with InstalledPackagesPath and a quoted value yields one Simulator. Its title
 * names the config key, which InstallCore later checks for "Steam" to choose the preset folder.
 * ButtonInitial starts as "INSTALL" and is changed by the Installation page.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace EvroDor
{
    public class Simulator
    {
        public string Title { get; set; }
        public string ConfigFileLocation { get; set; }
        public string PackagesPath { get; set; }
        public bool DirectoryExists { get; set; }
        public string ButtonInitial { get; set; } = "INSTALL";
    }

    public static class SimulatorFinder
    {
        static readonly Dictionary<string, string> configLocations = new Dictionary<string, string>
        {
            { "Microsoft Store", @"%localappdata%\Packages\Microsoft.FlightSimulator_8wekyb3d8bbwe\LocalCache\UserCfg.opt" },
            { "Steam", @"%appdata%\Microsoft Flight Simulator\UserCfg.opt" }
        };

        public static async Task<List<Simulator>> FindAsync()
        {
            List<Simulator> sims = new List<Simulator>();
            // Multiline lets ^ match at each line start; the greedy group stops at the last quote
            // on that line, so InstalledPackagesPath "D:\Packs" gives D:\Packs.
            Regex packageRegex = new Regex(@"^InstalledPackagesPath ""(.+)""", RegexOptions.Multiline);

            foreach (var path in configLocations)
            {
                // Expands %localappdata% and %appdata% to the current user's folders.
                var configFile = new FileInfo(Environment.ExpandEnvironmentVariables(path.Value));

                if (configFile.Exists)
                {
                    string content = string.Empty;
                    using (StreamReader reader = configFile.OpenText())
                    {
                        content = await reader.ReadToEndAsync();
                    }

                    var matches = packageRegex.Matches(content);
                    // A config without the line yields no simulator; several matching lines yield
                    // several entries with the same title.
                    if (matches.Count != 0)
                    {
                        foreach (Match match in matches)
                        {
                            var packagesPath = match.Groups[1].Value;

                            sims.Add(new Simulator()
                            {
                                Title = "Microsoft Flight Simulator (" + path.Key + ")",
                                ConfigFileLocation = configFile.FullName,
                                PackagesPath = packagesPath,
                                DirectoryExists = Directory.Exists(packagesPath)
                            });
                        }
                    }
                }
            }

            return sims;
        }
    }
}
