/*
 * Renders a wrapped ApplicationSettings as an XML string. ToString writes an ishsettings root
 * holding one ishapplicationsettings element. Inside it comes a serverconfiguration child for each
 * configured server, carrying culture, local date and time zone details and number formatting,
 * followed by start and end stamps for the application and database servers. Dates use the current
 * authorization's extended display format, and GetNumberGroupSizeCollection turns the culture's
 * group size array into one attribute value.
 */
using System;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Identity;

namespace Dalvovia.RalreRa.BorderControl.Settings
{
    public class IshApplicationSettings
    {
        /// <summary>
        /// Source of every value that ToString writes; the constructor stores it as given, with no
        /// null check.
        /// </summary>
        private ApplicationSettings _applicationSettings;

        #region Constructors
        public IshApplicationSettings(ApplicationSettings applicationSettings)
        {
            _applicationSettings = applicationSettings;
        }

        #endregion

        /// <summary>
        /// Builds the document with a new writer on each call. Every WriteStartElement has a
        /// matching WriteEndElement in reverse order, so moving a block means moving its end calls
        /// with it.
        /// </summary>
        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter(false, null);
            xmlWriter.WriteStartElement("ishsettings");
            xmlWriter.WriteStartElement("ishapplicationsettings");
            xmlWriter.WriteAttributeString("application", ProjectConfiguration.Current.ApplicationName);

            foreach (ServerConfiguration serverConfiguration in _applicationSettings.ServerConfigurations)
            {
                xmlWriter.WriteStartElement("serverconfiguration");
                xmlWriter.WriteAttributeString("servername", serverConfiguration.ServerName);
                xmlWriter.WriteAttributeString("serverrole", serverConfiguration.ServerRole);

                // cultureinfo stays open across both datetimeinfo and numberinfo, so both become
                // its children; it closes just before serverconfiguration does.
                xmlWriter.WriteStartElement("cultureinfo");
                xmlWriter.WriteAttributeString("name", serverConfiguration.CultureInfo.Name);
                xmlWriter.WriteAttributeString("displayname", serverConfiguration.CultureInfo.DisplayName);

                xmlWriter.WriteStartElement("datetimeinfo");
                xmlWriter.WriteStartElement("localdatetime");
                xmlWriter.WriteAttributeString("timezoneid", serverConfiguration.CurrentTimeZone.Id);
                // The "zzz" format gives the signed hours and minutes offset of the local time,
                // for example +02:00 or -05:00.
                xmlWriter.WriteAttributeString("timezoneutcoffset", serverConfiguration.LocalDateTime.ToString("zzz"));
                // Boolean.ToString yields True or False, which is lowered here to true or false.
                xmlWriter.WriteAttributeString("timezoneisdaylightsavingtime", serverConfiguration.CurrentTimeZone.IsDaylightSavingTime(serverConfiguration.LocalDateTime).ToString().ToLower());
                xmlWriter.WriteString(serverConfiguration.LocalDateTime.ToString(Authorization.Current.DisplayDateTimeExtendedDateFormat));
                // These two calls close localdatetime and then datetimeinfo.
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("numberinfo");
                xmlWriter.WriteAttributeString("numberdecimaldigits", serverConfiguration.CultureInfo.NumberFormat.NumberDecimalDigits.ToString());
                xmlWriter.WriteAttributeString("numberdecimalseparator", serverConfiguration.CultureInfo.NumberFormat.NumberDecimalSeparator);
                xmlWriter.WriteAttributeString("numbergroupseparator", serverConfiguration.CultureInfo.NumberFormat.NumberGroupSeparator);
                // The group sizes are an int array, joined here into text such as "3, 2".
                xmlWriter.WriteAttributeString("numbergroupsizes", GetNumberGroupSizeCollection(serverConfiguration.CultureInfo.NumberFormat.NumberGroupSizes));
                xmlWriter.WriteAttributeString("negativesign", serverConfiguration.CultureInfo.NumberFormat.NegativeSign);
                xmlWriter.WriteAttributeString("positivesign", serverConfiguration.CultureInfo.NumberFormat.PositiveSign);
                xmlWriter.WriteEndElement();

                // Closes cultureinfo, then this server's serverconfiguration.
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteStartElement("timestamps");
            xmlWriter.WriteStartElement("appserver");
            // Timing values go through ToLocalTime before formatting, so they appear in the
            // server's local time zone.
            xmlWriter.WriteAttributeString("start", _applicationSettings.Timestamps.StartTimingApplicationServer.ToLocalTime().ToString(Authorization.Current.DisplayDateTimeExtendedDateFormat));
            xmlWriter.WriteAttributeString("end", _applicationSettings.Timestamps.EndTimingApplicationServer.ToLocalTime().ToString(Authorization.Current.DisplayDateTimeExtendedDateFormat));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("dbserver");
            xmlWriter.WriteAttributeString("start", _applicationSettings.Timestamps.StartTimingDBServer.ToLocalTime().ToString(Authorization.Current.DisplayDateTimeExtendedDateFormat));
            xmlWriter.WriteAttributeString("end", _applicationSettings.Timestamps.EndTimingDBServer.ToLocalTime().ToString(Authorization.Current.DisplayDateTimeExtendedDateFormat));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();

            // Closes ishapplicationsettings and then the ishsettings root, which leaves timestamps
            // inside ishapplicationsettings.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            // The writer is closed before its text is taken as the result.
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        #region Private methods
        /// <summary>
        /// Appends each size followed by a comma and a space, then strips the final separator. For
        /// example, [3, 2] builds "3, 2, " and becomes "3, 2", and [3] gives "3". An empty array
        /// leaves the empty string, which the length check skips.
        /// </summary>
        private string GetNumberGroupSizeCollection(int[] numberGroupSizeArray)
        {
            string returnValue = string.Empty;
            foreach (int numberGroupSize in numberGroupSizeArray)
            {
                returnValue += numberGroupSize + ", ";
            }
            if (returnValue.Length > 2)
            {
                returnValue = returnValue.Remove(returnValue.Length - 2, 2);
            }
            return returnValue;
        }

        #endregion
    }
}
