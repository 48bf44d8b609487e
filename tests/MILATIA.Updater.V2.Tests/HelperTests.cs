/*
 * Tests the updater's helper logic, each test in a fresh temporary folder. It covers deflate
 * compression, zipping update files one archive per file, checksum lists, unzipping with an
 * optional password, refusing archive entries that leave the output folder, backup archives and
 * local logging. xUnit creates a new instance for each test, so the constructor rebuilds input
 * with a.dll and sub\b.txt every time, and Dispose deletes the whole root afterwards. In joins the
 * root with the given path parts.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using MILATIA.Compression;
using MILATIA.Updater.V2.Common.DataType.Web;
using MILATIA.Updater.V2.Common.Helper;
using MILATIA.Updater.V2.Common.Helper.Logging;
using Xunit;

namespace MILATIA.Updater.V2.Tests
{
    public class HelperTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly CommonHelperLogic logic = new CommonHelperLogic();

        string In(params string[] parts) => Path.Combine(new[] { root }.Concat(parts).ToArray());

        public HelperTests()
        {
            Directory.CreateDirectory(In("input", "sub"));
            File.WriteAllText(In("input", "a.dll"), "assembly a");
            File.WriteAllText(In("input", "sub", "b.txt"), "text b");
        }

        public void Dispose() => Directory.Delete(root, true);

        [Fact]
        public void ZipDeflatesBytesAndStreams()
        {
            var data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("update ", 1000)));
            var packed = Zip.Compress(data);
            // 1000 copies of "update " make 7000 bytes, so the packed form must be under 700
            // bytes.
            Assert.True(packed.Length < data.Length / 10);
            Assert.Equal(data, Zip.Decompress(packed));

            var compressed = new MemoryStream();
            // The stream overloads write into the output stream they are given, and the round trip
            // must return the same bytes.
            Zip.Compress(new MemoryStream(data), compressed);
            var decompressed = new MemoryStream();
            Zip.Decompress(compressed, decompressed);
            Assert.Equal(data, decompressed.ToArray());
        }

        [Fact]
        public void UpdateFilesAreZippedOneByOneChecksummedAndUnzipped()
        {
            // Each file becomes its own name.zip and keeps its subfolder: a.dll.zip and
            // sub\b.txt.zip.
            logic.ZipController.ZipUpdateFiles(In("input"), In("packed"));
            Assert.True(File.Exists(In("packed", "a.dll.zip")));
            Assert.True(File.Exists(In("packed", "sub", "b.txt.zip")));

            // Checksums are taken from the input files and sizes from the packed folder, keyed by
            // relative path, so there are two entries.
            logic.FileInfoController.CreateChecksums(In("input"), In("checksums.txt"), In("packed"));
            var checksums = ChecksumInfo.GetChecksumInfos(In("checksums.txt"));
            var b = checksums[Path.Combine("sub", "b.txt")];
            Assert.Equal(2, checksums.Count);
            // The checksum is the SHA-256 of the original bytes, written as upper-case hex without
            // dashes. CompressedFileSize is the zip file's length written as text.
            Assert.Equal(BitConverter.ToString(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("text b"))).Replace("-", ""), b.Checksum);
            Assert.Equal(new FileInfo(In("packed", "sub", "b.txt.zip")).Length.ToString(), b.CompressedFileSize);

            // An archive sealed with the password, as the update server's are.
            using (var zip = new ZipOutputStream(File.Create(In("packed", "c.txt.zip"))) { Password = "pw" })
            {
                zip.PutNextEntry(new ZipEntry("c.txt"));
                var c = Encoding.UTF8.GetBytes("secret c");
                zip.Write(c, 0, c.Length);
            }
            // The one password opens the protected c.txt.zip and is accepted for the plain
            // archives too. Each entry is written under the output folder by its relative path.
            logic.ZipController.UnzipUpdateFiles(In("packed"), In("unpacked"), "pw");
            Assert.Equal("assembly a", File.ReadAllText(In("unpacked", "a.dll")));
            Assert.Equal("text b", File.ReadAllText(In("unpacked", "sub", "b.txt")));
            Assert.Equal("secret c", File.ReadAllText(In("unpacked", "c.txt")));
        }

        [Fact]
        public void UnzipRefusesAnEntryOutsideTheOutput()
        {
            Directory.CreateDirectory(In("evil"));
            using (var zip = new ZipOutputStream(File.Create(In("evil", "x.zip"))))
                zip.PutNextEntry(new ZipEntry("../escaped.txt"));
            // The entry "../escaped.txt" would land beside the output folder, so the unzip throws
            // IOException and nothing is written outside.
            Assert.Throws<IOException>(() => logic.ZipController.UnzipUpdateFiles(In("evil"), In("out"), null));
            Assert.False(File.Exists(In("escaped.txt")));
        }

        [Fact]
        public void BackupFolderIsZippedIntoTheOutputUnderAFreeName()
        {
            logic.ZipController.ZipBackupFolder(In("input"), In("backup"));
            // A second backup of the same folder takes the next free name, input_1.zip, instead of
            // overwriting input.zip.
            logic.ZipController.ZipBackupFolder(In("input"), In("backup"));
            Assert.Equal(new[] { "input.zip", "input_1.zip" }, Directory.GetFiles(In("backup")).Select(Path.GetFileName).OrderBy(n => n));
            // The archive is written only into the output folder, not beside the source folder.
            Assert.False(File.Exists(In("input.zip")));
            // Entry names are relative to the zipped folder.
            using (var zip = new ZipFile(In("backup", "input.zip")))
                Assert.Equal(new[] { "a.dll", Path.Combine("sub", "b.txt") }, zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n));
        }

        [Fact]
        public void LoggingManagerWritesWarningsToTheirOwnFile()
        {
            var plugin = Guid.NewGuid().ToString("N");
            // A random plugin name keeps this test's log folder apart from every other one.
            var folder = LoggingManager.GetPluginLogDirectoryPath(plugin);
            try
            {
                // The warning goes only to warnings-yyyyMMdd.log. The error with its inner
                // exception and the argument line go to the plain yyyyMMdd.log.
                LoggingManager.LogMessageLocal(LogMessageType.Warning, plugin, new Exception("disk almost full"));
                LoggingManager.LogMessageLocal(LogMessageType.Error, plugin, new InvalidOperationException("outer", new Exception("inner cause")));
                LoggingManager.LogCommandLineArgumens(new[] { "/silent", "/app:1" }, plugin);
                var day = DateTime.Now.ToString("yyyyMMdd");
                var warnings = File.ReadAllText(Path.Combine(folder, "warnings-" + day + ".log"));
                var log = File.ReadAllText(Path.Combine(folder, day + ".log"));
                Assert.Contains("disk almost full", warnings);
                Assert.DoesNotContain("disk almost full", log);
                // Inner exceptions are logged with their depth, here 1 for the single inner cause.
                Assert.Contains("Exception-InnerLevel: 1", log);
                Assert.Contains("inner cause", log);
                // Arguments are joined with " | " after the commandLineArgs label.
                Assert.Contains("commandLineArgs: /silent | /app:1", log);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }
    }
}
