/*
 * Turns a directory tree into per-file zip archives and back, and packs a whole folder into one
 * backup archive. ZipUpdateFiles writes each file to its own archive in a mirrored subfolder of
 * output, and UnzipUpdateFiles walks that same layout, extracting each archive's entries into the
 * matching subfolder. Paths come from the owner's FileInfoController: its TrimPathFromDirectory
 * gives paths relative to the input root, and its GetPath creates missing directories. Each
 * archive is opened, written and closed within one call, so no state is kept between calls.
 */
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;

namespace MILATIA.Updater.V2.Common.Helper.Controller
{
    /// <summary>
    /// Controller class handling zipping and unzipping of files.
    /// </summary>
    public class ZipController
    {
        /// <summary>
        /// Owner used to reach the shared FileInfoController for listing files and building paths.
        /// </summary>
        private readonly CommonHelperLogic commonHelperLogic;

        public ZipController(CommonHelperLogic commonHelperLogic)
        {
            this.commonHelperLogic = commonHelperLogic;
        }

        /// <summary>
        /// Throws IOException unless path resolves to a place inside baseDirectory, or inside the
        /// current directory when baseDirectory is null or empty. Both paths are made absolute
        /// first, so entry names with .. segments are judged by where they really land. A separator
        /// is appended to the base so that a base of C:\out does not accept C:\outside\x, and the
        /// prefix test ignores case.
        /// </summary>
        private static void EnsureInsideDirectory(string baseDirectory, string path)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? Directory.GetCurrentDirectory() : baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException(string.Format("Entry '{0}' is outside of the output directory.", path));
            }
        }

        /// <summary>
        /// Unzips a folder of compressed files.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <param name="password"></param>
        public void UnzipUpdateFiles(string input, string output, string password)
        {
            // Lists every file under input recursively; only names ending in lowercase .zip are
            // opened below, and all others are skipped.
            string[] filePaths = commonHelperLogic.FileInfoController.GetAllFiles(input);
            // Adding a separator and taking the directory name removes any trailing separator from
            // input, so TrimPathFromDirectory can match it.
            var directory = Path.GetDirectoryName(input + Path.DirectorySeparatorChar);
            foreach (string filePath in filePaths)
            {
                if (filePath.EndsWith(".zip"))
                {
                    ZipFile zf = null;
                    try
                    {
                        FileStream fs = File.OpenRead(filePath);
                        zf = new ZipFile(fs);
                        if (!String.IsNullOrEmpty(password))
                        {
                            zf.Password = password;		// AES encrypted entries are handled automatically
                        }
                        foreach (ZipEntry zipEntry in zf)
                        {
                            string entryFileName = zipEntry.Name;//incoming zipped file name

                            byte[] buffer = new byte[4096];     // 4K is optimum
                            Stream zipStream = zf.GetInputStream(zipEntry);

                            // Manipulate the output filename here as desired.
                            string fullZipToPath = Path.GetDirectoryName(commonHelperLogic.FileInfoController.TrimPathFromDirectory(filePath, directory));

                            // With input C:\in and archive C:\in\sub\a.dll.zip, the trimmed path
                            // is sub\a.dll.zip and its directory is sub, so entry a.dll must land
                            // in output\sub\a.dll. An archive lying directly in input gives an
                            // empty subfolder, and the check runs before any file is created.
                            EnsureInsideDirectory(output, Path.Combine(Path.Combine(output, fullZipToPath), entryFileName));

                            // GetPath creates output\sub when missing, and File.Create overwrites
                            // an existing file of the same name, so extracting again replaces
                            // earlier results.
                            using (FileStream fileStreamWriter = File.Create(commonHelperLogic.FileInfoController.GetPath(output, fullZipToPath, entryFileName)))
                            {
                                StreamUtils.Copy(zipStream, fileStreamWriter, buffer);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        if (zf != null)
                        {
                            zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                            zf.Close(); // Ensure we release resources
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Zips a folder or directory.
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="output"></param>
        public void ZipBackupFolder(string folder, string output)
        {
            // The archive is named after the folder and written into output.
            string target = Path.Combine(output, Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)));
            string outputFile = string.Format("{0}.zip", target);
            // If target.zip exists, the first free numbered name is used: with app.zip and
            // app_1.zip present, the loop stops at counter 2 and the archive becomes app_2.zip.
            if (File.Exists(outputFile))
            {
                int counter = 1;
                while (File.Exists(string.Format("{0}_{1}.zip", target, counter)))
                {
                    counter++;
                }
                outputFile = string.Format("{0}_{1}.zip", target, counter);
            }

            var filePaths = commonHelperLogic.FileInfoController.GetAllFiles(folder);

            //return if there are no files to zip
            if (filePaths == null || filePaths.Length == 0)
                return;

            // GetPath creates the output directory when missing; an empty folder has already
            // returned, so no archive file is made for it.
            using (ZipOutputStream zipStream = new ZipOutputStream(File.Create((commonHelperLogic.FileInfoController.GetPath(outputFile)))))
            {
                // Level 9 is the highest deflate level, trading speed for size.
                zipStream.SetLevel(9);

                foreach (string sourcePath in filePaths)
                {
                    // With folder C:\data, the file C:\data\x\y.txt becomes entry x\y.txt below.
                    FileInfo fileInfo = new FileInfo(sourcePath);

                    // Entry names are relative to folder, with the leading separator removed.
                    ZipEntry entry = new ZipEntry(sourcePath.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar));
                    entry.DateTime = fileInfo.LastWriteTime;
                    entry.Size = fileInfo.Length;
                    zipStream.PutNextEntry(entry);

                    byte[] buffer = new byte[4096];
                    using (FileStream streamFile = File.Open(sourcePath, FileMode.Open, FileAccess.Read))
                    {
                        StreamUtils.Copy(streamFile, zipStream, buffer);
                    }
                }

                zipStream.CloseEntry();
                zipStream.IsStreamOwner = true;
            }
        }

        /// <summary>
        /// Zips every file of the input directory into its own archive in the output directory.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        public void ZipUpdateFiles(string input, string output)
        {
            // Each file gets its own single-entry archive: C:\in\sub\a.dll becomes
            // output\sub\a.dll.zip holding entry a.dll. This is the layout UnzipUpdateFiles reads
            // back and the one CreateChecksums expects when it reads the size of each .zip file.
            string[] filePaths = commonHelperLogic.FileInfoController.GetAllFiles(input);
            // Same removal of a trailing separator as in UnzipUpdateFiles, so the trimmed paths
            // are relative to input.
            var directory = Path.GetDirectoryName(input + Path.DirectorySeparatorChar);
            foreach (string filePath in filePaths)
            {
                string outputFile = string.Format("{0}.zip", Path.GetFileName(filePath));

                var fullZipToPath = Path.GetDirectoryName(commonHelperLogic.FileInfoController.TrimPathFromDirectory(filePath, directory));

                // File.Create replaces an archive left from an earlier run.
                using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(commonHelperLogic.FileInfoController.GetPath(output, fullZipToPath, outputFile))))
                {
                    zipStream.SetLevel(9);

                    FileInfo fileInfo = new FileInfo(filePath);

                    ZipEntry entry = new ZipEntry(Path.GetFileName(filePath));
                    entry.DateTime = fileInfo.LastWriteTime;
                    entry.Size = fileInfo.Length;
                    zipStream.PutNextEntry(entry);

                    byte[] buffer = new byte[4096];
                    using (FileStream streamFile = File.Open(filePath, FileMode.Open, FileAccess.Read))
                    {
                        StreamUtils.Copy(streamFile, zipStream, buffer);
                    }

                    zipStream.CloseEntry();
                    zipStream.IsStreamOwner = true;
                }
            }
        }
    }
}
