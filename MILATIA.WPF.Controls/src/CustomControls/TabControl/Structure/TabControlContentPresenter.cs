/*
 * A Grid that keeps one ContentPresenter per tab item of a TabControl, so content of tabs visited
 * before stays alive and switching tabs only hides and shows presenters. The TabControl comes from
 * the TabControl property or, failing that, from the templated parent. InitializeTabControl
 * attaches to the control's Items collection changes and to changes of its SelectedContent, and it
 * reruns whenever the property changes or the grid is initialized. On each selection change,
 * SetSelected fetches or lazily creates the presenter for the selected item, then hides the
 * previous one and shows the new one as HidingStartegy says. Removed or replaced items lose their
 * presenters, and a reset rebuilds from the current selection.
 */
using MILATIA.WPF.Enums;
using MILATIA.WPF.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MILATIA.WPF.Controls.CustomControls.TabControl.Structure
{
    public class TabControlContentPresenter : System.Windows.Controls.Grid
    {
        /// <summary>
        /// Optional; when null, the templated parent is used if it is a TabControl.
        /// </summary>
        public static readonly DependencyProperty TabControlProperty = DependencyProperty.Register(nameof(TabControl), typeof(System.Windows.Controls.TabControl),
            typeof(TabControlContentPresenter), new PropertyMetadata(null, OnTabControlPropertyChanged));

        /// <summary>
        /// Read at each switch, so it only affects presenters hidden or shown after it changes.
        /// </summary>
        public static readonly DependencyProperty HidingStartegyProperty = DependencyProperty.Register(nameof(HidingStartegy), typeof(EHidingStartegy),
            typeof(TabControlContentPresenter), new PropertyMetadata(EHidingStartegy.Collapse));

        /// <summary>
        /// Cache keyed by the item as it appears in Items, either a TabItem or a data item; each
        /// value is also a child of this grid, and the two are always added and removed together.
        /// </summary>
        private Dictionary<object, System.Windows.Controls.ContentPresenter> contentPresenters = new Dictionary<object, System.Windows.Controls.ContentPresenter>();
        /// <summary>
        /// Kept so its ValueChanged handler can be detached when the TabControl is replaced.
        /// </summary>
        private DependencyPropertyChangeNotifier selectedContentNotifier;

        public System.Windows.Controls.TabControl TabControl
        {
            get => (System.Windows.Controls.TabControl)GetValue(TabControlProperty);
            set => SetValue(TabControlProperty, value);
        }

        /// <summary>
        /// The TabControl actually in use, kept separately so its handlers can still be removed
        /// after the TabControl property has changed.
        /// </summary>
        public System.Windows.Controls.TabControl TabControlResolved { get; private set; }

        /// <summary>
        /// The presenter currently shown; null when nothing is selected or when the active
        /// presenter's item was removed.
        /// </summary>
        public ContentPresenter ActiveContentPresenter { get; private set; }

        public EHidingStartegy HidingStartegy
        {
            get => (EHidingStartegy)GetValue(HidingStartegyProperty);
            set => SetValue(HidingStartegyProperty, value);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Resolving here lets the templated-parent fallback work when the TabControl property
            // is never set.
            InitializeTabControl();
        }

        /// <summary>
        /// May also run before OnInitialized; InitializeTabControl detaches first, so repeated
        /// calls leave one set of handlers.
        /// </summary>
        private static void OnTabControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TabControlContentPresenter)?.InitializeTabControl();
        }

        private void InitializeTabControl()
        {
            // Detach from the previous TabControl and drop its presenters, since they are bound to
            // that control's tab items.
            if (TabControlResolved != null)
            {
                ((INotifyCollectionChanged)TabControlResolved.Items).CollectionChanged -= TabControl_CollectionChanged;

                if (selectedContentNotifier != null)
                {
                    selectedContentNotifier.ValueChanged -= this.TabControlSelectionChanged;
                    selectedContentNotifier = null;
                }

                RemoveAllItems();
            }

            // The explicit property wins; e.g. inside a TabControl template with the property
            // unset, the TemplatedParent is used.
            TabControlResolved = TabControl ?? this.TemplatedParent as System.Windows.Controls.TabControl;

            if (TabControlResolved != null)
            {
                ((INotifyCollectionChanged)TabControlResolved.Items).CollectionChanged += TabControl_CollectionChanged;

                selectedContentNotifier = new DependencyPropertyChangeNotifier(TabControlResolved, System.Windows.Controls.TabControl.SelectedContentProperty);
                selectedContentNotifier.ValueChanged += this.TabControlSelectionChanged;

                // Initiate on TabControlResolved is not null, dont wait for items to first call this.
                TabControl_CollectionChanged(TabControlResolved, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        private void TabControl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    // Only presenters of removed items are discarded; a replacing item gets its
                    // presenter lazily when it is next selected.
                    foreach (object item in e.OldItems)
                    {
                        RemoveContentPresenter(item);
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A reset drops every presenter and creates only the one for the current
                    // selection.
                    RemoveAllItems();
                    SetSelected();
                    break;

                // Added items need nothing here, because presenters are created on demand when an
                // item is selected.
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Move:
                default:
                    // Do not support this 2 actions.
                    break;
            }
        }

        private void TabControlSelectionChanged(object sender, EventArgs e)
        {
            SetSelected();
        }

        private void SetSelected()
        {
            // A null SelectedItem, or an item without a TabItem container, yields null, so the
            // previous presenter is hidden and none is shown.
            ContentPresenter contentPresenter = GetOrCreateContentPresenter(TabControlResolved?.SelectedItem);

            // No need to initialize if its same.
            if (ActiveContentPresenter != contentPresenter)
            {
                // Startegy hiding - hide previous,and show new .
                HideContentPresenter(ActiveContentPresenter, this.HidingStartegy);

                ActiveContentPresenter = contentPresenter;
                ShowContentPresenter(ActiveContentPresenter, this.HidingStartegy);
            }
        }

        private void RemoveAllItems()
        {
            // Children and the cache are cleared together, so no presenter remains in the grid
            // without a cache entry.
            this.Children.Clear();
            contentPresenters.Clear();

            ActiveContentPresenter = null;
        }

        private ContentPresenter GetOrCreateContentPresenter(object item)
        {
            ContentPresenter result = null;

            // Dont initialize when item is null.
            if (item != null && contentPresenters.TryGetValue(item, out result) == false)
            {
                // Both TabItems and data items resolve to their TabItem through GetTabItem; if no
                // container exists yet, nothing is cached and null is returned, so a later call
                // tries again.
                System.Windows.Controls.TabItem tabItem = TabControlResolved.GetTabItem(item);

                if (tabItem != null)
                {
                    result = CreateContetnPresenter(tabItem, TabControlResolved);

                    // All presenters share the grid's single cell, so the hiding strategy alone
                    // decides which one is seen.
                    contentPresenters.Add(item, result);
                    this.Children.Add(result);
                }
            }

            return result;
        }

        private void RemoveContentPresenter(object item)
        {
            ContentPresenter contentPresenter = null;

            // If item is not initalized - skip and save performance.
            if (item == null || contentPresenters.TryGetValue(item, out contentPresenter) == false)
            {
                return;
            }

            // Only cached items reach here; the presenter leaves the grid, which takes its content
            // out of the visual tree.
            contentPresenters.Remove(item);
            this.Children.Remove(contentPresenter);

            // If its active -null it.
            if (contentPresenter == ActiveContentPresenter)
            {
                // With the active presenter cleared, the next SetSelected sees any non-null
                // presenter as a change and shows it.
                ActiveContentPresenter = null;
            }
        }

        private void ShowContentPresenter(ContentPresenter contentPresneter, EHidingStartegy hidingStartegy)
        {
            if (contentPresneter == null)
            {
                return;
            }

            // Each case undoes what the same case in HideContentPresenter sets; values outside the
            // three strategies throw NotImplementedException.
            switch (hidingStartegy)
            {
                case EHidingStartegy.Collapse:
                    contentPresneter.SetValue(System.Windows.Controls.ContentPresenter.VisibilityProperty, Visibility.Visible);
                    break;

                case EHidingStartegy.Opacity:
                    contentPresneter.SetValue(System.Windows.Controls.ContentPresenter.OpacityProperty, 1.0);
                    contentPresneter.SetValue(System.Windows.Controls.ContentPresenter.IsHitTestVisibleProperty, true);
                    break;

                case EHidingStartegy.ZIndex:
                    // ZIndex 0 lifts the active presenter above hidden ones at -1; with this
                    // strategy, hidden presenters stay visible underneath.
                    contentPresneter.SetValue(System.Windows.Controls.Panel.ZIndexProperty, 0);
                    break;

                default:
                    throw new NotImplementedException($"Hiding strategy with value {hidingStartegy} is not implemeted!");
            }
        }

        private void HideContentPresenter(ContentPresenter contentPresneter, EHidingStartegy hidingStartegy)
        {
            if (contentPresneter == null)
            {
                return;
            }

            // Collapse removes the presenter from layout, Opacity keeps it laid out but invisible
            // and ignoring input, and ZIndex only moves it below the active one.
            switch (hidingStartegy)
            {
                case EHidingStartegy.Collapse:
                    contentPresneter.SetValue(System.Windows.Controls.ContentPresenter.VisibilityProperty, Visibility.Collapsed);
                    break;

                case EHidingStartegy.Opacity:
                    contentPresneter.SetValue(System.Windows.Controls.ContentPresenter.OpacityProperty, 0.0);
                    contentPresneter.SetValue(System.Windows.Controls.ContentPresenter.IsHitTestVisibleProperty, false);
                    break;

                case EHidingStartegy.ZIndex:
                    contentPresneter.SetValue(System.Windows.Controls.Panel.ZIndexProperty, -1);
                    break;

                default:
                    throw new NotImplementedException($"Hiding strategy with value {hidingStartegy} is not implemeted!");
            }
        }

        /// <summary>
        /// Copy bindings from TabControl
        /// </summary>
        private System.Windows.Controls.ContentPresenter CreateContetnPresenter(System.Windows.Controls.TabItem tabItem, System.Windows.Controls.TabControl tabControl)
        {
            // Content is always bound to the tab item's Content, so the presenter follows later
            // changes to it.
            System.Windows.Controls.ContentPresenter contentPresenter = new System.Windows.Controls.ContentPresenter();

            //Always bind to content
            Binding contentBinding = new Binding(nameof(System.Windows.Controls.ContentPresenter.Content))
            {
                Source = tabItem
            };

            contentPresenter.SetBinding(ContentPresenter.ContentProperty, contentBinding);

            //If TabItem holds value ContentTemplate and ContentTemplateSelector then dont bind to values from TabControl
            if (tabItem.ContentTemplate != null || tabItem.ContentTemplateSelector != null || tabItem.ContentStringFormat != null)
            {
                // The ContentPresenter property names used as paths match same-named properties on
                // TabItem and TabControl, so the bindings resolve against either source.
                Binding contentTemplateBinding = new Binding(nameof(System.Windows.Controls.ContentPresenter.ContentTemplate))
                {
                    Source = tabItem
                };

                Binding contentTemplateSelectorBinding = new Binding(nameof(System.Windows.Controls.ContentPresenter.ContentTemplateSelector))
                {
                    Source = tabItem
                };

                Binding contentStringFormatBinding = new Binding(nameof(System.Windows.Controls.ContentPresenter.ContentStringFormat))
                {
                    Source = tabItem
                };

                contentPresenter.SetBinding(System.Windows.Controls.ContentPresenter.ContentTemplateProperty, contentTemplateBinding);
                contentPresenter.SetBinding(System.Windows.Controls.ContentPresenter.ContentTemplateSelectorProperty, contentTemplateSelectorBinding);
                contentPresenter.SetBinding(System.Windows.Controls.ContentPresenter.ContentStringFormatProperty, contentStringFormatBinding);
            }
            else
            {
                // Otherwise the TabControl's template, selector and string format apply to every
                // such tab.
                Binding contentTemplateBinding = new Binding(nameof(System.Windows.Controls.ContentPresenter.ContentTemplate))
                {
                    Source = tabControl
                };

                Binding ContentTemplateSelectorBinding = new Binding(nameof(System.Windows.Controls.ContentPresenter.ContentTemplateSelector))
                {
                    Source = tabControl
                };

                Binding contentStringFormatBinding = new Binding(nameof(System.Windows.Controls.ContentPresenter.ContentStringFormat))
                {
                    Source = tabControl
                };

                contentPresenter.SetBinding(System.Windows.Controls.ContentPresenter.ContentTemplateProperty, contentTemplateBinding);
                contentPresenter.SetBinding(System.Windows.Controls.ContentPresenter.ContentTemplateSelectorProperty, ContentTemplateSelectorBinding);
                contentPresenter.SetBinding(System.Windows.Controls.ContentPresenter.ContentStringFormatProperty, contentStringFormatBinding);
            }

            return contentPresenter;
        }
    }
}
