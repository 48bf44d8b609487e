/*
 * Availability codes as an enum with explicit values 0 to 7.
 */
namespace WebServiceCommon.Enums
{
    /// <summary>
    /// Defines the different availibility codes.
    /// </summary>
    public enum EAvailabilityV1
    {
        /// <summary>
        /// Explicit numbers keep stored or sent values stable, and 0 is also what an unset field of
        /// this type holds.
        /// </summary>
        unbekannt = 0,
        verfuegbar = 1,
        nichtverfuegbar = 2,
        teilvefuergbar = 3,
        alternativlagerverfuegbar = 4,
        nochnichtangefragt = 5,
        nichtmehrlieferbar = 6,
        alternativlagerteilverfuegbar = 7,
    }
}
