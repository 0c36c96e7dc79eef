/*
 * Entry point for reading annotations: each public method times itself through the log service,
 * asks the database-specific AnnotationSelectorData for rows and returns them as an
 * IAnnotationFilterResultSet at the requested level. Get looks up by annotation id or reply card
 * id, and the Filter overloads apply filter field values, optionally limited to a list of
 * annotation ids, or match content logical ids. When filter values are given,
 * SelectorService.Refine is run over the result afterwards with the same values. The levels are
 * fixed at construction, so one selector can serve many calls.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core.Interfaces.Annotation;
using Dalvovia.RalreRa.Core.Interfaces.Services.Selector;

namespace Dalvovia.RalreRa.Core.Annotation.Selector
{
    public class AnnotationSelector
    {
        readonly ILogService _logService;
        private readonly ISHLevel _requestedLevel;
        private readonly IAnnotationSelectorData _annotationSelectorData;

        /// <summary>
        /// With one level the filter level equals the requested level, so a Reply selector reads
        /// v_ISH_AnnotationReplies and an Annotation selector reads v_ISH_Annotations.
        /// </summary>
        public AnnotationSelector(ISHLevel requestedLevel):this(requestedLevel, requestedLevel)
        {
        }
        /// <summary>
        /// Chooses the Oracle or SQL Server data class through AnnotationSelectorData.Create and
        /// makes a new log service.
        /// </summary>
        public AnnotationSelector(ISHLevel requestedLevel, ISHLevel filterLevel) : this(AnnotationSelectorData.Create(requestedLevel, filterLevel), LogService.Create())
        {
        }

        /// <summary>
        /// Lets a data object and log service be supplied directly; the requested level is taken
        /// from the data object.
        /// </summary>
        internal AnnotationSelector(IAnnotationSelectorData annotationSelectorData, ILogService logService)
        {
            _requestedLevel = annotationSelectorData.RequestedLevel;
            _annotationSelectorData = annotationSelectorData;
            _logService = logService;
        }

        public IAnnotationFilterResultSet Get(string annotationId)
        {
            // Starts at 0 so the timer message in finally still has a count when the query throws.
            int resultSetCount = 0;
            TimerToken perfToken = _logService.TimerBegin("");
            try
            {
                _logService.DebugVariables(new[] { nameof(annotationId) }, new object[] { annotationId });

                AnnotationFilterResultSet result = new AnnotationFilterResultSet(_requestedLevel);
                result.Add(_annotationSelectorData.Get(annotationId));
                resultSetCount = result.Count;
                return result;
            }
            finally
            {
                _logService.TimerEnd(perfToken, $"AnnotationFilterResultSet contains {resultSetCount} records");
            }
        }

        public IAnnotationFilterResultSet Filter(FilterFieldValues filterFieldValues, UniqueStringList annotationIds)
        {
            int resultSetCount = 0;
            TimerToken perfToken = _logService.TimerBegin("");
            try
            {
                _logService.DebugVariables(new[] { nameof(annotationIds) }, new object[] { annotationIds });
                IAnnotationFilterResultSet result = _annotationSelectorData.GenerateFilterResultSet(filterFieldValues, annotationIds);
                // Refine runs only when filter values exist; the data layer sets FilterApplied on
                // each filter it put into SQL and leaves it false on those that would have made
                // the query too long.
                if (filterFieldValues.Count > 0)
                {
                    SelectorService selectorService = new SelectorService(_requestedLevel, null);
                    selectorService.Refine(result, filterFieldValues);
                }
                resultSetCount = result.Count;
                return result;
            }
            finally
            {
                _logService.TimerEnd(perfToken, $"AnnotationFilterResultSet contains {resultSetCount} records");
            }
        }

        public IAnnotationFilterResultSet Filter(FilterFieldValues filterFieldValues)
        {
            int resultSetCount = 0;
            TimerToken perfToken = _logService.TimerBegin("");
            try
            {
                IAnnotationFilterResultSet result = _annotationSelectorData.GenerateFilterResultSet(filterFieldValues);
                if (filterFieldValues.Count > 0)
                {
                    SelectorService selectorService = new SelectorService(_requestedLevel, null);
                    selectorService.Refine(result, filterFieldValues);
                }
                resultSetCount = result.Count;
                return result;
            }
            finally
            {
                _logService.TimerEnd(perfToken, $"AnnotationFilterResultSet contains {resultSetCount} records");
            }
        }

        public IAnnotationFilterResultSet Filter(MultiCardFieldValue logicalCardValues)
        {
            int resultSetCount = 0;
            TimerToken perfToken = _logService.TimerBegin();
            try
            {
                // Unlike the other Filter overloads, no SelectorService refinement follows.
                _logService.DebugVariables("logicalCardValues", logicalCardValues);
                IAnnotationFilterResultSet result = _annotationSelectorData.GenerateFilterResultSet(logicalCardValues);
                resultSetCount = result.Count;
                return result;
            }
            finally
            {
                _logService.TimerEnd(perfToken, $"AnnotationFilterResultSet contains {resultSetCount} records");
            }
        }

        /// <summary>
        /// Returns the rows whose reply card id equals replyRef, built at the requested level.
        /// </summary>
        public IAnnotationFilterResultSet Get(long replyRef)
        {
            int resultSetCount = 0;
            TimerToken perfToken = _logService.TimerBegin("");
            try
            {
                _logService.DebugVariables("replyRef", replyRef);

                AnnotationFilterResultSet result = new AnnotationFilterResultSet(_requestedLevel);
                result.Add(_annotationSelectorData.Get(replyRef));
                resultSetCount = result.Count;
                return result;
            }
            finally
            {
                _logService.TimerEnd(perfToken, $"AnnotationFilterResultSet contains {resultSetCount} records");
            }
        }
    }
}
