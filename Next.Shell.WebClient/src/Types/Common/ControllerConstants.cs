/*
 * Holds string constants for a voucher import name, four relative endpoint paths under the
 * "tcdbest/" prefix, the file names written for each export and lowercase keys for the numbered
 * variants. The numbered variants come as 3, 4 and 5, and only variant 3 has both an XML endpoint
 * and an XML file name.
 */
namespace Next.Shell.WebClient.Types.Common
{
    public class ControllerConstants
    {
        /// <summary>
        /// nameof yields the literal "ImportVoucher", so the value stays in step with the
        /// constant's name if it is renamed.
        /// </summary>
        public const string ImportVoucher = nameof(ImportVoucher);

        public const string TcdBest3Aw3Xml = "tcdbest/CreateTcdBest3Aw3Xml";

        public const string TcdBest3Aw3Txt = "tcdbest/CreateTcdBest3Aw3Txt";

        public const string TcdBest4Aw4Txt = "tcdbest/CreateTcdBest4Aw4Txt";

        public const string TcdBest5Aw5Txt = "tcdbest/CreateTcdBest5Aw5Txt";

        public const string TcdBest3Aw3XmlFileName = "TcdBest3Aw3.xml";

        public const string TcdBest3TxtFileName = "TcdBest3.txt";

        public const string Aw3TxtFileName = "Aw3.txt";

        public const string TcdBest4TxtFileName = "TcdBest4.txt";

        public const string Aw4TxtFileName = "Aw4.txt";

        public const string TcdBest5TxtFileName = "TcdBest5.txt";

        public const string Aw5TxtFileName = "Aw5.txt";

        /// <summary>
        /// These lowercase keys pair one to one with the file names above; for example TcdBest4
        /// goes with TcdBest4TxtFileName.
        /// </summary>
        public const string TcdBest3 = "tcdbest3";

        public const string TcdBest4 = "tcdbest4";

        public const string TcdBest5 = "tcdbest5";

        public const string Aw3 = "aw3";

        public const string Aw4 = "aw4";

        public const string Aw5 = "aw5";
    }
}
