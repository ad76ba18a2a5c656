/*
 * xUnit tests of the plugin manager library: reading the location list and install packs, sorting
 * packs by what the registry says is installed, and filtering by CPU, program version range and
 * disciplines. They also cover downloading from a file URI, merging a folder's update info and
 * reading product lists. Each test writes its inputs as XML files and registry values through
 * TestSupport, then asserts on the reader's or compare's output lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelviLix.PluginManager.PluginManagerLib;
using Xunit;

namespace ProgramTests.PluginManagerLib
{
    public class PluginManagerLibTests : IDisposable
    {
        /// <summary>
        /// Compare registers Old under this root and Installed under the Wow6432Node one. The
        /// sorting test finds both, so both roots are read.
        /// </summary>
        private const string Uninstall = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
        private const string Wow6432Uninstall = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
        /// <summary>
        /// Fixed GUIDs in the braced upper-case form that InstallPackReader gives, so they compare
        /// directly with Id and Replaces.
        /// </summary>
        private const string Old = "{11111111-2222-3333-4444-555555555555}";
        private const string Installed = "{22222222-3333-4444-5555-666666666666}";
        private const string ConnectInstalled = "{33333333-4444-5555-6666-777777777777}";
        private const string Fresh = "{44444444-5555-6666-7777-888888888888}";
        private const string Newer = "{55555555-6666-7777-8888-999999999999}";

        /// <summary>
        /// xUnit makes a new class instance per test, so each test gets its own support object, and
        /// Dispose below releases it when that test ends.
        /// </summary>
        private readonly TestSupport support = new TestSupport();

        public void Dispose()
        {
            this.support.Dispose();
        }

        /// <summary>
        /// Puts a newline and an indent between adjacent elements: "&lt;a&gt;&lt;b&gt;" becomes
        /// "&lt;a&gt;\n  &lt;b&gt;".
        /// </summary>
        private static string Indented(string xml)
        {
            return xml.Replace("><", ">\n  <");
        }

        /// <summary>
        /// Sets up the registry the checks read, then returns a compare for mcaca at the given
        /// version with one file serving as both the plugins and the localizations list. With no
        /// disciplines named, it selects every discipline.
        /// </summary>
        private InstallPackCompare Compare(string plugins, string version = "20.2", params string[] disciplines)
        {
            // Creating each key is enough. Its presence alone marks the GUID as installed; no
            // values are written.
            this.support.Key(Uninstall + Old).Dispose();
            this.support.Key(Wow6432Uninstall + Installed).Dispose();
            using (var connect = this.support.Key("SOFTWARE\\Welvidor Oy\\DalneNex Connect"))
            {
                // A third way a GUID counts as installed: stored as the CurrentGuidForAca2020
                // value of the Connect key rather than under an uninstall root.
                connect.SetValue("CurrentGuidForAca2020", ConnectInstalled);
            }

            return new InstallPackCompare
            {
                Location = new Location { ListURLs = new Dictionary<string, string> { { "plugins", plugins }, { "localizations", plugins } } },
                SelectedProgram = "mcaca",
                SelectedProgramVersion = version,
                Disciplines = disciplines.Length > 0 ? disciplines.ToList() : Utility.AllDisciplines(),
            };
        }

        [Fact]
        public void LocationReaderReadsTheListFromTheRegistryUrl()
        {
            // indented as the server's files are: the readers step over the whitespace between elements
            string url = this.support.Write("locations.xml", Indented(
                "<Locations><Location><Name>Europe</Name>"
                + "<Program><ProgramName>mcrev</ProgramName><List><ListName>plugins</ListName><URL>http://host/rev.xml</URL></List></Program>"
                + "<Program><ProgramName>mcaca</ProgramName><List><ListName>plugins</ListName><URL>http%3A%2F%2Fhost%2Faca%20list.xml</URL></List>"
                + "<List><ListName>localizations</ListName><URL>http://host/acaloc.xml</URL></List></Program></Location>"
                + "<Location><Name>Asia</Name></Location></Locations>"));
            // The reader finds the location list through this registry value, so it is written
            // before ReadLocations runs.
            using (var key = this.support.Key(Commons.CheckForUpdatesRegKey))
            {
                key.SetValue(Commons.LocationListURLRegValue, url);
            }

            // Program "AutoCAD" selects the mcaca entries and "Revit" the mcrev ones, as the
            // asserts below show.
            var reader = new LocationReader { Program = "AutoCAD" };
            reader.ReadLocations();

            // Asia has no programs yet is still listed, in file order, while an unknown name gives
            // null.
            Assert.Equal(new[] { "Europe", "Asia" }, reader.GetLocations());
            var europe = reader.GetLocation("Europe").ListURLs;
            // The mcaca plugins URL was percent-encoded in the file, and the reader decodes it,
            // including the space.
            Assert.Equal("http://host/aca list.xml", europe["plugins"]);
            Assert.Equal("http://host/acaloc.xml", europe["localizations"]);
            Assert.Null(reader.GetLocation("America"));

            var revit = new LocationReader { Program = "Revit" };
            revit.ReadLocations();
            Assert.Equal("http://host/rev.xml", revit.GetLocation("Europe").ListURLs["plugins"]);
        }

        [Fact]
        public void LocationReaderNeedsTheProgram()
        {
            // Without Program set, ReadLocations throws an ApplicationException with this exact
            // message.
            var error = Assert.Throws<ApplicationException>(() => new LocationReader().ReadLocations());
            Assert.Equal("The program name is not initialized.", error.Message);
        }

        [Fact]
        public void InstallPackReaderDecodesUrlsAndNormalisesGuids()
        {
            // Three packs: a bare GUID padded with spaces, the literal id "null", and a braced id
            // too short to be a GUID.
            string url = this.support.WritePacks("plugins.xml",
                TestSupport.Pack(" 44444444-5555-6666-7777-888888888888 ", "Plain", "11111111-2222-3333-4444-555555555555", url: "http://host/a%20b.msi"),
                TestSupport.Pack("null", "NoId", "{bad}"),
                TestSupport.Pack("{1234}", "Malformed"));

            var packs = InstallPackReader.ReadPluginUpdates(url);

            // Trimmed, braced and upper-cased, the padded id equals Fresh. The URL is decoded, and
            // the bare Replaces GUID is braced to equal Old.
            Assert.Equal(Fresh, packs[0].Id);
            Assert.Equal("http://host/a b.msi", packs[0].URL);
            Assert.Equal(new[] { Old }, packs[0].Replaces);
            // "null" and "{1234}" both give a null Id, and the malformed "{bad}" Replaces entry is
            // dropped, leaving an empty list.
            Assert.Null(packs[1].Id);
            Assert.Empty(packs[1].Replaces);
            Assert.Null(packs[2].Id);
        }

        [Fact]
        public void CheckPluginsSortsPacksIntoAvailableUpdatedAndInstalled()
        {
            // Fresh is installed nowhere, and Newer replaces Old, which is registered. Installed
            // is found under the Wow6432Node root, and Connect through the Connect value. NoId has
            // no id.
            var compare = this.Compare(this.support.WritePacks("plugins.xml",
                TestSupport.Pack(Fresh, "Fresh"),
                TestSupport.Pack(Newer, "Newer", Old),
                TestSupport.Pack(Installed, "Installed"),
                TestSupport.Pack(ConnectInstalled, "Connect"),
                TestSupport.Pack("null", "NoId")));

            compare.CheckPlugins();

            // Each pack lands in at most one list, and NoId appears in none.
            Assert.Equal(new[] { "Fresh" }, compare.AvailablePlugins.Select(p => p.PluginName));
            Assert.Equal(new[] { "Newer" }, compare.UpdatedPlugins.Select(p => p.PluginName));
            // The updated entry records Old, the installed GUID it replaces.
            Assert.Equal(Old, compare.UpdatedPlugins[0].PreviousInstallGuid);
            Assert.Equal(new[] { "Installed", "Connect" }, compare.InstalledPlugins.Select(p => p.PluginName));

            // With true, all five packs count as available and none as updated, whatever is
            // installed.
            compare.CheckPlugins(true);
            Assert.Equal(5, compare.AvailablePlugins.Count);
            Assert.Empty(compare.UpdatedPlugins);
        }

        /// <summary>
        /// Traced at version 20.2: 64-bit and All pass, 32-bit fails. Min 20.1 with max 21 holds
        /// 20.2; min 20.3 and min 21 lie above it; max 20.1 and max 19 lie below it. Min 19.9 with
        /// max 20 passes, so a max of "20" still admits 20.2. An empty bound sets no limit.
        /// </summary>
        [Theory]
        [InlineData("64-bit", "", "", true)]
        [InlineData("32-bit", "", "", false)]
        [InlineData("All", "20.1", "21", true)]
        [InlineData("All", "20.3", "", false)]
        [InlineData("All", "21", "", false)]
        [InlineData("All", "", "20.1", false)]
        [InlineData("All", "", "19", false)]
        [InlineData("All", "19.9", "20", true)]
        public void CheckPluginsMatchesCpuAndProgramVersionRange(string cpu, string min, string max, bool available)
        {
            var compare = this.Compare(this.support.WritePacks("plugins.xml",
                TestSupport.Pack(Fresh, "Fresh", cpu: cpu, programs: TestSupport.Program("mcaca", min, max) + TestSupport.Program("mcrev", "30", ""))));

            compare.CheckPlugins();

            Assert.Equal(available, compare.AvailablePlugins.Count == 1);
        }

        [Fact]
        public void CheckPluginsWithoutSelectedProgramTakesAnyMatchingProgram()
        {
            var compare = this.Compare(this.support.WritePacks("plugins.xml",
                TestSupport.Pack(Fresh, "Fresh", programs: TestSupport.Program("mcaca", "20", "") + TestSupport.Program("mcrev", "30", ""))));
            // With no selected program, the mcaca entry (min 20) admits 20.2 even though the mcrev
            // entry (min 30) does not, and one match is enough.
            compare.SelectedProgram = null;

            compare.CheckPlugins();

            Assert.Single(compare.AvailablePlugins);
        }

        [Fact]
        public void CheckPluginsMatchesDisciplines()
        {
            string plugins = this.support.WritePacks("plugins.xml",
                TestSupport.Pack(Fresh, "Room", disciplines: "<string>Room</string>"),
                TestSupport.Pack(Newer, "AnyDiscipline"));

            var someDisciplines = this.Compare(plugins, "20.2", "Room", "Electrical");
            someDisciplines.CheckPlugins();
            Assert.Equal(new[] { "Room" }, someDisciplines.AvailablePlugins.Select(p => p.PluginName));

            var allDisciplines = this.Compare(plugins);
            allDisciplines.CheckPlugins();
            Assert.Equal(2, allDisciplines.AvailablePlugins.Count);

            // A null program version against an mcaca entry with no bounds at all leaves nothing
            // available.
            var noVersion = this.Compare(this.support.WritePacks("versioned.xml", TestSupport.Pack(Fresh, "V", programs: TestSupport.Program("mcaca", "", ""))), null);
            noVersion.CheckPlugins();
            Assert.Empty(noVersion.AvailablePlugins);
        }

        [Fact]
        public void CheckLocalizationsSortsIntoAvailableAndUpdated()
        {
            // German is marked 32-bit, which drops a plugin in the theory above, yet it stays
            // available here, so localizations skip that CPU filter.
            var compare = this.Compare(this.support.WritePacks("localizations.xml",
                TestSupport.Pack(Fresh, "German", cpu: "32-bit"),
                TestSupport.Pack(Newer, "Finnish", Old),
                TestSupport.Pack(Installed, "Swedish")));

            compare.CheckLocalizations();

            Assert.Equal(new[] { "German" }, compare.AvailablePlugins.Select(p => p.PluginName));
            Assert.Equal(new[] { "Finnish" }, compare.UpdatedPlugins.Select(p => p.PluginName));
        }

        /// <summary>
        /// Records the last value the downloader reports; the tests only attach it and never read
        /// it back.
        /// </summary>
        private sealed class Progress : IDownloadProgressListener
        {
            public long Last { get; private set; }

            public void CurrentProgressStatus(long downloaded)
            {
                this.Last = downloaded;
            }
        }

        [Fact]
        public void DownloaderGivesANewNameUnlessOverwriting()
        {
            // A file URI lets the Downloader fetch from disk without any server.
            string source = Path.Combine(this.support.Folder, "source.msi");
            File.WriteAllText(source, "package");
            string target = Path.Combine(this.support.Folder, "down");
            File.WriteAllText(target + "\\Tool.msi", "old");
            // FileSize 7 matches the seven characters of "package", which the size check compares
            // with the downloaded file.
            var pack = new InstallPack { FileName = "Tool.msi", FileSize = 7, URL = new Uri(source).AbsoluteUri };
            var downloader = new Downloader { ProgressListener = new Progress() };

            Assert.True(downloader.Download(pack, target), downloader.LastError);
            // Tool.msi already exists, so the download is renamed, and numbering starts at (2),
            // not (1).
            Assert.Equal(target + "\\Tool (2).msi", downloader.FilePath);
            Assert.Equal("package", File.ReadAllText(downloader.FilePath));

            // With overwrite set to true, the original name is reused and its old content
            // replaced.
            Assert.True(downloader.Download(pack, target, true));
            Assert.Equal(target + "\\Tool.msi", downloader.FilePath);
            Assert.Equal("package", File.ReadAllText(downloader.FilePath));
        }

        [Fact]
        public void DownloaderFailsOnSizeMismatchOrEmptyFile()
        {
            string source = Path.Combine(this.support.Folder, "source.msi");
            File.WriteAllText(source, "package");
            var downloader = new Downloader();
            var pack = new InstallPack { FileName = "Tool.msi", FileSize = 100, URL = new Uri(source).AbsoluteUri };

            // The file has 7 bytes but the pack claims 100, so Download fails with the size
            // message.
            Assert.False(downloader.Download(pack, this.support.Folder));
            Assert.Equal("The size of the downloaded file does not match the size on the server.", downloader.LastError);

            File.WriteAllText(source, string.Empty);
            pack.FileSize = 0;
            // A size of 0 matches the empty file, yet Download still fails, because emptiness is
            // checked on its own.
            Assert.False(downloader.Download(pack, this.support.Folder));
            Assert.Equal("The downloaded file is empty.", downloader.LastError);
        }

        [Fact]
        public void FileItemReaderMergesUpdateInfo()
        {
            string data = Path.Combine(this.support.Folder, "data");
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "a.dwg"), "a");
            File.WriteAllText(Path.Combine(data, "b.dwg"), "b");
            File.WriteAllText(Path.Combine(data, "c.txt"), "c");
            // The update info names A.dwg in another case, gone.dwg and other.dwg with no file,
            // and nomode.dwg with no UpdateMode.
            File.WriteAllText(data + "\\updateinfo.xml", Indented(
                "<UpdateInfo><Item><Name>A.dwg</Name><Date>2026-03-01T00:00:00</Date><UpdateMode>Always</UpdateMode></Item>"
                + "<Item><Name>gone.dwg</Name><Date>2026-02-01T00:00:00</Date><UpdateMode>No</UpdateMode></Item>"
                + "<Item><Name>other.dwg</Name><Date>2026-02-01T00:00:00</Date><UpdateMode>Ask</UpdateMode></Item>"
                + "<Item><Name>nomode.dwg</Name><Date>2026-02-01T00:00:00</Date></Item></UpdateInfo>"));

            var items = new FileItemReader { DataDirectory = data, Extension = ".dwg" }.ReadItems().OrderBy(i => i.Name).ToList();

            // Case is ignored, so a.dwg takes A.dwg's Always and date. b.dwg, with no entry, comes
            // out as Ask, and c.txt is left out by the extension. gone.dwg with UpdateMode No is
            // kept without a file, while other.dwg and nomode.dwg are not.
            Assert.Equal(new[] { "a.dwg", "b.dwg", "gone.dwg" }, items.Select(i => i.Name));
            Assert.Equal("Always", items[0].UpdateMode);
            Assert.Equal(new DateTime(2026, 3, 1), items[0].Date);
            Assert.Equal("Ask", items[1].UpdateMode);
            Assert.Equal("No", items[2].UpdateMode);
        }

        [Fact]
        public void FileUpdateReaderReadsProductsAndDecodesUrls()
        {
            // The URL is padded with spaces and holds an encoded space. The logo URL encodes its
            // dot.
            string url = this.support.Write("products.xml",
                "<ProductArray><products><FileUpdate><Name>Symbols</Name><Date>2026-04-01T00:00:00</Date><Size>12</Size>"
                + "<URL> http://host/sym%20bols.zip </URL><LogoURL>http://host/logo%2Epng</LogoURL>"
                + "<Programs><ProgramVersion><ProgramName>mcaca</ProgramName></ProgramVersion></Programs></FileUpdate></products></ProductArray>");

            var updates = FileUpdateReader.ReadFileUpdates(url);

            Assert.Equal("Symbols", updates.Single().Name);
            // Both URLs are trimmed and decoded, and a DocumentURL absent from the file stays
            // null.
            Assert.Equal("http://host/sym bols.zip", updates[0].URL);
            Assert.Equal("http://host/logo.png", updates[0].LogoURL);
            Assert.Null(updates[0].DocumentURL);
            Assert.Equal("mcaca", updates[0].Programs[0].ProgramName);
        }
    }
}
