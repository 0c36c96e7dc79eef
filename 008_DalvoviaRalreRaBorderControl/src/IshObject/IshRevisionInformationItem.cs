using System;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// One revision of an object: who made it, when, and the status it moved to.
    /// </summary>
    public class IshRevisionInformationItem
    {
        public string RevisionId { get; }
        public long Sequence { get; }
        public DateTime DateTime { get; }
        public string UserName { get; }
        public string Status { get; }
        public string FromStatus { get; }

        public IshRevisionInformationItem(string revisionId, long sequence, DateTime dateTime, string userName, string status, string fromStatus)
        {
            RevisionId = revisionId;
            Sequence = sequence;
            DateTime = dateTime;
            UserName = userName;
            Status = status;
            FromStatus = fromStatus;
        }
    }
}
