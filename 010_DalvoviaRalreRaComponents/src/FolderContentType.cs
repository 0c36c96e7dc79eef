/*
 * Kinds of folder content, None through Query, numbered 0 to 8; None is the default value of the
 * type.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Components
{
    public enum FolderContentType
    {
        None,
        Modules,
        MasterDocuments,
        Libraries,
        Templates,
        Illustrations,
        Publications,
        DocumentReferences,
        Query,
    }
}
