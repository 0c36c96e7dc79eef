/*
 * Lets a plugin read and change the fields of the object being written by passing each call, with
 * its arguments unchanged, to the matching engine context member and returning its result. Reads
 * come in current and Original forms, and writes go through the Set… methods. IsFieldValueChanged
 * and IsObjectChanged report changes, and all answers are decided by the engine context. Besides
 * that context, the only state is a log service made in the constructor. WriteBaselineItemsContext
 * and WriteMetadataAndBlobContext derive from this class and add their own engine contexts on top.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Plugins.Host
{
    /// <summary>
    /// View passed to write metadata plugins; every member forwards to the engine context, so
    /// values set by one plugin are seen by the plugins after it.
    /// </summary>
    public class WriteMetadataContext : IWriteMetadataContext
    {
        /// <summary>
        /// Protected so derived contexts can reach it; assigned once in the constructor and never
        /// replaced.
        /// </summary>
        protected IPluginEngineWriteMetadataContext PluginEngineContext { get; }

        public WriteMetadataContext(IPluginEngineWriteMetadataContext pluginEngineContext)
        {
            // A null engine context throws RequiredParameterNotFoundException before any log
            // service is created.
            if (pluginEngineContext == null) throw new RequiredParameterNotFoundException(nameof(pluginEngineContext));
            this.PluginEngineContext = pluginEngineContext;
            // Every context instance creates its own log service through the factory, on the same
            // write-metadata logger.
            this.LogService = PluginLogService.CreateWriteMetadataPluginLogService();
        }

        /// <summary>
        /// Code using this property still compiles but gets an obsolete warning; the property keeps
        /// returning the service made in the constructor.
        /// </summary>
        [Obsolete("Please use the LogService from the PluginConfiguration instead.")]
        public ILogService LogService { get; }

        /// <summary>
        /// Converted with ToString on every read, so plugins get the action as text instead of the
        /// engine's own type.
        /// </summary>
        public string CurrentAction => this.PluginEngineContext.CurrentAction.ToString();

        public IshType IshType => this.PluginEngineContext.IshType;

        public string LogicalId => this.PluginEngineContext.LogicalId;

        /// <summary>
        /// The reference ids and HashId are nullable and passed on as the engine gives them, so
        /// plugins must allow for null.
        /// </summary>
        public long? IshLogicalRef => this.PluginEngineContext.IshLogicalRef;

        public long? IshVersionRef => this.PluginEngineContext.IshVersionRef;

        public long? IshLngRef => this.PluginEngineContext.IshLngRef;

        public IEventQueue EventQueue => this.PluginEngineContext.EventQueue;

        public string CurrentUserName => this.PluginEngineContext.CurrentUserName;

        public string CurrentUserId => this.PluginEngineContext.CurrentUserId;

        public long? HashId => this.PluginEngineContext.HashId;

        public string MultiValueSeparator => this.PluginEngineContext.MultiValueSeparator;

        public string DateTimeFormat => this.PluginEngineContext.DateTimeFormat;

        /// <summary>
        /// Lets a plugin test for a field at a level before reading or setting it; what the other
        /// calls do for an unavailable field is up to the engine.
        /// </summary>
        public bool IsFieldAvailable(string name, IshLevel level)
        {
            return this.PluginEngineContext.IsFieldAvailable(name, level);
        }

        public FieldType GetFieldType(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetFieldType(name, level);
        }

        public string GetFieldValueAsString(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetFieldValueAsString(name, level);
        }

        /// <summary>
        /// Overloads taking an IshValueType pass it through; the shorter ones call the engine's
        /// shorter overload, leaving that choice to the engine.
        /// </summary>
        public string GetFieldValueAsString(string name, IshLevel level, IshValueType valueType)
        {
            return this.PluginEngineContext.GetFieldValueAsString(name, level, valueType);
        }

        /// <summary>
        /// Single-value number and date getters return nullable values, so the engine can report an
        /// empty field as null.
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

        public string GetStringFieldValue(string name, IshLevel level, IshValueType valueType)
        {
            return this.PluginEngineContext.GetStringFieldValue(name, level, valueType);
        }

        /// <summary>
        /// The list comes back as the engine returns it; no copy is made here.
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

        /// <summary>
        /// The Original getters mirror the current-value getters one to one, each calling the
        /// engine's Original counterpart with the same arguments.
        /// </summary>
        public decimal? GetOriginalNumberFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetOriginalNumberFieldValue(name, level);
        }

        public DateTime? GetOriginalDateTimeFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetOriginalDateTimeFieldValue(name, level);
        }

        public string GetOriginalStringFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetOriginalStringFieldValue(name, level);
        }

        public string GetOriginalStringFieldValue(string name, IshLevel level, IshValueType valueType)
        {
            return this.PluginEngineContext.GetOriginalStringFieldValue(name, level, valueType);
        }

        public List<decimal> GetOriginalMultiNumberFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetOriginalMultiNumberFieldValue(name, level);
        }

        public List<DateTime> GetOriginalMultiDateTimeFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetOriginalMultiDateTimeFieldValue(name, level);
        }

        public List<string> GetOriginalMultiStringFieldValue(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetOriginalMultiStringFieldValue(name, level);
        }

        public List<string> GetOriginalMultiStringFieldValue(string name, IshLevel level, IshValueType valueType)
        {
            return this.PluginEngineContext.GetOriginalMultiStringFieldValue(name, level, valueType);
        }

        public string GetOriginalFieldValueAsString(string name, IshLevel level)
        {
            return this.PluginEngineContext.GetOriginalFieldValueAsString(name, level);
        }

        public string GetOriginalFieldValueAsString(string name, IshLevel level, IshValueType valueType)
        {
            return this.PluginEngineContext.GetOriginalFieldValueAsString(name, level, valueType);
        }

        /// <summary>
        /// Only the value type is passed; which language is returned is decided by the engine
        /// context.
        /// </summary>
        public string GetLanguage(IshValueType valueType)
        {
            return this.PluginEngineContext.GetLanguage(valueType);
        }

        /// <summary>
        /// Setters hand the value straight to the engine, null included; any check of name, level
        /// or value happens there.
        /// </summary>
        public void SetNumberFieldValue(string name, IshLevel level, decimal? value)
        {
            this.PluginEngineContext.SetNumberFieldValue(name, level, value);
        }

        public void SetDateTimeFieldValue(string name, IshLevel level, DateTime? value)
        {
            this.PluginEngineContext.SetDateTimeFieldValue(name, level, value);
        }

        public void SetStringFieldValue(string name, IshLevel level, string value)
        {
            this.PluginEngineContext.SetStringFieldValue(name, level, value);
        }

        public void SetStringFieldValue(string name, IshLevel level, string value, IshValueType valueType)
        {
            this.PluginEngineContext.SetStringFieldValue(name, level, value, valueType);
        }

        public void SetMultiNumberFieldValue(string name, IshLevel level, List<decimal> value)
        {
            this.PluginEngineContext.SetMultiNumberFieldValue(name, level, value);
        }

        public void SetMultiDateTimeFieldValue(string name, IshLevel level, List<DateTime> value)
        {
            this.PluginEngineContext.SetMultiDateTimeFieldValue(name, level, value);
        }

        /// <summary>
        /// The list is passed on by reference as given, not copied here.
        /// </summary>
        public void SetMultiStringFieldValue(string name, IshLevel level, List<string> value)
        {
            this.PluginEngineContext.SetMultiStringFieldValue(name, level, value);
        }

        public void SetMultiStringFieldValue(string name, IshLevel level, List<string> value, IshValueType valueType)
        {
            this.PluginEngineContext.SetMultiStringFieldValue(name, level, value, valueType);
        }

        /// <summary>
        /// Both change checks are answered by the engine context; this class keeps no record of the
        /// Set… calls it forwarded.
        /// </summary>
        public bool IsFieldValueChanged(string name, IshLevel level)
        {
            return this.PluginEngineContext.IsFieldValueChanged(name, level);
        }

        public bool IsObjectChanged()
        {
            return this.PluginEngineContext.IsObjectChanged();
        }
    }
}
