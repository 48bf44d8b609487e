/*
 * Top-level export document that holds the instances and the main works; both lists start empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket
{
    [Serializable]
    public class Document
    {
        public InstanceCollection Instances { get; set; }

        /// <summary>
        /// Each main work is written as its own repeated MainWorks element, with no wrapping list
        /// element.
        /// </summary>
        [XmlElement("MainWorks")]
        public List<MainWork> MainWorks { get; set; }

        public Document()
        {
            Instances = new InstanceCollection();
            MainWorks = new List<MainWork>();
        }
    }
}
