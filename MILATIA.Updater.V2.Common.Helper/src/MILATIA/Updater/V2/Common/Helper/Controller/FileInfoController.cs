using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace MILATIA.Updater.V2.Common.Helper.Controller
{
    /// <summary>
    /// Controller class handling file and directory information.
    /// </summary>
    public class FileInfoController
    {
        private CommonHelperLogic commonHelperLogic;

        /// <summary>
        /// Constructor of <see cref="FileInfoController"/>.
        /// </summary>
        /// <param name="logic"><see cref="CommonHelperLogic"/> instance that owns this controller.</param>
        public FileInfoController(CommonHelperLogic logic)
        {
            commonHelperLogic = logic;
        }

        /// <summary>
        /// Create checksums of files in a directory.
        /// </summary>
        /// <param name="inputFileDirectory"><c>string</c> Full path of the directory to<br/> create the checksums from.</param>
        /// <param name="outputFile"><c>string</c> Output file into which the <br/>checksums will be saved.</param>
        /// <param name="outputDataDirectory">Path to where the compressed data files are located.</param>
        public void CreateChecksums(string inputFileDirectory, string outputFile, string outputDataDirectory)
        {
            string[] files = GetAllFiles(inputFileDirectory);

            using (StreamWriter sw = File.CreateText(string.Format("{0}", outputFile)))
            {
                foreach (var filepath in files)
                {
                    // The 100 MB buffer is allocated for every file, however small the file is.
                    using (BufferedStream bs = new BufferedStream(File.OpenRead(filepath), 100 * 1024 * 1024)) //100MB buffer
                    {
                        SHA256Managed sha = new SHA256Managed();
                        byte[] hash = sha.ComputeHash(bs);

                        // Gives the path relative to inputFileDirectory, which is the key of the
                        // checksum line.
                        var localPath = TrimPathFromDirectory(filepath, inputFileDirectory);

                        // One line per file as path;HEX-SHA256;size, e.g.
                        // "bin\a.dll;9F86...;1234", where the size is that of the packed .zip and
                        // not the source file.
                        var hashLine = string.Format("{0};{1};{2}",
                            localPath,
                            BitConverter.ToString(hash).Replace("-", string.Empty),
                            new FileInfo(string.Format("{0}", GetPath(outputDataDirectory, localPath) + @".zip")).Length);

                        sw.WriteLine(hashLine);
                    }
                }
            }
        }

        /// <summary>
        /// Get all files from a directory and its sub directories.
        /// </summary>
        /// <param name="searchDirectory"></param>
        /// <returns></returns>
        public string[] GetAllFiles(string searchDirectory)
        {
            return GetAllFiles(searchDirectory, false, string.Empty);
        }

        /// <summary>
        /// Get all files from a directory and its sub directories.
        /// </summary>
        /// <param name="searchDirectory"></param>
        /// <param name="trimRoot"></param>
        /// <returns></returns>
        public string[] GetAllFiles(string searchDirectory, bool trimRoot)
        {
            return GetAllFiles(searchDirectory, trimRoot, searchDirectory);
        }

        /// <summary>
        /// Get all files from a directory and its sub directories.
        /// </summary>
        /// <param name="searchDirectory"></param>
        /// <param name="trimRoot"></param>
        /// <param name="rootPath"></param>
        /// <returns></returns>
        public string[] GetAllFiles(string searchDirectory, bool trimRoot, string rootPath)
        {
            //data to return
            List<string> returnData = new List<string>();

            // Files of a folder come before its subfolders, and the order follows what the file
            // system returns.
            string[] fileNames = Directory.GetFiles(searchDirectory);
            foreach (string fileName in fileNames)
            {
                var filepath = fileName;
                if (trimRoot)
                {
                    // Paths are trimmed against the first root passed in, not against each
                    // subfolder.
                    filepath = TrimPathFromDirectory(fileName, rootPath);
                }
                returnData.Add(filepath);
            }

            string[] subDirectoryPaths = Directory.GetDirectories(searchDirectory);
            foreach (string subDirectoryPath in subDirectoryPaths)
            {
                returnData.AddRange(GetAllFiles(subDirectoryPath, trimRoot, rootPath));
            }
            return returnData.ToArray();
        }

        /// <summary>
        /// Get the directory size of a directory with all its files and sub directories.
        /// </summary>
        /// <param name="searchDirectory"></param>
        /// <returns></returns>
        public long GetDirectorySize(string searchDirectory)
        {
            var files = GetAllFiles(searchDirectory);

            long directorySize = 0;
            foreach (string filePath in files)
            {
                FileInfo info = new FileInfo(filePath);
                directorySize += info.Length;
            }

            return directorySize;
        }

        /// <summary>
        /// Combine multiple <c>string</c> into a path and create the directory
        /// if it does not exist yet.
        /// </summary>
        /// <param name="pathValues"></param>
        /// <returns><c>string</c> Generated path.</returns>
        public string GetPath(params string[] pathValues)
        {

            string path = string.Empty;
            foreach (var pathValue in pathValues)
            {
                path = Path.Combine(path, pathValue);
            }

            // Creates only the parent folder of the last part, so the result can be used straight
            // away as a file path.
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return path;
        }

        /// <summary>
        /// Trim a path by a specific directory.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="trim"></param>
        /// <returns></returns>
        public string TrimPathFromDirectory(string path, string trim)
        {
            // Only removes trim and a separator; the trim argument must have no trailing separator
            // and must match the letter case of path, or path comes back unchanged.
            return path.Replace(trim + Path.DirectorySeparatorChar, string.Empty);
        }
    }
}
