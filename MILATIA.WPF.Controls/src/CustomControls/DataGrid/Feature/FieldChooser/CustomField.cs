using MILATIA.WPF.Common.MVVM;
using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column;
using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Column.Header;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.FieldChooser
{
    public sealed class CustomField : ViewModelBase
    {
        public static class Factory
        {
            public static CustomField Create(TmDataGridColumn column, Action onVisibilityChangedCallback)
                => new CustomField(column, onVisibilityChangedCallback);
        }


        private TmDataGridColumn column;
        private Action onVisibilityChanged;

        /// <summary>
        /// Throws if column is null; the header must be a TmDataGridColumnHeader, because its
        /// members are read without a null check.
        /// </summary>
        public CustomField(TmDataGridColumn column, Action onVisibilityChangedCallback)
        {
            this.column = column;
            this.onVisibilityChanged = onVisibilityChangedCallback;
            var columnHeader = column.Header as TmDataGridColumnHeader;

            // Sets the property, so the header's text block is rewritten with its own text, which
            // must be a TextBlock.
            Label = columnHeader.ToString() ?? string.Empty;
            // Writes the field directly, so the visibility callback and the column are not touched
            // during setup. Collapsed counts as hidden too.
            isHidden = column.Visibility != Visibility.Visible;
            IsEnabled = false;
            IsLocked = false;
            BackgroundColor = columnHeader.Background;
        }

        private string label;
        private bool isHidden;
        private bool isEnabled;
        private bool isLocked;
        private Brush backgroundColor;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is locked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is locked; otherwise, <c>false</c>.
        /// </value>
        public bool IsLocked
        {
            get => isLocked;
            set => SetProperty(ref isLocked, value);
        }


        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>
        /// The label.
        /// </value>
        public string Label
        {
            get => label;
            set
            {
                // Changes the column only when the value actually differs, so setting the same
                // label does nothing.
                if (SetProperty(ref label, value))
                {
                    // A header of another type is replaced by the plain label string.
                    if (column.Header is TmDataGridColumnHeader)
                    {
                        ((column.Header as TmDataGridColumnHeader).Content as TextBlock).Text = label;
                    }
                    else column.Header = label;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is hidden.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is hidden; otherwise, <c>false</c>.
        /// </value>
        public bool IsHidden
        {
            get => isHidden;
            set
            {
                if (SetProperty(ref isHidden, value))
                {
                    // Hidden keeps the column's layout space; Collapsed would remove it.
                    if (value)
                        column.Visibility = Visibility.Hidden;
                    else column.Visibility = Visibility.Visible;
                    // Runs after the column visibility has changed, so the callback sees the new
                    // state. It must not be null.
                    onVisibilityChanged.Invoke();
                }
            }



        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }

        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>
        /// The color of the background.
        /// </value>
        public Brush BackgroundColor
        {
            get => backgroundColor;
            set => SetProperty(ref backgroundColor, value);
        }

        public void FieldLock(bool l)
        {
            IsLocked = l;
        }

        protected override void OnDisposeManaged()
        {
            // Fields are reset without change notices; BackgroundColor goes through the property,
            // so it still raises one.
            isHidden = false;
            isEnabled = false;
            label = string.Empty;
            BackgroundColor = null;

            base.OnDisposeManaged();
        }
    }
}
