/*
 * Selects the row that contains the attached element when a mouse button is released over it, but
 * only while IsEnabledItemSelection is true. ParentType picks the row type: the handler walks up
 * the visual tree to the nearest TreeViewItem or ListViewItem, marks it selected and copies its
 * DataContext into SelectedItem. IsDoubleClickOnElement is shared between the two handlers. A
 * double-click sets it to true, which can only happen when the element is a Control, and every
 * enabled mouse-up sets it back to false.
 */
using MILATIA.WPF.Helpers;
using MILATIA.WPF.Enums;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MILATIA.WPF.Behaviors
{
    public class FrameworkElementSelectionOnContentClickBehavior : Behavior<FrameworkElement>
    {
        #region Dependency Properties
        /// <summary>
        /// Defaults to false, so no row is selected until this is set to true.
        /// </summary>
        public static readonly DependencyProperty IsEnabledItemSelectionProperty = DependencyProperty.Register("IsEnabledItemSelection", typeof(bool),
            typeof(FrameworkElementSelectionOnContentClickBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Starts as true, so it reads true until the first enabled mouse-up clears it.
        /// </summary>
        public static readonly DependencyProperty IsDoubleClickOnElementProperty = DependencyProperty.Register("IsDoubleClickOnElement", typeof(bool),
            typeof(FrameworkElementSelectionOnContentClickBehavior), new PropertyMetadata(true));

        /// <summary>
        /// The handler writes the clicked row's DataContext here. The metadata does not make
        /// bindings two-way by default, so a binding needs Mode=TwoWay to carry the value back to
        /// its source.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object),
            typeof(FrameworkElementSelectionOnContentClickBehavior), new PropertyMetadata(null));

        /// <summary>
        ///  Настройка родительского типа который элемент хотим использовать
        /// </summary>
        public static readonly DependencyProperty ParentTypeProperty = DependencyProperty.Register(nameof(ParentType), typeof(EFrameworkElementParentType),
            typeof(FrameworkElementSelectionOnContentClickBehavior), new PropertyMetadata(EFrameworkElementParentType.ListView));
        #endregion

        #region Properties

        /// <summary>
        ///  Настрока родительского типа элемента
        /// </summary>
        public EFrameworkElementParentType ParentType
        {
            get { return (EFrameworkElementParentType)GetValue(ParentTypeProperty); }
            set { SetValue(ParentTypeProperty, value); }
        }

        public bool IsEnabledItemSelection
        {
            get { return (bool)GetValue(IsEnabledItemSelectionProperty); }
            set
            {
                SetValue(IsEnabledItemSelectionProperty, value);
            }
        }

        public bool IsDoubleClickOnElement
        {
            get { return (bool)GetValue(IsDoubleClickOnElementProperty); }
            set { SetValue(IsDoubleClickOnElementProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        #endregion


        protected override void OnAttached()
        {
            base.OnAttached();
            // This is a tunneling event, so the handler runs before the children handle the
            // release. It fires for every mouse button, not only the left one.
            AssociatedObject.PreviewMouseUp += AssociatedObject_PreviewMouseUp;

            // PreviewMouseDoubleClick is defined on Control. For a plain FrameworkElement such as
            // a Border the flag is therefore never set to true, only cleared.
            if (AssociatedObject is Control)
                (AssociatedObject as Control).PreviewMouseDoubleClick += FrameworkElementSelectionOnContentClickBehavior_PreviewMouseDoubleClick;
        }



        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseUp -= AssociatedObject_PreviewMouseUp;

            if (AssociatedObject is Control)
                (AssociatedObject as Control).PreviewMouseDoubleClick -= FrameworkElementSelectionOnContentClickBehavior_PreviewMouseDoubleClick;

            base.OnDetaching();
        }

        private void FrameworkElementSelectionOnContentClickBehavior_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            IsDoubleClickOnElement = true;
        }

        private void AssociatedObject_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsEnabledItemSelection)
            {
                // The handler is attached only to AssociatedObject, so sender is that element and
                // this check guards the casts below.
                if (sender is FrameworkElement)
                {
                    switch (ParentType)
                    {
                        case EFrameworkElementParentType.TreeView:
                            // The search starts at the attached element itself, not at the clicked
                            // child. The element must therefore sit inside the row's template, and
                            // if no TreeViewItem is found nothing is selected.
                            var treeViewItem = VisualTreeHelpers.GetAncestorOfType<TreeViewItem>((sender as FrameworkElement));
                            if (treeViewItem != null)
                            {
                                treeViewItem.IsSelected = true;
                                // For a generated row, DataContext is the bound data item, and
                                // that item is what SelectedItem receives.
                                SelectedItem = treeViewItem.DataContext;
                            }
                            break;
                        case EFrameworkElementParentType.ListView:
                            var listViewItem = VisualTreeHelpers.GetAncestorOfType<ListViewItem>((sender as FrameworkElement));
                            if (listViewItem != null)
                            {
                                listViewItem.IsSelected = true;
                                SelectedItem = listViewItem.DataContext;
                            }
                            break;
                        // Any other ParentType selects nothing, but the flag below is still reset.
                        default:
                            break;
                    }
                }

                // This runs on every enabled mouse-up, whether or not a row was found.
                IsDoubleClickOnElement = false;
            }
        }

    }
}
