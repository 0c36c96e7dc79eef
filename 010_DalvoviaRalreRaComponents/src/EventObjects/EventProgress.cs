using System;
using System.Diagnostics;
using System.Globalization;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.EventMonitor.Selector;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Table;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.EventObjects
{

    /// <summary>
    /// Instance of EVENTPROGRESS
    /// </summary>
    public class EventProgress : TableRow
    {
        ///<summary>
        /// Based on Column INT64 PROGRESSID
        ///</summary>
        public long ProgressId
        {
            get { return GetRequiredNumberValue("PROGRESSID"); }
            private set { SetValue("PROGRESSID", value); }
        }
        ///<summary>
        /// Based on Column STRING(255) EVENTID
        ///</summary>
        public string EventId
        {
            get { return GetRequiredStringValue("EVENTID"); }
            private set { SetValue("EVENTID", value); }
        }
        /// <summary>
        /// Based on Column STRING(4) STATUS
        /// </summary>
        public ProgressStatus Status
        {
            // Like EventDetail, the database holds the short status code and XmlValue holds the
            // enum name. Both are set together by the setter.
            get { return Dalvovia.RalreRa.Core.Enumerations.ConvertToProgressStatus(GetRequiredStringValue("STATUS")); }
            set
            {
                SetValue("STATUS", Dalvovia.RalreRa.Core.Enumerations.ConvertProgressStatusToString(value)); 
                this["STATUS"].XmlValue = value.ToString();
            }
        }

        /// <summary>
        /// Based on Column DATETIME_ISO_8601 CREATIONDATE
        /// </summary>
        /// <remarks>
        /// The required DateTime property value from the underlying DateTimeTableFieldValue
        /// 
        /// DateTimeTableFieldValue are stored as UTC, internally this is converted to a string ISO_8601 representation, but the property get returns a DateTime.
        /// Keep this in mind when using DatebaseLog or LogTableRows for instance, maybe call ToLocalTime here or even on set DateTime.
        /// 
        /// <para>
        /// See http://msdn.microsoft.com/en-us/library/system.datetime.touniversaltime.aspx header
        /// Remarks:
        /// Important
        /// The ToUniversalTime method performs the opposite conversion of DateTime.ToLocalTime. If you call the ToUniversalTime method on a DateTime object that represents a local time, 
        /// the ToLocalTime method can restore that DateTime object's original date and time value. If you call the ToUniversalTime method on a DateTime object that represents a Coordinated 
        /// Universal Time or on a DateTime object whose Kind property is Unspecified, the ToUniversalTime method simply returns the original DateTime object. 
        /// Although this is the correct behavior, it can cause code to behave inconsistently.
        /// </para>
        /// <para>
        /// Example to warn user using the ToUniversalTime method
        /// http://msdn.microsoft.com/en-us/library/system.datetime.touniversaltime.aspx#Y499
        /// </para>
        /// </remarks>
        public DateTime CreationDate
        {
            get { return GetRequiredDateTimeValue("CREATIONDATE"); }
            private set { SetValue("CREATIONDATE", value); }
        }

        /// <summary>
        /// Based on Column DATETIME_ISO_8601 MODIFICATIONDATE
        /// </summary>
        /// <remarks>
        /// The required DateTime property value from the underlying DateTimeTableFieldValue
        /// 
        /// DateTimeTableFieldValue are stored as UTC, internally this is converted to a string ISO_8601 representation, but the property get returns a DateTime.
        /// Keep this in mind when using DatebaseLog or LogTableRows for instance, maybe call ToLocalTime here or even on set DateTime.
        /// 
        /// <para>
        /// See http://msdn.microsoft.com/en-us/library/system.datetime.touniversaltime.aspx header
        /// Remarks:
        /// Important
        /// The ToUniversalTime method performs the opposite conversion of DateTime.ToLocalTime. If you call the ToUniversalTime method on a DateTime object that represents a local time, 
        /// the ToLocalTime method can restore that DateTime object's original date and time value. If you call the ToUniversalTime method on a DateTime object that represents a Coordinated 
        /// Universal Time or on a DateTime object whose Kind property is Unspecified, the ToUniversalTime method simply returns the original DateTime object. 
        /// Although this is the correct behavior, it can cause code to behave inconsistently.
        /// </para>
        /// <para>
        /// Example to warn user using the ToUniversalTime method
        /// http://msdn.microsoft.com/en-us/library/system.datetime.touniversaltime.aspx#Y499
        /// </para>
        /// </remarks>
        public DateTime ModificationDate
        {
            get { return GetRequiredDateTimeValue("MODIFICATIONDATE"); }
            set { SetValue("MODIFICATIONDATE", value); }
        }

        /// <summary>
        /// The timestamp columns (<see cref="Description"/>, <see cref="CreationDate"/>, <see cref="ModificationDate"/>)
        /// are stored as string in the database.
        /// The string representation of the datatime is meaningless without knowing the kind of DateTime.
        /// This property contains the DateTimeKind of the <see cref="CreationDate"/>, because that one is always initialized.
        /// </summary>
        public DateTimeKind DateTimeKind
        {
            get { return Dalvovia.RalreRa.Core.Enumerations.ConvertToDateTimeKind(GetRequiredStringValue("DATETIMEKIND")); }
            // This should stay set to the kind of CreationDate. Changing it without the dates
            // makes the stored strings read with the wrong kind.
            set { SetValue("DATETIMEKIND", Dalvovia.RalreRa.Core.Enumerations.ConvertDateTimeKindToString(value)); }
        }

        /// <summary>
        /// Based on Column <see cref="ProgressType"/> EVENTTYPE
        /// </summary>
        public string Type
        {
            get { return GetRequiredStringValue("EVENTTYPE"); }
            private set { SetValue("EVENTTYPE", value); }
        }

        /// <summary>
        /// Based on Column STRING(500) DESCRIPTION
        /// </summary>
        public string Description
        {
            get { return GetRequiredStringValue("DESCRIPTION"); }
            set
            {
                ColumnDefinition columnDefinition = ProjectConfiguration.Current.GetColumnDefinition(TableDefinition.Name, "DESCRIPTION");
                int columnLength = (int)columnDefinition.Length;
                // A null value throws here. Values longer than the configured DESCRIPTION length
                // are cut to fit.
                if (value.Length > columnLength)
                {
                    LogService.Debug("Truncated the incoming value '" + value + "' of length " + value.Length + " to defined length " + columnLength);
                    value = value.Substring(0, columnLength);
                }
                SetValue("DESCRIPTION", value);
            }
        }

        ///<summary>
        /// Based on Column INT64 USERID
        ///</summary>
        public long UserId
        {
            get { return GetRequiredNumberValue("USERID"); }
            private set
            {
                // The raw id is stored first, because GetUserName reads the card value from the
                // field that was just written.
                SetValue("USERID", value);
                // sets additional comment property value -> possible performance hit?
                TableFieldValue tableFieldValue = this["USERID"];
                this["USERID"].XmlValue = GetUserName(tableFieldValue);
            }
        }

        /// <summary>
        /// Based on Column INT64? PARENTPROGRESSID
        /// </summary>
        public long? ParentProgressId
        {
            get { return GetNumberValue("PARENTPROGRESSID"); }
            private set
            {
                // When the value is negative, the display value is left empty instead of showing
                // the number.
                SetValue("PARENTPROGRESSID", value);
                // sets additional comment property value -> possible performance hit?
                this["PARENTPROGRESSID"].XmlValue = value < 0 ? string.Empty : value.ToString(); 
            }
        }

        /// <summary>
        /// Based on Column INT32 MAXIMUMPROGRESS
        /// </summary>
        public int MaximumProgress
        {
            // The 64-bit stored value is narrowed to an int without a check.
            get { return (int) GetRequiredNumberValue("MAXIMUMPROGRESS"); }
            set { SetValue("MAXIMUMPROGRESS", value); }
        }

        /// <summary>
        /// Based on Column INT32 CURRENTPROGRESS
        /// </summary>
        public int CurrentProgress
        {
            get { return (int) GetRequiredNumberValue("CURRENTPROGRESS"); }
            set { SetValue("CURRENTPROGRESS", value); }
        }

        /// <summary>
        /// Overrides the base ToString, which could otherwise throw a ConnectException if the progress is no longer available in the server.
        /// </summary>
        /// <returns>EventId if available, otherwise a string representation of the id.</returns>
        public override string ToString()
        {
            string eventId;
            // TryGetValue is used so that this never throws for a progress whose EVENTID cannot be
            // read. In that case the numeric ProgressId is returned instead.
            if (TryGetValue("EVENTID", out eventId))
                return eventId;
            return IshConverter.ToString(ProgressId);
        }
        /// <summary>
        /// Instantiates a new EventProgress instance based on the <see cref="EventMonitorFilterResultSetEntry"/>
        /// preformatted for insert of tableRows
        /// </summary>
        /// <param name="filterResultSetEntry">The filter result to base the EventProgress on.</param>
        public EventProgress(EventMonitorFilterResultSetEntry filterResultSetEntry)
            : base(ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Progress))
        {
            // The id is set before the copied values, so the Status and user lookups inside the
            // loop work on this row.
            ProgressId = filterResultSetEntry.ProgressId;
            foreach (TableFieldValue value in filterResultSetEntry[ISHEventMonitorLevel.Progress])
            {
                Add(value);
                if (value.ColumnDefinition.Name == "STATUS")
                    this["STATUS"].XmlValue = Status.ToString();
                else if (value.ColumnDefinition.Name == "USERID")
                    this["USERID"].XmlValue = GetUserName(value);
                else if (value.ColumnDefinition.Name == "PARENTPROGRESSID")
                    this["PARENTPROGRESSID"].XmlValue = ParentProgressId < 0 ? string.Empty : value.ToString();
            }
        }

        /// <summary>
        /// Instantiates a new EventProgress instance preformatted for insert of tableRows
        /// </summary>
        public EventProgress(string type, long parentProgressId, string eventId)
            : base(ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Progress))
        {
            foreach (Configuration.Setup.Table.ColumnDefinition columnDefinition in ProjectConfiguration.Current.TableSetup.GetTableDefinition(ISHEventMonitorLevel.Progress))
            {
                TableFieldValue tableFieldValue = TableFieldValueFactory.GenerateTableFieldValue(columnDefinition);
                Add(tableFieldValue);
            }
            // The -1 marks a progress that has not been stored yet.
            ProgressId = -1;
            Type = type;
            // ParentProgressId is left unset when the parent id is zero or negative, so a
            // top-level progress has no parent.
            if (parentProgressId > 0)
                ParentProgressId = parentProgressId;
            UserId = Authorization.Current.UserCardId;
            EventId = eventId;
            Status = ProgressStatus.Success;
            CurrentProgress = 0;
            // Progress runs from 0 to 100 by default, and callers move CurrentProgress within that
            // range.
            MaximumProgress = 100;
            // A single timestamp is used, so the creation and modification times start out equal.
            DateTime now = BlockTimeStampHelper.GetUTC();
            CreationDate = now;
            ModificationDate = now;
            // The kind is stored so the ISO strings can be read back with the correct kind.
            DateTimeKind = now.Kind;
        }
        private string GetUserName(TableFieldValue fieldValue)
        {
            // This cast throws if USERID is not a numeric field value.
            NumberTableFieldValue tableFieldValue = (NumberTableFieldValue)fieldValue;
            try
            {
                CardValue cardValue = tableFieldValue.CardValue;
                // A missing card gives an empty name rather than null.
                return cardValue != null ? cardValue.Value : string.Empty;
            }
            catch (Exception ex)
            {
                LogService.Debug("GetUserName failed:" + ex.Message);
                // A card that can no longer be read, such as one for a deleted user, is shown with
                // its raw id instead of a name.
                return string.Format(CultureInfo.CurrentCulture, "Deleted User [{0}]", tableFieldValue.Value);
            }
        }
    }
}
