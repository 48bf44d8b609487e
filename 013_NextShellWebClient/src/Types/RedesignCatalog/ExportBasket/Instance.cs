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
