namespace MILATIA.WPF.Common.TMChronoComponents.Constants
{
    /// <summary>
    /// Kronometre türü
    /// </summary>
    public enum EChronoType
    {
        /// <summary>
        /// Web servis istekleri kronometresi
        /// </summary>
        WebService,
        /// <summary>
        /// Serileştirme işlemleri için kronometre
        /// </summary>
        Serialization,
        /// <summary>
        /// Veri hazırlamak için kullanılan kronometre
        /// </summary>
        DataPreparation
    }
}
