using System.CodeDom.Compiler;
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
    /// <summary>
    /// Represents a source of data that can provide only one <see cref="Stream"/> of data at a time.
    /// </summary>
	[GeneratedCode("ICSharpCode.SharpZipLib", "Alex Sample / Kim Example")]
    public interface IStaticDataSource
    {
        /// <summary>
        /// Get a <see cref="Stream"/> containing the data
        /// to add.
        /// </summary>
        /// <returns>Returns a <see cref="Stream"/> for use when adding entries statically.</returns>
        Stream GetSource();
    }
}
