using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// The inbox to status definition
    /// </summary>
    public class IshInboxDefinition
    {
        /// <summary>
        /// The name of the inbox
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The value,element or id of the inbox
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// The statuses of the inbox
        /// </summary>
        public IList<IshToStatus> ToStatuses { get; }

        /// <summary>
        /// The ishtypes of the inbox
        /// </summary>
        public List<ISHType> IshTypes { get; set; }

        /// <summary>
        /// Creates a new instance of the IshInboxDefinition
        /// </summary>
        /// <param name="id">The unique value, element, or id of the inbox.</param>
        /// <param name="name">The name of the inbox.</param>
        public IshInboxDefinition(string id, string name)
        {
            // ToStatuses starts as an empty list that callers fill. IshTypes is left null until it
            // is set.
            this.Id = id;
            this.Name = name;
            this.ToStatuses = new List<IshToStatus>();
        }
    }
}
