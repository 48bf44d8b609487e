/*
 * Connection outcomes start at 1, so the default value 0 has no name.
 */
namespace MILATIA.Net.Enums
	{
	public enum EConnectionResult
		{
		Success = 1,
		Error = 2,
		ErrorPassword = 3,
		ErrorMultipleConnections = 4,
		ErrorNoCredentialsEntered = 5,
		ErrorInvalidAddress = 6
		}
	}
