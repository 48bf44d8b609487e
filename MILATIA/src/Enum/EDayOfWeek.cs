/*
 * Days as single bits, so several days combine into one value.
 */
using System;

namespace MILATIA.Enum
	{
    [Flags]
	public enum EDayOfWeek
		{
		/// <summary>
		/// Sunday is 1, not 0; Monday | Friday gives 34.
		/// </summary>
		Sunday = 1,
		Monday = 2,
		Tuesday = 4,
		Wednesday = 8,
		Thursday = 16,
		Friday = 32,
		Saturday = 64
		}
	}
