using System;
using System.IO;
using System.Linq;
using BelviLix.PluginManager.PluginManagerLib;
using BelviLix.PluginManager.PluginManagerWPF;
using BelviLix.PluginManager.PluginManagerWPF.Models;
using Xunit;

namespace ProgramTests.PluginUpdater
{
    public class PluginUpdaterTests : IDisposable
    {
        /// <summary>
        /// The caller is the installed plugin: Server gives its GUID an Uninstall key, and Update
        /// replaces it by default. OtherGuid names a plugin that has no install.
        /// </summary>
        private const string CallerGuid = "{66666666-7777-8888-9999-AAAAAAAAAAAA}";
        private const string NewGuid = "{77777777-8888-9999-AAAA-BBBBBBBBBBBB}";
        private const string OtherGuid = "{88888888-9999-AAAA-BBBB-CCCCCCCCCCCC}";

        private readonly TestSupport support = new TestSupport();
        /// <summary>
        /// PATH as the process had it before Server prepends the fake bin folder; Dispose puts it
        /// back.
        /// </summary>
        private readonly string path = Environment.GetEnvironmentVariable("PATH");

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", this.path);
            Commons.UseLocalDevelopmentServer = false;
            this.support.Dispose();
        }

        /// <summary>
        /// Only the fake msiexec.exe writes this file, so its existence shows the installer ran and
        /// its text holds the arguments it was given.
        /// </summary>
        private string Ran
        {
            get { return Path.Combine(this.support.Folder, "ran"); }
        }

