/*
 * A tab panel that lays out visible children in one row at a shared width when ItemDefaultWidth is
 * a positive finite number, and otherwise falls back to the standard TabPanel layout. The shared
 * width shrinks so the row fits the available width. MeasureOverride and ArrangeOverride both take
 * that width from CalculateChildWidth, and changing ItemDefaultWidth invalidates measure.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MILATIA.WPF.Controls.CustomControls.TabControl.Structure
{
    public class DefaultItemSizeTabPanel : TabPanel
    {
        /// <summary>
        /// NaN by default, which keeps the base TabPanel layout.
        /// </summary>
        public static readonly DependencyProperty ItemDefaultWidthProperty = DependencyProperty.Register(nameof(ItemDefaultWidth),
            typeof(double), typeof(DefaultItemSizeTabPanel), new PropertyMetadata(double.NaN, OnItemDefaultWidthChanged));

        public double ItemDefaultWidth
        {
            get => (double)GetValue(ItemDefaultWidthProperty);
            set => SetValue(ItemDefaultWidthProperty, value);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (ItemDefaultWidth <= 0 || double.IsNaN(ItemDefaultWidth) || double.IsInfinity(ItemDefaultWidth))
            {
                return base.MeasureOverride(availableSize);
            }

            Size resultSize = new Size();

            double childWidth = CalculateChildWidth(availableSize);
            Size childSize = new Size(childWidth, availableSize.Height);

            // Collapsed children are measured too, but their desired size is zero, so they add
            // nothing to width or height.
            foreach (UIElement child in this.InternalChildren)
            {
                //Always use child's desired size
                child.Measure(childSize);
                // The reported width is the sum of desired widths, not the shared width times the
                // count, while the height is that of the tallest child.
                resultSize.Width += child.DesiredSize.Width;
                resultSize.Height = child.DesiredSize.Height > resultSize.Height ? child.DesiredSize.Height : resultSize.Height;
            }

            return resultSize;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (ItemDefaultWidth <= 0 || double.IsNaN(ItemDefaultWidth) || double.IsInfinity(ItemDefaultWidth))
            {
                return base.ArrangeOverride(arrangeSize);
            }

            double currentX = 0;
            double childWidth = CalculateChildWidth(arrangeSize);

            foreach (UIElement child in this.InternalChildren)
            {
                if (child.Visibility == Visibility.Collapsed)
                {
                    continue;
                }

                // Every visible child gets the shared width whatever it desired, placed left to
                // right along the top edge.
                var bounds = new Rect(currentX, 0, childWidth, child.DesiredSize.Height);

                child.Arrange(bounds);
                currentX += childWidth;
            }

            return arrangeSize;
        }

        private double CalculateChildWidth(Size size)
        {
            // Only children that are not collapsed count.
            int childCount = 0;
            foreach (UIElement child in this.InternalChildren)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    childCount++;
                }
            }

            // With no visible children, the default width is returned unchanged.
            if (childCount > 0)
            {
                //If items are bigger then available size width ,
                //then set item width to = available size / number of items
                if (childCount * ItemDefaultWidth > size.Width)
                {
                    return size.Width / childCount;
                }
            }

            return ItemDefaultWidth;
        }

        /// <summary>
        /// The property metadata registers no layout flags, so measure is invalidated here to apply
        /// a new width.
        /// </summary>
        private static void OnItemDefaultWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DefaultItemSizeTabPanel)d).InvalidateMeasure();
        }
    }
}
