/*
 * Holds the carousel's numeric tuning values as compile-time constants. They cover angle offsets
 * in degrees and paired minimum and maximum limits for fade, shrink, tilt, rotation speed and
 * position divisor. They also set thresholds for mouse movement and window resizing.
 */
namespace MILATIA.WPF.Controls.CustomControls.CarouselControl {

    internal class CarouselControlConstants {

        public const double CarouselAngleCorrectionCoefficient = 0.015;

        public const double DefaultHorizontalPositionDivisor = 3.0;

        public const double DefaultVerticalPositionDivisor = 2.0;

        public const double DegreeOrientationCorrectionHorizontal = 0;

        /// <summary>
        /// Top
        /// </summary>
        public const double DegreeOrientationCorrectionVertical = -90;

        public const double FullCircleAngle = 360;

        public const double MaximumFade = 1.0;

        public const double MaximumPositionDivisor = 10.0;

        public const double MaximumRotationSpeed = 1000.0;

        public const double MaximumShrink = 1.0;

        public const double MaximumTiltInDegrees = 180;

        public const double MinimumFade = 0.0;

        public const double MinimumMouseMoveForNavigation = 200.0;

        public const double MinimumPositionDivisor = 2.0;

        public const double MinimumRotationSpeed = 1.0;

        public const double MinimumShrink = 0.0;

        public const double MinimumTiltInDegrees = -180;

        public const double SelectedOrientationCoordinateMultiplier = -1.0;

        /// <summary>
        /// GetScaleCoefficient divides (1 - cos θ) by this value, so the coefficient runs from 0 at
        /// 0 degrees to 0.4 at 180 degrees. Changing it rescales size, opacity and z-order
        /// together.
        /// </summary>
        public const double ShrinkCoefficient = 5.0;

        public const double UnselectedItemAngleCorrection = 60;

        public const double UnselectedOrientationCoordinateMultiplier = 1.0;

        public const double WindowSizeChangeBeforeLayoutUpdate = 20.0;

    }
}
