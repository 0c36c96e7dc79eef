using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.BackgroundTask;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Business.Factories
{
    internal static class RequestedLevelFactory
    {
        public static ISHLevel Calculate(IshRequestedFields ishFieldsRequestedMetadata, ISHLevel defaultLevel)
        {
            // With no requested fields the caller's default is returned unchanged. Levels are
            // checked from highest to lowest, so the deepest requested level wins.
            if (ishFieldsRequestedMetadata.Count > 0)
            {
                if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Critical))
                {
                    return ISHLevel.Critical;
                }
                else if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Informational))
                {
                    return ISHLevel.Informational;
                }
                else if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Meta))
                {
                    return ISHLevel.Meta;
                }
                else if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Core))
                {
                    return ISHLevel.Core;
                }
            }
            return defaultLevel;
        }

        public static ISHLevel Calculate(IshRequestedFields ishFieldsRequestedMetadata, string? logicalId, IshVersion? ishVersion, IshLovValue? language, IshLovValue? resolution)
        {
            // Meta is the default when no fields are requested, so an empty field list still reads
            // metadata before version or language are considered.
            ISHLevel level = Calculate(ishFieldsRequestedMetadata, ISHLevel.Meta);
            return Calculate(level, logicalId, ishVersion, language, resolution);
        }

        public static ISHLevel Calculate(IshRequestedFields ishFieldsRequestedMetadata, string? logicalId, IshVersion? ishVersion, IshLovValue? outputFormat, IshLanguageCombination? languageCombination)
        {
            // Same as the overload above, but the level is raised by output format and language
            // combination instead of language and resolution.
            ISHLevel level = Calculate(ishFieldsRequestedMetadata, ISHLevel.Meta);
            return Calculate(level, logicalId, ishVersion, outputFormat, languageCombination);
        }

        public static ISHLevel Calculate(IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string? logicalId, IshVersion? ishVersion, IshLovValue? outputFormat, IshLanguageCombination? languageCombination)
        {
            ISHLevel level = Calculate(ishFields, ishRequiredCurrentFields);
            return Calculate(level, logicalId, ishVersion, outputFormat, languageCombination);
        }

        public static ISHLevel Calculate(IshRequestedFields ishFieldsRequestedMetadata, IshFilterFields? ishFieldsMetadataFilter)
        {
            // The filter counts as much as the requested fields, because filtering on a deeper
            // field needs that data read. Core is never returned, and the floor is Meta.
            if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Critical) || ishFieldsMetadataFilter.HasLevel(ISHLevel.Critical))
            {
                return ISHLevel.Critical;
            }
            else if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Informational) || ishFieldsMetadataFilter.HasLevel(ISHLevel.Informational))
            {
                return ISHLevel.Informational;
            }
            else // default will be 'Meta'
            {
                return ISHLevel.Meta;
            }
        }

        public static ISHLevel Calculate(IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            // The required current fields count as much as the fields being set. Here too Meta is
            // the floor.
            if (ishFields.HasLevel(ISHLevel.Critical) || ishRequiredCurrentFields.HasLevel(ISHLevel.Critical))
            {
                return ISHLevel.Critical;
            }
            else if (ishFields.HasLevel(ISHLevel.Informational) || ishRequiredCurrentFields.HasLevel(ISHLevel.Informational))
            {
                return ISHLevel.Informational;
            }
            else
            {
                return ISHLevel.Meta;
            }
        }

        public static ISHLevel Calculate(IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string? logicalId, IshVersion? ishVersion, IshLovValue? language, IshLovValue? resolution)
        {
            ISHLevel level = Calculate(ishFields, ishRequiredCurrentFields);
            return Calculate(level, logicalId, ishVersion, language, resolution);
        }

        public static ISHEventMonitorLevel Calculate(IshEventRequestedFields requestedMetadata, IshEventFilterFields? metadataFilter)
        {
            if (requestedMetadata.Count > 0)
            {
                // Critical in the request wins at once, so the filter is not consulted.
                if (requestedMetadata.HasLevel(ISHEventMonitorLevel.Critical))
                {
                    return ISHEventMonitorLevel.Critical;
                }
                if (requestedMetadata.HasLevel(ISHEventMonitorLevel.Informational))
                {
                    // The filter can only raise the level above what the requested fields give.
                    // Here only Critical is higher than Informational.
                    if (metadataFilter!.HasLevel(ISHEventMonitorLevel.Critical))
                    {
                        return ISHEventMonitorLevel.Critical;
                    }
                    return ISHEventMonitorLevel.Informational;
                }
                if (requestedMetadata.HasLevel(ISHEventMonitorLevel.Meta))
                {
                    if (metadataFilter!.HasLevel(ISHEventMonitorLevel.Critical))
                    {
                        return ISHEventMonitorLevel.Critical;
                    }
                    if (metadataFilter!.HasLevel(ISHEventMonitorLevel.Informational))
                    {
                        return ISHEventMonitorLevel.Informational;
                    }
                    return ISHEventMonitorLevel.Meta;
                }
            }
            // This is reached when nothing is requested, or when the requested fields carry none
            // of the three checked levels. The filter alone then decides, with Meta as the floor.
            if (metadataFilter!.HasLevel(ISHEventMonitorLevel.Critical))
            {
                return ISHEventMonitorLevel.Critical;
            }
            if (metadataFilter!.HasLevel(ISHEventMonitorLevel.Informational))
            {
                return ISHEventMonitorLevel.Informational;
            }
            return ISHEventMonitorLevel.Meta;
        }
        
        public static ISHBackgroundTaskLevel Calculate(IshBackgroundTaskRequestedFields requestedMetadata, IshBackgroundTaskFilterFields? metadataFilter)
        {
            if (requestedMetadata.Count > 0)
            {
                // Critical in the request wins at once, as in the event-monitor rules.
                if (requestedMetadata.HasLevel(ISHBackgroundTaskLevel.Critical))
                {
                    return ISHBackgroundTaskLevel.Critical;
                }
                if (requestedMetadata.HasLevel(ISHBackgroundTaskLevel.Informational))
                {
                    if (metadataFilter!.HasLevel(ISHBackgroundTaskLevel.Critical))
                    {
                        return ISHBackgroundTaskLevel.Critical;
                    }
                    return ISHBackgroundTaskLevel.Informational;
                }
            }
            // Background tasks have no Meta step. The lowest result is Informational, even with no
            // fields and no filter.
            if (metadataFilter!.HasLevel(ISHBackgroundTaskLevel.Critical))
            {
                return ISHBackgroundTaskLevel.Critical;
            }
            return ISHBackgroundTaskLevel.Informational;
        }

        private static ISHLevel Calculate(ISHLevel currentLevel, string? logicalId, IshVersion? ishVersion, IshLovValue? language, IshLovValue? resolution)
        {
            if (currentLevel != ISHLevel.Critical) // due to else optimization
            {
                // Any given language or resolution forces Critical, whatever lower level the
                // fields produced, so a Core or Meta request still reads language-level data once
                // one is named.
                if (!language.IsEmpty() || !resolution.IsEmpty())
                {
                    return ISHLevel.Critical;
                }
            }
            // A version lifts only Meta to Informational. Informational and Critical already cover
            // it, and Core is left as it is. For example, Meta with a version gives Informational,
            // and Meta with a language gives Critical.
            if ((currentLevel == ISHLevel.Meta) && (!(ishVersion is null) && !ishVersion.IsEmpty()))
            {
                return ISHLevel.Informational;
            }
            return currentLevel;
        }

        private static ISHLevel Calculate(ISHLevel currentLevel, string? logicalId, IshVersion? ishVersion, IshLovValue? outputFormat, IshLanguageCombination? languageCombination)
        {
            if (currentLevel != ISHLevel.Critical) // due to else optimization
            {
                // Output format and language combination play the role that language and
                // resolution play in the other overload. Either one forces Critical.
                if (!outputFormat.IsEmpty() || !languageCombination.IsEmpty())
                {
                    return ISHLevel.Critical;
                }
            }
            // The version rule matches the other overload: it raises only Meta to Informational.
            if ((currentLevel == ISHLevel.Meta) && (!(ishVersion is null) && !ishVersion.IsEmpty()))
            {
                return ISHLevel.Informational;
            }
            return currentLevel;
        }
    }
}
