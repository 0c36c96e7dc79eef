namespace Dalvovia.Utilities.ConditionFilter.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Invariant {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Invariant() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dalvovia.Utilities.ConditionFilter.Resources.Invariant", typeof(Invariant).Assembly);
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
        
        internal static string ConditionTreeNodeXml_AndExpression {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_AndExpression", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_EqualExpression {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_EqualExpression", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_GreaterThanExpression {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_GreaterThanExpression", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_GreaterThanOrEqualExpression {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_GreaterThanOrEqualExpression", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_InExpression {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_InExpression", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_InExpressionItem {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_InExpressionItem", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_InExpressionSeparator {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_InExpressionSeparator", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_LessThanExpression {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_LessThanExpression", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_LessThanOrEqualExpression {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_LessThanOrEqualExpression", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_NotEqualExpression {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_NotEqualExpression", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_NotExpression {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_NotExpression", resourceCulture);
            }
        }
        
        internal static string ConditionTreeNodeXml_OrExpression {
            get {
                return ResourceManager.GetString("ConditionTreeNodeXml_OrExpression", resourceCulture);
            }
        }
    }
}
