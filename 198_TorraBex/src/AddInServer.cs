using System;
using System.Drawing;
using System.Windows.Forms;
using Inventor;

namespace TorraBex
{
  public partial class AddInServer
  {
    private const string CLIENT_ID = "{963308E2-D850-466D-A1C5-503A2E171552}";

    /// <summary>
    /// Inventor calls this when it loads the add-in: the add-in keeps the host's application,
    /// makes its seven buttons, listens for the host's user interface resets and, on the first
    /// load, builds its panel on the Part and Assembly ribbons' Add-Ins tab.
    /// </summary>
    public void Activate(ApplicationAddInSite addInSiteObject, bool firstTime)
    {
      try
      {
        m_inventorApplication = addInSiteObject.Application;
        Button.InventorApplication = m_inventorApplication;

        Image standardImage = new Bitmap(16, 16);
        Image largeImage = new Bitmap(32, 32);
        m_create3DPDFButton = NewButton(Resource.StrCreate3DPDF, "Autodesk:TorraBex:Create3DPDF", standardImage, largeImage);
        m_createU3DButton = NewButton(Resource.StrCreateU3D, "Autodesk:TorraBex:CreateU3D", standardImage, largeImage);
        m_copy3DToClipboardButton = NewButton(Resource.StrCopy3DToClipboard, "Autodesk:TorraBex:Copy3DToClipboard", standardImage, largeImage);
        m_settingsButton = NewButton(Resource.StrChangeSettings, "Autodesk:TorraBex:Settings", standardImage, largeImage);
        m_showLogButton = NewButton(Resource.StrShowLog, "Autodesk:TorraBex:ShowLog", standardImage, largeImage);
        m_howDoIButton = NewButton(Resource.StrHowDoI, "Autodesk:TorraBex:HowDoI", standardImage, largeImage);
        m_aboutButton = NewButton(Resource.StrAbout, "Autodesk:TorraBex:About", standardImage, largeImage);

        m_userInterfaceEvents = m_inventorApplication.UserInterfaceManager.UserInterfaceEvents;
        UserInterfaceEventsSink_OnResetCommandBarsEventDelegate = UserInterfaceEvents_OnResetCommandBars;
        UserInterfaceEventsSink_OnResetEnvironmentsEventDelegate = UserInterfaceEvents_OnResetEnvironments;
        UserInterfaceEventsSink_OnResetRibbonInterfaceEventDelegate = UserInterfaceEvents_OnResetRibbonInterface;
        m_userInterfaceEvents.OnResetCommandBars += UserInterfaceEventsSink_OnResetCommandBarsEventDelegate;
        m_userInterfaceEvents.OnResetEnvironments += UserInterfaceEventsSink_OnResetEnvironmentsEventDelegate;
        m_userInterfaceEvents.OnResetRibbonInterface += UserInterfaceEventsSink_OnResetRibbonInterfaceEventDelegate;

        if (firstTime)
          CreateRibbonUI();
      }
      catch (Exception error)
      {
        MessageBox.Show(error.ToString());
      }
    }

    private static Button NewButton(string displayName, string internalName, Image standardImage, Image largeImage)
    {
      return new Button(displayName, internalName, CommandTypesEnum.kShapeEditCmdType, CLIENT_ID, displayName, displayName,
                        standardImage, largeImage, ButtonDisplayEnum.kAlwaysDisplayText);
    }
  }

  internal partial class Button
  {
    /// <summary>
    /// Joins the button's click (Inventor's OnExecute) to the command its internal name names.
    /// </summary>
    private void AddClickHandler(string internalName)
    {
      switch (internalName.Substring(internalName.LastIndexOf(':') + 1))
      {
        case "CreateU3D": ButtonDefinition_OnExecuteEventDelegate = ButtonDefinition_CreateU3D; break;
        case "Copy3DToClipboard": ButtonDefinition_OnExecuteEventDelegate = ButtonDefinition_Copy3DToClipboard; break;
        case "Settings": ButtonDefinition_OnExecuteEventDelegate = ButtonDefinition_ShowSettings; break;
        case "ShowLog": ButtonDefinition_OnExecuteEventDelegate = ButtonDefinition_ShowLog; break;
        case "HowDoI": ButtonDefinition_OnExecuteEventDelegate = ButtonDefinition_ShowHelp; break;
        case "About": ButtonDefinition_OnExecuteEventDelegate = ButtonDefinition_ShowAboutWindow; break;
        default: ButtonDefinition_OnExecuteEventDelegate = ButtonDefinition_OnExecute; break;
      }
      m_buttonDefinition.OnExecute += ButtonDefinition_OnExecuteEventDelegate;
    }
  }
}
