/*
 * Shows release notes as an RTF string loaded at construction, and lets the view offer a hide
 * option. The constructor makes the hide checkbox visible and reads ReleaseNotes.nnt through the
 * DataShield singleton. Disposal clears the loaded text again.
 */
using MILATIA.WPF.Command;
using MILATIA.WPF.Common.MVVM;
using TM.Protect.DataShield;

namespace Next.Shell.ViewModel
{
    public class NewsWindowViewModel : ViewModelBase
    {
        #region Fields

        private string rtfNewsDocument;

        private bool isHideNewsChecked;
        private bool isHideNewsVisible;

        #endregion

        #region Constructors

        public NewsWindowViewModel()
        {
            this.IsHideNewsVisible = true;

            this.EncryptNewsCommand = new RelayCommand(this.ExecuteEncryptNewsCommand);

            this.LoadNews();
        }

        #endregion

        #region Public Property

        public RelayCommand EncryptNewsCommand
        {
            get;
        }

        /// <summary>
        /// Nothing in this class reads this value; it only stores the state and raises a change
        /// notice.
        /// </summary>
        public bool IsHideNewsChecked
        {
            get
            {
                return this.isHideNewsChecked;
            }
            set
            {
                this.SetProperty(ref this.isHideNewsChecked, value, nameof(this.IsHideNewsChecked));
            }
        }

        public bool IsHideNewsVisible
        {
            get
            {
                return this.isHideNewsVisible;
            }
            set
            {
                this.SetProperty(ref this.isHideNewsVisible, value, nameof(this.IsHideNewsVisible));
            }
        }

        public string RtfNewsDocument
        {
            get
            {
                return this.rtfNewsDocument;
            }
            set
            {
                this.SetProperty(ref this.rtfNewsDocument, value, nameof(this.RtfNewsDocument));
            }
        }

        #endregion

        #region Protected Methods

        protected override void OnDisposeManaged()
        {
            // Drops the reference to the loaded text before the base class disposes the rest.
            this.RtfNewsDocument = null;

            base.OnDisposeManaged();
        }

        #endregion

        private void LoadNews()
        {
            // The path is relative, so it resolves against the process working directory. If the
            // file is absent, RtfNewsDocument stays null and no error is raised.
            if (System.IO.File.Exists("ReleaseNotes.nnt"))
            {
                string content = DataShield.Instance.LoadFile("ReleaseNotes.nnt");

                this.RtfNewsDocument = content;
            }
        }

        private void ExecuteEncryptNewsCommand()
        {
        }
    }
}
