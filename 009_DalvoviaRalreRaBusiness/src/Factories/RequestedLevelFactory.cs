/*
 * Works out the deepest metadata level a request needs by checking which levels its field sets
 * touch, deepest first: Language, then Version, then Logical. The public overloads first take a
 * level from requested, filter or required-current fields. The private overloads then raise that
 * level when the call also carries identifying values. The event-monitor and background-task
 * overloads use the same deepest-wins rule on their own level enums. Nothing is stored between
 * calls, so the overloads can be called in any order.
 */
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.BackgroundTask;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Business.Factories
{
    internal static class RequestedLevelFactory
    {
        /// <summary>
        /// Returns the first level found in the requested fields, from Language down to None. An
        /// empty set, or one holding none of these four levels, gives defaultLevel. For example,
        /// fields at Version and Logical give Version.
        /// </summary>
        public static ISHLevel Calculate(IshRequestedFields ishFieldsRequestedMetadata, ISHLevel defaultLevel)
        {
            if (ishFieldsRequestedMetadata.Count > 0)
            {
                if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Language))
                {
                    return ISHLevel.Language;
                }
                else if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Version))
                {
                    return ISHLevel.Version;
                }
                else if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Logical))
                {
                    return ISHLevel.Logical;
                }
                else if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.None))
                {
                    return ISHLevel.None;
                }
            }
            return defaultLevel;
        }

        /// <summary>
        /// Uses Logical as the base when the requested fields decide nothing, then lets the
        /// identifying values raise it. For example, with no requested fields and a non-empty
        /// version, the base is Logical and the result is Version.
        /// </summary>
        public static ISHLevel Calculate(IshRequestedFields ishFieldsRequestedMetadata, string? logicalId, IshVersion? ishVersion, IshLovValue? language, IshLovValue? resolution)
        {
            ISHLevel level = Calculate(ishFieldsRequestedMetadata, ISHLevel.Logical);
            return Calculate(level, logicalId, ishVersion, language, resolution);
        }

        /// <summary>
        /// Works like the overload above, except that an output format or a language combination,
        /// instead of a language or resolution, forces Language.
        /// </summary>
        public static ISHLevel Calculate(IshRequestedFields ishFieldsRequestedMetadata, string? logicalId, IshVersion? ishVersion, IshLovValue? outputFormat, IshLanguageCombination? languageCombination)
        {
            ISHLevel level = Calculate(ishFieldsRequestedMetadata, ISHLevel.Logical);
            return Calculate(level, logicalId, ishVersion, outputFormat, languageCombination);
        }

        /// <summary>
        /// Takes the base level from the fields and the required current fields together, then lets
        /// the identifying values raise it.
        /// </summary>
        public static ISHLevel Calculate(IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string? logicalId, IshVersion? ishVersion, IshLovValue? outputFormat, IshLanguageCombination? languageCombination)
        {
            ISHLevel level = Calculate(ishFields, ishRequiredCurrentFields);
            return Calculate(level, logicalId, ishVersion, outputFormat, languageCombination);
        }

        /// <summary>
        /// Either set reaching a level is enough to select it. Unlike the first overload, there is
        /// no Count check and no None case, so the lowest result here is Logical.
        /// </summary>
        public static ISHLevel Calculate(IshRequestedFields ishFieldsRequestedMetadata, IshFilterFields? ishFieldsMetadataFilter)
        {
            if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Language) || ishFieldsMetadataFilter.HasLevel(ISHLevel.Language))
            {
                return ISHLevel.Language;
            }
            else if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Version) || ishFieldsMetadataFilter.HasLevel(ISHLevel.Version))
            {
                return ISHLevel.Version;
            }
            else // default will be 'Meta'
            {
                return ISHLevel.Logical;
            }
        }

        /// <summary>
        /// Follows the same deepest-first rule as the requested/filter overload, with the required
        /// current fields in place of the filter.
        /// </summary>
        public static ISHLevel Calculate(IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            if (ishFields.HasLevel(ISHLevel.Language) || ishRequiredCurrentFields.HasLevel(ISHLevel.Language))
            {
                return ISHLevel.Language;
            }
            else if (ishFields.HasLevel(ISHLevel.Version) || ishRequiredCurrentFields.HasLevel(ISHLevel.Version))
            {
                return ISHLevel.Version;
            }
            else
            {
                return ISHLevel.Logical;
            }
        }

        public static ISHLevel Calculate(IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string? logicalId, IshVersion? ishVersion, IshLovValue? language, IshLovValue? resolution)
        {
            ISHLevel level = Calculate(ishFields, ishRequiredCurrentFields);
            return Calculate(level, logicalId, ishVersion, language, resolution);
        }

        /// <summary>
        /// The requested fields set a floor, and the filter can only raise it. Data is deepest,
        /// then Detail, then Progress. For example, requested Detail with a Data filter gives Data.
        /// An empty or non-matching request leaves the filter alone to decide, which defaults to
        /// Progress.
        /// </summary>
        public static ISHEventMonitorLevel Calculate(IshEventRequestedFields requestedMetadata, IshEventFilterFields? metadataFilter)
        {
            if (requestedMetadata.Count > 0)
            {
                if (requestedMetadata.HasLevel(ISHEventMonitorLevel.Data))
                {
                    return ISHEventMonitorLevel.Data;
                }
                if (requestedMetadata.HasLevel(ISHEventMonitorLevel.Detail))
                {
                    // A filter on a deeper level than was requested needs that deeper data loaded,
                    // so the filter wins here.
                    if (metadataFilter!.HasLevel(ISHEventMonitorLevel.Data))
                    {
                        return ISHEventMonitorLevel.Data;
                    }
                    return ISHEventMonitorLevel.Detail;
                }
                if (requestedMetadata.HasLevel(ISHEventMonitorLevel.Progress))
                {
                    if (metadataFilter!.HasLevel(ISHEventMonitorLevel.Data))
                    {
                        return ISHEventMonitorLevel.Data;
                    }
                    if (metadataFilter!.HasLevel(ISHEventMonitorLevel.Detail))
                    {
                        return ISHEventMonitorLevel.Detail;
                    }
                    return ISHEventMonitorLevel.Progress;
                }
            }
            // This branch is reached when the request is empty or names none of the three levels.
            if (metadataFilter!.HasLevel(ISHEventMonitorLevel.Data))
            {
                return ISHEventMonitorLevel.Data;
            }
            if (metadataFilter!.HasLevel(ISHEventMonitorLevel.Detail))
            {
                return ISHEventMonitorLevel.Detail;
            }
            return ISHEventMonitorLevel.Progress;
        }
        
        /// <summary>
        /// Follows the same floor-then-raise rule as the event overload, with History deeper than
        /// Task. For example, requested Task with a History filter gives History, and nothing
        /// requested with no History filter gives Task.
        /// </summary>
        public static ISHBackgroundTaskLevel Calculate(IshBackgroundTaskRequestedFields requestedMetadata, IshBackgroundTaskFilterFields? metadataFilter)
        {
            if (requestedMetadata.Count > 0)
            {
                if (requestedMetadata.HasLevel(ISHBackgroundTaskLevel.History))
                {
                    return ISHBackgroundTaskLevel.History;
                }
                if (requestedMetadata.HasLevel(ISHBackgroundTaskLevel.Task))
                {
                    if (metadataFilter!.HasLevel(ISHBackgroundTaskLevel.History))
                    {
                        return ISHBackgroundTaskLevel.History;
                    }
                    return ISHBackgroundTaskLevel.Task;
                }
            }
            if (metadataFilter!.HasLevel(ISHBackgroundTaskLevel.History))
            {
                return ISHBackgroundTaskLevel.History;
            }
            return ISHBackgroundTaskLevel.Task;
        }

        /// <summary>
        /// A language or resolution value lifts any other level straight to Language. A non-empty
        /// version lifts only Logical to Version. So a None base with just a version stays None,
        /// and a Version base is returned unchanged.
        /// </summary>
        private static ISHLevel Calculate(ISHLevel currentLevel, string? logicalId, IshVersion? ishVersion, IshLovValue? language, IshLovValue? resolution)
        {
            // When the level is already Language, the value checks would give the same result, so
            // they are skipped.
            if (currentLevel != ISHLevel.Language) // due to else optimization
            {
                if (!language.IsEmpty() || !resolution.IsEmpty())
                {
                    return ISHLevel.Language;
                }
            }
            // The null test comes first so IsEmpty is reached only for an existing version.
            if ((currentLevel == ISHLevel.Logical) && (!(ishVersion is null) && !ishVersion.IsEmpty()))
            {
                return ISHLevel.Version;
            }
            return currentLevel;
        }

        /// <summary>
        /// Applies the same rules as the language/resolution variant, with output format and
        /// language combination as the values that force Language.
        /// </summary>
        private static ISHLevel Calculate(ISHLevel currentLevel, string? logicalId, IshVersion? ishVersion, IshLovValue? outputFormat, IshLanguageCombination? languageCombination)
        {
            if (currentLevel != ISHLevel.Language) // due to else optimization
            {
                if (!outputFormat.IsEmpty() || !languageCombination.IsEmpty())
                {
                    return ISHLevel.Language;
                }
            }
            if ((currentLevel == ISHLevel.Logical) && (!(ishVersion is null) && !ishVersion.IsEmpty()))
            {
                return ISHLevel.Version;
            }
            return currentLevel;
        }
    }
}
