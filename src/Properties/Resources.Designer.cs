namespace Jalrerel.ReportUI.Properties {
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new global::System.Resources.ResourceManager("Jalrerel.ReportUI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string System {
            get {
                return ResourceManager.GetString("System", resourceCulture);
            }
        }

        internal static string Grade {
            get {
                return ResourceManager.GetString("Grade", resourceCulture);
            }
        }

        internal static string Weakest {
            get {
                return ResourceManager.GetString("Weakest", resourceCulture);
            }
        }

        internal static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }

        internal static string Na {
            get {
                return ResourceManager.GetString("Na", resourceCulture);
            }
        }

        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }

        internal static string PhysicalMemory {
            get {
                return ResourceManager.GetString("PhysicalMemory", resourceCulture);
            }
        }

        internal static string Windows {
            get {
                return ResourceManager.GetString("Windows", resourceCulture);
            }
        }

        internal static string Disk {
            get {
                return ResourceManager.GetString("Disk", resourceCulture);
            }
        }

        internal static string OperatingSystem {
            get {
                return ResourceManager.GetString("OperatingSystem", resourceCulture);
            }
        }

        internal static string ResultsOverview_ClickToSortBySystemName {
            get {
                return ResourceManager.GetString("ResultsOverview_ClickToSortBySystemName", resourceCulture);
            }
        }
    }
}
