/*
 * Static math and element helpers for a carousel that places items by angle. GetScaleCoefficient
 * turns an angle into a value from 0 at 0 degrees to 0.4 at 180 degrees. Scaled size, opacity and
 * z-index all derive from it, so with positive scale and fade, items near 180 degrees are largest,
 * most opaque and on top. CreateControl builds item controls hidden for later positioning.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MILATIA.WPF.Controls.CustomControls.CarouselControl {

    internal class CarouselControlHelpers {

        #region Public Methods

        public static Control CreateControl(Object itemDataContext, ControlTemplate carouselItemTemplate) {
            Control newControl = new Control() {
                Template = carouselItemTemplate,
                DataContext = itemDataContext,
                Visibility = Visibility.Hidden
            };
            return newControl;
        }

        /// <summary>
        /// Wraps by one full turn at most, so only inputs in [-360, 720] land in [0, 360]. For
        /// example, -30 gives 330, 400 gives 40, and exactly 360 stays 360.
        /// </summary>
        public static Double ClipDegrees(Double rawDegrees) {
            if(rawDegrees > 360) {
                return rawDegrees - 360;
            }
            if(rawDegrees < 0) {
                return rawDegrees + 360;
            }
            else {
                return rawDegrees;
            }
        }

        public static Double DegreesToRadians(Double degrees) {
            return (degrees * Math.PI) / 180;
        }

        public static Double GetScaledSize(Double degrees, Double scale = 0) {
            // For example, 180 degrees with scale 0.5 gives coefficient 0.4, so (1 - 0.5 + 0.2)² =
            // 0.49. Scale 0 always gives 1.
            return Math.Pow(1 - scale + scale * GetScaleCoefficient(degrees), 2);
        }

        public static Int32 GetZIndex(Double degrees) {
            // Goes from 0 at 0 degrees to 144 at 180 degrees, truncated toward zero.
            return (Int32)(360 * GetScaleCoefficient(degrees));
        }

        public static void ScaleElement(FrameworkElement element, Double scale, Point transformOrigin) {
            // An existing ScaleTransform is reused, and any other RenderTransform is replaced.
            ScaleTransform transform = element.RenderTransform as ScaleTransform;
            if(transform == null) {
                transform = new ScaleTransform();
                element.RenderTransform = transform;
            }
            element.RenderTransformOrigin = transformOrigin;
            transform.ScaleX = transform.ScaleY = scale;
        }

        public static void SetOpacity(FrameworkElement element, Double degrees, Double fade) {
            element.Opacity = 1 - fade + fade * GetScaleCoefficient(degrees);
        }

        #endregion

        #region Private Methods
        
        public static Double GetScaleCoefficient(Double degrees) {
            return (1 - Math.Cos(DegreesToRadians(degrees))) / CarouselControlConstants.ShrinkCoefficient;
        }

        #endregion

    }
}
