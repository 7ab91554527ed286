/*
 * Holds compile-time values shared across the app: its name, a log tag, boolean switches, integer
 * training response codes and an image file name.
 */
namespace TrainMobileID
{
    /// <summary>
    /// Stores constants values
    /// </summary>
    public class Constants
    {
        #region App Constants
        public const string m_sMUAppName = "Android.TrainMobileID";
        public const string LOG = "pelleto.trainmobileid";
        public const bool m_bLog = true;
        public const bool m_bGC = true;

        public const bool m_bUnbindViews = true;
        
        public const int m_iTrainingResponseNoHit = 4;
        public const int m_iTrainingResponseHit = 3;
        public const int m_iTrainingResponseHitWithImage = 2;
        public const int m_iTrainingResponseNoHitRISCHit = 1;
        public const int m_iTrainingResponseHitRISCHit = 0;
        /// <summary>
        /// Equals the largest response code above, 4, which is also the no-hit value.
        /// </summary>
        public const int m_iTrainingResponseMAX = 4;

        public const string m_sTrainingHitImageFileName = "TrainHit.jpg";
        #endregion
    }
}
