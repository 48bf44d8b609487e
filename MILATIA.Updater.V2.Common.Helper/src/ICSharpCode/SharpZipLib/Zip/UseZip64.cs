namespace ICSharpCode.SharpZipLib.Zip
{
    /// <summary>
    /// Determines whether Zip64 extensions are supported, used or disabled within an archive.
    /// </summary>
    public enum UseZip64
	{
		/// <summary>
		/// ZIP64 extensions will never be used
		/// </summary>
		/// If ZIP64 is required then none the less it will be used regardless.
		Off,

		/// <summary>
		/// ZIP64 extensions will always be supported and used.
		/// </summary>
		On,

		/// <summary>
		/// ZIP64 will be used when required
		/// </summary>
		Dynamic
	};
}
