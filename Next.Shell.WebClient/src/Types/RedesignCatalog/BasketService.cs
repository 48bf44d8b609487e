/*
 * Base for the basket backends: it rejects a blank session id up front, leaves building the export
 * and clearing to subclasses, and gives them one routine that empties both baskets.
 */
using System;
using System.Threading.Tasks;

using Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket;

namespace Next.Shell.WebClient.Types.RedesignCatalog
{
    internal abstract class BasketService
    {
        protected readonly string sessionId;

        protected BasketService(string sessionId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            {
                throw new ArgumentNullException(nameof(sessionId));
            }

            this.sessionId = sessionId;
        }

        public abstract Task<Document> CreateTcdbest3Aw3Async(int languageId);

        public abstract void DeleteBasketContent();
        
        /// <summary>
        /// The call is bound at run time, so any client that exposes both methods works here; a
        /// missing method throws only when it is called.
        /// </summary>
        protected void Delete(dynamic service)
        {
            service.DeletePartsBasket(0);
            service.DeleteRepairTimesBasket(0);
        }
    }
}
