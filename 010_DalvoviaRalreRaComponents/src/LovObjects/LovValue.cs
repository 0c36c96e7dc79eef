/*
 * Wraps a configuration LOVValue for use in Components and lets it persist itself: Flush hands
 * this instance to a new LOVValueManagement on each call.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Management;

using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.LovObjects
{
    public class LovValue : Dalvovia.RalreRa.Configuration.LOVValue
    {
        #region Constructors used for ties in Components
        public LovValue(Dalvovia.RalreRa.Configuration.LOVValue lovValue) : base(lovValue)
        {
        }
        public LovValue(long lovId, string element, string value, string description) : base(lovId, element, value, description)
        { }
        #endregion

        public void Flush()
        {
            LOVValueManagement lovValueManagement = new LOVValueManagement();
            lovValueManagement.Flush(this);
        }
    }
}
