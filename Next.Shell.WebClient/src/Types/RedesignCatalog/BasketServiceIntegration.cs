/*
 * Reads the two baskets of one session from the integration web service and turns them into an
 * export Document. The constructor builds a SOAP client whose header carries the session id, so
 * every later call runs in that session. Parts and repair times are grouped by vehicle type id,
 * giving one Instance per type and then one last Instance for items with no vehicle.
 * DeleteBasketContent passes the same client to the base Delete.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Next.Shell.WebClient.BasketWebServiceIntegration;
using Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket;

namespace Next.Shell.WebClient.Types.RedesignCatalog
{
    internal class BasketServiceIntegration : BasketService
    {
        private readonly BasketServices service;

        public BasketServiceIntegration(string sessionId) : base(sessionId)
        {
            this.service = new BasketServices
            {
                ManagedSoapHeaderValue = new ManagedSoapHeader { _SID = this.sessionId }
            };
        }

        public override async Task<Document> CreateTcdbest3Aw3Async(int languageId)
        {
            // Both calls run on pool threads at the same time. Awaiting WhenAll rethrows if either
            // call fails, and once it returns, .Result no longer blocks.
            var repairTimesTask = Task.Run(() => service.GetRepairTimesBasket_V2(languageId, 0));
            var partsTask = Task.Run(() => service.GetPartsBasketExtended_V2(languageId, 0));

            await Task.WhenAll(partsTask, repairTimesTask);

            var xmlDocument = new Document();

            // The key is the TypeId of the first vehicle entry. It is the empty string when that
            // list is null or empty or when TypeId is null, and that empty key marks the universal
            // group.
            var partsGroups = partsTask.Result.Items.GroupBy(p => p.VehicleInformation?.FirstOrDefault()?.TypeId ?? string.Empty)
                .ToDictionary(group => group.Key, group => group.ToList());

            var worksGroups = repairTimesTask.Result.Items.GroupBy(r => r.VehicleInformation?.FirstOrDefault()?.TypeId ?? string.Empty)
                .ToDictionary(group => group.Key, group => group.ToList());

            // The union means a type that has only parts or only works still gets one instance.
            // HashSet enumeration order is not defined, so the order of the vehicle instances is
            // not fixed.
            var groupKeys = new System.Collections.Generic.HashSet<string>();
            groupKeys.UnionWith(partsGroups.Keys);
            groupKeys.UnionWith(worksGroups.Keys);

            var instances = new InstanceCollection();

            var containsUniversal = groupKeys.Contains(string.Empty);

            if (containsUniversal)
            {
                // Removing the empty key keeps the universal items out of the loop, so they end up
                // in the last instance.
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
                    // instanceIndex has already been incremented, so the instance with Id "0"
                    // passes 1 here.
                    instance.VehicleInformation = new VehicleInformation(parts.First().VehicleInformation?.FirstOrDefault(), instanceIndex);
                }

                // Both lambdas capture this one variable, so it is reset before the works are
                // numbered.
                position = 0;
                
                if (worksGroups.TryGetValue(key, out var works))
                {
                    instance.MainWorks = new MainWorkCollection(works.Select(w => new MainWork(position++, w)));

                    // Vehicle data taken from the parts wins. The first work's data is used only
                    // when this type has no parts.
                    instance.VehicleInformation = instance.VehicleInformation ?? new VehicleInformation(works.First().VehicleInformation?.FirstOrDefault(), instanceIndex);
                }

                instances.Add(instance);
            }

            if (containsUniversal)
            {
                var instance = new Instance { Id = (++instanceIndex).ToString() };
                
                var position = 0;
                
                // The universal group gets no vehicle information.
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
