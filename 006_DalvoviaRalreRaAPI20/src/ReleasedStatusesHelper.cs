/*
 * Lists the value text of each workflow status definition whose status type is Released. It
 * refreshes the cache first and logs failures before wrapping them in RalreRaException.
 */
using Dalvovia.RalreRa.API20.Base;
using Dalvovia.RalreRa.Business;
using Dalvovia.Utilities.Logging;
using System.Collections.Generic;
using System.Linq;
using System;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.API20
{
    internal class ReleasedStatusesHelper : APIClass
    {
        public IEnumerable<string> GetReleasedStatuses()
        {
            var methodLogToken = LogService.MethodEnter();
            RefreshCache();
            try
            {
                // Where and Select run lazily, when the caller enumerates the result after this
                // method has returned. Errors raised then bypass this catch.
                return new Workflow().GetStatusDefinitions()
                    .Where(ishStatusDefinition => ishStatusDefinition.StatusType == StatusType.Released)
                    .Select(statusDefinition => statusDefinition.Status.LovValue.Value);
            }
            catch (Exception exception)
            {
                LogService.Error(exception.Message);
                throw new RalreRaException(exception);
            }
            finally
            {
                LogService.MethodExit(methodLogToken);
            }
        }
    }
}
