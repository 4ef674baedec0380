/*
 * Supplies plugin metadata for Paint.NET's plugin diagnostics by reading assembly-level attributes
 * from the assembly that defines the instance's runtime type, plus a website link built from
 * PropertyBasedEffectEZ.Uri. Each getter reads its value again on every access.
 */
namespace UtensilsPDN
{
  using System.Reflection;

  /// <summary>
  /// EZ version of IPluginSupportInfo. This is used by all plugin table entries to 
  /// communicate plugin information to PDN plugin load diagnostic.
  /// </summary>
  public class PluginSupportInfoEZ
  {
    public string Author
    {
      get
      {
        var copyrightAttrib = (AssemblyCopyrightAttribute)
                              GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0];
        return copyrightAttrib.Copyright;
      }
    }

    public string Copyright
    {
      get
      {
        var descriptionAttrib = (AssemblyDescriptionAttribute)
                                GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0];
        return descriptionAttrib.Description;
      }
    }

    public string DisplayName
    {
      get
      {
        var productAttrib = (AssemblyProductAttribute)
                            GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0];
        return productAttrib.Product;
      }
    }

    public System.Version Version
    {
      get { return GetType().Assembly.GetName().Version; }
    }
    public System.Uri WebsiteUri
    {
      // System.Uri throws on a string that is not an absolute URI.
      get { return new System.Uri(PropertyBasedEffectEZ.Uri); }
    }
  }
}
