/*
 * Maps basket article records into an XML-serializable part, together with the types it is made
 * of: prices, product groups and a part collection. Each of the three constructors takes the
 * article type from one of the three basket service namespaces and applies the same field mapping.
 * The mapping derives a description, an availability status, a product group number and a numbered
 * price list. The fields the source does not supply stay at their defaults for the caller to set.
 */
using System;
using System.Xml.Serialization;

using WSLIVE = Next.Shell.WebClient.BasketWebServiceLive;
using WSIN = Next.Shell.WebClient.BasketWebServiceIntegration;
using WS = Next.Shell.WebClient.BasketWebService;


namespace Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket
{
    [Serializable, XmlRoot("Part")]
    public class Part
    {
        /// <summary>
        /// Needed by XmlSerializer; it leaves ProductGroups and Prices null.
        /// </summary>
        public Part() { }

        public Part(int index, WSLIVE.OutBasketArticleExtended_V2 item)
        {
            // EINSPCODE, GENBEZ and ARTBEZ are trimmed without a null check, so each must be
            // non-null or the constructor throws NullReferenceException.
            Id = index.ToString();
            PartNumber = item.EARTNR;
            ShortCode = item.EINSPCODE.Trim();
            SupplierId = item.EINSPNR;
            // The two trimmed texts are joined by one space and trailing space is removed; for
            // example "Filter " and "" give "Filter". An empty GENBEZ leaves a leading space, as
            // in " Oil".
            Description = $"{item.GENBEZ.Trim()} {item.ARTBEZ.Trim()}".TrimEnd();
            LosGr1 = item.LOSGR1;
            LosGr2 = item.LOSGR2;
            FlagAt = item.KZAT;
            FlagZub = item.KZZUB;
            FlagSb = item.KZSB;
            FlagMat = item.KZMAT;
            // MENGE is copied as text; AmountDec is not derived from it.
            Amount = item.MENGE;
            // A missing availability record yields status 0.
            PartStatus = item.AvailState?.Availstate ?? (short)0;
            TraderPartNumberNormalized = item.KARTNR;
            ProductGroups = new PartProductGroups();
            var generic = 0;
            // A failed parse sets generic to 0; for example "123" gives 123 and "abc" gives 0.
            int.TryParse(item.GENARTNR, out generic);
            ProductGroups.ProductGroup = new ProductGroup()
            {
                GenericPart = item.GENBEZ.Trim(),
                ProductGroupNumber = generic
            };
            // Null or empty source prices leave Prices null, so no price list is written.
            var itemsCount = item.Prices?.Length ?? 0;
            if (itemsCount > 0)
            {
                Prices = new PartPrice[itemsCount];
                for (var i = 0; i < itemsCount; i++)
                {
                    var price = item.Prices[i];
                    Prices[i] = new PartPrice()
                    {
                        PartNumber = PartNumber,
                        PriceCode = price.Pricecode,
                        Price = price.Value != null ? (decimal)(price.Value ?? 0) : 0,
                        Id = (i + 1).ToString()
                    };
                }
            }
        }

        /// <summary>
        /// Same mapping as the constructor above, for the integration namespace's article type.
        /// </summary>
        public Part(int index, WSIN.OutBasketArticleExtended_V2 item)
        {
            Id = index.ToString();
            PartNumber = item.EARTNR;
            ShortCode = item.EINSPCODE.Trim();
            SupplierId = item.EINSPNR;
            Description = $"{item.GENBEZ.Trim()} {item.ARTBEZ.Trim()}".TrimEnd();
            LosGr1 = item.LOSGR1;
            LosGr2 = item.LOSGR2;
            FlagAt = item.KZAT;
            FlagZub = item.KZZUB;
            FlagSb = item.KZSB;
            FlagMat = item.KZMAT;
            Amount = item.MENGE;
            PartStatus = item.AvailState?.Availstate ?? (short)0;
            TraderPartNumberNormalized = item.KARTNR;
            ProductGroups = new PartProductGroups();
            var generic = 0;
            int.TryParse(item.GENARTNR, out generic);
            ProductGroups.ProductGroup = new ProductGroup()
            {
                GenericPart = item.GENBEZ.Trim(),
                ProductGroupNumber = generic
            };
            var itemsCount = item.Prices?.Length ?? 0;
            if (itemsCount > 0)
            {
                Prices = new PartPrice[itemsCount];
                for (var i = 0; i < itemsCount; i++)
                {
                    var price = item.Prices[i];
                    Prices[i] = new PartPrice()
                    {
                        PartNumber = PartNumber,
                        PriceCode = price.Pricecode,
                        Price = price.Value != null ? (decimal)(price.Value ?? 0) : 0,
                        Id = (i + 1).ToString()
                    };
                }
            }
        }

