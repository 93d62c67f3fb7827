namespace MILATOR.Wordwall.Localization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MILATOR.Wordwall.Localization.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ClassAnonymous {
            get {
                return ResourceManager.GetString("ClassAnonymous", resourceCulture);
            }
        }
        
        public static string ClassTeacher {
            get {
                return ResourceManager.GetString("ClassTeacher", resourceCulture);
            }
        }
        
        public static string MessageFirmwareUpgrade {
            get {
                return ResourceManager.GetString("MessageFirmwareUpgrade", resourceCulture);
            }
        }
        
        public static string MessageHardwareErrorNoResponseBody {
            get {
                return ResourceManager.GetString("MessageHardwareErrorNoResponseBody", resourceCulture);
            }
        }
        
        public static string MessageHardwareErrorOverrunBody {
            get {
                return ResourceManager.GetString("MessageHardwareErrorOverrunBody", resourceCulture);
            }
        }
    }
}
