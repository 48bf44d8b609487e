/*
 * Bundles the web clients, authority, logger, host and language id that a catalog controller
 * needs.
 */
using System;
using Next.Shell.WebClient.Interfaces;
using TM.NutShell.Common.Logging;

namespace Next.Shell.WebClient.Types.NextCatalog
{
    public class NextControllerParameters
    {
        /// <summary>
        /// Leaves every property at its default, for callers that fill the set through the setters.
        /// </summary>
        public NextControllerParameters() { }
        /// <summary>
        /// Only login, dms and authority are checked; a null log is stored as is, so LogClient may
        /// be null afterwards.
        /// </summary>
        public NextControllerParameters(IWebClient login
                                      , IWebClient dms
                                      , IAuthority authority
                                      , IWebClient log
                                      , short currentLanguageId)
        {
            // The checks run before any assignment, so a failing argument leaves no property half
            // set.
            if (login == null)
            {
                throw new ArgumentNullException("NextControllerParameters - Argument: login");
            }

            if (dms == null)
            {
                throw new ArgumentNullException("NextControllerParameters - Argument: dms");
            }

            if (authority == null)
            {
                throw new ArgumentNullException("NextControllerParameters - Argument: authority");
            }

            LogClient = log;
            LoginClient = login;
            DmsClient = dms;
            Authority = authority;
            CurrentLanguageId = currentLanguageId;
        }

        /// <summary>
        /// Neither constructor sets Logger or Host; callers assign them after construction.
        /// </summary>
        public ITracer Logger { get; set; }

        public string Host { get; set; }

        public IWebClient LoginClient { get; set; }

        public IWebClient DmsClient { get; set; }

        public IWebClient LogClient { get; set; }

        public IAuthority Authority { get; set; }

        /// <summary>
        /// Stored unchanged from the constructor argument, with no range check.
        /// </summary>
        public short CurrentLanguageId { get; set; }
    }
}
