/*
 * Lays out the items of a bound list as a rotating carousel on a Canvas, one generated element per
 * item, with the selected item turned to the front. Setting ItemsSource rebuilds Children in
 * source order and collection notifications add or remove single children, and a child's place in
 * Children is used as its item's index. Selection goes through SelectElement, which records
 * selectedItemIndex, sets SelectedItem, then changes currentRotation either at once or through a
 * 10 ms DispatcherTimer that uses up rotationToGo at RotationSpeed degrees per second.
 * SetElementPositions turns currentRotation and the index into Canvas offsets, scale, opacity,
 * z-order and visibility, and ArrangeOverride measures those offsets from the panel's centre.
 * Clicks, drags that start on the selected item and the mouse wheel all end in SelectElement,
 * directly or through RotateLeft and RotateRight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace MILATIA.WPF.Controls.CustomControls.CarouselControl
{
    /// <summary>
    /// Canvas subclass whose children are generated from ItemsSource rather than added by callers;
    /// PrepareItemsSource clears Children whenever the source or the template changes.
    /// </summary>
    public class CarouselControl : Canvas
    {
        /// <summary>
        /// Signature of SelectionChanged; the argument is the DataContext of the element just
        /// selected, which may be the same object as before.
        /// </summary>
        public delegate void SelectionChangedEventHandler(object selectedItem);

        /// <summary>
        /// Template handed to CarouselControlHelpers.CreateControl for each item; a non-null change
        /// rebuilds every child.
        /// </summary>
        public static readonly DependencyProperty CarouselItemTemplateProperty = DependencyProperty.Register(
            "CarouselItemTemplate",
            typeof(ControlTemplate),
            typeof(CarouselControl),
            new FrameworkPropertyMetadata(null, OnCarouselItemTemplateChanged));

        /// <summary>
        /// Passed with each unselected item's angle to CarouselControlHelpers.SetOpacity; the
        /// setter and the callback keep it within 0 to 1.
        /// </summary>
        public static readonly DependencyProperty FadeProperty = DependencyProperty.Register(
            "Fade",
            typeof(double),
            typeof(CarouselControl),
            new FrameworkPropertyMetadata(0.5, OnFadeChanged));

        /// <summary>
        /// Sets the horizontal spread: SetElementPositions shifts items by ActualWidth / 2 -
        /// ActualWidth / divisor, so a width of 900 with the default 3 gives 450 - 300 = 150. Kept
        /// within 2 to 10, where 2 gives no shift.
        /// </summary>
        public static readonly DependencyProperty HorizontalPositionDivisorProperty =
            DependencyProperty.Register(
                "HorizontalPositionDivisor",
                typeof(double),
                typeof(CarouselControl),
                new FrameworkPropertyMetadata(3.0, OnHorizontalPositionDivisorChanged));


        /// <summary>
        /// Same rule on the height: a height of 600 with the default 2 gives 300 - 300 = 0, so by
        /// default there is no vertical shift.
        /// </summary>
        public static readonly DependencyProperty VerticalPositionDivisorProperty =
            DependencyProperty.Register(
                "VerticalPositionDivisor",
                typeof(double),
                typeof(CarouselControl),
                new FrameworkPropertyMetadata(2.0, OnVerticalPositionDivisorChanged));

        /// <summary>
        /// Typed as IList because the control indexes items and reads Count; a source that also
        /// implements INotifyCollectionChanged is watched for adds, removals and resets.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource",
            typeof(IList),
            typeof(CarouselControl),
            new FrameworkPropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// The default of int.MaxValue makes every item a neighbour of the selection; values below
        /// 1 are stored as 1.
        /// </summary>
        public static readonly DependencyProperty NumberOfUnselectedItemsToShowOnEachSideProperty =
            DependencyProperty.Register(
                "NumberOfUnselectedItemsToShowOnEachSide",
                typeof(int),
                typeof(CarouselControl),
                new FrameworkPropertyMetadata(
                    int.MaxValue,
                    OnNumberOfUnselectedItemsToShowOnEachSideChanged));

        /// <summary>
        /// Vertical swaps the signs of the tilt offsets and turns every item's angle by -90 degrees
        /// in SetElementPositions.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(CarouselControl),
            new FrameworkPropertyMetadata(Orientation.Horizontal, OnOrientationChanged));

        /// <summary>
        /// Degrees per second used by RotationTimerTick; kept within 1 to 1000.
        /// </summary>
        public static readonly DependencyProperty RotationSpeedProperty = DependencyProperty.Register(
            "RotationSpeed",
            typeof(double),
            typeof(CarouselControl),
            new FrameworkPropertyMetadata(1000.0, OnRotationSpeedChanged));

        /// <summary>
        /// Holds the DataContext of the selected child, compared by reference against ItemsSource
        /// entries.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem",
            typeof(object),
            typeof(CarouselControl),
            new FrameworkPropertyMetadata(null, OnSelectedItemChanged));

        /// <summary>
        /// Both tilts are clamped to -180..180 and scale the sine and cosine offsets in
        /// SetElementPositions; with both at 0 every shown item gets the same Canvas offsets, and
        /// only scale, opacity and z-order tell them apart.
        /// </summary>
        public static readonly DependencyProperty HorizontalTiltInDegreesProperty =
            DependencyProperty.Register(
                "HorizontalTiltInDegrees",
                typeof(double),
                typeof(CarouselControl),
                new FrameworkPropertyMetadata(0.0, OnHorizontalTiltInDegreesChanged));

        public static readonly DependencyProperty VerticalTiltInDegreesProperty =
            DependencyProperty.Register(
                "VerticalTiltInDegrees",
                typeof(double),
                typeof(CarouselControl),
                new FrameworkPropertyMetadata(0.0, OnVerticalTiltInDegreesChanged));

        /// <summary>
        /// Scale of the selected item while a rotation is pending, and the input to
        /// CarouselControlHelpers.GetScaledSize for the other items; kept within 0 to 1.
        /// </summary>
        public static readonly DependencyProperty UnselectedItemsShrinkCoefficientProperty =
            DependencyProperty.Register(
                "UnselectedItemsShrinkCoefficient",
                typeof(double),
                typeof(CarouselControl),
                new FrameworkPropertyMetadata(0.5, OnUnselectedItemsShrinkCoefficientChanged));

        /// <summary>
        /// When true, a drag that starts on the selected item and the mouse wheel rotate the
        /// carousel.
        /// </summary>
        public static readonly DependencyProperty UseScrollAndMouseGesturesToNavigateProperty =
            DependencyProperty.Register(
                "UseScrollAndMouseGesturesToNavigate",
                typeof(bool),
                typeof(CarouselControl),
                new FrameworkPropertyMetadata(false, OnScrollAndUseMouseGesturesToNavigateChanged));


        /// <summary>
        /// Drives animated rotation; it runs from StartRotation until RotationTimerTick has used up
        /// rotationToGo.
        /// </summary>
        private readonly DispatcherTimer carouselRotationTimer = new DispatcherTimer();


        /// <summary>
        /// Relative centre of an element, used as the origin whenever items are scaled.
        /// </summary>
        private readonly Point scaleTransformOrigin = new Point(0.5, 0.5);

        /// <summary>
        /// Time of the last rotation step; RotationTimerTick turns the gap since it into degrees,
        /// so it is reset before each new rotation to keep the first step from counting stale time.
        /// </summary>
        private DateTime previousRotationTime;
        /// <summary>
        /// Angle in degrees added to every item's base angle of 360 * index / count; selecting aims
        /// to bring the chosen item to 180 degrees.
        /// </summary>
        private double currentRotation;
        /// <summary>
        /// Degrees still to turn, signed for direction. While it is not zero the selected item is
        /// drawn at UnselectedItemsShrinkCoefficient instead of full size.
        /// </summary>
        private double rotationToGo;
        /// <summary>
        /// Index into both ItemsSource and Children; -1 when the selected DataContext was not found
        /// in the source.
        /// </summary>
        private int selectedItemIndex;
        /// <summary>
        /// Elements shown by the last SetElementPositions pass, keyed by DataContext, so the next
        /// pass can hide those that dropped out.
        /// </summary>
        private Dictionary<object, object> visibleItems = new Dictionary<object, object>();
        /// <summary>
        /// Pointer position where a drag on the selected item began; default(Point) means no drag
        /// is in progress.
        /// </summary>
        private Point mouseMoveStart;

        /// <summary>
        /// Element that took the last left-button press on a non-selected item; a release selects
        /// only when it is the same element.
        /// </summary>
        private FrameworkElement mouseLeftButtonDownItem;
        /// <summary>
        /// Size at the last layout refresh; both start at 0, so the first layout pass with a size
        /// of 20 or more repositions the items.
        /// </summary>
        private double previousCarouselWidth;
        private double previousCarouselHeight;

        public CarouselControl()
        {
            // A Canvas with a null Background takes no mouse input on its empty area; a
            // transparent brush makes the whole panel hit-testable for wheel and drag navigation.
            if (Background == null)
            {
                Background = new SolidColorBrush(Colors.Transparent);
            }

            LayoutUpdated += CarouselControl_LayoutUpdated;

            // 10 ms ticks; the angle per tick comes from real elapsed time, so a late tick simply
            // turns further.
            carouselRotationTimer.Interval = TimeSpan.FromMilliseconds(10);
            carouselRotationTimer.Tick += RotationTimerTick;
        }

        ~CarouselControl()
        {
            carouselRotationTimer.Tick -= RotationTimerTick;
        }

        /// <summary>
        /// Raised by SelectElement for each non-null element, after the rotation has been applied
        /// or started.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        #region Properties

        public ControlTemplate CarouselItemTemplate
        {
            get { return (ControlTemplate)GetValue(CarouselItemTemplateProperty); }
            set { SetValue(CarouselItemTemplateProperty, value); }
        }


        public double Fade
        {
            get { return (double)GetValue(FadeProperty); }
            set { SetValue(FadeProperty, Math.Min(Math.Max(value, 0), 1)); }
        }


        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }


        public double HorizontalPositionDivisor
        {
            get { return (double)GetValue(HorizontalPositionDivisorProperty); }
            set { SetValue(HorizontalPositionDivisorProperty, Math.Min(Math.Max(value, 2), 10)); }
        }

        public double VerticalPositionDivisor
        {
            get { return (double)GetValue(VerticalPositionDivisorProperty); }
            set { SetValue(VerticalPositionDivisorProperty, Math.Min(Math.Max(value, 2), 10)); }
        }

        public int NumberOfUnselectedItemsToShowOnEachSide
        {
            get { return (int)GetValue(NumberOfUnselectedItemsToShowOnEachSideProperty); }
            set { SetValue(NumberOfUnselectedItemsToShowOnEachSideProperty, Math.Max(value, 1)); }
        }

        public double RotationSpeed
        {
            get { return (double)GetValue(RotationSpeedProperty); }
            set { SetValue(RotationSpeedProperty, Math.Min(Math.Max(value, 1), 1000)); }
        }

        public double UnselectedItemsShrinkCoefficient
        {
            get { return (double)GetValue(UnselectedItemsShrinkCoefficientProperty); }
            set
            {
                SetValue(UnselectedItemsShrinkCoefficientProperty,
                    Math.Min(Math.Max(value, 0), 1));
            }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            // Reference comparison; assigning the object already selected raises no property
            // change and so no OnSelectedItemChanged.
            set
            {
                if (value != SelectedItem)
                {
                    SetValue(SelectedItemProperty, value);
                }
            }
        }


        /// <summary>
        /// Plain property, false by default: selections then jump straight to their angle, and only
        /// when true do they animate through the timer. PrepareItemsSource switches it off for its
        /// own layout pass.
        /// </summary>
        public bool ShowRotation { get; set; }

        public double HorizontalTiltInDegrees
        {
            get { return (double)GetValue(HorizontalTiltInDegreesProperty); }
            set
            {
                SetValue(HorizontalTiltInDegreesProperty, Math.Min(Math.Max(value, -180), 180));
            }
        }

        public double VerticalTiltInDegrees
        {
            get { return (double)GetValue(VerticalTiltInDegreesProperty); }
            set
            {
                SetValue(VerticalTiltInDegreesProperty, Math.Min(Math.Max(value, -180), 180));
            }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public bool UseScrollAndMouseGesturesToNavigate
        {
            get { return (bool)GetValue(UseScrollAndMouseGesturesToNavigateProperty); }
            set { SetValue(UseScrollAndMouseGesturesToNavigateProperty, value); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Selects the next item (index + 1, wrapping round) with a counter-clockwise turn.
        /// </summary>
        public void RotateLeft()
        {
            RotateIncrement(1);
        }

        /// <summary>
        /// Selects the previous item (index - 1, wrapping round) with a clockwise turn.
        /// </summary>
        public void RotateRight()
        {
            RotateIncrement(-1);
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Treats each child's Canvas Left and Top as offsets from the panel's centre rather than
        /// its corner, so SetElementPositions works in centre-relative values. A missing Left or
        /// Top counts as 0. Example: on an 800 x 600 panel a child with Left -200 and Top -50 is
        /// placed at (200, 250) at its desired size.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var middlePoint = new Point(arrangeSize.Width / 2, arrangeSize.Height / 2);
            foreach (UIElement child in InternalChildren)
            {
                if (child != null)
                {

                    double x = 0;
                    double y = 0;

                    var horizontalOffset = GetLeft(child);
                    if (!double.IsNaN(horizontalOffset))
                    {
                        x = horizontalOffset;
                    }

                    var verticalOffset = GetTop(child);
                    if (!double.IsNaN(verticalOffset))
                    {
                        y = verticalOffset;
                    }

                    child.Arrange(new Rect(new Point(middlePoint.X + x, middlePoint.Y + y), child.DesiredSize));
                }
            }

            // Takes all the space it is offered.
            return arrangeSize;
        }

        protected virtual void OnCarouselItemTemplateChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null template is ignored and the current children are kept.
            if (e.NewValue != null)
            {
                SetCurrentValue(CarouselItemTemplateProperty, e.NewValue);
                PrepareItemsSource(ItemsSource);
            }
        }

        protected virtual void OnFadeChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // Writing back the clamped value as the current value keeps values set by bindings
                // or styles in range without replacing the binding or style. 1.5 is stored as 1,
                // which raises this callback once more with 1; there the value no longer changes,
                // so it stops. Layout is reset on both passes.
                SetCurrentValue(FadeProperty, Math.Min(Math.Max((double)e.NewValue, 0), 1));
                ResetLayout();
            }
        }

        /// <summary>
        /// Hooks click handlers onto children that already exist, and the navigation handlers if
        /// the flag is already on, then positions everything.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            AddMouseLeftButtonDownHandlers();

            if (UseScrollAndMouseGesturesToNavigate)
            {
                MouseLeftButtonDown += HandleMouseDownForNavigation;
                MouseWheel += NavigateOnMouseWheel;
            }

            ResetLayout();
        }

        /// <summary>
        /// Unhooks the old source, rebuilds Children, hooks the new source, then keeps the previous
        /// selection if its object is still in the new list or else selects the first item.
        /// </summary>
        protected virtual void OnItemsSourceChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null && e.OldValue is INotifyCollectionChanged)
            {
                (e.OldValue as INotifyCollectionChanged).CollectionChanged -=
                    CarouselControl_CollectionChanged;
            }

            // A null source leaves the panel empty.
            PrepareItemsSource(e.NewValue as IEnumerable);

            if (e.NewValue != null)
            {
                if (ItemsSource is INotifyCollectionChanged)
                {
                    (ItemsSource as INotifyCollectionChanged).CollectionChanged +=
                        CarouselControl_CollectionChanged;
                }

                // Example: if SelectedItem was the third entry of the old list and the same object
                // is the fifth of the new one, index is 4 and that child is turned to the front.
                var index = GetChildIndex(SelectedItem);

                if (index >= 0)
                {
                    SelectElement(GetChild(index), ECarouselControlRotationType.ShortestRotation);
                }
                else
                {
                    // Nothing to keep: reset the index and select the first child; for an empty
                    // list GetChild(0) is null and SelectElement then does nothing.
                    selectedItemIndex = 0;
                    SelectElement(GetChild(selectedItemIndex), ECarouselControlRotationType.ShortestRotation);
                }
            }
        }

        protected virtual void OnHorizontalPositionDivisorChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                SetCurrentValue(HorizontalPositionDivisorProperty, Math.Min(Math.Max((double)e.NewValue, 2), 10));
                ResetLayout();
            }
        }

        protected virtual void OnVerticalPositionDivisorChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                SetCurrentValue(VerticalPositionDivisorProperty, Math.Min(Math.Max((double)e.NewValue, 2), 10));
                ResetLayout();
            }
        }

        protected virtual void OnNumberOfUnselectedItemsToShowOnEachSideChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                // Zero or a negative value is stored as 1.
                var newValue = (int)e.NewValue;
                SetCurrentValue(NumberOfUnselectedItemsToShowOnEachSideProperty, newValue > 0 ? newValue : 1);
                ResetLayout();
            }
        }

        protected virtual void OnOrientationChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                SetCurrentValue(OrientationProperty, e.NewValue);
                ResetLayout();
            }
        }

        protected virtual void OnRotationSpeedChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only clamps; the speed is read by the running timer, so no relayout is needed.
            if (e.NewValue != null)
            {
                SetCurrentValue(RotationSpeedProperty, Math.Min(Math.Max((double)e.NewValue, 1), 1000));
            }
        }

        protected virtual void OnSelectedItemChanged(DependencyPropertyChangedEventArgs e)
        {
            // SelectElement updates the index before it sets SelectedItem, so only a change made
            // from outside, such as a binding, rotates the carousel here.
            if (e.NewValue != null && GetChildIndex(e.NewValue) != selectedItemIndex)
            {
                // Walks Children up to ItemsSource.Count and matches on each child's DataContext.
                for (var i = 0; i < ItemsSource?.Count; i++)
                {
                    var child = GetChild(i);

                    if (child.DataContext == e.NewValue)
                    {
                        SelectElement(child, ECarouselControlRotationType.ShortestRotation);
                        break;
                    }
                }
            }
        }

        protected virtual void OnHorizontalTiltInDegreesChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                SetCurrentValue(HorizontalTiltInDegreesProperty, Math.Min(Math.Max((double)e.NewValue, -180), 180));
                ResetLayout();
            }
        }

        protected virtual void OnVerticalTiltInDegreesChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                SetCurrentValue(VerticalTiltInDegreesProperty, Math.Min(Math.Max((double)e.NewValue, -180), 180));
                ResetLayout();
            }
        }

        protected virtual void OnUnselectedItemsShrinkCoefficientChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                SetCurrentValue(UnselectedItemsShrinkCoefficientProperty, Math.Min(Math.Max((double)e.NewValue, 0), 1));
                ResetLayout();
            }
        }

        protected virtual void OnScrolAndUseMouseGesturesToNavigateChanged(DependencyPropertyChangedEventArgs e)
        {
            // Attaches or detaches the drag and wheel handlers to follow the new value.
            if (e.NewValue != null)
            {
                SetCurrentValue(UseScrollAndMouseGesturesToNavigateProperty, e.NewValue);
                if (UseScrollAndMouseGesturesToNavigate)
                {
                    MouseLeftButtonDown += HandleMouseDownForNavigation;
                    MouseWheel += NavigateOnMouseWheel;
                }
                else
                {
                    MouseLeftButtonDown -= HandleMouseDownForNavigation;
                    MouseWheel -= NavigateOnMouseWheel;
                }

                ResetLayout();
            }
        }

        #endregion

        #region Static functions

        /// <summary>
        /// Static callbacks named in the metadata above; each forwards to the instance's virtual
        /// handler so a subclass can override the reaction.
        /// </summary>
        private static void OnCarouselItemTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnCarouselItemTemplateChanged(e);
        }

        private static void OnFadeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnFadeChanged(e);
        }

        private static void OnHorizontalPositionDivisorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnHorizontalPositionDivisorChanged(e);
        }

        private static void OnVerticalPositionDivisorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnVerticalPositionDivisorChanged(e);
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnItemsSourceChanged(e);
        }

        private static void OnNumberOfUnselectedItemsToShowOnEachSideChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnNumberOfUnselectedItemsToShowOnEachSideChanged(e);
        }

        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnOrientationChanged(e);
        }

        private static void OnRotationSpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnRotationSpeedChanged(e);
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnSelectedItemChanged(e);
        }

        private static void OnHorizontalTiltInDegreesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnHorizontalTiltInDegreesChanged(e);
        }

        private static void OnVerticalTiltInDegreesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnVerticalTiltInDegreesChanged(e);
        }

        private static void OnUnselectedItemsShrinkCoefficientChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnUnselectedItemsShrinkCoefficientChanged(e);
        }

        private static void OnScrollAndUseMouseGesturesToNavigateChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ((CarouselControl)d).OnScrolAndUseMouseGesturesToNavigateChanged(e);
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Marks each child as clickable: a press handler, an Unloaded handler that removes that
        /// press handler again, and a hand cursor.
        /// </summary>
        private void AddMouseLeftButtonDownHandlers()
        {
            foreach (FrameworkElement item in Children)
            {
                item.MouseLeftButtonDown += ItemMouseLeftButtonDown;
                item.Unloaded += Unloaded_Handler;
                item.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Keeps Children in step with an observable source, rebuilding only on a reset.
        /// </summary>
        private void CarouselControl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A reset, such as Clear, names no items, so the children are rebuilt from the source.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                PrepareItemsSource(ItemsSource);
            }

            // After a reset NewItems and OldItems are null, so only the rebuild above runs.
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    // Each new item's element is appended to the end of Children and the layout is
                    // redone after each one.
                    var child = CarouselControlHelpers.CreateControl(item, CarouselItemTemplate);
                    child.MouseLeftButtonDown += ItemMouseLeftButtonDown;
                    child.Unloaded += Unloaded_Handler;
                    child.Cursor = Cursors.Hand;
                    Children.Add(child);
                    SetElementPositions();
                }
            }

            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    // Removes the first child whose DataContext is the removed object.
                    foreach (FrameworkElement child in Children)
                    {
                        if (child.DataContext == item)
                        {
                            Children.Remove(child);
                            break;
                        }
                    }

                    // Layout and selection are redone when the removed item was on screen or lay
                    // before the selected item, which moves the selected item's index, and children
                    // remain. If the selected item itself was removed, the first item is selected.
                    if ((visibleItems.ContainsKey(item) || GetChildIndex(SelectedItem) != selectedItemIndex) &&
                        Children.Count > 0)
                    {
                        ResetLayout();

                        var index = GetChildIndex(SelectedItem);
                        if (index >= 0)
                        {
                            SelectElement(GetChild(index), ECarouselControlRotationType.ShortestRotation);
                        }
                        else
                        {
                            SelectElement(GetChild(0), ECarouselControlRotationType.ShortestRotation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// LayoutUpdated fires after every layout pass; the 20-pixel check keeps repositioning,
        /// which itself causes layout, from running on each pass.
        /// </summary>
        private void CarouselControl_LayoutUpdated(object sender, EventArgs e)
        {
            if (ItemsSource?.Count > 0 && IsWindowsSizeChangeRequiringLayoutUpdate())
            {
                // No valid selection: select the first item, with RotationSpeed set to its maximum
                // for the call and restored afterwards.
                if (selectedItemIndex < 0)
                {
                    var temporaryRotationSpeed = RotationSpeed;

                    SetCurrentValue(RotationSpeedProperty, 1000.0);

                    SelectElement(GetChild(0), ECarouselControlRotationType.ShortestRotation);

                    SetCurrentValue(RotationSpeedProperty, temporaryRotationSpeed);
                }
                else
                {
                    SetElementPositions();
                }

                // Recorded only after a refresh, so small size changes add up until one dimension
                // crosses the 20-pixel threshold.
                previousCarouselHeight = ActualHeight;
                previousCarouselWidth = ActualWidth;
            }
        }

        private void ItemMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a non-selected item arms a click; the release handler is attached per press and
            // removes itself when it runs.
            var element = sender as FrameworkElement;

            if (SelectedItem != element.DataContext)
            {
                mouseLeftButtonDownItem = element;

                element.MouseLeftButtonUp += ItemMouseLeftButtonUp;
            }
        }

        private void ItemMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;

            if (SelectedItem != element.DataContext && mouseLeftButtonDownItem == element)
            {
                // Selects only while mouseMoveStart records no drag.
                if (mouseMoveStart == default(Point))
                {
                    SelectElement(element, ECarouselControlRotationType.ShortestRotation);
                }
            }

            element.MouseLeftButtonUp -= ItemMouseLeftButtonUp;
        }

        /// <summary>
        /// Restarts the rotation clock, selects the first child when nothing is selected and
        /// children exist, and repositions the items. Runs after most property changes.
        /// </summary>
        private void ResetLayout()
        {
            previousRotationTime = DateTime.Now;

            if (SelectedItem == null)
            {
                SelectElement(GetChild(0), ECarouselControlRotationType.ShortestRotation);
            }

            SetElementPositions();
        }

        /// <summary>
        /// Removes the press handler when an item leaves the tree; this Unloaded handler itself
        /// stays attached.
        /// </summary>
        private void Unloaded_Handler(object sender, RoutedEventArgs e)
        {
            ((FrameworkElement)sender).MouseLeftButtonDown -= ItemMouseLeftButtonDown;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Signed step count from the selected index to targetIndex, going round the end of the
        /// list when the direct distance exceeds the side count. Example: 10 items, selection 9,
        /// side count 2, target 1: the direct difference -8 is too far, so 10 - 8 = 2 is returned,
        /// positive because 9 &gt;= 1. Target 8 gives -1 directly.
        /// </summary>
        private int GetCollectionIndexDifferenceToSelectedIndex(int targetIndex)
        {
            var difference = targetIndex - selectedItemIndex;

            if (Math.Abs(difference) <= NumberOfUnselectedItemsToShowOnEachSide)
            {
                return difference;
            }

            difference = ItemsSource.Count - Math.Abs(difference);

            if (selectedItemIndex >= targetIndex)
            {
                return difference;
            }

            return -difference;
        }


        /// <summary>
        /// Null for a null or empty source and for an index at or past its count; otherwise the
        /// child at that position as a FrameworkElement.
        /// </summary>
        private FrameworkElement GetChild(int index)
        {
            if (ItemsSource == null || ItemsSource.Count == 0 || index >= ItemsSource.Count)
            {
                return null;
            }

            return Children[index] as FrameworkElement;
        }

        /// <summary>
        /// Reference equality, first match wins; returns -1 when the object is absent, or when the
        /// source is null because a null Count makes the loop test false.
        /// </summary>
        private int GetChildIndex(object childDataContext)
        {
            for (var i = 0; i < ItemsSource?.Count; i++)
            {
                if (ItemsSource[i] == childDataContext)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Picks the tallest child in horizontal mode and the widest in vertical mode; half its
        /// size is subtracted from every offset so the items are centred as one block.
        /// </summary>
        private FrameworkElement GetLargestChild()
        {
            var element = GetChild(0);

            foreach (FrameworkElement item in Children)
            {
                if (Orientation == Orientation.Vertical)
                {
                    if (item.ActualWidth > element.ActualWidth)
                    {
                        element = item;
                    }
                }
                else if (item.ActualHeight > element.ActualHeight)
                {
                    element = item;
                }
            }

            return element;
        }

        /// <summary>
        /// Turn that brings targetIndex to 180 degrees: SetElementPositions draws item i at 360 * i
        /// / count + currentRotation, and RotateToElement subtracts this result from
        /// currentRotation. Example: 4 items, currentRotation 180, target 1: 180 - 180 + 90 = 90;
        /// after subtracting, item 1 sits at 90 + 90 = 180.
        /// </summary>
        private double GetDegreesNeededToPlaceElementInFront(int targetIndex,
            ECarouselControlRotationType rotationType)
        {
            var neededRotated =
                Math.Round(currentRotation - 180 + 360.0 * targetIndex / ItemsSource.Count);

            switch (rotationType)
            {
                case ECarouselControlRotationType.Clockwise:
                    // Gives a value from 0 up for inputs above -360: -90 becomes 270.
                    return (360 + neededRotated) % 360;
                case ECarouselControlRotationType.CounterClockwise:
                    // The C# remainder keeps the dividend's sign, so the result is 0 or below: 90
                    // gives -270 and -90 gives -90.
                    return -(360 - neededRotated) % 360;
                default:
                    {
                        // Above 180 the turn goes the other way: 270 becomes -90.
                        if (neededRotated > 180)
                        {
                            return -(360 - neededRotated);
                        }

                        return neededRotated % 360;
                    }
            }
        }

        /// <summary>
        /// Indices that SetElementPositions draws: the selection plus up to the side count on each
        /// side, wrapping round the end.
        /// </summary>
        private IEnumerable<int> GetNeighboringIndices()
        {
            var indices = new List<int>();
            for (var i = 0; i < ItemsSource?.Count; i++)
            {
                if (IsNeighborWithDistanceLessThan(i))
                {
                    indices.Add(i);
                }
            }

            return indices;
        }

        /// <summary>
        /// Elements missing from the new set stay in Children but become Hidden, so they keep their
        /// layout slot without being drawn.
        /// </summary>
        private void HideUnnecessaryVisibleElements(Dictionary<object, object> newVisibleItems)
        {
            foreach (var key in visibleItems.Keys.ToList().Where(e => !newVisibleItems.ContainsKey(e)).ToList())
            {
                var element = visibleItems[key] as FrameworkElement;
                element.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// True when destinationIndex lies within the side count of the selection, directly or
        /// across the end of the list; a selection of -1 counts as 0. Example: 10 items, selection
        /// 9, side count 2: index 0 passes the second test with 0 + 10 - 9 = 1 and index 1 with 2,
        /// while index 5 fails all three.
        /// </summary>
        private bool IsNeighborWithDistanceLessThan(int destinationIndex)
        {
            var currentIndex = Math.Max(selectedItemIndex, 0);

            if (Math.Abs(currentIndex - destinationIndex) <= NumberOfUnselectedItemsToShowOnEachSide)
            {
                return true;
            }

            if (destinationIndex + ItemsSource?.Count - currentIndex <= NumberOfUnselectedItemsToShowOnEachSide)
            {
                return true;
            }

            if (currentIndex + ItemsSource?.Count - destinationIndex <= NumberOfUnselectedItemsToShowOnEachSide)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when either dimension differs by 20 pixels or more from the last recorded size.
        /// </summary>
        private bool IsWindowsSizeChangeRequiringLayoutUpdate()
        {
            return ActualHeight <= previousCarouselHeight - 20 ||
                ActualHeight >= previousCarouselHeight + 20 ||
                ActualWidth <= previousCarouselWidth - 20 ||
                ActualWidth >= previousCarouselWidth + 20;
        }

        /// <summary>
        /// Each 200 pixels dragged along the axis turns one step and restarts the measure from the
        /// current point; dragging down rotates left, dragging up rotates right.
        /// </summary>
        private void HandleMouseMoveVertically(Point mouseCurrentPosition)
        {
            if (mouseMoveStart != default(Point) && mouseCurrentPosition.Y > mouseMoveStart.Y + 200)
            {
                RotateLeft();
                mouseMoveStart = mouseCurrentPosition;
            }

            if (mouseMoveStart != default(Point) && mouseCurrentPosition.Y < mouseMoveStart.Y - 200)
            {
                RotateRight();
                mouseMoveStart = mouseCurrentPosition;
            }
        }

        /// <summary>
        /// Dragging right rotates right and dragging left rotates left, 200 pixels per step.
        /// </summary>
        private void HandleMouseMoveHorizontally(Point mouseCurrentPosition)
        {
            if (mouseMoveStart != default(Point) && mouseCurrentPosition.X > mouseMoveStart.X + 200)
            {
                RotateRight();
                mouseMoveStart = mouseCurrentPosition;
            }

            if (mouseMoveStart != default(Point) && mouseCurrentPosition.X < mouseMoveStart.X - 200)
            {
                RotateLeft();
                mouseMoveStart = mouseCurrentPosition;
            }
        }

        /// <summary>
        /// A drag is armed only when the press lands on the selected child; a press anywhere else
        /// clears the start point and detaches the move handler.
        /// </summary>
        private void HandleMouseDownForNavigation(object sender, MouseEventArgs e)
        {
            if (ItemsSource?.Count > 0)
            {
                if (IsMouseOver || IsMouseDirectlyOver)
                {
                    var element = GetChild(selectedItemIndex) as Control;
                    if (element.IsMouseOver || Mouse.DirectlyOver == element)
                    {
                        mouseMoveStart = e.GetPosition(this);
                        MouseMove += NavigateOnMouseMove;
                    }
                    else
                    {
                        mouseMoveStart = default(Point);
                        MouseMove -= NavigateOnMouseMove;
                    }
                }
            }
        }

        /// <summary>
        /// Marks every move as handled while attached, even with the button up; the handler stays
        /// attached until a press off the selected item removes it.
        /// </summary>
        private void NavigateOnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var mouseCurrentPosition = e.GetPosition(this);

                if (Orientation == Orientation.Vertical)
                {
                    HandleMouseMoveVertically(mouseCurrentPosition);
                }
                else
                {
                    HandleMouseMoveHorizontally(mouseCurrentPosition);
                }

            }
            e.Handled = true;
        }

        /// <summary>
        /// Wheel up (positive Delta) selects the next item and wheel down the previous; a zero
        /// delta only marks the event handled.
        /// </summary>
        private void NavigateOnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                RotateLeft();
            }

            if (e.Delta < 0)
            {
                RotateRight();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Drops all children and creates one per item with the current template, in source order;
        /// a null source leaves Children empty. ShowRotation is off around ResetLayout so any
        /// selection made there snaps into place instead of animating.
        /// </summary>
        private void PrepareItemsSource(IEnumerable itemsSource)
        {
            Children.Clear();

            foreach (var item in itemsSource ?? new List<object>())
            {
                Children.Add(CarouselControlHelpers.CreateControl(item, CarouselItemTemplate));
            }

            AddMouseLeftButtonDownHandlers();

            var originalRotation = ShowRotation;

            ShowRotation = false;
            ResetLayout();
            ShowRotation = originalRotation;
        }

        private void RotateIncrement(int increment)
        {
            if (ItemsSource == null || ItemsSource.Count == 0)
            {
                return;
            }

            // A negative index counts as 0, and the loops wrap the result into range; with 5
            // items, 4 + 1 = 5 wraps to 0 and 0 - 1 = -1 wraps to 4.
            var index = Math.Max(selectedItemIndex, 0) + increment;

            while (index >= ItemsSource.Count)
            {
                index -= ItemsSource.Count;
            }

            while (index < 0)
            {
                index += ItemsSource.Count;
            }

            var child = GetChild(index);

            // The direction follows the step, forward counter-clockwise and back clockwise, rather
            // than the shortest way round.
            SelectElement(child, increment > 0
                ? ECarouselControlRotationType.CounterClockwise
                : ECarouselControlRotationType.Clockwise);
        }

        /// <summary>
        /// With ShowRotation off the whole turn is applied at once; otherwise the timer plays it
        /// out.
        /// </summary>
        private void RotateToElement(int targetIndex, ECarouselControlRotationType rotationType)
        {
            var numberOfDegrees = GetDegreesNeededToPlaceElementInFront(targetIndex, rotationType);

            if (!ShowRotation)
            {
                currentRotation = CarouselControlHelpers.ClipDegrees(currentRotation - numberOfDegrees);
                SetElementPositions();
            }
            else
            {
                StartRotation(numberOfDegrees);
            }
        }

        /// <summary>
        /// Computes the index before setting SelectedItem. SelectionChanged is raised every time this
        /// runs, even when the same item is selected again. A null element is ignored. The
        /// element's DataContext must be an item of ItemsSource, otherwise the index becomes -1.
        /// </summary>
        private void SelectElement(FrameworkElement element,
            ECarouselControlRotationType rotationType = ECarouselControlRotationType.ShortestRotation)
        {
            if (element != null)
            {
                previousRotationTime = DateTime.Now;
                selectedItemIndex = GetChildIndex(element.DataContext);

                SelectedItem = element.DataContext;

                RotateToElement(selectedItemIndex, rotationType);

                SelectionChanged?.Invoke(SelectedItem);
            }
        }

        /// <summary>
        /// For each neighbour of the selection, computes its angle, scale, opacity, Canvas offsets
        /// from the centre and z-order, then hides the rest. Does nothing for a null or empty
        /// source.
        /// </summary>
        private void SetElementPositions()
        {
            if (ItemsSource?.Count > 0)
            {
                double sideMultiplier;
                double normalMultiplier;
                double additionalRotation;

                // Horizontal and vertical modes differ only in the signs of the tilt offsets and a
                // -90 degree turn of every angle.
                if (Orientation == Orientation.Horizontal)
                {
                    sideMultiplier = -1;
                    normalMultiplier = 1;
                    additionalRotation = 0;
                }
                else
                {
                    sideMultiplier = 1;
                    normalMultiplier = -1;
                    additionalRotation = -90;
                }

                var distanceFromMiddleX = ActualWidth / 2 - (ActualWidth / HorizontalPositionDivisor);
                var distanceFromMiddleY = ActualHeight / 2 - (ActualHeight / VerticalPositionDivisor);

                // Example: width 800 and horizontal tilt 10 in horizontal mode give -1 * 400 * 10
                // * 0.015 = -60, the largest sideways offset, reached where the angle's sine is 1
                // or -1.
                var tiltSensitivity = 0.015;

                var tiltTranslationX = sideMultiplier * (ActualWidth / 2) * HorizontalTiltInDegrees * tiltSensitivity;
                var tiltTranslationY = normalMultiplier * (ActualHeight / 2) * VerticalTiltInDegrees * tiltSensitivity;

                var newVisibleItems = new Dictionary<object, object>();

                var largestChild = GetLargestChild();

                var largestChildHalfWidth = largestChild.ActualWidth / 2;
                var largestChildHalfHeight = largestChild.ActualHeight / 2;

                foreach (var i in GetNeighboringIndices())
                {
                    var child = Children[i] as FrameworkElement;
                    // The base angle spreads items evenly; with 4 items at rotation 0, item 1 sits
                    // at 90 and item 2 at 180.
                    var degrees = 360.0 * i / Children.Count + currentRotation;

                    if (selectedItemIndex == i)
                    {
                        // Full size once no rotation is pending; while one is, the selected item
                        // is drawn at the shrink coefficient.
                        CarouselControlHelpers
                            .ScaleElement(child,
                                rotationToGo == 0 ? 1 : UnselectedItemsShrinkCoefficient,
                                scaleTransformOrigin);

                        child.Opacity = 1;
                    }
                    else
                    {
                        var differenceToSelectedItemIndex =
                            GetCollectionIndexDifferenceToSelectedIndex(i);

                        // When fewer items are shown than about half the list, unselected items
                        // are pushed further round by their step distance. Example: 20 items, side
                        // count 3, two steps after the selection: 20 + (2 * 20) / 3 = 20 + 13 = 33
                        // degrees, the second term using integer division.
                        if (NumberOfUnselectedItemsToShowOnEachSide + 1 < ItemsSource.Count / 2.0)
                        {
                            degrees += (60.0 / NumberOfUnselectedItemsToShowOnEachSide) *
                                Math.Sign(differenceToSelectedItemIndex) +
                                (differenceToSelectedItemIndex * ItemsSource.Count) /
                                NumberOfUnselectedItemsToShowOnEachSide;
                        }

                        // Size and fade both take the adjusted angle, so the push above also
                        // changes them.
                        var scaledSize = CarouselControlHelpers.GetScaledSize(degrees,
                            UnselectedItemsShrinkCoefficient);

                        CarouselControlHelpers.ScaleElement(child, scaledSize, scaleTransformOrigin);

                        CarouselControlHelpers.SetOpacity(child, degrees, Fade);
                    }

                    var radians = CarouselControlHelpers.DegreesToRadians(degrees + additionalRotation);
                    var cos = Math.Cos(radians);
                    var sin = Math.Sin(radians);

                    // X follows the sine and Y the cosine, so at 180 degrees in horizontal mode
                    // the x tilt term is 0 and the y tilt term is negated.
                    var tiltedDistanceFromMiddleX = tiltTranslationX * sin;
                    var tiltedDistanceFromMiddleY = tiltTranslationY * cos;

                    // ArrangeOverride adds the panel's centre to these values.
                    SetLeft(child, tiltedDistanceFromMiddleX - distanceFromMiddleX - largestChildHalfWidth);
                    SetTop(child, tiltedDistanceFromMiddleY - distanceFromMiddleY - largestChildHalfHeight);

                    var zIndex = CarouselControlHelpers.GetZIndex(degrees);

                    SetZIndex(child, zIndex);


                    child.Visibility = Visibility.Visible;
                    newVisibleItems.Add(child.DataContext, child);
                }

                // The old set is still needed here to find what to hide, so visibleItems is
                // replaced only afterwards.
                HideUnnecessaryVisibleElements(newVisibleItems);

                visibleItems = newVisibleItems;
            }
        }

        /// <summary>
        /// Replaces, rather than adds to, any rotation still pending, and restarts the clock so the
        /// first tick measures from now.
        /// </summary>
        private void StartRotation(double numberOfDegrees)
        {
            rotationToGo = numberOfDegrees;
            previousRotationTime = DateTime.Now;

            if (!carouselRotationTimer.IsEnabled)
            {
                carouselRotationTimer.Start();
            }
        }

        private void RotationTimerTick(object sender, EventArgs e)
        {
            var now = DateTime.Now;

            // Example: at the default 1000 and a 10 ms gap, 10 degrees; a 90 degree turn takes
            // nine such ticks.
            var rotationAmount = (now - previousRotationTime).TotalSeconds * RotationSpeed;

            previousRotationTime = now;

            // Last step: the remainder is used exactly and the timer stops.
            if (Math.Abs(rotationToGo) < rotationAmount)
            {
                rotationAmount = Math.Abs(rotationToGo);
                carouselRotationTimer.Stop();
            }

            // The amount is a magnitude up to here; it now takes the sign of rotationToGo.
            if (rotationToGo < 0)
            {
                rotationAmount = -rotationAmount;
            }

            rotationToGo -= rotationAmount;
            // Subtracted, like the snap path in RotateToElement, so both paths move the angle the
            // same way.
            currentRotation = CarouselControlHelpers.ClipDegrees(currentRotation - rotationAmount);

            SetElementPositions();
        }

        #endregion
    }
}
