/*
 * Numeric result codes for adding a connection; zero means no error.
 */
namespace MILATIA.Net.Enums
	{
	public enum EAddConnectionErrors
		{
		NO_ERROR = 0,
		PASSWORD_NOTCORRECT = 86,
		MULTIPLE_CONNECTION_ERROR = 1219,
		ERROR_INVALID_ADDRESS = 487
		}
	}
