/*
 * Exercises the updater's common controller against a throwaway environment: registry values,
 * client config files, backing up and restoring an install folder, and fetching, unzipping and
 * copying update files by checksum. Each test works inside a using block around an Env and reaches
 * the controller through a new CommonLogic. Env.Folder takes a folder name followed by pairs of
 * relative path and content, and returns the folder's path. Env.AddVersion publishes an
 * application version with optional config XML and file pairs. Copy results are checked two ways:
 * through the list of failed files CopyFiles returns, and through the per-file Details collection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Common.Logic;
using MILATIA.Updater.V2.Common.Logic.Controller;
using Xunit;

namespace MILATIA.Updater.V2.Core.Tests
{
    public class UpdaterCommonControllerTests
    {
        [Fact]
        public void RegistryValues_AreReadAndWrittenUnderTheUpdaterKey()
        {
            using (Env env = new Env())
            {
                UpdaterCommonController controller = new CommonLogic().UpdaterCommonController;

                controller.SetRegistryValue("ClientVersion", "2.5.0.0");

                Assert.Equal("2.5.0.0", controller.GetRegistryValue("ClientVersion", string.Empty));
                // A name that was never written falls back to the default passed in, here "none".
                Assert.Equal("none", controller.GetRegistryValue("ServiceVersion", "none"));
            }
        }

        [Fact]
        public void ClientConfig_SavedTwice_ReadsBackWithItsChildOnce()
        {
            using (Env env = new Env())
            {
                UpdaterCommonController controller = new CommonLogic().UpdaterCommonController;
                string folder = env.Folder("config");
                ClientConfig config = new ClientConfig
                {
                    ApplicationID = "Shell",
                    VersionNo = "1.0",
                    ChildClients = new List<ClientConfig> { new ClientConfig { ApplicationID = "Catalog", VersionNo = "2.0" } }
                };

                // Saving the same config twice must not duplicate the child, so the read-back has
                // exactly one child path, not two.
                controller.SaveClientConfig(config, folder);
                controller.SaveClientConfig(config, folder);
                ClientConfig read = controller.GetClientConfig(folder);

                Assert.Equal("1.0", read.VersionNo);
                Assert.Single(read.ChildClientsPaths);
                Assert.Equal("2.0", read.ChildClients.Single().VersionNo);
                // A folder with no saved config yields null rather than an empty config.
                Assert.Null(controller.GetClientConfig(env.Folder("empty")));
            }
        }

        [Fact]
        public void Backup_IsRestoredAndCompressed()
        {
            using (Env env = new Env())
            {
                UpdaterCommonController controller = new CommonLogic().UpdaterCommonController;
                // installPath holds a.txt with "a1" and bin\b.dll with "b1". The next three steps
                // change one file, delete another and add a third, so the restore has every case
                // to undo.
                string installPath = env.Folder("app", "a.txt", "a1", Path.Combine("bin", "b.dll"), "b1");

                controller.BackupCurrentVersion(installPath);
                File.WriteAllText(Path.Combine(installPath, "a.txt"), "a2");
                File.Delete(Path.Combine(installPath, "bin", "b.dll"));
                File.WriteAllText(Path.Combine(installPath, "bin", "extra.dll"), "added");

                // Restore puts back both the changed file and the deleted one, and it also removes
                // extra.dll, which was not in the backup.
                Assert.True(controller.RestoreBackup(installPath));
                Assert.Equal("a1", File.ReadAllText(Path.Combine(installPath, "a.txt")));
                Assert.Equal("b1", File.ReadAllText(Path.Combine(installPath, "bin", "b.dll")));
                Assert.False(File.Exists(Path.Combine(installPath, "bin", "extra.dll")));

                // Compression turns the backup into a single app_*.zip archive under the updater's
                // Backup folder in env.AppData.
                controller.CompressBackup(installPath);
                string archive = Directory.GetFiles(Path.Combine(env.AppData, "MILATIA GmbH", "Updater", "Backup"), "app_*.zip").Single();
                using (ZipFile zip = new ZipFile(archive))
                {
                    // Entry names are relative to the install folder and use forward slashes;
                    // extra.dll is absent because the restore removed it before compressing.
                    Assert.Equal(new[] { "a.txt", "bin/b.dll" }, zip.Cast<ZipEntry>().Select(x => x.Name).OrderBy(x => x));
                }

                // Once compressed, no backup is left to restore, so RestoreBackup reports false.
                Assert.False(controller.RestoreBackup(installPath));
            }
        }

        [Fact]
        public void UpdateFiles_AreFoundByChecksumDownloadedUnzippedAndCopied()
        {
            using (Env env = new Env())
            {
                // The null is the version's config XML. On the server, same.txt matches the local
                // copy, changed.txt has new content and bin\added.dll does not exist locally.
                env.AddVersion("Shell", "2.0.0.0", null, "same.txt", "same", "changed.txt", "new", Path.Combine("bin", "added.dll"), "added");
                string installPath = env.Folder("app", "same.txt", "same", "changed.txt", "old");
                CommonLogic logic = new CommonLogic();
                DataDownloadInformation information = new DataDownloadInformation
                {
                    ApplicationClientConfig = new ClientConfig { ApplicationID = "Shell", InstallPath = installPath },
                    CurrentVersion = "2.0.0.0",
                    DownloadDataFolderPath = env.Folder("download"),
                    FilesToDownload = logic.UpdaterCommonController.GetFileNamesToDownload(installPath, logic.WebServiceController.GetHashcodeFile("Shell", "2.0.0.0")),
                    UpdaterURL = logic.WebServiceController.GetActiveDataURL()
                };
                // Only files whose server checksum differs from the local file, or that are
                // missing locally, are listed. same.txt matches and is skipped, leaving added.dll
                // and changed.txt.
                Assert.Equal(new[] { Path.Combine("bin", "added.dll"), "changed.txt" }, information.FilesToDownload.Select(x => x.FileName).OrderBy(x => x));

                // Each listed file is fetched from UpdaterURL and written, unpacked, into
                // DownloadDataFolderPath under its relative path.
                logic.UpdaterCommonController.DownloadFiles(information);
                // The download folder holds the server's content as plain text, not as a zip.
                Assert.Equal("new", File.ReadAllText(Path.Combine(information.DownloadDataFolderPath, "changed.txt")));

                // CopyFiles returns the files it could not copy and records a Details entry for
                // each file it handles.
                List<FileInfo> failed = logic.UpdaterCommonController.CopyFiles(information.DownloadDataFolderPath, installPath, information);

                Assert.Empty(failed);
                Assert.Equal("new", File.ReadAllText(Path.Combine(installPath, "changed.txt")));
                Assert.Equal("added", File.ReadAllText(Path.Combine(installPath, "bin", "added.dll")));
                // Every detail ends as Copied, since nothing failed.
                Assert.All(information.Details, x => Assert.Equal(EFileState.Copied, x.FileState));
                // After the copy every local checksum matches the server's, so a second comparison
                // finds nothing to fetch.
                Assert.Empty(logic.UpdaterCommonController.GetFileNamesToDownload(installPath, logic.WebServiceController.GetHashcodeFile("Shell", "2.0.0.0")));
            }
        }

        [Fact]
        public void DownloadFailure_IsReportedInTheState()
        {
            using (Env env = new Env())
            {
                // The server has only a.txt, so the request for missing.txt must fail.
                env.AddVersion("Shell", "2.0.0.0", null, "a.txt", "a");
                DataDownloadInformation information = new DataDownloadInformation
                {
                    ApplicationClientConfig = new ClientConfig { ApplicationID = "Shell" },
                    CurrentVersion = "2.0.0.0",
                    DownloadDataFolderPath = env.Folder("download"),
                    FilesToDownload = new List<FileInformation> { new FileInformation { FileName = "a.txt" }, new FileInformation { FileName = "missing.txt" } },
                    UpdaterURL = env.Server.BaseUrl + "data"
                };

                new CommonLogic().UpdaterCommonController.DownloadFiles(information);

                // A single failed file marks the whole update DownloadFailed. The failing detail
                // keeps its exception for reporting, while a.txt is still handled.
                Assert.Equal(EUpdateState.DownloadFailed, information.UpdateState);
                Assert.Equal(EFileState.DownloadError, information.Details.Single(x => x.FileName == "missing.txt").FileState);
                Assert.NotNull(information.Details.Single(x => x.FileName == "missing.txt").Exception);
            }
        }

        [Fact]
        public void CopyFailure_LeavesTheFileAndReportsIt()
        {
            using (Env env = new Env())
            {
                // source holds a\x.txt and b.txt, both with the content "new".
                string source = env.Folder("download", Path.Combine("a", "x.txt"), "new", "b.txt", "new");
                // A file where the folder should go: x.txt cannot be written.
                string installPath = env.Folder("app", "a", "old");
                DataDownloadInformation information = new DataDownloadInformation();

                // The copy carries on past a failure: x.txt is returned as failed and marked
                // CopyIgnoringLater, while b.txt is still copied.
                List<FileInfo> failed = new CommonLogic().UpdaterCommonController.CopyFiles(source, installPath, information);

                Assert.Equal("x.txt", failed.Single().Name);
                // Detail file names are paths relative to the source folder, hence
                // Path.Combine("a", "x.txt").
                Assert.Equal(EFileState.CopyIgnoringLater, information.Details.Single(x => x.FileName == Path.Combine("a", "x.txt")).FileState);
                Assert.Equal(EFileState.Copied, information.Details.Single(x => x.FileName == "b.txt").FileState);
            }
        }

        [Fact]
        public void CopyFiles_OnAWorkerThread_AddsEachDetailAndItsNotificationUnderTheViewsLock()
        {
            using (Env env = new Env())
            {
                string source = env.Folder("download", "a.txt", "new");
                string installPath = env.Folder("app");
                UpdaterCommonController controller = new CommonLogic().UpdaterCommonController;
                DataDownloadInformation information = new DataDownloadInformation();
                List<object> received = new List<object>();
                information.Details.CollectionChanged += (sender, e) => received.AddRange(e.NewItems.Cast<object>());
                // CopyFiles runs on its own thread so the test thread can hold the collection's
                // lock in the meantime.
                Thread worker = new Thread(() => controller.CopyFiles(source, installPath, information));

                // Held as a view holds it while it reads: the worker's add and its notification wait.
                lock (information.Details.SyncLock)
                {
                    worker.Start();
                    // Join timing out after 500 ms shows the worker is blocked on SyncLock.
                    // Neither the item nor its CollectionChanged notification has appeared yet.
                    Assert.False(worker.Join(500));
                    Assert.Empty(information.Details);
                    Assert.Empty(received);
                }

                // Releasing the lock lets the add and its notification through, and the
                // notification carries the ProgressDetail for a.txt.
                worker.Join();
                Assert.Equal("a.txt", ((ProgressDetail)received.Single()).FileName);
                Assert.Equal(EFileState.Copied, information.Details.Single().FileState);
            }
        }
    }
}
