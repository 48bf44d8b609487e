/*
 * Builds a borderless WPF window whose chrome is made in code. The constructor creates three
 * caption buttons and a title bar panel and stores the panel in a private dependency property. It
 * then installs a control template: a bordered DockPanel whose top presenter binds to that
 * property and whose second presenter shows the window's content. The title text follows Title
 * through a binding, and pressing the left button on the bar drags the window. The three
 * Set…ButtonVisibility methods only toggle buttons that are already in the bar.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TM.NutShell.Common.Constants;

namespace TM.NutShell.Common.Controls
{
    /// <summary>
    /// The shell's window: its own title bar with minimize, maximize and close buttons above the
    /// content. The buttons can be hidden one by one.
    /// </summary>
    public class TMWindow : Window
    {
        /// <summary>
        /// Holds the title bar panel for the template; the template reads it through a
        /// TemplateBinding to this property rather than holding the panel itself.
        /// </summary>
        private static readonly DependencyProperty TitleBarProperty = DependencyProperty.Register("TitleBar", typeof(object), typeof(TMWindow));

        private readonly Button minimizeButton = new Button { Content = "\u2013", Width = 32 };
        private readonly Button maximizeButton = new Button { Content = "\u25A1", Width = 32 };
        private readonly Button closeButton = new Button { Content = "\u2715", Width = 32 };

        /// <summary>
        /// A resizable main window, as XAML makes it.
        /// </summary>
        public TMWindow()
            : this(EWindowStateChangeOrigin.MainWindow, true, true)
        {
        }

        public TMWindow(EWindowStateChangeOrigin origin, bool isResizable, bool showInTaskbar)
        {
            Origin = origin;
            WindowStyle = WindowStyle.None;
            ResizeMode = isResizable ? ResizeMode.CanResize : ResizeMode.NoResize;
            ShowInTaskbar = showInTaskbar;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;

            minimizeButton.Click += (sender, e) => WindowState = WindowState.Minimized;
            // Toggles between states: a maximized window returns to Normal, and any other state
            // becomes Maximized.
            maximizeButton.Click += (sender, e) => WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            closeButton.Click += (sender, e) => Close();

            // The buttons are added first and docked right, so LastChildFill gives the remaining
            // width to the title text that is added after them.
            var titleBar = new DockPanel { LastChildFill = true };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(minimizeButton);
            buttons.Children.Add(maximizeButton);
            buttons.Children.Add(closeButton);
            DockPanel.SetDock(buttons, Dock.Right);
            titleBar.Children.Add(buttons);
            var title = new TextBlock { Margin = new Thickness(8, 4, 8, 4), VerticalAlignment = VerticalAlignment.Center };
            // The binding's source is this window, so changing Title later updates the bar without
            // further code.
            title.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(Title)) { Source = this });
            titleBar.Children.Add(title);
            titleBar.MouseLeftButtonDown += (sender, e) =>
            {
                // The check matters because DragMove throws unless the left mouse button is down.
                if (e.ButtonState == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            };
            SetValue(TitleBarProperty, titleBar);

            var template = new ControlTemplate(typeof(TMWindow));
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);
            border.SetValue(Border.BorderBrushProperty, SystemColors.ActiveBorderBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            var bar = new FrameworkElementFactory(typeof(ContentPresenter));
            bar.SetValue(DockPanel.DockProperty, Dock.Top);
            // A template takes no Visual as a value: its presenter shows the window's title bar.
            bar.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(TitleBarProperty));
            panel.AppendChild(bar);
            // This second presenter is the DockPanel's last child, so it fills the rest of the
            // window. Inside the template of a ContentControl it shows the window's Content
            // through its default binding.
            panel.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            border.AppendChild(panel);
            template.VisualTree = border;
            Template = template;
        }

        /// <summary>
        /// The window this is, for the shell's window state handling.
        /// </summary>
        public EWindowStateChangeOrigin Origin { get; }

        /// <summary>
        /// These setters only change the button's Visibility. Collapsed also removes the button's
        /// width from the bar, while Hidden keeps the space.
        /// </summary>
        public void SetMinimizeButtonVisibility(Visibility visibility) => minimizeButton.Visibility = visibility;

        public void SetMaximizeButtonVisibility(Visibility visibility) => maximizeButton.Visibility = visibility;

        public void SetCloseButtonVisibility(Visibility visibility) => closeButton.Visibility = visibility;
    }
}
