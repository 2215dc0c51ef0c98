/*
 * Tests simulator discovery, weather preset paths, uninstall and the embedded resources against
 * throwaway folders. Field initializers create two random temporary folders, the constructor
 * points the appdata and localappdata variables at them, and Dispose deletes them. xUnit builds a
 * new instance for each test, so every test starts from empty folders.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace EvroDor.Tests
{
    /// <summary>
    /// One class, so that no two tests change appdata and localappdata at the same time.
    /// </summary>
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// Created while the fields initialize, before the constructor runs, so the folder exists
        /// by the time any test writes config files under it.
        /// </summary>
        readonly string appData = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        readonly string localAppData = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public InstallerTests()
        {
            // The expected paths in the assertions are built from these same folders, so the
            // variables and the expectations always agree.
            Environment.SetEnvironmentVariable("appdata", appData);
            Environment.SetEnvironmentVariable("localappdata", localAppData);
        }

        public void Dispose()
        {
            // The recursive delete also removes every config and preset file that a test wrote.
            Directory.Delete(appData, true);
            Directory.Delete(localAppData, true);
        }

        string SteamConfig => Path.Combine(appData, "Microsoft Flight Simulator", "UserCfg.opt");
        string StoreConfig => Path.Combine(localAppData, "Packages", "Microsoft.FlightSimulator_8wekyb3d8bbwe", "LocalCache", "UserCfg.opt");

        static void Write(string path, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// Converts backslashes to forward slashes in actual paths before they are compared with
        /// expected ones.
        /// </summary>
        static string Slashes(string path) => path.Replace('\\', '/');

        [Fact]
        public async Task FindsEveryPackagesPathOfEachEdition()
        {
            // Steam config surrounds its single packages path with other lines; the Store config
            // lists two paths, one of which does not exist.
            Write(SteamConfig, "Version 1\nInstalledPackagesPath \"" + appData + "\"\nLastUsed 0\n");
            Write(StoreConfig, "InstalledPackagesPath \"" + localAppData + "\"\nInstalledPackagesPath \"/no/such/folder\"\n");

            var sims = await SimulatorFinder.FindAsync();

            // Store entries come first in file order, then Steam, and the missing folder is still
            // listed, with DirectoryExists false.
            Assert.Equal(new[] { "Microsoft Flight Simulator (Microsoft Store)", "Microsoft Flight Simulator (Microsoft Store)", "Microsoft Flight Simulator (Steam)" }, sims.Select(s => s.Title));
            Assert.Equal(new[] { localAppData, "/no/such/folder", appData }, sims.Select(s => s.PackagesPath));
            Assert.Equal(new[] { true, false, true }, sims.Select(s => s.DirectoryExists));
            Assert.Equal(new[] { StoreConfig, StoreConfig, SteamConfig }, sims.Select(s => Slashes(s.ConfigFileLocation)));
            Assert.Equal(Path.Combine(localAppData, "Packages", "Microsoft.FlightSimulator_8wekyb3d8bbwe", "LocalState", "Weather", "Presets"), Slashes(InstallCore.GetWeatherLocation(sims[0])));
            Assert.Equal(Path.Combine(appData, "Microsoft Flight Simulator", "Weather", "Presets"), Slashes(InstallCore.GetWeatherLocation(sims[2])));
        }

        [Fact]
        public async Task ListsNoEditionWithoutConfigOrPackagesPath()
        {
            // No InstalledPackagesPath line and no Store config, so no edition is expected.
            Write(SteamConfig, "Version 1\nLastUsed 0\n");

            Assert.Empty(await SimulatorFinder.FindAsync());
        }

        [Fact]
        public void UninstallDeletesOnlyTheListedPresets()
        {
            // Only the title and the config location are set, which is all GetWeatherLocation is
            // given here.
            var sim = new Simulator { Title = "Microsoft Flight Simulator (Steam)", ConfigFileLocation = SteamConfig };
            string presets = InstallCore.GetWeatherLocation(sim);
            string list = Path.Combine(presets, "weather_preset_pro_files.txt");
            Write(Path.Combine(presets, "a.wpr"), "a");
            Write(Path.Combine(presets, "own.wpr"), "own");

            // No list file exists yet, so this uninstall must leave a.wpr in place.
            InstallCore.Uninstall(sim);
            Assert.True(File.Exists(Path.Combine(presets, "a.wpr")));

            // The list names a.wpr and the absent b.wpr. Afterwards only own.wpr remains, so the
            // list file is removed as well and the missing name causes no failure.
            Write(list, "a.wpr\r\nb.wpr\r\n");
            InstallCore.Uninstall(sim);

            Assert.Equal(new[] { "own.wpr" }, Directory.GetFiles(presets).Select(Path.GetFileName));
        }

        [Fact]
        public void EmbedsTheAgreementAndTheProductArchive()
        {
            var assembly = typeof(InstallCore).Assembly;

            using (var eula = new StreamReader(assembly.GetManifestResourceStream("EvroDor.Resources.eula.txt")))
            {
                Assert.NotEmpty(eula.ReadToEnd().Trim());
            }

            using (var product = new ZipArchive(assembly.GetManifestResourceStream("EvroDor.Resources.product.zip")))
            {
                // Name equal to FullName for every entry means the archive holds no folders.
                Assert.All(product.Entries, e => Assert.Equal(e.Name, e.FullName));
                Assert.Contains(product.Entries, e => e.Name.EndsWith(".wpr"));
                Assert.Contains(product.Entries, e => e.Name.EndsWith(".pdf"));
            }
        }
    }
}
