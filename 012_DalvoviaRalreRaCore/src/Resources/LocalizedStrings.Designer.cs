namespace Dalvovia.RalreRa.Core.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LocalizedStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dalvovia.RalreRa.Core.Resources.LocalizedStrings", typeof(LocalizedStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static string AuthenticationService_Errors_RequiresExternalId {
            get {
                return ResourceManager.GetString("AuthenticationService_Errors_RequiresExternalId", resourceCulture);
            }
        }
        
        internal static string AuthenticationService_Errors_RequiresInternalUser {
            get {
                return ResourceManager.GetString("AuthenticationService_Errors_RequiresInternalUser", resourceCulture);
            }
        }
    }
}
