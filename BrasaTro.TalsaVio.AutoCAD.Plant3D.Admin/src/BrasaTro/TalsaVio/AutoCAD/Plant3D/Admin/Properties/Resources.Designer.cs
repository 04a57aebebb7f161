namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Admin.Properties;

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal class Resources
{
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal Resources()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
        get {
            if(resourceMan == null) {
                var resourceManager = new ResourceManager("BrasaTro.TalsaVio.AutoCAD.Plant3D.Admin.Properties.Resources", typeof(Resources).Assembly);
                resourceMan = resourceManager;
            }
            return resourceMan;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
        get => resourceCulture;
        set => resourceCulture = value;
    }

}
