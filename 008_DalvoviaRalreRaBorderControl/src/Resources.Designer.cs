namespace Dalvovia.RalreRa.BorderControl {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dalvovia.RalreRa.BorderControl.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Schema_Annotation_ISHFields {
            get {
                return ResourceManager.GetString("Schema_Annotation_ISHFields", resourceCulture);
            }
        }
        
        internal static string Schema_Annotation_ISHFilterFields {
            get {
                return ResourceManager.GetString("Schema_Annotation_ISHFilterFields", resourceCulture);
            }
        }
        
        internal static string Schema_Annotation_ISHRequestedFields {
            get {
                return ResourceManager.GetString("Schema_Annotation_ISHRequestedFields", resourceCulture);
            }
        }
        
        internal static string Schema_Common {
            get {
                return ResourceManager.GetString("Schema_Common", resourceCulture);
            }
        }
        
        internal static string Schema_General_ISHFields {
            get {
                return ResourceManager.GetString("Schema_General_ISHFields", resourceCulture);
            }
        }
        
        internal static string Schema_General_ISHFilterFields {
            get {
                return ResourceManager.GetString("Schema_General_ISHFilterFields", resourceCulture);
            }
        }
        
        internal static string Schema_General_ISHRequestedFields {
            get {
                return ResourceManager.GetString("Schema_General_ISHRequestedFields", resourceCulture);
            }
        }
        
        internal static string Schema_ISHApplicationSettings {
            get {
                return ResourceManager.GetString("Schema_ISHApplicationSettings", resourceCulture);
            }
        }
        
        internal static string Schema_ISHBackgroundTaskDataObjects {
            get {
                return ResourceManager.GetString("Schema_ISHBackgroundTaskDataObjects", resourceCulture);
            }
        }
        
        internal static string Schema_ISHBackgroundTaskFields {
            get {
                return ResourceManager.GetString("Schema_ISHBackgroundTaskFields", resourceCulture);
            }
        }
        
        internal static string Schema_ISHBackgroundTaskFilterFields {
            get {
                return ResourceManager.GetString("Schema_ISHBackgroundTaskFilterFields", resourceCulture);
            }
        }
        
        internal static string Schema_ISHBackgroundTasks {
            get {
                return ResourceManager.GetString("Schema_ISHBackgroundTasks", resourceCulture);
            }
        }
        
        internal static string Schema_ISHBaseline_Common {
            get {
                return ResourceManager.GetString("Schema_ISHBaseline_Common", resourceCulture);
            }
        }
        
        internal static string Schema_ISHBaselineContent {
            get {
                return ResourceManager.GetString("Schema_ISHBaselineContent", resourceCulture);
            }
        }
        
        internal static string Schema_ISHBaselineFreezeReport {
            get {
                return ResourceManager.GetString("Schema_ISHBaselineFreezeReport", resourceCulture);
            }
        }
        
        internal static string Schema_ISHBaselineModifications {
            get {
                return ResourceManager.GetString("Schema_ISHBaselineModifications", resourceCulture);
            }
        }
        
        internal static string Schema_ISHBaselineReport_In {
            get {
                return ResourceManager.GetString("Schema_ISHBaselineReport_In", resourceCulture);
            }
        }
        
        internal static string Schema_ISHBaselineReport_Out {
            get {
                return ResourceManager.GetString("Schema_ISHBaselineReport_Out", resourceCulture);
            }
        }
        
        internal static string Schema_ISHData {
            get {
                return ResourceManager.GetString("Schema_ISHData", resourceCulture);
            }
        }
        
        internal static string Schema_ISHDataObject {
            get {
                return ResourceManager.GetString("Schema_ISHDataObject", resourceCulture);
            }
        }
        
        internal static string Schema_ISHDataObjects {
            get {
                return ResourceManager.GetString("Schema_ISHDataObjects", resourceCulture);
            }
        }
        
        internal static string Schema_ISHEventFilterFields {
            get {
                return ResourceManager.GetString("Schema_ISHEventFilterFields", resourceCulture);
            }
        }
        
        internal static string Schema_ISHEventRequestedFields {
            get {
                return ResourceManager.GetString("Schema_ISHEventRequestedFields", resourceCulture);
            }
        }
        
        internal static string Schema_ISHEvents {
            get {
                return ResourceManager.GetString("Schema_ISHEvents", resourceCulture);
            }
        }
        
        internal static string Schema_ISHFieldSetup {
            get {
                return ResourceManager.GetString("Schema_ISHFieldSetup", resourceCulture);
            }
        }
        
        internal static string Schema_ISHFieldTags_In {
            get {
                return ResourceManager.GetString("Schema_ISHFieldTags_In", resourceCulture);
            }
        }
        
        internal static string Schema_ISHFieldTags_Out {
            get {
                return ResourceManager.GetString("Schema_ISHFieldTags_Out", resourceCulture);
            }
        }
        
        internal static string Schema_ISHFieldTagValidations_Out {
            get {
                return ResourceManager.GetString("Schema_ISHFieldTagValidations_Out", resourceCulture);
            }
        }
        
        internal static string Schema_ISHFolder {
            get {
                return ResourceManager.GetString("Schema_ISHFolder", resourceCulture);
            }
        }
        
        internal static string Schema_ISHFolderQuery {
            get {
                return ResourceManager.GetString("Schema_ISHFolderQuery", resourceCulture);
            }
        }
        
        internal static string Schema_ISHFolders {
            get {
                return ResourceManager.GetString("Schema_ISHFolders", resourceCulture);
            }
        }
        
        internal static string Schema_ISHLogObject {
            get {
                return ResourceManager.GetString("Schema_ISHLogObject", resourceCulture);
            }
        }
        
        internal static string Schema_ISHLovs {
            get {
                return ResourceManager.GetString("Schema_ISHLovs", resourceCulture);
            }
        }
        
        internal static string Schema_ISHLovValues {
            get {
                return ResourceManager.GetString("Schema_ISHLovValues", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObject {
            get {
                return ResourceManager.GetString("Schema_ISHObject", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects {
            get {
                return ResourceManager.GetString("Schema_ISHObjects", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_Annotation {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_Annotation", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_Baseline {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_Baseline", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_Configuration {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_Configuration", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_EDT {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_EDT", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_FolderLocation {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_FolderLocation", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_OutputFormat {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_OutputFormat", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_RevisionInfo {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_RevisionInfo", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_TranslationJob {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_TranslationJob", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_User {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_User", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_UserGroup {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_UserGroup", resourceCulture);
            }
        }
        
        internal static string Schema_ISHObjects_UserRole {
            get {
                return ResourceManager.GetString("Schema_ISHObjects_UserRole", resourceCulture);
            }
        }
        
        internal static string Schema_ISHParameters {
            get {
                return ResourceManager.GetString("Schema_ISHParameters", resourceCulture);
            }
        }
        
        internal static string Schema_ISHPreferences {
            get {
                return ResourceManager.GetString("Schema_ISHPreferences", resourceCulture);
            }
        }
        
        internal static string Schema_ISHPublishLogObjects {
            get {
                return ResourceManager.GetString("Schema_ISHPublishLogObjects", resourceCulture);
            }
        }
        
        internal static string Schema_ISHPublishReportDataObjects {
            get {
                return ResourceManager.GetString("Schema_ISHPublishReportDataObjects", resourceCulture);
            }
        }
        
        internal static string Schema_ISHSearchQuery {
            get {
                return ResourceManager.GetString("Schema_ISHSearchQuery", resourceCulture);
            }
        }
        
        internal static string Schema_ISHSearchResults {
            get {
                return ResourceManager.GetString("Schema_ISHSearchResults", resourceCulture);
            }
        }
        
        internal static string Schema_ISHSmartTagFieldTags_In {
            get {
                return ResourceManager.GetString("Schema_ISHSmartTagFieldTags_In", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationJob_Common {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationJob_Common", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationJobContainers_In {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationJobContainers_In", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationJobContainers_Out {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationJobContainers_Out", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationJobExternalTranslationJobs {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationJobExternalTranslationJobs", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationJobItemFields {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationJobItemFields", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationJobItems {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationJobItems", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationJobWorkflows_In {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationJobWorkflows_In", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationJobWorkflows_Out {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationJobWorkflows_Out", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationStatuses {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationStatuses", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationTemplates_In {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationTemplates_In", resourceCulture);
            }
        }
        
        internal static string Schema_ISHTranslationTemplates_Out {
            get {
                return ResourceManager.GetString("Schema_ISHTranslationTemplates_Out", resourceCulture);
            }
        }
        
        internal static string Schema_MetadataBinding_ISHFields {
            get {
                return ResourceManager.GetString("Schema_MetadataBinding_ISHFields", resourceCulture);
            }
        }
        
        internal static string Schema_None_ISHFields {
            get {
                return ResourceManager.GetString("Schema_None_ISHFields", resourceCulture);
            }
        }
        
        internal static string Schema_None_ISHFilterFields {
            get {
                return ResourceManager.GetString("Schema_None_ISHFilterFields", resourceCulture);
            }
        }
        
        internal static string Schema_None_ISHRequestedFields {
            get {
                return ResourceManager.GetString("Schema_None_ISHRequestedFields", resourceCulture);
            }
        }
    }
}
