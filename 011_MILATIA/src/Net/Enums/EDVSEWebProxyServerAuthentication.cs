namespace MILATIA.Net.Enums
	{
	/// <summary>
	/// Authentication type used with web proxy server
	/// </summary>
	public enum EDVSEWebProxyServerAuthentication
		{
		/// <summary>
		/// Use the network default credentials
		/// </summary>
		None = 0,

		/// <summary>
		/// Use windows authentication to authenticate
		/// </summary>
		Windows = 1,

		/// <summary>
		/// Use custom authentication to authenticate
		/// with proxy server
		/// </summary>
		Custom = 2
		}
	}
