/*
 * A key and value string pair, held in Result.AuxiliaryData lists.
 */
namespace WebServiceCommon.Classes.Response
{
    public class AuxiliaryDataPair
    {
        public string Key { get; set; }
        public string Value { get; set; }

    }
}