        /// <summary>
        /// Same mapping again, for the article type of the third namespace.
        /// </summary>
        public Part(int index, WS.OutBasketArticleExtended_V2 item)
        {
            Id = index.ToString();
            PartNumber = item.EARTNR;
            ShortCode = item.EINSPCODE.Trim();
            SupplierId = item.EINSPNR;
            Description = $"{item.GENBEZ.Trim()} {item.ARTBEZ.Trim()}".TrimEnd();
            LosGr1 = item.LOSGR1;
            LosGr2 = item.LOSGR2;
            FlagAt = item.KZAT;
            FlagZub = item.KZZUB;
            FlagSb = item.KZSB;
            FlagMat = item.KZMAT;
            Amount = item.MENGE;
            PartStatus = item.AvailState?.Availstate ?? (short)0;
            TraderPartNumberNormalized = item.KARTNR;
            ProductGroups = new PartProductGroups();
            var generic = 0;
            int.TryParse(item.GENARTNR, out generic);
            ProductGroups.ProductGroup = new ProductGroup()
            {
                GenericPart = item.GENBEZ.Trim(),
                ProductGroupNumber = generic
            };
            var itemsCount = item.Prices?.Length ?? 0;
            if (itemsCount > 0)
            {
                Prices = new PartPrice[itemsCount];
                for (var i = 0; i < itemsCount; i++)
                {
                    var price = item.Prices[i];
                    Prices[i] = new PartPrice()
                    {
                        PartNumber = PartNumber,
                        PriceCode = price.Pricecode,
                        Price = price.Value != null ? (decimal)(price.Value ?? 0) : 0,
                        Id = (i + 1).ToString()
                    };
                }
            }
        }

        /// <summary>
        /// Written with the XML Schema integer type, so the string must hold an integer.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string Id { get; set; }

        public string PartNumber { get; set; }

        public string ShortCode { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// No constructor sets this property, nor ExtendedDescription, CountryCode, DispatchType,
        /// WSICode, AmountDec, TraderPartNumber, Prio, Ordered, OrderNumber or Hint.
        /// </summary>
        public int PackingUnit { get; set; }

        public string FlagSb { get; set; }

        public string FlagMat { get; set; }

        public string FlagAt { get; set; }

        public string FlagZub { get; set; }

        public short PartStatus { get; set; }

        public string LosGr1 { get; set; }

        public string LosGr2 { get; set; }

        public string ExtendedDescription { get; set; }

        public string SupplierId { get; set; }

        public string CountryCode { get; set; }

        public short DispatchType { get; set; }

        public string WSICode { get; set; }

        /// <summary>
        /// Kept as the raw text from the source; the separate AmountDec must be set by the caller.
        /// </summary>
        public string Amount { get; set; }

        public decimal AmountDec { get; set; }

        public string TraderPartNumber { get; set; }

        public string TraderPartNumberNormalized { get; set; }

        /// <summary>
        /// Prio and Ordered are strings that are written with the integer type, so they must hold
        /// integer text when they are set.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string Prio { get; set; }

        [XmlElement(DataType = "integer")]
        public string Ordered { get; set; }

        [XmlElement(DataType = "string")]
        public string OrderNumber { get; set; }

        [XmlElement(DataType = "string")]
        public string Hint { get; set; }

        /// <summary>
        /// Each price is written as a PartPrice element inside a Prices wrapper; null entries in
        /// the array are not written.
        /// </summary>
        [XmlArrayItem("PartPrice", IsNullable = false)]
        public PartPrice[] Prices { get; set; }
        public PartProductGroups ProductGroups { get; set; }
    }

    /// <summary>
    /// The part mapping fills only PartNumber, PriceCode, Price and Id; the other price fields keep
    /// their defaults.
    /// </summary>
    [Serializable]
    public class PartPrice
    {
        public PartPrice() { }

        public string PartNumber { get; set; }

        public string CountryCode { get; set; }

        public string CurrencyCode { get; set; }

        public short PriceCode { get; set; }

        public string PriceDescription { get; set; }

        public short PriceUnit { get; set; }

        public string QuantityUnit { get; set; }

        public decimal Price { get; set; }

        public int DateFrom { get; set; }

        public int DateTo { get; set; }

        public short SupplierId { get; set; }

        public string MainPriceCategory { get; set; }

        public short CdId { get; set; }

        public int QuantityScale { get; set; }

        public short TaxCode { get; set; }

        /// <summary>
        /// Holds the 1-based position assigned during part mapping, written with the integer type.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string Id { get; set; }
    }

    [Serializable]
    public class PartProductGroups
    {
        public PartProductGroups() { }

        public ProductGroup ProductGroup { get; set; }
    }

    [Serializable]
    public class PartsCollection : System.Collections.Generic.List<Part>
    {
        public PartsCollection() { }

        /// <summary>
        /// Copies the given parts into the new list.
        /// </summary>
        public PartsCollection(System.Collections.Generic.IEnumerable<Part> parts) : base(parts) { }
    }

    /// <summary>
    /// Pairs the parsed product group number with the trimmed generic part text.
    /// </summary>
    [Serializable]
    public class ProductGroup
    {
        public ProductGroup() { }
        public int ProductGroupNumber { get; set; }
        public string GenericPart { get; set; }
    }
}
