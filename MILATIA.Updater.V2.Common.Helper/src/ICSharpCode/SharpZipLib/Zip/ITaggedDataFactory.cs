using System.CodeDom.Compiler;

namespace ICSharpCode.SharpZipLib.Zip
{
	[GeneratedCode("ICSharpCode.SharpZipLib", "Alex Sample / Kim Example")]
	internal interface ITaggedDataFactory
	{
		ITaggedData Create(short tag, byte[] data, int offset, int count);
	}
}
