namespace MILATIA.WPF.Controls.CustomControls.CarouselControl {
    
    /// <summary>
    /// Defines items rotation types
    /// </summary>
    public enum ECarouselControlRotationType {

        /// <summary>
        /// Zero value, so this is the default for an unset field.
        /// </summary>
        ShortestRotation = 0,

        Clockwise = 1,

        CounterClockwise = 2
    }
}
