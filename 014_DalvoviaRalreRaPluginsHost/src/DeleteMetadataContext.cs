/*
 * Gives delete plugins a read-only view of the engine's metadata context. Each member forwards
 * unchanged to the wrapped IPluginEngineReadMetadataContext, so field lookups, their formats and
 * their behaviour for absent fields are whatever that context provides. The only conversion is
 * turning CurrentAction into a string. Nothing in this view gives plugins access to the document
 * itself.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public class DeleteMetadataContext : IDeleteMetadataContext
    {
        /// <summary>
        /// Set once by the constructor; the protected setter lets derived contexts replace it.
        /// </summary>
        protected IPluginEngineReadMetadataContext PluginEngineContext { get; set; }

        public DeleteMetadataContext(IPluginEngineReadMetadataContext pluginEngineContext)
        {
            // A null context is rejected here, so no forwarding member meets a null.
            if (pluginEngineContext == null) throw new RequiredParameterNotFoundException(nameof(pluginEngineContext));
            this.PluginEngineContext = pluginEngineContext;
        }

        /// <summary>
        /// Delivered as the action's string, for example Delete for CurrentAction.Delete.
        /// </summary>
        public string CurrentAction => this.PluginEngineContext.CurrentAction.ToString();

        public IshType IshType => this.PluginEngineContext.IshType;

        public string LogicalId => this.PluginEngineContext.LogicalId;

        public long? IshLogicalRef => this.PluginEngineContext.IshLogicalRef;

        public long? IshVersionRef => this.PluginEngineContext.IshVersionRef;

        public long? IshLngRef => this.PluginEngineContext.IshLngRef;

        public string MultiValueSeparator => this.PluginEngineContext.MultiValueSeparator;

        public string DateTimeFormat => this.PluginEngineContext.DateTimeFormat;

        public IEventQueue EventQueue => this.PluginEngineContext.EventQueue;

        public string CurrentUserName => this.PluginEngineContext.CurrentUserName;

        public string CurrentUserId => this.PluginEngineContext.CurrentUserId;

        public long? HashId => this.PluginEngineContext.HashId;

        /// <summary>
        /// Typed getters forward the name and level; callers pick the getter that matches the
        /// field's type, which GetFieldType reports.
        /// </summary>
        public decimal? GetNumberFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetNumberFieldValue(name, level);
        }

        public DateTime? GetDateTimeFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetDateTimeFieldValue(name, level);
        }

        public string GetStringFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetStringFieldValue(name, level);
        }

        /// <summary>
        /// Overloads that take an IshValueType pass it through unchanged.
        /// </summary>
        public string GetStringFieldValue(string name, IshLevel level, IshValueType valueType)
        {
            return this.PluginEngineContext.GetStringFieldValue(name, level, valueType);
        }

        /// <summary>
        /// Multi-value counterparts of the typed getters, forwarded the same way and returning
        /// lists.
        /// </summary>
        public List<decimal> GetMultiNumberFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetMultiNumberFieldValue(name, level);
        }

        public List<DateTime> GetMultiDateTimeFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetMultiDateTimeFieldValue(name, level);
        }

        public List<string> GetMultiStringFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetMultiStringFieldValue(name, level);
        }

        public List<string> GetMultiStringFieldValue(string name, IshLevel level, IshValueType valueType)
        {
            return this.PluginEngineContext.GetMultiStringFieldValue(name, level, valueType);
        }

        public string GetFieldValueAsString(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetFieldValueAsString(name, level);
        }

        public string GetFieldValueAsString(string name, IshLevel level, IshValueType valueType)
        {
            return this.PluginEngineContext.GetFieldValueAsString(name, level, valueType);
        }

        public string GetLanguage(IshValueType valueType)
        {
            return this.PluginEngineContext.GetLanguage(valueType);
        }

        /// <summary>
        /// Lets a plugin check that a field is present before calling a getter for it.
        /// </summary>
        public bool IsFieldAvailable(string name, IshLevel level)
        {
            return this.PluginEngineContext.IsFieldAvailable(name, level);
        }

        public FieldType GetFieldType(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetFieldType(name, level);
        }
    }
}
