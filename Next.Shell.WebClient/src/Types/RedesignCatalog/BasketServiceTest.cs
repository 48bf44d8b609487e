/*
 * Builds the export document from the test backend's basket. It fetches parts and repair times
 * concurrently and groups both by the TypeId of each item's first vehicle. Each vehicle type
 * becomes one instance, with its parts and works numbered from zero. Items without a TypeId go
 * into a final instance that has no vehicle information.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Next.Shell.WebClient.BasketWebService;

namespace Next.Shell.WebClient.Types.RedesignCatalog
{
    using ExportBasket;

    class BasketServiceTest : BasketService
    {
        /// <summary>
        /// Web service client whose SOAP header carries the session id passed to the base
        /// constructor.
        /// </summary>
        private readonly BasketServices service;

        public BasketServiceTest(string sessionId) : base(sessionId)
        {
            service = new BasketWebService.BasketServices();
            service.ManagedSoapHeaderValue = new ManagedSoapHeader() { _SID = this.sessionId };            
        }

        public override async Task<Document> CreateTcdbest3Aw3Async(int languageId)
        {
            // Both synchronous calls run on pool threads so they overlap; a failure in either
            // surfaces from the await below.
            var repairTimesTask = Task.Run(() => service.GetRepairTimesBasket_V2(languageId, 0));
            var partsTask = Task.Run(() => service.GetPartsBasketExtended_V2(languageId, 0));

            await Task.WhenAll(partsTask, repairTimesTask);

            var xmlDocument = new Document();
            var instances = new ExportBasket.InstanceCollection();
            // Items with null or empty vehicle information, or with an empty TypeId, share the
            // empty-string key.
            var partsGroups = partsTask.Result.Items.GroupBy((p) => p.VehicleInformation?.FirstOrDefault()?.TypeId ?? string.Empty).ToDictionary(group => group.Key, group => group.ToList());
            var worksGroups = repairTimesTask.Result.Items.GroupBy(r => r.VehicleInformation?.FirstOrDefault()?.TypeId ?? string.Empty).ToDictionary(group => group.Key, group => group.ToList());
            // Taking the union of both key sets means a vehicle type with only parts or only works
            // still gets an instance.
            var groupKeys = new HashSet<string>();
            groupKeys.UnionWith(partsGroups.Keys);
            groupKeys.UnionWith(worksGroups.Keys);

            var containsUniversal = groupKeys.Contains(string.Empty);
            if (containsUniversal)
            {
                groupKeys.Remove(string.Empty);
            }

            int instanceIndex = 0;
            foreach (var key in groupKeys)
            {
                // Id uses the value before the increment, while VehicleInformation gets the value
                // after it: the first instance has Id "0" and vehicle index 1.
                var instance = new ExportBasket.Instance() { Id = (instanceIndex++).ToString() };
                int position = 0;

                if (partsGroups.TryGetValue(key, out var parts))
                {
                    instance.Parts = new PartsCollection(
                        parts.Select(p => new Part(position++, p)));
                    // The group is never empty, and its non-empty key came from the first vehicle
                    // entry, so both lookups find a value.
                    instance.VehicleInformation = new VehicleInformation(parts.First().VehicleInformation.FirstOrDefault(), instanceIndex);
                }
                // Works are numbered from zero, independently of parts.
                position = 0;

                if (worksGroups.TryGetValue(key, out var works))
                {
                    instance.MainWorks = new MainWorkCollection(
                        works.Select(w => new MainWork(position++, w)));
                    // Vehicle data from parts wins; works supply it only when the type has no
                    // parts.
                    instance.VehicleInformation = instance.VehicleInformation ?? new VehicleInformation(works.First().VehicleInformation.FirstOrDefault(), instanceIndex);
                }
                instances.Add(instance);
            }

            if (containsUniversal)
            {
                // This uses a pre-increment: after two typed instances instanceIndex is 2, so this
                // Id is "3".
                var instance = new ExportBasket.Instance() { Id = (++instanceIndex).ToString() };

                int position = 0;

                if (partsGroups.TryGetValue(string.Empty, out var parts))
                {
                    instance.Parts = new PartsCollection(
                        parts.Select(p => new Part(position++, p)));
                }
                position = 0;

                if (worksGroups.TryGetValue(string.Empty, out var works))
                {
                    instance.MainWorks = new MainWorkCollection(
                        works.Select(w => new MainWork(position++, w)));
                }

                instances.Add(instance);
            }


            xmlDocument.Instances = instances;

            return xmlDocument;
        }

        public override void DeleteBasketContent()
        {
            Delete(service);
        }
    }
}
