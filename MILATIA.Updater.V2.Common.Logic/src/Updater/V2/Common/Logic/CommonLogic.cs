namespace MILATIA.Updater.V2.Common.Logic
{
    using MILATIA.Updater.V2.Common.Logic.Controller;

    /// <summary>
    /// Gives access to the updater's common controllers. Each is made on first use and then reused.
    /// </summary>
    public class CommonLogic
    {
        #region Local.Variables

        private UpdaterCommonController updaterCommonController;

        private WebServiceController webServiceController;

        #endregion Local.Variables

        #region Properties

        public UpdaterCommonController UpdaterCommonController
        {
            get
            {
                return this.updaterCommonController ?? (this.updaterCommonController = new UpdaterCommonController(this));
            }
        }

        public WebServiceController WebServiceController
        {
            get
            {
                return this.webServiceController ?? (this.webServiceController = new WebServiceController(this));
            }
        }

        #endregion Properties
    }
}
