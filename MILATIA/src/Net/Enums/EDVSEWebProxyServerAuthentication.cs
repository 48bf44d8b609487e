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
		Custom = 2,

		/// <summary>
		/// Use custom credentials with basic authentication
		/// </summary>
		Basic = 3,

		/// <summary>
		/// Use custom credentials with digest authentication
		/// </summary>
		Digest = 4
		}
	}
