namespace ICSharpCode.SharpZipLib.Core
{
    /// <summary>
    /// Defines a way of transforming a filename from a local to a zip file representation for archiving.
    /// A class implementing this interface can be used with the ZipFile class when updating the file
    /// within the archive.
    /// </summary>
	public interface INameTransform
	{
        /// <summary>
        /// Given a file name determine the corresponding name in an archive.
        /// </summary>
        /// <param name="name">The name to transform.</param>
        /// <returns>The transformed file name.</returns>
        string TransformFile(string name);

        /// <summary>
        /// Given a directory name determine the corresponding name in archive
        /// </summary>
        /// <param name="name">The directory to transform.</param>
        /// <returns>The transformed name.</returns>
        string TransformDirectory(string name);
	}
}
