using System;

namespace Dalvovia.RalreRa.Core.Settings {
   /// <summary>
   /// Holds the UTC timestamps taken on the application server and on the database server.
   /// </summary>
   public class Timestamps {
      #region public DateTime StartTimingApplicationServer
      /// <summary>
      /// All four values are UTC, so they can be compared without any time zone conversion.
      /// </summary>
      public DateTime StartTimingApplicationServer { get; internal set; }
      #endregion

      #region public DateTime StartTimingDBServer
      /// <summary>
      /// Taken from the database clock, which may be skewed relative to the application server
      /// clock.
      /// </summary>
      public DateTime StartTimingDBServer { get; internal set; }
      #endregion

      #region public DateTime EndTimingDBServer
      public DateTime EndTimingDBServer { get; internal set; }
      #endregion

      #region public DateTime EndTimingApplicationServer
      public DateTime EndTimingApplicationServer { get; internal set; }
      #endregion

      #region public Timestamps()
      /// <summary>
      /// Initializes a new instance of the <see cref="Timestamps"/> class.
      /// </summary>
      public Timestamps() {
      }
      #endregion
   }
}
