/*
 * Builds a small update distribution on disk with DistributeCreator and checks the server tree it
 * writes. It also checks downloading through Downloader and WebDownloader against a Python update
 * server, and the lazy path that stages Setup files and installs them later. Further tests cover
 * failures on tampered archives or wrong credentials, and ProcessManager on a compiled waiting
 * program. Each test makes its own Distribution in new directories, and tests that need the server
 * start it in a using block so the process ends with the test. The lazy-install test passes the
 * staged file list from the download phase to the install phase through a registry value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EvveVia.UpdateCore;
using Xunit;
using FileInfo = EvveVia.UpdateCore.FileInfo;

namespace RalvaLia.Tests
{
    /// <summary>EvveVia.UpdateCore(006) with the update server and msiexec stand-ins, and the lazy install of RalvaLia.Installer(008)</summary>
    public class UpdateTests
    {
        static readonly byte[] MsiSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

        /// <summary>A distribution with an App folder (a subfolder, an ignore list) and a lazily installed Setup folder.</summary>
        sealed class Distribution
        {
            /// <summary>
            /// Base is the creator's root, Client is where the App files belong locally, and
            /// Download is where the downloader stages files.
            /// </summary>
            public readonly string Base = CoreTests.NewDir(), Client = CoreTests.NewDir(), Download = CoreTests.NewDir();
            public readonly DistributeCreator Creator;

            public Distribution()
            {
                // skip.log is ignored by name and .pdb files by extension. settings.xml is still
                // distributed but flagged IgnoreIfExists, as the first test asserts.
                var app = new SubRoot("App", Client) { IgnoreFileNames = new[] { "skip.log" }, IgnoreFileExt = new[] { ".pdb" }, IgnoreFileIfExists = new[] { "settings.xml" } };
                // The true flag makes the Setup root lazily installed; its local target is
                // Client/Setup.
                Creator = new DistributeCreator(Base, app, new SubRoot("Setup", Path.Combine(Client, "Setup"), true));
                Creator.CreaateBaseFolder();
                Write("App/RalvaLia.exe", "program");
                Write("App/sub/data.txt", "data 1");
                Write("App/settings.xml", "<server/>");
                Write("App/Thumbs.db", "x");
                Write("App/skip.log", "x");
                Write("App/RalvaLia.pdb", "x");
                File.WriteAllBytes(Path.Combine(Creator.SourceBaseDir, "Setup", "app.msi"), MsiSignature.Concat(Encoding.ASCII.GetBytes("package")).ToArray());
                // Reads the source folders under SourceBaseDir and writes zipped files, per-root
                // info lists and MapFile.xml under TargetBaseDir.
                Creator.CreateDistFiles();
            }

            /// <summary>
            /// Relative paths use forward slashes, and missing parent folders are created first.
            /// </summary>
            public void Write(string relative, string text)
            {
                var path = Path.Combine(Creator.SourceBaseDir, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, text);
            }

            public string Server(string relative) { return Path.Combine(Creator.TargetBaseDir, relative); }

            /// <summary>
            /// Serves TargetBaseDir over HTTP with the same credentials as the ServerInfo returned
            /// through out. Tests later change UserPassword on that object to provoke failures.
            /// </summary>
            public StandIn StartServer(out ServerInfo server)
            {
                var port = StandIn.FreePort();
                server = new ServerInfo { Url = "http://127.0.0.1:" + port + "/", UserName = "update", UserPassword = "secret" };
                return new StandIn("UpdateServer/update_server.py", $"--port {port} --root \"{Creator.TargetBaseDir}\" --user update --password secret");
            }
        }

        [Fact]
        public void DistributeCreator_builds_the_server_tree_and_rebuilds_after_a_change()
        {
            var dist = new Distribution();
            // The list is sorted by ServerPath so the indexes used below are fixed: 0 is the exe,
            // 1 is settings.xml and 2 is sub/data.txt.
            var app = FileInfoList.Load(dist.Server("AppFileInfo.xml")).Files.OrderBy(f => f.ServerPath).ToArray();
            // Each ServerPath is the relative path plus ".zip". skip.log, the .pdb and Thumbs.db
            // are absent from the list.
            Assert.Equal(new[] { Path.Combine("App", "RalvaLia.exe.zip"), Path.Combine("App", "settings.xml.zip"), Path.Combine("App", "sub", "data.txt.zip") }, app.Select(f => f.ServerPath));
            Assert.All(app, f => Assert.True(File.Exists(dist.Server(f.ServerPath))));
            var data = app[2];
            // FilePath is the bare file name, while LocalPath keeps the subfolder under Client.
            Assert.Equal(new object[] { "data.txt", Path.Combine(dist.Client, "sub", "data.txt"), false, false }, new object[] { data.FilePath, data.LocalPath, data.IsLazeInstall, data.IgnoreIfExists });
            Assert.Equal(Hasher.GetMD5Hash(Path.Combine(dist.Creator.SourceBaseDir, "App", "sub", "data.txt")), data.Hash);
            Assert.True(app[1].IgnoreIfExists);
            Assert.True(FileInfoList.Load(dist.Server("SetupFileInfo.xml")).Files.Single().IsLazeInstall);
            var map = MapFilesXml.Load(dist.Server("MapFile.xml"));
            // MapFile lists one info file per root, each with the hash of that info file.
            Assert.Equal(new[] { "AppFileInfo.xml", "SetupFileInfo.xml" }, map.MapFiles.Select(f => f.ServerPath));
            Assert.Equal(Hasher.GetMD5Hash(dist.Server("AppFileInfo.xml")), map.MapFiles[0].Hash);

            // Each CreateDistFiles run adds a new folder under ExtractedBaseDir, with a same-named
            // folder under ExtractedZipBaseDir that holds that run's MapFile.xml.
            var firstRun = Directory.GetDirectories(dist.Creator.ExtractedBaseDir).Single();
            Assert.True(File.Exists(Path.Combine(firstRun, "App", "sub", "data.txt")));
            Assert.True(File.Exists(Path.Combine(dist.Creator.ExtractedZipBaseDir, Path.GetFileName(firstRun), "MapFile.xml")));

            dist.Write("App/sub/data.txt", "data 2");
            // Rebuilding after a source change adds a second run folder and stores the new hash of
            // data.txt.
            dist.Creator.CreateDistFiles();
            Assert.Equal(2, Directory.GetDirectories(dist.Creator.ExtractedBaseDir).Length);
            var changed = FileInfoList.Load(dist.Server("AppFileInfo.xml")).Files.Single(f => f.FilePath == "data.txt");
            Assert.Equal(Hasher.GetMD5Hash(Path.Combine(dist.Creator.SourceBaseDir, "App", "sub", "data.txt")), changed.Hash);
            Assert.NotEqual(data.Hash, changed.Hash);
        }

        /// <summary>The context of a UI thread that is blocked in a call: nothing posted to it runs.</summary>
        sealed class BlockedThreadContext : System.Threading.SynchronizationContext
        {
            /// <summary>
            /// Dropping every posted callback means any wait on work posted back to the calling
            /// context never finishes; the 30-second Join below turns such a wait into a failure
            /// instead of a hang.
            /// </summary>
            public override void Post(System.Threading.SendOrPostCallback d, object state) { }
        }

        [Fact]
        public void Downloader_updates_the_client_and_stages_lazy_files_then_the_installer_installs_them()
        {
            var dist = new Distribution();
            // The client starts with an identical exe, its own settings.xml and an outdated
            // data.txt.
            File.WriteAllText(Path.Combine(dist.Client, "RalvaLia.exe"), "program");
            File.WriteAllText(Path.Combine(dist.Client, "settings.xml"), "<mine/>");
            Directory.CreateDirectory(Path.Combine(dist.Client, "sub"));
            File.WriteAllText(Path.Combine(dist.Client, "sub", "data.txt"), "old data");
            ServerInfo server;
            using (dist.StartServer(out server))
            {
                var downloader = new Downloader(server, dist.Download);
                var fetched = new List<int>();
                // Records TotalCount from each progress event. The final value of 1 fits only
                // data.txt differing from the server, since settings.xml already exists and is
                // skipped.
                downloader.OnProgressCountChanged += (s, e) => fetched.Add(e.TotalCount);
                var maps = downloader.DownloadMap();
                Assert.Equal(new[] { "App", "Setup" }, maps.Keys.OrderBy(k => k));

                // 화면 스레드에서처럼: 호출한 스레드가 막혀 있는 동안 그 컨텍스트로 보낸 일은 실행되지 않는다
                Exception error = null;
                // Background thread, so a hung download cannot keep the test process alive.
                var uiThread = new System.Threading.Thread(() =>
                {
                    System.Threading.SynchronizationContext.SetSynchronizationContext(new BlockedThreadContext());
                    try { downloader.DownloadAndExtractFiles(maps["App"]); }
                    catch (Exception e) { error = e; }
                }) { IsBackground = true };
                uiThread.Start();
                Assert.True(uiThread.Join(30000));
                Assert.Null(error);
                Assert.Equal(1, fetched.Last());
                Assert.Equal("data 1", File.ReadAllText(Path.Combine(dist.Client, "sub", "data.txt")));
                Assert.Equal("<mine/>", File.ReadAllText(Path.Combine(dist.Client, "settings.xml")));
                // No data.txt_ is left beside the replaced file.
                Assert.False(File.Exists(Path.Combine(dist.Client, "sub", "data.txt_")));

                IEnumerable<FileInfo> lazy;
                // This overload stages lazy files under Download/LazeInstall/Setup and returns
                // them through lazy instead of copying them into Client.
                downloader.DownloadAndExtractFiles(maps["Setup"], out lazy);
                Assert.True(File.Exists(Path.Combine(dist.Download, "LazeInstall", "Setup", "app.msi")));
                Assert.False(File.Exists(Path.Combine(dist.Client, "Setup", "app.msi")));

                // 업데이트 프로그램이 남기는 설치 목록과 레지스트리 값
                var pack = Path.Combine(dist.Download, "LazeInstall.xml");
                FileInfoList.Save(new FileInfoList { Files = lazy.ToArray() }, pack);
                RegistryTool.SetValue("RalvaLia", "LazeInstall", pack);
            }

            // RalvaLia.Installer MainWindow.Install
            var log = Path.Combine(CoreTests.NewDir(), "msiexec.log");
            // Child processes started by the install inherit this variable, and the log it names
            // is searched below for the package path.
            Environment.SetEnvironmentVariable("MSIEXEC_LOG", log);
            string packFile = RegistryTool.GetValue("RalvaLia", "LazeInstall", string.Empty).ToString();
            var filesInPackFile = EvveVia.Configurations.XmlBaseSettings<FileInfoList>.Load(packFile, false);
            // A Downloader made from the pack file's folder alone installs the staged packages and
            // copies them to their local paths.
            new Downloader(Path.GetDirectoryName(packFile)).InstallAndCopyLazeInstallFiles(filesInPackFile.Files);
            RegistryTool.SetValue("RalvaLia", "LazeInstall", string.Empty);

            // After installing, the package is in Client/Setup, the staging folder is removed, and
            // the registry value holds an empty string. A missing value returns the given default.
            Assert.Contains(Path.Combine(dist.Download, "LazeInstall", "Setup", "app.msi"), File.ReadAllText(log));
            Assert.True(File.Exists(Path.Combine(dist.Client, "Setup", "app.msi")));
            Assert.False(Directory.Exists(Path.Combine(dist.Download, "LazeInstall", "Setup")));
            Assert.Equal("", RegistryTool.GetValue("RalvaLia", "LazeInstall", "none"));
            Assert.Equal("none", RegistryTool.GetValue("RalvaLia", "Missing", "none"));
        }

        [Fact]
        public void A_tampered_download_or_wrong_password_fails()
        {
            var dist = new Distribution();
            ServerInfo server;
            using (dist.StartServer(out server))
            {
                var zip = dist.Server(Path.Combine("App", "RalvaLia.exe.zip"));
                // Replaces the App exe archive with one holding different content, so its hash no
                // longer matches the info list.
                File.Delete(zip);
                var other = Path.Combine(CoreTests.NewDir(), "RalvaLia.exe");
                File.WriteAllText(other, "tampered");
                using (var archive = System.IO.Compression.ZipFile.Open(zip, System.IO.Compression.ZipArchiveMode.Create))
                    System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(archive, other, "RalvaLia.exe");

                var downloader = new Downloader(server, dist.Download);
                // Verification fails with this exact message, and no exe is written into Client.
                var error = Assert.Throws<Exception>(() => downloader.DownloadAndExtractFiles(downloader.DownloadMap()["App"]));
                Assert.Equal("다운받은 파일 검증 실패", error.Message);
                Assert.False(File.Exists(Path.Combine(dist.Client, "RalvaLia.exe")));

                server.UserPassword = "wrong";
                // A wrong password makes DownloadMap itself throw.
                Assert.Throws<Exception>(() => new Downloader(server, CoreTests.NewDir()).DownloadMap());
            }
        }

        [Fact]
        public void Missing_or_broken_package_is_not_installed()
        {
            var dir = CoreTests.NewDir();
            var downloader = new Downloader(dir);
            // A missing package throws FileNotFoundException; an unreadable one throws an
            // Exception whose message has the file name and "(Failed)".
            Assert.Throws<FileNotFoundException>(() => downloader.InstallMsiFile(Path.Combine(dir, "none.msi")));
            var broken = Path.Combine(dir, "broken.msi");
            File.WriteAllText(broken, "not a package");
            var error = Assert.Throws<Exception>(() => downloader.InstallMsiFile(broken));
            Assert.Equal("broken.msi 설치 중 오류가 발생하였습니다.(Failed)", error.Message);
        }

        [Fact]
        public void WebDownloader_uploads_a_file_and_a_string()
        {
            var dist = new Distribution();
            ServerInfo server;
            using (dist.StartServer(out server))
            {
                var client = new WebDownloader(server, dist.Download);
                var local = Path.Combine(dist.Creator.SourceBaseDir, "App", "RalvaLia.exe");
                // UploadAsync resolves to the MD5 of the uploaded file, equal to Hasher's value
                // for the local copy.
                Assert.Equal(Hasher.GetMD5Hash(local), client.UploadAsync("upload/RalvaLia.exe", local).Result);
                Assert.Equal("program", File.ReadAllText(dist.Server("upload/RalvaLia.exe")));

                var text = "마감 보고 2024";
                // Lowercase hex MD5 of the UTF-8 bytes without dashes, the form UploadStringAsync
                // returns.
                var md5 = BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
                Assert.Equal(md5, client.UploadStringAsync("upload/report.txt", text).Result);
                Assert.Equal(text, File.ReadAllText(dist.Server("upload/report.txt")));

                server.UserPassword = "wrong";
                // A wrong password yields "ERROR" as the result instead of throwing.
                Assert.Equal("ERROR", client.UploadStringAsync("upload/other.txt", text).Result);
            }
        }

        [Fact]
        public void ProcessManager_starts_finds_and_ends_a_program()
        {
            var dir = CoreTests.NewDir();
            var source = Path.Combine(dir, "waiter.c");
            // A C program that sleeps 60 seconds gives a process that stays running for the checks
            // below.
            File.WriteAllText(source, "#include <unistd.h>\nint main(void) { sleep(60); return 0; }\n");
            var program = Path.Combine(dir, "rvwaiter");
            System.Diagnostics.Process.Start("gcc", $"-o {program} {source}").WaitForExit();

            Assert.True(ProcessManager.ExcuteAp(program));
            // The second start returns false while the first instance is still running.
            Assert.False(ProcessManager.ExcuteAp(program));
            // Returns true even with an unrelated folder and ".exe" added to the name.
            Assert.True(ProcessManager.CheckAppExcute(CoreTests.NewDir(), "rvwaiter.exe"));
            // Returns false after 500 ms because the program is still sleeping; the next call ends
            // it, after which the wait succeeds and the check turns false.
            Assert.False(ProcessManager.WaitAppClosed("rvwaiter", 500));
            ProcessManager.WaitAppClosedOrKill("rvwaiter.exe", 500);
            Assert.True(ProcessManager.WaitAppClosed("rvwaiter", 500));
            Assert.False(ProcessManager.CheckAppExcute(dir, "rvwaiter"));
        }
    }
}
