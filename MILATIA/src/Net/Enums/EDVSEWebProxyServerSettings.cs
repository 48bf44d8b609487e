namespace MILATIA.Net.Enums
	{
	/// <summary>
	/// Represents web proxy server settings
	/// </summary>
	public enum EDVSEWebProxyServerSettings
		{
		/// <summary>
		/// Settings will come from IE
		/// </summary>
		IE = 1,

		/// <summary>
		/// Use custom settings to
		/// set up the web proxy server
		/// </summary>
		Custom = 2,

		/// <summary>
		/// Detect the web proxy server of the system
		/// </summary>
		Detect = 3
		}
	}
