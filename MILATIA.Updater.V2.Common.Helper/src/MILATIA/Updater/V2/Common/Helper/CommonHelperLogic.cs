/*
 * Gives callers one shared FileInfoController and one shared ZipController, each created on first
 * access and handed this instance so the controllers can reach each other.
 */
using MILATIA.Updater.V2.Common.Helper.Controller;

namespace MILATIA.Updater.V2.Common.Helper
{
    /// <summary>
    /// This class provides access to the helper controllers.
    /// </summary>
    public class CommonHelperLogic
    {
        private FileInfoController fileInfoController;
        private ZipController zipController;

        public FileInfoController FileInfoController
        {
            get
            {
                // Later reads return the same instance, so state inside a controller lasts as long
                // as this object.
                return fileInfoController ?? (fileInfoController = new FileInfoController(this));
            }
        }

        public ZipController ZipController
        {
            get
            {
                return zipController ?? (zipController = new ZipController(this));
            }
        }
    }
}
