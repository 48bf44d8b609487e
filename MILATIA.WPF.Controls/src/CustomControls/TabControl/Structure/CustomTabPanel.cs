/*
 * Lays out tab headers in a row for top or bottom placement and in a column for left or right
 * placement, skipping collapsed children and leaving each child's margin out of its size. For a
 * row, measure first sums the natural widths, and if they exceed the available width it records an
 * equal share per visible tab. Arrange reads those two fields to choose between natural widths and
 * the equal share, so it depends on the preceding measure pass. Columns always stack at natural
 * height across the full panel width.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MILATIA.WPF.Controls.CustomControls.TabControl.Structure
{
    public class CustomTabPanel : System.Windows.Controls.Panel
    {
        /// <summary>
        /// True only when the last horizontal measure overflowed. ArrangeOverride then gives every
        /// visible tab limitedWidth.
        /// </summary>
        private bool needsResize;
        /// <summary>
        /// The share computed by the last overflowing measure. It keeps its old value when later
        /// measures fit, but arrange reads it only while needsResize is true.
        /// </summary>
        private double limitedWidth;

        /// <summary>
        /// Falls back to Top when the panel is not templated inside a TabControl.
        /// </summary>
        private Dock TabStripPlacement
        {
            get
            {
                return (this.TemplatedParent as System.Windows.Controls.TabControl)?.TabStripPlacement ?? Dock.Top;
            }
        }

        /// <summary>
        /// Measure stores needsResize and limitedWidth for the following arrange pass. Layout
        /// always measures before it arranges.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Reset on every pass so an earlier overflow does not persist once the tabs fit again.
            needsResize = false;

            Dock tabStripPlacement = this.TabStripPlacement;

            if (tabStripPlacement == Dock.Top || tabStripPlacement == Dock.Bottom)
            {
                // A first pass at natural size decides whether shrinking is needed at all.
                Size measureResult = MeasureHorizontal(availableSize);

                // Tabs share the width equally only when their natural widths overflow. Example:
                // 600 available, four tabs at 200 each (800): each gets 150. An infinite available
                // width never triggers this.
                if (measureResult.Width > availableSize.Width)
                {
                    needsResize = true;

                    // Uses the same collapsed-children rule as the arrange loop, so the shares add
                    // up to the available width.
                    limitedWidth = availableSize.Width / GetVisibleTabItemsCount();

                    // Children are measured a second time at the share, and the returned size
                    // comes from this pass rather than the natural one.
                    measureResult = MeasureHorizontalCustom(availableSize, limitedWidth);
                }

                return measureResult;
            }
            else if (tabStripPlacement == Dock.Left || tabStripPlacement == Dock.Right)
            {
                // Vertical strips stack at natural height and never shrink.
                return MeasureVertical(availableSize);
            }
            else
            {
                // A placement outside the four Dock values measures as zero, and arrange then
                // positions no child.
                return new Size();
            }
        }

        /// <summary>
        /// Uses needsResize and limitedWidth as set by the last MeasureOverride. Example: after the
        /// 600/four-tab overflow, tabs land at x = 0, 150, 300 and 450.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            Dock tabStripPlacement = this.TabStripPlacement;

            if (tabStripPlacement == Dock.Top || tabStripPlacement == Dock.Bottom)
            {
                if (needsResize == false)
                {
                    ArrangeHorizontal(arrangeSize);
                }
                else
                {
                    ArrangeHorizontalCustom(arrangeSize, limitedWidth);
                }
            }
            else if (tabStripPlacement == Dock.Left || tabStripPlacement == Dock.Right)
            {
                ArrangeVertical(arrangeSize);
            }

            // The full arrange size is reported whatever the children used.
            return arrangeSize;
        }

        /// <summary>
        /// Example: visible tabs of 100x30 and 120x24 without margins give 220x30, the summed width
        /// and the tallest height.
        /// </summary>
        private Size MeasureHorizontal(Size availableSize)
        {
            Size measureResult = new Size();

            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    // Each child is offered the whole available size, not what remains after
                    // earlier tabs.
                    child.Measure(availableSize);
                    Size desiredSize = GetDesiredSizeWithoutMargin(child);
                    measureResult.Width += desiredSize.Width;
                    if (desiredSize.Height > measureResult.Height)
                    {
                        measureResult.Height = desiredSize.Height;
                    }
                }
            }

            return measureResult;
        }

        private Size MeasureHorizontalCustom(Size availableSize, double childWidth)
        {
            // Each child is offered the same fixed width. The height stays unconstrained by the
            // share.
            Size childSize = new Size(childWidth, availableSize.Height);
            Size measureResult = new Size();

            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    child.Measure(childSize);
                    Size desiredSize = GetDesiredSizeWithoutMargin(child);
                    measureResult.Width += desiredSize.Width;
                    if (desiredSize.Height > measureResult.Height)
                    {
                        measureResult.Height = desiredSize.Height;
                    }
                }
            }

            return measureResult;
        }

        /// <summary>
        /// The column counterpart of MeasureHorizontal: heights are summed and the widest child
        /// sets the width.
        /// </summary>
        private Size MeasureVertical(Size availableSize)
        {
            Size measureResult = new Size();

            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    child.Measure(availableSize);
                    Size desiredSize = GetDesiredSizeWithoutMargin(child);
                    measureResult.Height += desiredSize.Height;
                    if (desiredSize.Width > measureResult.Width)
                    {
                        measureResult.Width = desiredSize.Width;
                    }
                }
            }

            return measureResult;
        }

        private void ArrangeHorizontal(Size arrangeSize)
        {
            Size childSize;
            double offsetX = 0;

            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    childSize = GetDesiredSizeWithoutMargin(child);
                    // Each tab gets the full panel height, and the next tab starts where this
                    // tab's margin-free width ends.
                    child.Arrange(new Rect(offsetX, 0, childSize.Width, arrangeSize.Height));
                    offsetX += childSize.Width;
                }
            }
        }

        /// <summary>
        /// Every visible tab gets exactly the shared width, whatever it asked for.
        /// </summary>
        private void ArrangeHorizontalCustom(Size arrangeSize, double childWidth)
        {
            double offsetX = 0;

            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    Size childDesiredSize = GetDesiredSizeWithoutMargin(child);
                    child.Arrange(new Rect(offsetX, 0, childWidth, arrangeSize.Height));
                    // The offset advances by the share, not by the tab's own width, so tabs sit
                    // edge to edge at equal steps.
                    offsetX += childWidth;
                }
            }
        }

        private void ArrangeVertical(Size arrangeSize)
        {
            Size childSize;
            double offsetY = 0;

            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    childSize = GetDesiredSizeWithoutMargin(child);
                    // Each tab spans the full panel width and takes its margin-free desired
                    // height.
                    child.Arrange(new Rect(0, offsetY, arrangeSize.Width, childSize.Height));
                    offsetY += childSize.Height;
                }
            }
        }

        /// <summary>
        /// Margins are dropped from the size used for layout. Example: desired width 120 with
        /// margins 5+5 advances the offset by 110. The result is clamped at 0.
        /// </summary>
        private Size GetDesiredSizeWithoutMargin(UIElement element)
        {
            // The margin is read through GetValue, so the parameter can stay a plain UIElement.
            Thickness margin = (Thickness)element.GetValue(FrameworkElement.MarginProperty);

            return new Size()
            {
                Height = Math.Max(0, element.DesiredSize.Height - margin.Top - margin.Bottom),
                Width = Math.Max(0, element.DesiredSize.Width - margin.Left - margin.Right)
            };
        }

        private int GetVisibleTabItemsCount()
        {
            int result = 0;

            // Collapsed children are not counted, which matches the children that measure and
            // arrange lay out.
            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    result++;
                }
            }

            // Never returns 0, so the width division cannot divide by zero. With no visible tab
            // the whole width is used.
            return result == 0 ? 1 : result;
        }
    }
}
