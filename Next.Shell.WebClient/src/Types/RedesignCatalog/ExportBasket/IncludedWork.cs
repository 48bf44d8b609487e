/*
 * Carries one work step that belongs to a main work, along with the collection type that holds
 * such steps.
 */
using System;
using System.Xml.Serialization;

namespace Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket
{
    [Serializable, XmlRoot("IncludedWork")]
    public class IncludedWork
    {
        public IncludedWork() { }
        public string AwId { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// Subclassing List gives the collection a named type that XmlSerializer can use.
    /// </summary>
    public class IncludedWorkCollection : System.Collections.Generic.List<IncludedWork> { }
}
