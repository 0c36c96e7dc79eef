/*
 * Describes one column that a caller asks to be returned for event-monitor results: its element,
 * its level (which picks the table) and the value type in which it should be rendered. Both
 * construction paths end by resolving the column definition from the level's table.
 */
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.BorderControl
{
    public class IshEventRequestedField : BaseIshField
    {
        public ISHEventMonitorLevel   Level            { get; private set; }
        public IshValueType           ValueType        { get; private set; }
        public ColumnDefinition       ColumnDefinition { get; private set; }

        #region Constructors

        /// <summary>
        /// When no value type is given, the plain value form is used.
        /// </summary>
        public IshEventRequestedField(
            string                   element, 
            ISHEventMonitorLevel             level, 
            IshValueType             valueType = IshValueType.value,
            IProjectConfiguration    configuration = null) : base(element, configuration)
        {
            Initialize(element, level, valueType);
        }

        /// <summary>
        /// The XML path passes no configuration to the base class, so the column lookup uses
        /// whatever configuration the base class falls back to.
        /// </summary>
        public IshEventRequestedField(XPathNavigator ishField) : base(ishField, null)
        {
            Initialize(ishField);
        }

        private void Initialize(string element, ISHEventMonitorLevel level, IshValueType valueType)
        {
            Level = level;
            ValueType = valueType;
            ColumnDefinition = Configuration.GetColumnDefinition(Level.ToTableName(), element);
        }

        private void Initialize(XPathNavigator ishField)
        {
            // The level is read first because the column lookup below needs its table name.
            var ishLevel = ishField.GetAttribute("level", "");
            Level = ishLevel.ToISHEventMonitorLevel();
            ValueType = GetValueType(ishField);
            ColumnDefinition = Configuration.GetColumnDefinition(Level.ToTableName(), Element);
        }

        #endregion
    }
}
