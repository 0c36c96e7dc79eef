/*
 * Exposes list-of-values lookups: one method returns the display values of a single list of values
 * as a string array, and the other renders the same list as an XML fragment. Both take the same
 * path: log entry, refresh the cache, conform the id, retrieve through ListOfValues, find the list
 * by id, and on any failure log the arguments and rethrow as RalreRaException. The timer token
 * from MethodEnter is closed in the finally block once the try is entered.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using Dalvovia.RalreRa.API.Enumerations.API20;
using Dalvovia.RalreRa.API.Interfaces.API20;
using Dalvovia.RalreRa.API20.Base;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.API20
{
    /// <summary>
    /// Represents an object exposing the meta data assist methods.
    /// </summary>
    public class MetaDataAssist : APIClass, IMetaDataAssist20
    {
		#region standard startup
        /// <summary>
        /// Initializes a new instance of the <see cref="MetaDataAssist"/> class.
        /// </summary>
        public MetaDataAssist()
        {
        }
        #endregion

        /// <summary>
        /// Get the LOV values for a list of values
        /// </summary>
        /// <param name="lovId"></param>
        /// <param name="outLovValues"></param>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void GetLOVValues(string lovId, out string[] outLovValues)
        {
            TimerToken timerToken = LogService.MethodEnter(new string[] { "lovId" }, new object[] { lovId });
            // RefreshCache runs before the try, so an exception from it is neither logged with the
            // arguments nor wrapped in RalreRaException here.
            RefreshCache();

            try
            {
                // The conformed id is put into a one-element UniqueStringList because
                // RetrieveValues takes a set of ids and returns a keyed collection.
                UniqueStringList lovIds = new UniqueStringList(StringStandard.ConformElementName("lovId", lovId, false));
                ListOfValues lovMgr = new ListOfValues();
                IshLovs ishLovs = lovMgr.RetrieveValues(lovIds, ActivityFilter.None);
                IshLov ishLov;
                // A list that is not found is turned into InvalidObjectException, which the catch
                // below then wraps like any other failure.
                if (ishLovs.TryGetValue(lovId, out ishLov))
                {

                    List<string> values = new List<string>();
                    // Only each entry's display Value is returned, in the order the list yields
                    // them; a list with no entries gives an empty array.
                    foreach (IshLovValue ishLovValue in ishLov.Values)
                        values.Add(ishLovValue.Value);
                    outLovValues = values.ToArray();
                }
                else
                    throw new InvalidObjectException("lov", lovId, "le", lovId);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lovId", lovId);
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }


        /// <summary>
        /// Retrieves the XML definition of the specified IshLov
        /// </summary>
        /// <param name="lovId">LOV ID</param>
        /// <param name="outXmlLov">LOV xml definition</param>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void GetLOV(string lovId, out string outXmlLov)
        {
            TimerToken timerToken = LogService.MethodEnter(new string[] { "lovId" }, new object[] { lovId });
            RefreshCache();

            try
            {
                UniqueStringList lovIds = new UniqueStringList(StringStandard.ConformElementName("lovId", lovId, false));
                ListOfValues lovMgr = new ListOfValues();
                IshLovs ishLovs = lovMgr.RetrieveValues(lovIds, ActivityFilter.None);
                IshLov ishLov;

                // Same lookup as in GetLOVValues; the XML is only built when the list exists.
                if (ishLovs.TryGetValue(lovId, out ishLov))
                {
                    // Create XML stream
                    IshXmlWriter xmlWriter = new IshXmlWriter();

                    // Add ISHLov node (only one LOV)
                    xmlWriter.WriteStartElement("ishlov");
                    // The root id is the list's Element, not the caller's lovId string.
                    xmlWriter.WriteAttributeString("id", ishLov.Element);

                    // Add ISHLov node
                    foreach (IshLovValue ishLovValue in ishLov.Values)
                    {
                        xmlWriter.WriteStartElement("ishlovvalue");
                        xmlWriter.WriteAttributeString("id", ishLovValue.Element);
                        // valueid carries the numeric Id as text, alongside the Element in id.
                        xmlWriter.WriteAttributeString("valueid", ishLovValue.Id.ToString());
                        xmlWriter.WriteStartElement("label");
                        xmlWriter.WriteString(ishLovValue.Value);
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteStartElement("description");
                        // A null description becomes an empty element, so every value gets a
                        // description node, e.g. ishlovvalue with a label and an empty
                        // description.
                        xmlWriter.WriteString(ishLovValue.Description ?? string.Empty);
                        xmlWriter.WriteEndElement();
                        // Closes ishlovvalue; each start call in this loop must be paired with one
                        // end call, or the nesting of later values shifts.
                        xmlWriter.WriteEndElement();
                    }

                    // Close ISHlov node (only one LOV)
                    xmlWriter.WriteEndElement();

                    // return XML string
                    outXmlLov = xmlWriter.ToString();
                }
                else
                    throw new InvalidObjectException("lov", lovId, "le", lovId);
            }
            catch (Exception ex)
            {
                LogService.ErrorException(null, ex);
                LogService.ErrorVariables("lovId", lovId);
                // Wrapping here means callers see only RalreRaException from this method,
                // including the not-found case.
                throw new RalreRaException(ex);
            }
            finally
            {
                LogService.MethodExit(timerToken);
            }
        }
    }
}
