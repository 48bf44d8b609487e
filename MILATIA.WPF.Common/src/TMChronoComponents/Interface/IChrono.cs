using System;
using MILATIA.WPF.Common.TMChronoComponents.Constants;

namespace MILATIA.WPF.Common.TMChronoComponents.Interface
{
    /// <summary>
    /// Kronometre arayüz sınıfı
    /// </summary>
    public interface IChrono
    {
        /// <summary>
        /// Geçen süre
        /// </summary>
        TimeSpan ElapsedTime { get; }
        /// <summary>
        /// Çalışırdurumda mı?
        /// </summary>
        bool IsRunning { get; }
        /// <summary>
        /// Başlama zamanı
        /// </summary>
        DateTime StartTime { get; }
        /// <summary>
        /// Bitiş zamanı
        /// </summary>
        DateTime EndTime { get; }
        /// <summary>
        /// Başlat
        /// </summary>
        void Start();
        /// <summary>
        /// Sonlandır
        /// </summary>
        void Stop();
        /// <summary>
        /// Duraklat
        /// </summary>
        void Pause();
        /// <summary>
        /// Devam et
        /// </summary>
        void Continue();
    }
}
