/*
 * A TabControl that lets Ctrl+Tab cycle the tabs of whichever instance is currently marked as the
 * keyboard target. All instances are kept in a static list, and SetTabControlSelected keeps the
 * isSelected field true on at most one of them. A click in a tab header, becoming visible with
 * AutoFocusOnVisibilityChange on, or an items change with at least one usable tab makes the
 * instance the target. Each instance hooks the main window's PreviewKeyDown, and the handler moves
 * the target's selection to the next visible and enabled tab, wrapping to the first. Dispose
 * removes the instance from the list and unhooks its handlers.
 */
using MILATIA.WPF.Common.Disposable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MILATIA.WPF.Controls.CustomControls.TabControl
{
    public class TabControl : System.Windows.Controls.TabControl, IDisposable
    {
        /// <summary>
        /// Created on first construction; every instance stays referenced here until its Dispose.
        /// </summary>
        private static List<TabControl> tabControlList;
        /// <summary>
        /// True on at most one instance: the one Ctrl+Tab acts on.
        /// </summary>
        private bool isSelected;

        public static readonly DependencyProperty AutoFocusOnVisibilityChangeProperty = DependencyProperty.Register("AutoFocusOnVisibilityChange", typeof(bool), typeof(TabControl)
            , new PropertyMetadata(false));

        public static readonly DependencyProperty HeaderPaddingProperty = DependencyProperty.Register("HeaderPadding", typeof(Thickness), typeof(TabControl)
         , new PropertyMetadata(default(Thickness)));

        public TabControl()
        {
            DisposeManager.Register("C86A0107A44F4661974CC3131A0F0253", this);

            if (tabControlList == null)
            {
                tabControlList = new List<TabControl>();
            }
            tabControlList.Add(this);

            // If Application.Current or its MainWindow is missing, the exception is swallowed and
            // this instance adds no key handler; the remove before the add only touches this
            // instance's own delegate.
            try
            {
                System.Windows.Application.Current.MainWindow.PreviewKeyDown -= MainWindow_PreviewKeyDown;
                System.Windows.Application.Current.MainWindow.PreviewKeyDown += MainWindow_PreviewKeyDown;
            }
            catch
            {

            }

            PreviewMouseDown += TabControl_PreviewMouseDown;
            IsVisibleChanged += TabControl_IsVisibleChanged;
        }

        /// <summary>
        /// If tabcontrol is visible and any of items is selectable - sets on line that tabcontrol is focused(when use ctrl+tab).
        /// Set true if tab control should on focus on visibility change.
        /// </summary>
        public bool AutoFocusOnVisibilityChange
        {
            get => (bool)GetValue(AutoFocusOnVisibilityChangeProperty);
            set => SetValue(AutoFocusOnVisibilityChangeProperty, value);
        }

        /// <summary>
        /// Padding of headers
        /// </summary>
        public Thickness HeaderPadding
        {
            get => (Thickness)GetValue(HeaderPaddingProperty);
            set => SetValue(HeaderPaddingProperty, value);
        }

        public virtual void Dispose()
        {
            // Without this, the static list keeps the instance and it can still be picked as the
            // Ctrl+Tab target.
            tabControlList?.Remove(this);
            PreviewMouseDown -= TabControl_PreviewMouseDown;
            IsVisibleChanged -= TabControl_IsVisibleChanged;
            // Unlike the constructor, this checks for a missing application or window instead of
            // catching.
            var mainWindow = System.Windows.Application.Current?.MainWindow;
            if (mainWindow != null)
            {
                mainWindow.PreviewKeyDown -= MainWindow_PreviewKeyDown;
            }
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Runs on every items change, so adding items can move the Ctrl+Tab target to this
            // control.
            CheckSetTabControlSelected();
        }

        private void TabControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only when the control becomes visible and neither Ctrl key is down; showing it while
            // Ctrl is held leaves the previous target in place.
            if (AutoFocusOnVisibilityChange && e.NewValue is bool && (bool)e.NewValue
                && Keyboard.IsKeyDown(Key.LeftCtrl) == false && Keyboard.IsKeyDown(Key.RightCtrl) == false)
            {
                SetTabControlSelected();
            }
        }

        private void TabControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e?.OriginalSource is FrameworkElement)
            {
                // A click whose original source is templated by a TabItem, or sits in a
                // ContentPresenter templated by one, counts as a header click; other clicks leave
                // the target unchanged.
                if (((FrameworkElement)e.OriginalSource).TemplatedParent is System.Windows.Controls.TabItem || (((FrameworkElement)e.OriginalSource).TemplatedParent as System.Windows.Controls.ContentPresenter)?.TemplatedParent is System.Windows.Controls.TabItem)
                {
                    SetTabControlSelected();
                }
            }
        }

        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool selectionChanged = false;

            // Every instance runs this handler for the same key press; the first to set Handled
            // stops the others, since their handlers were added without handledEventsToo, so the
            // target advances only once.
            if (e.Key == Key.Tab && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                var selectedTabControl = tabControlList.FirstOrDefault(x => x.isSelected);

                if (selectedTabControl != null)
                {
                    // Example: 4 tabs with tab 1 selected and tab 2 disabled: the direct check of
                    // tab 2 fails and the loop picks tab 3; if tab 3 were unusable too, selection
                    // wraps to the first usable tab.
                    if (selectedTabControl.SelectedIndex < selectedTabControl.Items.Count - 1)
                    {
                        // ContainerFromIndex returns null for containers not yet generated, which
                        // counts as unusable.
                        if (IsTabItemValid(selectedTabControl.ItemContainerGenerator.ContainerFromIndex(selectedTabControl.SelectedIndex + 1) as System.Windows.Controls.TabItem))
                        {
                            selectedTabControl.SelectedIndex++;
                            selectionChanged = true;
                        }
                        else
                        {
                            for (int i = selectedTabControl.SelectedIndex + 1; i < selectedTabControl.Items.Count; i++)
                            {
                                if (IsTabItemValid(selectedTabControl.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.Controls.TabItem))
                                {
                                    selectedTabControl.SelectedIndex = i;
                                    selectionChanged = true;
                                    break;
                                }
                            }

                            if (selectionChanged == false)
                            {
                                SelectFirstValidTabItem(selectedTabControl);
                            }
                        }
                    }
                    else if (selectedTabControl.SelectedIndex == selectedTabControl.Items.Count - 1)
                    {
                        SelectFirstValidTabItem(selectedTabControl);
                    }

                    // Handled is set whenever a target exists, even if the selection did not move.
                    e.Handled = true;
                }
            }
        }

        private void SelectFirstValidTabItem(TabControl tabControl)
        {
            for (int i = 0; i < tabControl.Items.Count; i++)
            {
                if (IsTabItemValid(tabControl.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.Controls.TabItem))
                {
                    tabControl.SelectedIndex = i;
                    break;
                }
            }
        }

        private bool IsTabItemValid(System.Windows.Controls.TabItem tabItem)
        {
            // Usable means the container exists, is visible and is enabled.
            return tabItem?.IsVisible == true && tabItem?.IsEnabled == true;
        }

        private void CheckSetTabControlSelected()
        {
            foreach (var item in Items)
            {
                // Items without a generated container count as unusable, so this may find none
                // right after items are added.
                if (IsTabItemValid(ItemContainerGenerator.ContainerFromItem(item) as System.Windows.Controls.TabItem))
                {
                    SetTabControlSelected();
                    break;
                }
            }
        }

        private void SetTabControlSelected()
        {
            // Clears the flag on every instance first, keeping at most one target.
            foreach (var tabControl in tabControlList)
            {
                tabControl.isSelected = false;
            }

            isSelected = true;
        }
    }
}
