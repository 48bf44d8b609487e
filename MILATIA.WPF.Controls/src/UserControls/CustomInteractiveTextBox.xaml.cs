/*
 * Wraps a single text field in a reusable WPF user control and exposes dependency properties for a
 * clear button, an action button, a drop-down button with a context menu and a popup button. Typed
 * text flows from the inner MainTextBox through MainTextBox_TextChanged into the two-way
 * TextBoxText property. That property then drives the clear button's visibility and enabled state
 * and the empty-text placeholder, and the control's own TextChanged event is raised along the way.
 * Button clicks are handed to caller-supplied Action<object> delegates. FocusTextBox works as a
 * one-shot trigger that moves keyboard focus into the text box and then resets itself. The
 * constructor must run InitializeComponent before anything touches the named inner elements; the
 * placeholder is settled once on Loaded and afterwards kept in step by each text change.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MILATIA.WPF.Controls.UserControls
{
    public partial class CustomInteractiveTextBox : UserControl
    {
        #region DependencyProperties

        public static readonly DependencyProperty HasValidationProperty =
            DependencyProperty.Register("HasValidation",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(false));

        /// <summary>
        /// Read on Loaded together with IsTextBoxEnabled: the placeholder is shown at load only
        /// when both are true.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(true));

        /// <summary>
        /// Besides the Loaded check, this gates focusing MainTextBox on a mouse press in
        /// CustomInteractiveUC_MouseDown; when it is false, a press still hides the placeholder but
        /// gives no focus.
        /// </summary>
        public static readonly DependencyProperty IsTextBoxEnabledProperty =
            DependencyProperty.Register("IsTextBoxEnabled",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(true));

        /// <summary>
        /// Forced to true whenever FocusTextBox is raised, so a hidden text box is made visible
        /// before it is asked to take focus.
        /// </summary>
        public static readonly DependencyProperty IsTextBoxVisibleProperty =
            DependencyProperty.Register("IsTextBoxVisible",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(true));

        /// <summary>
        /// In MainTextBox_TextChanged this overrides both the text check and ShowClearButton: with
        /// it true, the clear button is visible even when the text is empty.
        /// </summary>
        public static readonly DependencyProperty AlwaysShowClearButtonProperty =
            DependencyProperty.Register("AlwaysShowClearButton",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(false));

        /// <summary>
        /// Only consulted when AlwaysShowClearButton is false. In that case the clear button shows
        /// only if this is true and the text has at least one non-whitespace character.
        /// </summary>
        public static readonly DependencyProperty ShowClearButtonProperty =
            DependencyProperty.Register("ShowClearButton",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(true));

        /// <summary>
        /// Turned off on Loaded when the placeholder is shown, and turned back on by the first
        /// non-whitespace text. None of the methods here set it to false after load, so emptying
        /// the text again leaves it enabled.
        /// </summary>
        public static readonly DependencyProperty IsClearButtonEnabledProperty =
            DependencyProperty.Register("IsClearButtonEnabled",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(true));

        public static readonly DependencyProperty IsActionButtonEnabledProperty =
            DependencyProperty.Register("IsActionButtonEnabled",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(true));
        
        /// <summary>
        /// The change callback maps the bool onto ActionButton.Visibility. WPF runs the callback
        /// only when the value changes, so the false default on its own never touches the button.
        /// </summary>
        public static readonly DependencyProperty IsActionButtonVisibleProperty =
            DependencyProperty.Register("IsActionButtonVisible",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(false, IsActionButtonVisibleChanged));

        public static readonly DependencyProperty IsDropDownButtonVisibleProperty =
            DependencyProperty.Register("IsDropDownButtonVisible",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(false));
        
        public static readonly DependencyProperty DropDownButtonContextMenuVisibilityProperty =
            DependencyProperty.Register("DropDownButtonContextMenuVisibility",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty DropDownItemTemplateProperty =
            DependencyProperty.Register("DropDownItemTemplate",
                typeof(DataTemplate),
                typeof(CustomInteractiveTextBox),
                new PropertyMetadata(null));

        public static readonly DependencyProperty DropDownButtonContextMenuItemsSourceProperty =
            DependencyProperty.Register("DropDownButtonContextMenuItemsSource",
                typeof(IEnumerable),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));
        
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength",
                typeof(string),
                typeof(CustomInteractiveTextBox), new PropertyMetadata("0"));
        
        /// <summary>
        /// An empty label keeps the placeholder from being shown at load. MainTextBox_TextChanged,
        /// by contrast, shows the placeholder for empty text without checking the label.
        /// </summary>
        public static readonly DependencyProperty LabelTextProperty =
            DependencyProperty.Register("LabelText",
                typeof(string),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Binds two-way by default, so a plain binding in the consumer's markup carries typed text
        /// back to its source. MainTextBox_TextChanged writes this property from the inner text box
        /// on each change.
        /// </summary>
        public static readonly DependencyProperty TextBoxTextProperty =
            DependencyProperty.Register("TextBoxText",
                typeof(string),
                typeof(CustomInteractiveTextBox),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Invoked with the clicked button as its argument before the built-in clear step. When it
        /// is null, only the built-in step runs.
        /// </summary>
        public static readonly DependencyProperty ClearButtonActionProperty =
            DependencyProperty.Register("ClearButtonAction",
                typeof(Action<object>),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));
        
        /// <summary>
        /// Invoked by ActionButton_Click with the clicked button as its argument. When it is null,
        /// the click does nothing in this class.
        /// </summary>
        public static readonly DependencyProperty ActionButtonActionProperty =
            DependencyProperty.Register("ActionButtonAction",
                typeof(Action<object>),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));

        /// <summary>
        /// Only its presence matters in ClearTextBox_Click: any non-null command leaves
        /// MainTextBox.Text untouched there, and the text is emptied only when this is null.
        /// </summary>
        public static readonly DependencyProperty ClearButtonCommandProperty =
            DependencyProperty.Register("ClearButtonCommand",
                typeof(ICommand),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ActionButtonCommandProperty =
            DependencyProperty.Register("ActionButtonCommand",
                typeof(ICommand),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ActionButtonCommandParameterProperty =
            DependencyProperty.Register("ActionButtonCommandParameter",
                typeof(object),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));
        
        public static readonly DependencyProperty DropDownButtonCommandProperty =
            DependencyProperty.Register("DropDownButtonCommand",
                typeof(ICommand),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty TextBoxStyleProperty =
            DependencyProperty.Register("TextBoxStyle",
                typeof(Style),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ButtonsStyleProperty =
            DependencyProperty.Register("ButtonsStyle",
                typeof(Style),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty MenuItemStyleProperty =
            DependencyProperty.Register("MenuItemStyle",
                typeof(Style),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ClearButtonPathProperty =
            DependencyProperty.Register("ClearButtonPath",
                typeof(System.Windows.Media.Geometry),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ActionButtonPathProperty =
            DependencyProperty.Register("ActionButtonPath",
                typeof(System.Windows.Media.Geometry),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty DropDownButtonPathProperty =
            DependencyProperty.Register("DropDownButtonPath",
                typeof(System.Windows.Media.Geometry),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));
        
        public static readonly DependencyProperty ClearButtonFillProperty =
            DependencyProperty.Register("ClearButtonFill",
                typeof(Brush),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(Brushes.Red));

        public static readonly DependencyProperty ActionButtonFillProperty =
            DependencyProperty.Register("ActionButtonFill",
                typeof(Brush),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(Brushes.Black));
        
        public static readonly DependencyProperty DropDownButtonFillProperty =
            DependencyProperty.Register("DropDownButtonFill",
                typeof(Brush),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty ButtonDisabledFillProperty =
            DependencyProperty.Register("ButtonDisabledFill",
                typeof(Brush),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(Brushes.DarkGray));

        public static readonly DependencyProperty ButtonHoverFillProperty =
            DependencyProperty.Register("ButtonHoverFill",
                typeof(Brush),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(Brushes.Gray));
        
        /// <summary>
        /// A one-shot trigger. Setting it to true focuses the inner text box, and the callback puts
        /// it back to false so that the next true is again a change.
        /// </summary>
        public static readonly DependencyProperty FocusTextBoxProperty =
            DependencyProperty.Register("FocusTextBox",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(false, FocusTextBoxChanged));

        /// <summary>
        /// The default brush is built once from the hex string when the type is registered, and
        /// that single instance serves as the default for every control of this type.
        /// </summary>
        public static readonly DependencyProperty TextBoxProposalBrushProperty =
            DependencyProperty.Register("TextBoxProposalBrush",
                typeof(Brush),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E0E0E0"))));
        
        public static readonly DependencyProperty LabelTextFontStyleProperty =
            DependencyProperty.Register("LabelTextFontStyle",
                typeof(FontStyle),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(FontStyles.Italic));
        
        /// <summary>
        /// Its change callback sets OpenPopupTextBoxButton.Visibility, using Visible for true and
        /// Collapsed for false.
        /// </summary>
        public static readonly DependencyProperty IsPopupButtonVisibleProperty =
            DependencyProperty.Register("IsPopupButtonVisible",
                typeof(bool),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(false, IsPopupButtonVisibleChanged));
        public static readonly DependencyProperty OpenPopupCommandProperty =
            DependencyProperty.Register("OpenPopupCommand",
                typeof(ICommand),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));
        public static readonly DependencyProperty OpenPopupCommandParameterProperty =
            DependencyProperty.Register("OpenPopupCommandParameter",
                typeof(object),
                typeof(CustomInteractiveTextBox), new PropertyMetadata(null));
        #endregion DependencyProperties

        /// <summary>
        /// The accessors attach handlers directly to the inner ActionButton's Click event, so
        /// subscribers receive that button as sender. ActionButton exists only after
        /// InitializeComponent, which the constructor runs first.
        /// </summary>
        public event RoutedEventHandler ActionButtonClickEvent
        {
            add { this.ActionButton.Click += value; }
            remove { this.ActionButton.Click -= value; }
        }

        /// <summary>
        /// Raised from MainTextBox_TextChanged with the inner text box as sender and its original
        /// arguments. It fires after TextBoxText and the clear button state are updated but before
        /// the placeholder is.
        /// </summary>
        public event TextChangedEventHandler TextChanged;

        public CustomInteractiveTextBox()
        {
            // Creates the named inner elements; every line below and every callback that touches
            // them depends on this having run.
            this.InitializeComponent();
            // A ContextMenu is not part of the control's visual tree and does not inherit its
            // DataContext. Pointing it at this control lets bindings inside the menu resolve
            // against this control's properties.
            DropDownButtonContextMenu.DataContext = this;
            // The placeholder check reads TextBoxText, LabelText and the enable flags, so it waits
            // for Loaded, when values set in markup or by bindings are in place. Loaded can fire
            // again if the control is reattached, which repeats the check.
            Loaded += CustomInteractiveTextBox_Loaded;
        }

        #region Properties

        /// <summary>
        /// Like every wrapper in this region, this only forwards to GetValue and SetValue.
        /// Bindings, styles and markup set the dependency property directly and skip the wrapper,
        /// so any reaction to a change belongs in a property-changed callback, not in a setter.
        /// </summary>
        public bool HasValidation
        {
            get => (bool)GetValue(HasValidationProperty);
            set => SetValue(HasValidationProperty, value);
        }

        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        public bool IsTextBoxEnabled
        {
            get => (bool)GetValue(IsTextBoxEnabledProperty);
            set => SetValue(IsTextBoxEnabledProperty, value);
        }

        public bool IsTextBoxVisible
        {
            get => (bool)GetValue(IsTextBoxVisibleProperty);
            set => SetValue(IsTextBoxVisibleProperty, value);
        }

        public bool AlwaysShowClearButton
        {
            get => (bool)GetValue(AlwaysShowClearButtonProperty);
            set => SetValue(AlwaysShowClearButtonProperty, value);
        }

        public bool ShowClearButton
        {
            get => (bool)GetValue(ShowClearButtonProperty);
            set => SetValue(ShowClearButtonProperty, value);
        }

        public bool IsClearButtonEnabled
        {
            get => (bool)GetValue(IsClearButtonEnabledProperty);
            set => SetValue(IsClearButtonEnabledProperty, value);
        }

        public bool IsActionButtonEnabled
        {
            get => (bool)GetValue(IsActionButtonEnabledProperty);
            set => SetValue(IsActionButtonEnabledProperty, value);
        }
        
        public bool IsActionButtonVisible
        {
            get => (bool)GetValue(IsActionButtonVisibleProperty);
            set => SetValue(IsActionButtonVisibleProperty, value);
        }

        public bool IsDropDownButtonVisible
        {
            get => (bool)GetValue(IsDropDownButtonVisibleProperty);
            set => SetValue(IsDropDownButtonVisibleProperty, value);
        }

        public bool DropDownButtonContextMenuVisibility
        {
            get => (bool)GetValue(DropDownButtonContextMenuVisibilityProperty);
            set => SetValue(DropDownButtonContextMenuVisibilityProperty, value);
        }

        public DataTemplate DropDownItemTemplate
        {
            get => (DataTemplate)GetValue(DropDownItemTemplateProperty);
            set => SetValue(DropDownItemTemplateProperty, value);
        }

        public IEnumerable DropDownButtonContextMenuItemsSource
        {
            get => (IEnumerable)GetValue(DropDownButtonContextMenuItemsSourceProperty);
            set => SetValue(DropDownButtonContextMenuItemsSourceProperty, value);
        }
        
        public string MaxLength
        {
            get => (string)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }
        
        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        public string TextBoxText
        {
            get => (string)GetValue(TextBoxTextProperty);
            set => SetValue(TextBoxTextProperty, value);
        }

        public Action<object> ClearButtonAction
        {
            get => (Action<object>)GetValue(ClearButtonActionProperty);
            set => SetValue(ClearButtonActionProperty, value);
        }
        
        public Action<object> ActionButtonAction
        {
            get => (Action<object>) GetValue(ActionButtonActionProperty);
            set => SetValue(ActionButtonActionProperty, value);
        }

        public ICommand ClearButtonCommand
        {
            get => (ICommand)GetValue(ClearButtonCommandProperty);
            set => SetValue(ClearButtonCommandProperty, value);
        }

        public ICommand ActionButtonCommand
        {
            get => (ICommand)GetValue(ActionButtonCommandProperty);
            set => SetValue(ActionButtonCommandProperty, value);
        }

        public object ActionButtonCommandParameter
        {
            get => GetValue(ActionButtonCommandParameterProperty);
            set => SetValue(ActionButtonCommandParameterProperty, value);
        }
        
        public ICommand DropDownButtonCommand
        {
            get => (ICommand)GetValue(DropDownButtonCommandProperty);
            set => SetValue(DropDownButtonCommandProperty, value);
        }

        public Style TextBoxStyle
        {
            get => (Style)GetValue(TextBoxStyleProperty);
            set => SetValue(TextBoxStyleProperty, value);
        }

        public Style ButtonsStyle
        {
            get => (Style)GetValue(ButtonsStyleProperty);
            set => SetValue(ButtonsStyleProperty, value);
        }

        public Style MenuItemStyle
        {
            get => (Style) GetValue(MenuItemStyleProperty);
            set => SetValue(MenuItemStyleProperty, value);
        }

        public System.Windows.Media.Geometry ClearButtonPath
        {
            get => (System.Windows.Media.Geometry)GetValue(ClearButtonPathProperty);
            set => SetValue(ClearButtonPathProperty, value);
        }

        public System.Windows.Media.Geometry ActionButtonPath
        {
            get => (System.Windows.Media.Geometry)GetValue(ActionButtonPathProperty);
            set => SetValue(ActionButtonPathProperty, value);
        }

        public System.Windows.Media.Geometry DropDownButtonPath
        {
            get => (System.Windows.Media.Geometry) GetValue(DropDownButtonPathProperty);
            set => SetValue(DropDownButtonPathProperty, value);
        }

        public Brush ClearButtonFill
        {
            get => (Brush)GetValue(ClearButtonFillProperty);
            set => SetValue(ClearButtonFillProperty, value);
        }

        public Brush ActionButtonFill
        {
            get => (Brush)GetValue(ActionButtonFillProperty);
            set => SetValue(ActionButtonFillProperty, value);

        }
        
        public Brush DropDownButtonFill
        {
            get => (Brush)GetValue(DropDownButtonFillProperty);
            set => SetValue(DropDownButtonFillProperty, value);
        }

        public Brush ButtonDisabledFill
        {
            get => (Brush)GetValue(ButtonDisabledFillProperty);
            set => SetValue(ButtonDisabledFillProperty, value);
        }

        public Brush ButtonHoverFill
        {
            get => (Brush)GetValue(ButtonHoverFillProperty);
            set => SetValue(ButtonHoverFillProperty, value);
        }

        public bool FocusTextBox
        {
            get => (bool) GetValue(FocusTextBoxProperty);
            set => SetValue(FocusTextBoxProperty, value);
        }

        public Brush TextBoxProposalBrush
        {
            get => (Brush)GetValue(TextBoxProposalBrushProperty);
            set => SetValue(TextBoxProposalBrushProperty, value);
        }
        
        public FontStyle LabelTextFontStyle
        {
            get => (FontStyle)GetValue(LabelTextFontStyleProperty);
            set => SetValue(LabelTextFontStyleProperty,value);
        }
        
        public bool IsPopupButtonVisible
        {
            get => (bool)GetValue(IsPopupButtonVisibleProperty);
            set => SetValue(IsPopupButtonVisibleProperty, value);
        }
        public ICommand OpenPopupCommand
        {
            get => (ICommand)GetValue(OpenPopupCommandProperty);
            set => SetValue(OpenPopupCommandProperty, value);
        }
        public object OpenPopupCommandParameter
        {
            get => GetValue(OpenPopupCommandParameterProperty);
            set => SetValue(OpenPopupCommandParameterProperty, value);
        }
        #endregion Properties

        /// <summary>
        /// Gives focus to the inner action button. The bool that Focus returns is ignored, so the
        /// call has no effect if the button is collapsed or cannot take focus.
        /// </summary>
        public void FocusOnButton()
        {
            ActionButton.Focus();
        }

        /// <summary>
        /// Change callback for IsActionButtonVisible. True maps to Visible and false to Collapsed,
        /// so a hidden button takes no layout space. The type checks guard both casts against a
        /// foreign sender or a non-bool value.
        /// </summary>
        private static void IsActionButtonVisibleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            if (dependencyObject is CustomInteractiveTextBox && e.NewValue is bool)
            {
                (dependencyObject as CustomInteractiveTextBox).ActionButton.Visibility =
                    (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Same mapping as IsActionButtonVisibleChanged, applied to OpenPopupTextBoxButton when
        /// IsPopupButtonVisible changes.
        /// </summary>
        private static void IsPopupButtonVisibleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            if (dependencyObject is CustomInteractiveTextBox && e.NewValue is bool)
            {
                (dependencyObject as CustomInteractiveTextBox).OpenPopupTextBoxButton.Visibility =
                    (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        private static void FocusTextBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true does anything. The reset to false below re-enters this
            // callback with false and falls through here without effect.
            if ((bool) e.NewValue && d is CustomInteractiveTextBox textBox)
            {
                // Set first, because WPF cannot give focus to an element that is not visible.
                textBox.IsTextBoxVisible = true;
                
                // focus the internal TextBox 
                var internalTextBox = d as CustomInteractiveTextBox;
                // internalTextBox is the same object as textBox. Both focus calls target the same
                // inner text box, one for logical focus and one for keyboard focus.
                internalTextBox.MainTextBox.Focus();
                Keyboard.Focus(internalTextBox.MainTextBox);
                // SetCurrentValue keeps any binding on FocusTextBox in place while making the next
                // true a change again. For example, a source that raises true a second time
                // focuses the box again, because the target now holds false and the new value
                // differs.
                internalTextBox.SetCurrentValue(FocusTextBoxProperty, false);
            }
        }
        /// <summary>
        /// Runs ClearButtonAction with the clicked button, then empties MainTextBox only when
        /// ClearButtonCommand is null. The method does not touch TextBoxText, the placeholder or
        /// the clear button itself; those follow from the text change that setting Text raises.
        /// </summary>
        private void ClearTextBox_Click(object sender, RoutedEventArgs e)
        {
            ClearButtonAction?.Invoke(sender);
            if (ClearButtonCommand == null)
                MainTextBox.Text = string.Empty;
        }

        /// <summary>
        /// Shows the placeholder at load only when the text is empty, the box is enabled and
        /// editable, and a label exists. For example, TextBoxText "" with LabelText "Name" shows
        /// it, while LabelText "" leaves the placeholder's visibility as it was.
        /// </summary>
        private void CustomInteractiveTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            //set empty text placeholder
            if (string.IsNullOrEmpty(TextBoxText) && IsTextBoxEnabled && IsEditable && !string.IsNullOrEmpty(LabelText))
            {
                EmptyTextPlaceholder.Visibility = Visibility.Visible;
                // SetCurrentValue is used rather than SetValue so that a binding on
                // IsClearButtonEnabled survives. The clear button then stays disabled until
                // non-whitespace text arrives.
                SetCurrentValue(IsClearButtonEnabledProperty, false);
            }
        }

        /// <summary>
        /// Hands the click to ActionButtonAction with the button as its argument; nothing happens
        /// when it is null.
        /// </summary>
        private void ActionButton_Click(object sender, RoutedEventArgs e)
        {
            ActionButtonAction?.Invoke(sender);
        }

        /// <summary>
        /// In the visibility test, &amp;&amp; binds tighter than ||, so the clear button shows if
        /// AlwaysShowClearButton is true, or if ShowClearButton is true and the text has a
        /// non-whitespace character. For example, text "  " with AlwaysShowClearButton false hides
        /// the button. The placeholder test uses IsNullOrEmpty, so that same whitespace text also
        /// hides the placeholder.
        /// </summary>
        private void MainTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Copied first so every check below, and any TextChanged subscriber, sees the new
            // text, and a two-way binding pushes it to its source. IsClearButtonEnabled is only
            // ever set to true further down, never back to false.
            TextBoxText = MainTextBox.Text;
            
            //set clear button visibility
            if (AlwaysShowClearButton || !string.IsNullOrWhiteSpace(TextBoxText) && ShowClearButton)
                ClearTextBoxButton.Visibility = Visibility.Visible;
            else
                ClearTextBoxButton.Visibility = Visibility.Collapsed;

            // set clear button enable from change to empty to typing some text
            if (!string.IsNullOrWhiteSpace(TextBoxText))
                SetCurrentValue(IsClearButtonEnabledProperty, true);

            // raise text changed event to handle changes globally
            TextChanged?.Invoke(sender, e);

            //Set placeholder for empty text box
            if (string.IsNullOrEmpty(TextBoxText))
                EmptyTextPlaceholder.Visibility = Visibility.Visible;
            else
                EmptyTextPlaceholder.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Any mouse press on the control hides the placeholder, even when IsTextBoxEnabled is
        /// false and focus is not moved. The placeholder comes back only when a later text change
        /// leaves the text empty.
        /// </summary>
        private void CustomInteractiveUC_MouseDown(object sender, MouseButtonEventArgs e)
        {
            EmptyTextPlaceholder.Visibility = Visibility.Collapsed;
            if (IsTextBoxEnabled)
                MainTextBox.Focus();
        }
    }
}
