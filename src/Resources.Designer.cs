namespace Jalrerel.ReportUI {
[System.Diagnostics.DebuggerNonUserCode]
[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal sealed class Resources {
    private static System.Resources.ResourceManager resourceMan;
    private static System.Globalization.CultureInfo resourceCulture;
    internal Resources() {
    }

    internal static System.Resources.ResourceManager ResourceManager {
        get {
            if (resourceMan == null) {
                resourceMan = new System.Resources.ResourceManager("Jalrerel.ReportUI.Resources", typeof(Resources).Assembly);
            }
            return resourceMan;
        }
    }

    internal static System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }

    internal static string ITM_ALL {
        get {
            return ResourceManager.GetString("ITM_ALL", resourceCulture);
        }
    }

    internal static string ITEM_ALL {
        get {
            return ResourceManager.GetString("ITEM_ALL", resourceCulture);
        }
    }

    internal static string CAT_ALL {
        get {
            return ResourceManager.GetString("CAT_ALL", resourceCulture);
        }
    }

    internal static string ITE_Workgroup {
        get {
            return ResourceManager.GetString("ITE_Workgroup", resourceCulture);
        }
    }

    internal static string ITE_CSNAMEPING {
        get {
            return ResourceManager.GetString("ITE_CSNAMEPING", resourceCulture);
        }
    }

    internal static string ITE_SrchNotFound1 {
        get {
            return ResourceManager.GetString("ITE_SrchNotFound1", resourceCulture);
        }
    }

    internal static string ITE_SrchNotFound2 {
        get {
            return ResourceManager.GetString("ITE_SrchNotFound2", resourceCulture);
        }
    }

    internal static string LOCALDEVICENAME {
        get {
            return ResourceManager.GetString("LOCALDEVICENAME", resourceCulture);
        }
    }
}
}
