using System.CodeDom.Compiler;
using System.IO;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines facilities for data storage when updating Zip archives.
	/// </summary>
	[GeneratedCode("ICSharpCode.SharpZipLib", "Alex Sample / Kim Example")]
	public interface IArchiveStorage
	{
		/// <summary>
		/// Gets a temporary output <see cref="Stream"/> for performing updates on.
		/// </summary>
		/// <returns></returns>
		Stream GetTemporaryOutput();

		/// <summary>
		/// Converts a temporary <see cref="Stream"/> to its final form.
		/// </summary>
		/// <returns>Returns a <see cref="Stream"/> that can be used to read
		/// the final storage for the archive.</returns>
		Stream ConvertTemporaryToFinal();

		/// <summary>
		/// Make a temporary copy of the original archive.
		/// </summary>
		/// <returns>Returns a <see cref="Stream"/> that can be used to read
		/// the temporary copy of the archive.</returns>
		Stream MakeTemporaryCopy(Stream stream);

		/// <summary>
		/// Return a <see cref="Stream"/> suitable for performing direct updates on the
		/// original archive.
		/// </summary>
		/// <param name="stream">The original archive <see cref="Stream"/>.</param>
		/// <returns>Returns a <see cref="Stream"/> suitable for direct updating.</returns>
		/// <remarks>If this method returns null then direct updating is not supported.</remarks>
		Stream OpenForDirectUpdate(Stream stream);

		/// <summary>
		/// Disposes this instance.
		/// </summary>
		void Dispose();

		/// <summary>
		/// Gets a value indicating the <see cref="FileUpdateMode"/> applicable.
		/// </summary>
		FileUpdateMode UpdateMode { get; }
	}
}
