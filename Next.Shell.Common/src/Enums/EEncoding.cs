/*
 * Two text encodings; UTF8 has value zero, ANSI one.
 */
namespace Next.Shell.Common.Enums
{
    public enum EEncoding
    {
        UTF8,
        ANSI
    }
}
