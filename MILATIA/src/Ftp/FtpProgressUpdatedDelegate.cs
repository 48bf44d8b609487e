/*
 * Callback reporting how much was transferred against the total file size.
 */
namespace MILATIA.Ftp
	{
	public delegate void FtpProgressUpdatedDelegate(long transferredData, long fileSize);
	}
