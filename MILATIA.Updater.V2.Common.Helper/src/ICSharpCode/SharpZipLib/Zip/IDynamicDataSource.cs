using System.CodeDom.Compiler;
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
    /// <summary>
    /// Represents a source of data that can dynamically provide
    /// multiple <see cref="Stream">data streams</see>.
    /// </summary>
	[GeneratedCode("ICSharpCode.SharpZipLib", "Alex Sample / Kim Example")]
    public interface IDynamicDataSource
    {
        /// <summary>
        /// Get a <see cref="Stream"/> containing the data for a <see cref="ZipEntry"/>.
        /// </summary>
        /// <param name="entry">The <see cref="ZipEntry"/> to source data for.</param>
        /// <param name="name">The name of the stream to obtain.</param>
        /// <returns>Returns a <see cref="Stream"/> for use when adding entries dyanmically.</returns>
        Stream GetSource(ZipEntry entry, string name);
    }
}
