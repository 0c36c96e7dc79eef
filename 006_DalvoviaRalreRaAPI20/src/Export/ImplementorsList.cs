/*
 * Builds a new list on every call that maps methods of the API20 interfaces to the classes here
 * that implement them. Each entry gives the interface as the type argument, the method name as a
 * string, and the implementing type. The calls add fourteen entries in this order.
 */
using Dalvovia.RalreRa.API.Factories.Lists;
using Dalvovia.RalreRa.API20;
using Dalvovia.RalreRa.API20.Export;

namespace Dalvovia.RalreRa.API20.Export
{
    public static class ImplementorsList
    {
        public static ImplementorsAPI20List Get()
        {              
            var implementors = new ImplementorsAPI20List();
            implementors.Add<API.Interfaces.API20.IApplication20>("GetVersion", typeof(Application));
            implementors.Add<API.Interfaces.API20.IApplication20>("GetResource", typeof(Application));
            implementors.Add<API.Interfaces.API20.IApplication20>("GetReleasedStatuses", typeof(Application));
            implementors.Add<API.Interfaces.API20.IDocumentObj20>("GetPossibleTargetStatuses", typeof(DocumentObj));
            implementors.Add<API.Interfaces.API20.IDocumentObj20>("GetInitialStatuses", typeof(DocumentObj));
            implementors.Add<API.Interfaces.API20.IMetaDataAssist20>("GetLOVValues", typeof(MetaDataAssist));
            implementors.Add<API.Interfaces.API20.IMetaDataAssist20>("GetLOV", typeof(MetaDataAssist));
            // This is the only entry added through AddWithAC, with the WithAC interface. Every
            // other entry uses Add.
            implementors.AddWithAC<API.Interfaces.API20.IAuthenticationContextConverter20WithAC>("InitializeFromAuthenticationContext", typeof(AuthenticationContextConverter));
            // The names GetPossibleTargetStatuses and GetInitialStatuses were already registered
            // under IDocumentObj20. They appear again here under IPublicationOutput20, this time
            // with PublicationOutput as the type.
            implementors.Add<API.Interfaces.API20.IPublicationOutput20>("GetPossibleTargetStatuses", typeof(PublicationOutput));
            implementors.Add<API.Interfaces.API20.IPublicationOutput20>("GetInitialStatuses", typeof(PublicationOutput));
            implementors.Add<API.Interfaces.API20.IPublicationOutput20>("GetReport", typeof(PublicationOutput));
            implementors.Add<API.Interfaces.API20.IPublicationOutput20>("GetReportByIshLngRef", typeof(PublicationOutput));
            implementors.Add<API.Interfaces.API20.IPublicationOutput20>("SetReport", typeof(PublicationOutput));
            implementors.Add<API.Interfaces.API20.IPublicationOutput20>("SetReportByIshLngRef", typeof(PublicationOutput));
            return implementors;
        }
    }
}
