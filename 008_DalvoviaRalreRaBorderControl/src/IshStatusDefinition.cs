using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// An IshStatusDefinition
    /// </summary>
    public class IshStatusDefinition
    {
        /// <summary>
        /// The StatusType
        /// </summary>
        public StatusType StatusType { get; set; }

        /// <summary>
        /// The Status
        /// </summary>
        public IshLovValue Status { get; set; }

        /// <summary>
        /// Creates a new instance of the IshStatusDefinition class
        /// </summary>
        /// <param name="statusType">StatusType</param>
        /// <param name="status">Status</param>
        public IshStatusDefinition(StatusType statusType, IshLovValue status)
        {
            // Neither value is checked, so Status may be null or an empty IshLovValue.
            this.StatusType = statusType;
            this.Status = status;
        }
    }
}
