using System;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.Settings {
   /// <summary>
   /// Defines the API for the timestamp retrieval of the various server components.
   /// </summary>
   public class SettingsSelector {
      #region private static readonly ILogservice _logService
      private static readonly ILogService _logService = LogService.Create();
      #endregion

      #region private readonly SettingsSelectorData
      private readonly SettingsSelectorData _settingsSelectorData;
      #endregion

      #region public SettingsSelector()
      /// <summary>
      /// Initializes a new instance of the <see cref="SettingsSelector"/> class.
      /// </summary>
      public SettingsSelector() {
         _settingsSelectorData = SettingsSelectorData.Create();
      }
      #endregion

      #region _public Timestamps GetTimestamps()
      /// <summary>
      /// Gets timestamps which allows us to identify the time needed along the line of transactions in the servers.
      /// </summary>
      public Timestamps GetTimestamps() {
         // The timer is closed in the finally block, so it ends even if a database query throws.
         TimerToken timerToken = _logService.TimerBegin();
         Timestamps timestamps = new Timestamps();
         try {
            // The four readings are nested as app start, DB start, DB end, app end. The gap
            // between the outer and inner pairs shows the round trip and clock skew. For example,
            // app times of 10:00:00.000 and 10:00:00.040 with DB times of 10:00:00.015 and
            // 10:00:00.020 show about 35 ms spent outside the database.
            timestamps.StartTimingApplicationServer = DateTime.UtcNow;
            timestamps.StartTimingDBServer = _settingsSelectorData.GetUTCDateTime();
            timestamps.EndTimingDBServer = _settingsSelectorData.GetUTCDateTime();
            timestamps.EndTimingApplicationServer = DateTime.UtcNow;
         }
         finally {
            _logService.TimerEnd(timerToken);
         }
         return timestamps;
      }
      #endregion
   }
}
