/*
 * Shapes for export-basket responses. Each one carries either two text payloads or one combined
 * XML string, plus the same list of per-item ERP information. Each ERP entry is identified by a
 * Guid and holds unit prices keyed by int.
 */
using System;
using System.Collections.Generic;

namespace Next.Shell.WebClient.Types.NextCatalog.ExportBasket
{
    public class ItemErpInformationDto
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Values are typed object, so a consumer has to inspect or convert each price itself.
        /// </summary>
        public Dictionary<int, object> UnitPrices { get; set; }
    }

    internal class TcdBest3Aw3TxtResponse
    {
        public string TcdBest3Txt { get; set; }
        public string Aw3Txt { get; set; }
        public IEnumerable<ItemErpInformationDto> ItemErpInformation { get; set; }
    }

    internal class TcdBest3Aw3XmlResponse
    {
        public string TcdBest3Aw3Xml { get; set; }
        public IEnumerable<ItemErpInformationDto> ItemErpInformation { get; set; }
    }

    internal class TcdBest4Aw4TxtResponse
    {
        public string TcdBest4Txt { get; set; }
        public string Aw4Txt { get; set; }
        public IEnumerable<ItemErpInformationDto> ItemErpInformation { get; set; }
    }
    internal class TcdBest5Aw5TxtResponse
    {
        public string TcdBest5Txt { get; set; }
        public string Aw5Txt { get; set; }
        public IEnumerable<ItemErpInformationDto> ItemErpInformation { get; set; }
    }
}