        // the update server's lists as file:// URLs, the installed caller, and an msiexec.exe that exits with exitCode
        private void Server(int exitCode, params string[] packs)
        {
            // The package text is 9 characters long, the FileSize that Update declares, so a
            // download of it matches unless a test changes that size.
            string package = this.support.Write("package.msi", "a package");
            for (int i = 0; i < packs.Length; i++)
            {
                packs[i] = packs[i].Replace("<URL>http://localhost/p.msi", "<URL>" + package);
            }

            string plugins = this.support.WritePacks("plugins.xml", packs);
            string locations = this.support.Write("locations.xml", string.Format(
                "<Locations>\n <Location>\n  <Name>Europe</Name>\n  <Program>\n   <ProgramName>mcaca</ProgramName>\n   <List>\n    <ListName>plugins</ListName>\n    <URL>{0}</URL>\n   </List>\n  </Program>\n </Location>\n</Locations>", plugins));
            // Registering the locations file here gives the updater its one location, Europe,
            // whose mcaca plugins list is the file written above.
            using (var key = this.support.Key(Commons.CheckForUpdatesRegKey))
            {
                key.SetValue(Commons.LocationListURLRegValue, locations);
            }
            // An Uninstall key under the caller's GUID marks it as installed, and the Wow6432Node
            // Uninstall key is created empty so both uninstall views exist.
            this.support.Key("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + CallerGuid).Dispose();
            this.support.Key("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall").Dispose();
            using (var key = this.support.Key(McAca.RegKey))
            {
                key.SetValue("Version", "20.2.0.15");
            }

            string bin = Path.Combine(this.support.Folder, "bin");
            Directory.CreateDirectory(bin);
            // The script writes its arguments over the ran file and exits with exitCode. chmod
            // then makes it executable, and putting bin first on PATH means an msiexec.exe started
            // by name resolves to it.
            File.WriteAllText(Path.Combine(bin, "msiexec.exe"), "#!/bin/sh\necho \"$@\" > \"" + this.Ran + "\"\nexit " + exitCode + "\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(bin, "msiexec.exe") + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + this.path);
        }

        /// <summary>
        /// Builds the update pack: a new GUID named BelviLix Tools that replaces the given GUID,
        /// with size 9 and an mcaca range of 20.1 to 21.
        /// </summary>
        private static string Update(string replaces = CallerGuid)
        {
            return TestSupport.Pack(NewGuid, "BelviLix Tools", replaces, size: 9, programs: TestSupport.Program("mcaca", "20.1", "21"));
        }

        // on Linux a process exits with 8 bits, so 1602 and 3010 can't come from a real installer here
        [Theory]
        [InlineData(0, 0)]
        [InlineData(1, -1)]
        public void CheckInstallsTheUpdateAndReturnsTheInstallerResult(int installerExit, int expected)
        {
            this.Server(installerExit, Update());

            // The caller GUID goes in lower case without braces while Replaces holds the braced
            // upper form, so finding the update depends on both forms naming the same id. Check
            // also sets the user agent and platform asserted below.
            int result = new BelviLix.Plugins.Updater.PluginUpdater("mcaca", "BelviLix Tools", CallerGuid.ToLower().Trim('{', '}'), string.Empty, string.Empty, false).Check(false, false);

            Assert.Equal(expected, result);
            // The installer is started with /i first, and its arguments name the pack, whose
            // FileName is BelviLix Tools.msi.
            Assert.StartsWith("/i", File.ReadAllText(this.Ran));
            Assert.Contains("BelviLix Tools", File.ReadAllText(this.Ran));
            Assert.Equal("PluginUpdater/2017.5/BelviLixTools", Commons.UserAgentValue);
            Assert.Equal(SettingsStorage.Platform.MCACA, SettingsPluginMgr.Platform);
        }

        [Fact]
        public void CheckWithoutUpdateRunsNothing()
        {
            // The only pack with a Replaces entry replaces OtherGuid, and the caller's own pack is
            // merely listed. So there is no update: Check returns 0 and ran is never written.
            this.Server(0, Update(OtherGuid), TestSupport.Pack(CallerGuid, "Installed"));

            int result = new BelviLix.Plugins.Updater.PluginUpdater("mcaca", "BelviLix Tools", CallerGuid, string.Empty, string.Empty, false).Check(false, false);

            Assert.Equal(0, result);
            Assert.False(File.Exists(this.Ran));
        }

        [Fact]
        public void CheckFailsWhenTheDownloadDoesNotMatch()
        {
            // Declaring 99 bytes for the 9-byte package makes the download check fail, so Check
            // returns -1 without starting the installer.
            this.Server(0, Update().Replace("<FileSize>9<", "<FileSize>99<"));

            int result = new BelviLix.Plugins.Updater.PluginUpdater("mcaca", "BelviLix Tools", CallerGuid, string.Empty, string.Empty, false).Check(false, false);

            Assert.Equal(-1, result);
            Assert.False(File.Exists(this.Ran));
            // Removes the temp-path file named after the pack's FileName so it doesn't linger for
            // later runs.
            File.Delete(Path.GetTempPath() + "\\BelviLix Tools.msi");
        }

        [Fact]
        public void DisplayListGroupsNewUpdatedAndInstalledNewestFirst()
        {
            // Older isn't installed and has no DocumentURL, Newest has the latest date, Update
            // replaces the caller, and the caller's pack is installed. The expected order puts new
            // plugins newest first (2026-06-01 before 2025-01-01), then updates, then installed
            // plugins.
            this.Server(0,
                TestSupport.Pack(OtherGuid, "Older", date: "2025-01-01").Replace("<DocumentURL>doc</DocumentURL>", string.Empty),
                Update(),
                TestSupport.Pack(CallerGuid, "Installed"),
                TestSupport.Pack("{99999999-AAAA-BBBB-CCCC-DDDDDDDDDDDD}", "Newest", date: "2026-06-01"));
            // Platform is static, and here it is set directly instead of through Check.
            SettingsPluginMgr.Platform = SettingsStorage.Platform.MCACA;

            var updates = new PluginUpdates();
            updates.SetProgramAndReadLocations("mcaca");
            updates.CheckPluginUpdates(false);

            var list = updates.AllPluginDisplayList;
            Assert.Equal(new[] { "Newest", "Older", "BelviLix Tools", "Installed" }, list.Select(m => m.Name));
            Assert.Equal(new[] { "New Plugins", "New Plugins", "Plugin Updates", "Installed Plugins" }, list.Select(m => m.PluginType));
            // The update's PreviousInstallGuid comes from its Replaces entry.
            Assert.Equal(CallerGuid, list[2].PreviousInstallGuid);
            Assert.Equal(SettingsStorage.PluginStatus.Installed, list[3].PluginStatus);
        }

        [Fact]
        public void LocalDevelopmentServerReplacesTheRegistryUrl()
        {
            this.Server(0, Update());
            // With the switch on, the reader asks localhost instead of the registry URL set by
            // Server. The listener answers a single request with one location named Local, so
            // getting Local rather than Europe shows which source was read.
            Commons.UseLocalDevelopmentServer = true;
            using (var listener = new System.Net.HttpListener())
            {
                listener.Prefixes.Add("http://localhost:80/product/updatelocations/");
                listener.Start();
                listener.BeginGetContext(ar =>
                {
                    var context = listener.EndGetContext(ar);
                    byte[] body = System.Text.Encoding.UTF8.GetBytes("<Locations>\n <Location>\n  <Name>Local</Name>\n </Location>\n</Locations>");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);

                var reader = new LocationReader { Program = "mcaca" };
                reader.ReadLocations();

                Assert.Equal(new[] { "Local" }, reader.GetLocations());
            }
        }

        [Fact]
        public void DisciplineSettingsDefaultToTrueAndKeepWhatIsWritten()
        {
            SettingsPluginMgr.Platform = SettingsStorage.Platform.MCACA;
            // An empty Diciplines key under the current user holds no stored values, so every
            // discipline reads as true.
            this.support.Key("Software\\Welvidor Oy\\Plugin Manager\\mcaca\\Diciplines", true).Dispose();
            var settings = new SettingsStorage();

            Assert.True(settings.Room);
            Assert.Equal(Utility.AllDisciplines(), settings.UsedDisciplines());

            // The setters write through at once: fresh instances read Room as false and drop Room
            // and Sewerage from the used list, keeping the rest in AllDisciplines order.
            settings.Room = false;
            settings.Sewerage = false;

            Assert.False(new SettingsStorage().Room);
            Assert.Equal(Utility.AllDisciplines().Except(new[] { "Room", "Sewerage" }), new SettingsStorage().UsedDisciplines());
        }

        [Fact]
        public void VersionsTakeTheFormInstallPackCompareReads()
        {
            using (var key = this.support.Key(McAca.RegKey))
            {
                key.SetValue("Version", "21.3.0.120");
            }

            Assert.Equal("21.3", McAca.GetVersion());
            Assert.Equal("20.2", McRev.GetVersion("20.2.1", "2021"));
            Assert.Equal("21.4", McRev.GetVersion("4", "2021"));
        }
    }
}
