/*
 * Builds a table that pairs method names of a set of version-25 interfaces with their interface
 * and the class that implements them. Get starts from an empty ImplementorsAPI25List and makes one
 * registration call per method, grouped by interface. It then returns the filled list. Nothing is
 * kept between calls, so each call to Get builds a separate list in the same order. Method names
 * are string literals, interfaces are generic type arguments, and implementing classes are typeof
 * expressions with their full namespace. Only the last registration uses AddWithAC instead of Add.
 */
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;
using Dalvovia.RalreRa.API.Factories.Lists;
using Dalvovia.RalreRa.API.Factories.Lists.Base;

namespace Dalvovia.RalreRa.API25.Export
{
    /// <summary>
    /// Static class to map the legacy Interface implementors to the new .NetStandard 2.0 OpenPublishingAPI
    /// </summary>
    public static class ImplementorsList
    {
        /// <summary>
        /// Return the ImplementorsAPI25List for mapping the legacy interfaces with the built .NetStandard.2.0 version
        /// </summary>
        public static ImplementorsAPI25List Get()
        {
            // The list is created inside the method and held in no field, so every call to Get
            // allocates and fills a fresh instance. Callers never share one list, and changes one
            // caller makes to its list do not reach others. Each call also repeats the full set of
            // registrations.
            var allAPIList = new ImplementorsAPI25List();

            // Every entry takes three parts: the interface as the type argument, the method name
            // as a string, and the implementing class as a typeof expression. The string is not
            // checked against the interface by the compiler, so renaming an interface member needs
            // the matching literal here changed by hand. A typo builds cleanly. The typeof
            // expression is resolved at compile time, so removing or renaming an implementing
            // class breaks the build here.
            allAPIList.Add<IApplication25>("Login", typeof(Dalvovia.RalreRa.API25.Application));
            allAPIList.Add<IApplication25>("Authenticate", typeof(Dalvovia.RalreRa.API25.Application));
            allAPIList.Add<IApplication25>("GetVersion", typeof(Dalvovia.RalreRa.API25.Application));
            allAPIList.Add<IApplication25>("GetApplicationName", typeof(Dalvovia.RalreRa.API25.Application));
            allAPIList.Add<IApplication25>("GetUserRef", typeof(Dalvovia.RalreRa.API25.Application));
            
            // Each group pairs one interface with one implementing class, here IBackgroundTask25
            // with BackgroundTask. The same class type is repeated on every line of a group.
            // Moving a method to another class means changing the typeof on that line only. The
            // rest of the group stays as it is.
            allAPIList.Add<IBackgroundTask25>("CreateBackgroundTask", typeof(Dalvovia.RalreRa.API25.BackgroundTask));
            allAPIList.Add<IBackgroundTask25>("CreateBackgroundTaskWithStartAfter", typeof(Dalvovia.RalreRa.API25.BackgroundTask));
            allAPIList.Add<IBackgroundTask25>("GetBackgroundTask", typeof(Dalvovia.RalreRa.API25.BackgroundTask));
            // The same method name, such as Find, is registered under several interfaces in this
            // method. Each entry carries its own interface type argument, so the name alone does
            // not tell the entries apart. Only the name together with the interface does.
            allAPIList.Add<IBackgroundTask25>("Find", typeof(Dalvovia.RalreRa.API25.BackgroundTask));
            allAPIList.Add<IBackgroundTask25>("RetrieveDataObjectByIshDataRefs", typeof(Dalvovia.RalreRa.API25.BackgroundTask));
            
            // The type argument is written as IBaseLine25 while the implementing class is
            // Baseline, with a different letter case. Both are used exactly as they stand. A
            // change to either name must be made here as well.
            allAPIList.Add<IBaseLine25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("Find", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("GetList", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("GetBaselineName", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("GetBaselineId", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("Containing", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("GetBaseline", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("GetReport", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("ExpandBaseline", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("ExpandReport", typeof(Dalvovia.RalreRa.API25.Baseline));
            // Related names are registered as separate entries even when they differ only by
            // suffix, for example CompleteBaselineByMode and CompleteBaselineByCandidateAndMode.
            // Each string is its own entry, and none is derived from another. Adding or dropping
            // one variant touches only its own line.
            allAPIList.Add<IBaseLine25>("CompleteBaselineByMode", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("CompleteReportByMode", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("CompleteBaselineByCandidateAndMode", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("CompleteReportByCandidateAndMode", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("ExtendReportByBaseline", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("Create", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("Delete", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("ExtendReportByCandidate", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("Update", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("SetMetadata", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("Freeze", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("CanBeFrozen", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("Copy", typeof(Dalvovia.RalreRa.API25.Baseline));
            allAPIList.Add<IBaseLine25>("CleanUp", typeof(Dalvovia.RalreRa.API25.Baseline));

            // DocumentObj has the longest group in this method. Its order does not group names by
            // meaning; for example, metadata lookups and folder lookups alternate further down.
            allAPIList.Add<IDocumentObj25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("TryGetMetadata", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("RetrieveMetadataByIshLngRefs", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("RetrieveMetadataByIshVersionRefs", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("RetrieveVersionMetadata", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("GetDataObjectInfoByIshLngRef", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("GetDataObjectByIshLngRef", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("GetDataObjectByRevisionId", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("RetrieveDataObjectInfoByIshLngRefs", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            // FolderLocations here and FolderLocation a few lines below are two distinct strings
            // and thus two distinct entries. Merging or renaming one would not affect the other.
            allAPIList.Add<IDocumentObj25>("FolderLocations", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("Find", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("RetrieveLanguageMetadata", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("FolderLocation", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("ContainingLogicalId", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("ContainingCondition", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("ContainingVariable", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("GetChildren", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("GetPossibleTargetStatuses", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("GetObject", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("RetrieveObjects", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("RetrieveRevisionInfo", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("SetMetadata", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("CheckOut", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("CheckIn", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("UndoCheckOut", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("Update", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("Create", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("Delete", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            // The entries for this interface end here. The blank lines that follow only separate
            // groups and carry no meaning for the list.
            allAPIList.Add<IDocumentObj25>("RaisePublishEvent", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("SmartTagByIshLngRef", typeof(Dalvovia.RalreRa.API25.DocumentObj));
            allAPIList.Add<IDocumentObj25>("RaiseEventByIshLngRefs", typeof(Dalvovia.RalreRa.API25.DocumentObj));


            // The EDT group lists create, update, delete and lookup names for one class. Its type
            // argument and class follow the same naming as the groups above.
            allAPIList.Add<IEDT25>("GetList", typeof(Dalvovia.RalreRa.API25.EDT));
            allAPIList.Add<IEDT25>("Create", typeof(Dalvovia.RalreRa.API25.EDT));
            allAPIList.Add<IEDT25>("Update", typeof(Dalvovia.RalreRa.API25.EDT));
            allAPIList.Add<IEDT25>("Delete", typeof(Dalvovia.RalreRa.API25.EDT));
            allAPIList.Add<IEDT25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.EDT));
            allAPIList.Add<IEDT25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.EDT));
            allAPIList.Add<IEDT25>("Find", typeof(Dalvovia.RalreRa.API25.EDT));

            // EventMonitor entries start and end event names are not listed next to each other:
            // StartEvent appears mid-group and EndEvent near the end. Order inside a group carries
            // no pairing shown by this code.
            allAPIList.Add<IEventMonitor25>("GetProgressId", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("TryGetEventId", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("GetEventDetail", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("GetNextEventDetailDataChunk", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("StartEvent", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("DeleteByProgressId", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("RetrieveEventsByProgressIds", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("RetrieveEventsByParentProgressIds", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("RetrieveEventOverview", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("RetrieveEventOverviewByProgressIds", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("EndEvent", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("AddEventDetail", typeof(Dalvovia.RalreRa.API25.EventMonitor));
            allAPIList.Add<IEventMonitor25>("AddEventDetailWithProgress", typeof(Dalvovia.RalreRa.API25.EventMonitor));

            // Folder registers FolderLocation as well, a name also used under IDocumentObj25 and
            // IPublicationOutput25. Each is scoped by its own interface type argument.
            allAPIList.Add<IFolder25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("GetContents", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("GetSubFolders", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("FolderLocation", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("Create", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("Update", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("Rename", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("Move", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("Delete", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("AddShortCuts", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("RemoveShortCuts", typeof(Dalvovia.RalreRa.API25.Folder));
            allAPIList.Add<IFolder25>("MoveObjects", typeof(Dalvovia.RalreRa.API25.Folder));

            // ListOfValues registers retrieval names and value-level create, update and delete
            // names. No list-level create or delete name is listed for this interface.
            allAPIList.Add<IListOfValues25>("RetrieveLists", typeof(Dalvovia.RalreRa.API25.ListOfValues));
            allAPIList.Add<IListOfValues25>("RetrieveValues", typeof(Dalvovia.RalreRa.API25.ListOfValues));
            allAPIList.Add<IListOfValues25>("CreateValue", typeof(Dalvovia.RalreRa.API25.ListOfValues));
            allAPIList.Add<IListOfValues25>("UpdateValue", typeof(Dalvovia.RalreRa.API25.ListOfValues));
            allAPIList.Add<IListOfValues25>("DeleteValue", typeof(Dalvovia.RalreRa.API25.ListOfValues));

            // MetadataBinding registers SmartTag, while IDocumentObj25 above registers
            // SmartTagByIshLngRef. These are separate strings under separate interfaces.
            allAPIList.Add<IMetadataBinding25>("ResolveIds", typeof(Dalvovia.RalreRa.API25.MetadataBinding));
            allAPIList.Add<IMetadataBinding25>("RetrieveTags", typeof(Dalvovia.RalreRa.API25.MetadataBinding));
            allAPIList.Add<IMetadataBinding25>("RetrieveTagStructure", typeof(Dalvovia.RalreRa.API25.MetadataBinding));
            allAPIList.Add<IMetadataBinding25>("Validate", typeof(Dalvovia.RalreRa.API25.MetadataBinding));
            allAPIList.Add<IMetadataBinding25>("SmartTag", typeof(Dalvovia.RalreRa.API25.MetadataBinding));
            
            // OutputFormat registers Get as a bare name alongside GetMetadata and the other
            // Get-prefixed names. Each literal is matched as a whole string, not by prefix.
            allAPIList.Add<IOutputFormat25>("Get", typeof(Dalvovia.RalreRa.API25.OutputFormat));
            allAPIList.Add<IOutputFormat25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.OutputFormat));
            allAPIList.Add<IOutputFormat25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.OutputFormat));
            allAPIList.Add<IOutputFormat25>("Find", typeof(Dalvovia.RalreRa.API25.OutputFormat));
            allAPIList.Add<IOutputFormat25>("GetOutputFormatId", typeof(Dalvovia.RalreRa.API25.OutputFormat));
            allAPIList.Add<IOutputFormat25>("GetOutputFormatName", typeof(Dalvovia.RalreRa.API25.OutputFormat));
            allAPIList.Add<IOutputFormat25>("Create", typeof(Dalvovia.RalreRa.API25.OutputFormat));
            allAPIList.Add<IOutputFormat25>("Update", typeof(Dalvovia.RalreRa.API25.OutputFormat));
            allAPIList.Add<IOutputFormat25>("Delete", typeof(Dalvovia.RalreRa.API25.OutputFormat));

            // PublicationOutput has many names that end in ByIshLngRef. Several of them form Info
            // and NextChunk pairs, listed on adjacent lines.
            allAPIList.Add<IPublicationOutput25>("SetMetadata", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("Create", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("Delete", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("RetrieveMetadataByIshLngRefs", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("RetrieveMetadataByIshVersionRefs", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("RetrieveVersionMetadata", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("Find", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("TryGetMetadata", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("Containing", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("UsingBaseline", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("FolderLocation", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("FolderLocations", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("GetDataObjectInfoByIshLngRef", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            // GetNextDataObjectChunkByIshLngRef has no counterpart in the DocumentObj group, which
            // lists GetDataObjectInfoByIshLngRef without a chunk name. Each group holds only the
            // names written in it.
            allAPIList.Add<IPublicationOutput25>("GetNextDataObjectChunkByIshLngRef", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("SetDataObjectByIshLngRef", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("GetPossibleTargetStatuses", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("GetPublishLogObjectInfoByIshLngRef", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("GetNextPublishLogObjectChunkByIshLngRef", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("GetPublishReportInfoByIshLngRef", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("GetNextPublishReportChunkByIshLngRef", typeof(Dalvovia.RalreRa.API25.PublicationOutput));
            allAPIList.Add<IPublicationOutput25>("SetPublishReportByIshLngRef", typeof(Dalvovia.RalreRa.API25.PublicationOutput));

            // Search is the smallest group in this method except for Inbox, with two names. Both
            // begin with PerformSearch as a shared prefix but are distinct entries.
            allAPIList.Add<ISearch25>("PerformSearch", typeof(Dalvovia.RalreRa.API25.Search));
            allAPIList.Add<ISearch25>("PerformSearchInPublication", typeof(Dalvovia.RalreRa.API25.Search));

            // Settings mixes read names, such as GetTimeZone and GetTranslationStatuses, with
            // SetMetadata. All are registered the same way, through Add.
            allAPIList.Add<ISettings25>("GetTimeZone", typeof(Dalvovia.RalreRa.API25.Settings));
            allAPIList.Add<ISettings25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.Settings));
            allAPIList.Add<ISettings25>("SetMetadata", typeof(Dalvovia.RalreRa.API25.Settings));
            allAPIList.Add<ISettings25>("GetPossibleTargetStatuses", typeof(Dalvovia.RalreRa.API25.Settings));
            allAPIList.Add<ISettings25>("RetrieveFieldSetupByIshType", typeof(Dalvovia.RalreRa.API25.Settings));
            allAPIList.Add<ISettings25>("GetTranslationStatuses", typeof(Dalvovia.RalreRa.API25.Settings));

            // TranslationJob has both item-level names and external-job names. Each set has its
            // own Retrieve, Create and Delete entries. The item set adds an Update entry, while
            // the external set has none.
            allAPIList.Add<ITranslationJob25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("GetTranslationJob", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("Find", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("CreateTranslationJob", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("UpdateTranslationJob", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("Delete", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("SetMetadata", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("SendToTranslation", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("Cancel", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("RetrieveTranslationJobItems", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("CreateTranslationJobItems", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("UpdateTranslationJobItems", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("DeleteTranslationJobItems", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("RetrieveExternalTranslationJobs", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("CreateExternalTranslationJobs", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("DeleteExternalTranslationJobs", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            // GetPossibleTargetStatuses is registered under IDocumentObj25, IPublicationOutput25,
            // ISettings25 and ITranslationJob25. Each registration points to that interface's own
            // class.
            allAPIList.Add<ITranslationJob25>("GetPossibleTargetStatuses", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            allAPIList.Add<ITranslationJob25>("FilterItemsUsingTopicsUsedByOtherItems", typeof(Dalvovia.RalreRa.API25.TranslationJob));
            
            // TranslationTemplate lists Retrieve, Create and Delete, with no Update entry in this
            // group.
            allAPIList.Add<ITranslationTemplate25>("Retrieve", typeof(Dalvovia.RalreRa.API25.TranslationTemplate));
            allAPIList.Add<ITranslationTemplate25>("Create", typeof(Dalvovia.RalreRa.API25.TranslationTemplate));
            allAPIList.Add<ITranslationTemplate25>("Delete", typeof(Dalvovia.RalreRa.API25.TranslationTemplate));

            // User registers both GetMetadata and GetMyMetadata as separate entries. The
            // preference names at the end of this group are singular only in DeletePreference.
            allAPIList.Add<IUser25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("GetMyMetadata", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("Find", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("Create", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("Update", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("Delete", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("ChangePassword", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("IsInRole", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("SetPreferences", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("RetrievePreferences", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("FindPreferences", typeof(Dalvovia.RalreRa.API25.User));
            allAPIList.Add<IUser25>("DeletePreference", typeof(Dalvovia.RalreRa.API25.User));

            // UserGroup and UserRole below register the same six names in the same order. Only the
            // type argument and the implementing class differ.
            allAPIList.Add<IUserGroup25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.UserGroup));
            allAPIList.Add<IUserGroup25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.UserGroup));
            allAPIList.Add<IUserGroup25>("Find", typeof(Dalvovia.RalreRa.API25.UserGroup));
            allAPIList.Add<IUserGroup25>("Create", typeof(Dalvovia.RalreRa.API25.UserGroup));
            allAPIList.Add<IUserGroup25>("Update", typeof(Dalvovia.RalreRa.API25.UserGroup));
            allAPIList.Add<IUserGroup25>("Delete", typeof(Dalvovia.RalreRa.API25.UserGroup));

            allAPIList.Add<IUserRole25>("GetMetadata", typeof(Dalvovia.RalreRa.API25.UserRole));
            allAPIList.Add<IUserRole25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.UserRole));
            allAPIList.Add<IUserRole25>("Find", typeof(Dalvovia.RalreRa.API25.UserRole));
            allAPIList.Add<IUserRole25>("Create", typeof(Dalvovia.RalreRa.API25.UserRole));
            allAPIList.Add<IUserRole25>("Update", typeof(Dalvovia.RalreRa.API25.UserRole));
            allAPIList.Add<IUserRole25>("Delete", typeof(Dalvovia.RalreRa.API25.UserRole));

            // Annotation registers reply names (CreateReply, UpdateReply, DeleteReply) next to its
            // own create, update and delete names. Each is a separate entry for the same class.
            allAPIList.Add<IAnnotation25>("Create", typeof(Dalvovia.RalreRa.API25.Annotation));
            allAPIList.Add<IAnnotation25>("Delete", typeof(Dalvovia.RalreRa.API25.Annotation));
            allAPIList.Add<IAnnotation25>("Update", typeof(Dalvovia.RalreRa.API25.Annotation));
            allAPIList.Add<IAnnotation25>("RetrieveMetadata", typeof(Dalvovia.RalreRa.API25.Annotation));
            allAPIList.Add<IAnnotation25>("Find", typeof(Dalvovia.RalreRa.API25.Annotation));
            allAPIList.Add<IAnnotation25>("CreateReply", typeof(Dalvovia.RalreRa.API25.Annotation));
            allAPIList.Add<IAnnotation25>("UpdateReply", typeof(Dalvovia.RalreRa.API25.Annotation));
            allAPIList.Add<IAnnotation25>("DeleteReply", typeof(Dalvovia.RalreRa.API25.Annotation));

            // Inbox is the last group registered through Add. Only the entry that follows uses a
            // different registration method.
            allAPIList.Add<IInbox25>("GetInboxNames", typeof(Dalvovia.RalreRa.API25.Inbox));
            allAPIList.Add<IInbox25>("GetInboxContent", typeof(Dalvovia.RalreRa.API25.Inbox));

            // This is the only entry made through AddWithAC. Its type argument is an interface
            // whose name ends in WithAC, and it is paired with AuthenticationContextConverter. An
            // entry for another interface placed here would have to use the method that matches
            // that interface's type.
            allAPIList.AddWithAC<IAuthenticationContextConverter25WithAC>("InitializeFromAuthenticationContext", typeof(Dalvovia.RalreRa.API25.AuthenticationContextConverter));
            // The list goes back with every entry above in the order they were added. Nothing is
            // filtered or sorted before returning.
            return allAPIList;
        }
    }
}
