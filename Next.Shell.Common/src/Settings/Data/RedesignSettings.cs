/*
 * Holds the redesign settings; XmlIgnore keeps the session id in memory only, out of the stored
 * XML.
 */
using System.Xml.Serialization;

namespace Next.Shell.Common.Settings.Data
{
    public sealed class RedesignSettings
    {
        [XmlIgnore]
        public string SID { get; set; }
        public int AllowEmptyShoppingCart { get; set; } = 78;
    }
}
