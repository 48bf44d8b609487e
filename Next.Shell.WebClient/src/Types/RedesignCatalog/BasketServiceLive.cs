/*
 * Builds an export Document from the parts and repair-time baskets of one session, using the live
 * web service client. This is the same process as the integration backend. The session id travels
 * in the SOAP header set up in the constructor. The export groups both baskets by the TypeId of
 * each item's first vehicle entry, and the empty-string key collects items without one.
 * DeleteBasketContent clears both baskets through the base Delete.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Next.Shell.WebClient.BasketWebServiceLive;
using Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket;

namespace Next.Shell.WebClient.Types.RedesignCatalog
{
    internal class BasketServiceLive : BasketService
    {
        private readonly BasketServices service;

        public BasketServiceLive(string sessionId) : base(sessionId)
        {
            this.service = new BasketServices
            {
                ManagedSoapHeaderValue = new ManagedSoapHeader { _SID = this.sessionId }
            };
        }

        /// <summary>
        /// Builds one export instance per vehicle type, plus a trailing group for parts and works
        /// that fit no vehicle.
        /// </summary>
        public override async Task<Document> CreateTcdbest3Aw3Async(int languageId)
        {
            // The two fetches run at the same time on pool threads. WhenAll rethrows a failure
            // from either one, and after it completes, .Result returns without blocking.
            var repairTimesTask = Task.Run(() => service.GetRepairTimesBasket_V2(languageId, 0));
            var partsTask = Task.Run(() => service.GetPartsBasketExtended_V2(languageId, 0));

            await Task.WhenAll(partsTask, repairTimesTask);

            var xmlDocument = new Document();

            // A null or empty VehicleInformation, or a null TypeId, maps to the empty string.
            // GroupBy keys are unique, so ToDictionary cannot hit a duplicate.
            var partsGroups = partsTask.Result.Items.GroupBy(p => p.VehicleInformation?.FirstOrDefault()?.TypeId ?? string.Empty)
                .ToDictionary(group => group.Key, group => group.ToList());

            var worksGroups = repairTimesTask.Result.Items.GroupBy(r => r.VehicleInformation?.FirstOrDefault()?.TypeId ?? string.Empty)
                .ToDictionary(group => group.Key, group => group.ToList());

            // Merging both key sets gives a type with only parts or only works its own instance.
            // HashSet order is not defined, so the vehicle instances come out in no fixed order.
            var groupKeys = new System.Collections.Generic.HashSet<string>();
            groupKeys.UnionWith(partsGroups.Keys);
            groupKeys.UnionWith(worksGroups.Keys);

            var instances = new InstanceCollection();

            var containsUniversal = groupKeys.Contains(string.Empty);

            if (containsUniversal)
            {
                // The empty key is handled after the loop so that the universal items form the
                // final instance.
                groupKeys.Remove(string.Empty);
            }

            var instanceIndex = 0;

            foreach (var key in groupKeys)
            {
                var instance = new Instance { Id = (instanceIndex++).ToString() };

                var position = 0;
                
                if (partsGroups.TryGetValue(key, out var parts))
                {
                    instance.Parts = new PartsCollection(parts.Select(p => new Part(position++, p)));
                    // Because of the post-increment above, this value is the instance's 1-based
                    // number; for example, Id "0" gets 1.
                    instance.VehicleInformation = new VehicleInformation(parts.First().VehicleInformation?.FirstOrDefault(), instanceIndex);
                }

                // The Select lambdas share this captured counter, so it is reset before the works
                // are numbered.
                position = 0;
                
                if (worksGroups.TryGetValue(key, out var works))
                {
                    instance.MainWorks = new MainWorkCollection(works.Select(w => new MainWork(position++, w)));

                    // The parts' vehicle data takes precedence; the first work supplies it only
                    // when the type had no parts.
                    instance.VehicleInformation = instance.VehicleInformation ?? new VehicleInformation(works.First().VehicleInformation?.FirstOrDefault(), instanceIndex);
                }

                instances.Add(instance);
            }

            if (containsUniversal)
            {
                var instance = new Instance { Id = (++instanceIndex).ToString() };
                
                var position = 0;
                
                // The universal instance gets parts and works only, and no VehicleInformation,
                // because its items carry no vehicle type.
                if (partsGroups.TryGetValue(string.Empty, out var parts))
                {
                    instance.Parts = new PartsCollection(parts.Select(p => new Part(position++, p)));
                }

                position = 0;

                if (worksGroups.TryGetValue(string.Empty, out var works))
                {
                    instance.MainWorks = new MainWorkCollection(works.Select(w => new MainWork(position++, w)));
                }

                instances.Add(instance);
            }

            xmlDocument.Instances = instances;

            return xmlDocument;
        }

        public override void DeleteBasketContent() => Delete(service);
    }
}
