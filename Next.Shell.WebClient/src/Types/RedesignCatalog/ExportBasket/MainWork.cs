/*
 * Maps repair-time records into one XML-serializable main work. The same mapping is repeated once
 * per source type, one for each of the three basket service namespaces. MainWorkCollection holds
 * the results and can be built from any sequence of them.
 */
using System;
using System.Xml.Serialization;
using WS = Next.Shell.WebClient.BasketWebServiceLive;
using WSI = Next.Shell.WebClient.BasketWebServiceIntegration;
using WST = Next.Shell.WebClient.BasketWebService;

namespace Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket
{
    [Serializable]
    public class MainWork
    {
        /// <summary>
        /// Needed by XmlSerializer; it leaves IncludedWork null, unlike the mapping constructors.
        /// </summary>
        public MainWork() { }

        /// <summary>
        /// index becomes the Id string, so index 3 gives "3".
        /// </summary>
        public MainWork(int index, WS.OutBasketRepairTimesMainWorkExtended repairTime)
        {
            IncludedWork = new IncludedWorkCollection();
            Id = index.ToString();
            AwId = repairTime.AWNR;
            Description = repairTime.AWBEZ;
            Type = repairTime.MODE.ToString();
            // AWWERT is divided by 100 as a double and then cast to decimal; for example AWWERT
            // 150 gives Time 1.5.
            Time = (decimal)(repairTime.AWWERT / 100d);
            // Only AWNR and AWBEZ of each included work are copied; Type stays null. A null
            // INCLUDEDWORK leaves an empty collection.
            if (repairTime.INCLUDEDWORK != null)
            {
                foreach (var includedWork in repairTime.INCLUDEDWORK)
                {
                    IncludedWork.Add(new IncludedWork()
                    {
                        AwId = includedWork.AWNR,
                        Description = includedWork.AWBEZ
                    });
                }
            }
        }

        public MainWork(int index, WSI.OutBasketRepairTimesMainWorkExtended repairTime)
        {
            IncludedWork = new IncludedWorkCollection();
            Id = index.ToString();
            AwId = repairTime.AWNR;
            Description = repairTime.AWBEZ;
            Type = repairTime.MODE.ToString();
            Time = (decimal)(repairTime.AWWERT / 100d);
            if (repairTime.INCLUDEDWORK != null)
            {
                foreach (var includedWork in repairTime.INCLUDEDWORK)
                {
                    IncludedWork.Add(new IncludedWork()
                    {
                        AwId = includedWork.AWNR,
                        Description = includedWork.AWBEZ
                    });
                }
            }
        }
        public MainWork(int index, WST.OutBasketRepairTimesMainWorkExtended repairTime)
        {
            IncludedWork = new IncludedWorkCollection();
            Id = index.ToString();
            AwId = repairTime.AWNR;
            Description = repairTime.AWBEZ;
            Type = repairTime.MODE.ToString();
            Time = (decimal)(repairTime.AWWERT / 100d);
            if (repairTime.INCLUDEDWORK != null)
            {
                foreach (var includedWork in repairTime.INCLUDEDWORK)
                {
                    IncludedWork.Add(new IncludedWork()
                    {
                        AwId = includedWork.AWNR,
                        Description = includedWork.AWBEZ
                    });
                }
            }
        }

        /// <summary>
        /// No constructor sets this property, nor TraderPartNumber, HourlyRate, Price or Hint;
        /// callers fill them after mapping.
        /// </summary>
        public byte[] MaintenancePlan { get; set; }

        /// <summary>
        /// Held as a string but written with the XML Schema integer type, so it must contain an
        /// integer value.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string Id { get; set; }

        public string AwId { get; set; }

        [XmlElement(DataType = "string")]
        public string TraderPartNumber { get; set; }

        public string Description { get; set; }

        public decimal Time { get; set; }

        public string Type { get; set; }

        public decimal HourlyRate { get; set; }

        public decimal Price { get; set; }

        public string Hint { get; set; }

        /// <summary>
        /// Items are written as repeated IncludedWork elements directly under the main work, with
        /// no wrapper element.
        /// </summary>
        [XmlElement("IncludedWork")]
        public IncludedWorkCollection IncludedWork { get; set; }
    }

    public class MainWorkCollection : System.Collections.Generic.List<MainWork>
    {
        public MainWorkCollection() { }

        public MainWorkCollection(System.Collections.Generic.IEnumerable<MainWork> mainWorks) : base(mainWorks) { }
    }
}
