using System;
using System.Xml.Serialization;

namespace Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket
{
    /// <summary>
    /// One basket instance holding its own parts and main works.
    /// </summary>
    [Serializable, XmlRoot("Instance")]
    public class Instance
    {
        /// <summary>
        /// Set where the instances are grouped by vehicle; otherwise null and not written.
        /// </summary>
        [XmlElement(DataType = "integer")]
        public string Id { get; set; }
        public VehicleInformation VehicleInformation { get; set; }
        public MainWorkCollection MainWorks { get; set; }
        public PartsCollection Parts { get; set; }

        /// <summary>
        /// Both collections start empty so an instance serializes with empty lists, not missing
        /// ones.
        /// </summary>
        public Instance()
        {
            Parts = new PartsCollection();
            MainWorks = new MainWorkCollection();
        }
    }

    public class InstanceCollection : System.Collections.Generic.List<Instance> { }
}
