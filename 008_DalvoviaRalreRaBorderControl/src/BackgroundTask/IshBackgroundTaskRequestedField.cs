/*
 * Reads one requested-field element of a background-task request. It takes the level from the
 * level attribute, then looks up the column definition for that level's table and the field's
 * element in the current project configuration.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;

namespace Dalvovia.RalreRa.BorderControl.BackgroundTask
{
    public class IshBackgroundTaskRequestedField : BaseIshField
    {
        public IshBackgroundTaskRequestedField(XPathNavigator ishField) : base(ishField, null)
        {
            // A missing or empty level attribute gives None and skips the conversion.
            var level = ishField.GetAttribute(Constants.LevelAttribute, "");
            if (!string.IsNullOrEmpty(level))
            {
                Level= RalreRa.Configuration.Enumerations.ConvertToISHBackgroundTaskLevel(level);
            }
            else
            {
                Level = ISHBackgroundTaskLevel.None;
            }
            
            ValueType = GetValueType(ishField);
            ColumnDefinition = ProjectConfiguration.Current.GetColumnDefinition(Level.ToTableName(), Element);
        }

        public IshValueType ValueType { get; }
        public ISHBackgroundTaskLevel Level { get; }

        public ColumnDefinition ColumnDefinition { get; }
    }  
    
}
