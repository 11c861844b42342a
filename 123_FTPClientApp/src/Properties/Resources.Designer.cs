using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace FTPClientApp.Properties
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [DebuggerNonUserCode]
  internal class Resources
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal Resources()
    {
    }

    internal static ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals((object) FTPClientApp.Properties.Resources.resourceMan, (object) null))
        {
          System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("FTPClientApp.Properties.Resources", typeof (FTPClientApp.Properties.Resources).Assembly);
          FTPClientApp.Properties.Resources.resourceMan = resourceManager;
        }
        return FTPClientApp.Properties.Resources.resourceMan;
      }
    }

    internal static CultureInfo Culture
    {
      get
      {
        return FTPClientApp.Properties.Resources.resourceCulture;
      }
      set
      {
        FTPClientApp.Properties.Resources.resourceCulture = value;
      }
    }

    internal static string ErrMsgErrorRenaming
    {
      get
      {
        return FTPClientApp.Properties.Resources.ResourceManager.GetString("ErrMsgErrorRenaming", FTPClientApp.Properties.Resources.resourceCulture);
      }
    }

    internal static string MsgModified
    {
      get
      {
        return FTPClientApp.Properties.Resources.ResourceManager.GetString("MsgModified", FTPClientApp.Properties.Resources.resourceCulture);
      }
    }

    internal static string QuestionAreYourSureDeleteFolderTitle
    {
      get
      {
        return FTPClientApp.Properties.Resources.ResourceManager.GetString("QuestionAreYourSureDeleteFolderTitle", FTPClientApp.Properties.Resources.resourceCulture);
      }
    }

    internal static string QuestionAreYouSureDeleteFile
    {
      get
      {
        return FTPClientApp.Properties.Resources.ResourceManager.GetString("QuestionAreYouSureDeleteFile", FTPClientApp.Properties.Resources.resourceCulture);
      }
    }

    internal static string QuestionAreYouSureDeleteFolder
    {
      get
      {
        return FTPClientApp.Properties.Resources.ResourceManager.GetString("QuestionAreYouSureDeleteFolder", FTPClientApp.Properties.Resources.resourceCulture);
      }
    }

    internal static string QuestionAreYouSureDeleteItems
    {
      get
      {
        return FTPClientApp.Properties.Resources.ResourceManager.GetString("QuestionAreYouSureDeleteItems", FTPClientApp.Properties.Resources.resourceCulture);
      }
    }

    internal static string QuestionAreYouSureDeleteItemsTitle
    {
      get
      {
        return FTPClientApp.Properties.Resources.ResourceManager.GetString("QuestionAreYouSureDeleteItemsTitle", FTPClientApp.Properties.Resources.resourceCulture);
      }
    }
  }
}
