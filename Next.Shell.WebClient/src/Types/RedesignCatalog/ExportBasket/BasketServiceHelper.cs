/*
 * Picks out which numbered basket service URL matches a host and sets one of three flags from that
 * URL's key.
 */
using System.Linq;
using System.Collections.Generic;
namespace Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket
{
    class BasketServiceHelper
    {
        public bool IsLive { get;private set;}
        public bool IsIntegration { get; private set; }
        public bool IsTest { get; private set; }
        public BasketServiceHelper(IDictionary<string, string> urls, string host)
        {
            // Only the first URL whose value contains the host counts; if none match, all three
            // flags stay false. Contains compares case-sensitively.
            foreach (var u in urls)
            {
                if (u.Value.Contains(host))
                {
                    IsLive = u.Key == 47.ToString();
                    IsIntegration = u.Key == 48.ToString();
                    IsTest = u.Key == 1001.ToString();
                    break;
                }
            }
        }
    }
}
