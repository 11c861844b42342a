using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Inventor;

using SelviDex;
using DradeZa;

namespace TorraBex
{
	#region Global Enumerations

  /// <summary>
  /// Each single view is one bit, so views combine with bitwise OR. The lower 16 bits hold the view
  /// choices and Replace_Views sits far above them, so it can be tested apart from them.
  /// </summary>
  [Flags]
  public enum View3DAddType : uint
  {
    None = 0x0000,
    Left_Orthoginal = 0x0001,
    Left_Perspective = 0x0002,
    Top_Orthoginal = 0x0004,
    Top_Perspective = 0x0008,
    Front_Orthoginal = 0x0010,
    Front_Perspective = 0x0020,
    Iso_Orthoginal = 0x0040,
    Iso_Perspective = 0x0080,
    Right_Orthoginal = 0x0100,
    Right_Perspective = 0x0200,
    Back_Orthoginal = 0x0400,
    Back_Perspective = 0x0800,
    Bottom_Orthoginal = 0x1000,
    Bottom_Perspective = 0x2000,

    Replace_Views = 0x10000000,

    /// <summary>
    /// The combined values are ORs of the single bits above. For example 0x0055 = 0x01 | 0x04 |
    /// 0x10 | 0x40, which is the Orthoginal bit of Left, Top, Front and Iso.
    /// </summary>
    LTFI_Orthoginal = 0x0055, // Left/Top/Front/Iso as Orthoginal
    LTFI_Perspective = 0x00aa, // Left/Top/Front/Iso as Perspective
    /// <summary>
    /// 0x0095 = 0x01 | 0x04 | 0x10 | 0x80, so Left, Top and Front are Orthoginal and Iso is
    /// Perspective.
    /// </summary>
    LTF_Orthoginal_I_Perspective = 0x0095, // Left/Top/Front as Orthoginal & Iso as Perspective
    LTF_Perspective_I_Orthoginal = 0x006a, // Left/Top/Front as Perspective & Iso as Orthogonal
    /// <summary>
    /// 0x1515 = 0x0015 | 0x0100 | 0x0400 | 0x1000, so it adds Right, Back and Bottom Orthoginal to
    /// Left, Top and Front, and the Iso bit 0x0040 is not set.
    /// </summary>
    LTFRBB_Orthoginal = 0x1515, // Left/Top/Front/Iso as Orthogonal & Right & Back & Bottom as Orthogonal (Entire 3D view set)
  }

  /// <summary>
  /// These values are stored in the registry as their integer form, so renumbering a member changes
  /// what saved settings load as.
  /// </summary>
  public enum Lighting3DEnum : byte
  {
    Artwork = 0x00,
    None = 0x01,
    White = 0x02,
    Day = 0x03,
    Night = 0x04,
    Hard = 0x05,
    Primary = 0x06,
    Blue = 0x07,
    Red = 0x08,
    Cube = 0x09,
    CAD = 0x0a,
    Headlamp = 0x0b,
  }

  /// <summary>
  /// Settings store this by member name, not by number, so renaming a member makes older saved
  /// values fall back to None.
  /// </summary>
  public enum RenderModeEnum : byte
  {
    None = 0x00,
    Solid = 0x01,
    SolidWireframe = 0x02,
    Transparent = 0x03,
    TransparentWireframe = 0x04,
    BoundingBox = 0x05,
    TransparentBoundingBox = 0x06,
    TransparentBoundingBoxOutline = 0x07,
    Wireframe = 0x08,
    ShadedWireframe = 0x09,
    HiddenWireframe = 0x0a,
    Vertices = 0x0b,
    ShadedVertices = 0x0c,
    Illustration = 0x0d,
    SolidOutline = 0x0e,
    ShadedIllustration = 0x0f,
  }

	#endregion

	/// <summary>
	/// This is the primary AddIn Server class that implements the ApplicationAddInServer interface
	/// that all Inventor AddIns are required to implement. The communication between Inventor and
	/// the AddIn is via the methods on this interface.
	/// </summary>
	[GuidAttribute("963308E2-D850-466D-A1C5-503A2E171552")]
	public partial class AddInServer : Inventor.ApplicationAddInServer
	{
		private Inventor.Application m_inventorApplication;

		// Buttons used in the Ribbon UI
		private Button m_create3DPDFButton = null;
		private Button m_settingsButton = null;
		private Button m_createU3DButton = null;
		private Button m_copy3DToClipboardButton = null;
		private Button m_showLogButton = null;
		private Button m_howDoIButton = null;
		private Button m_aboutButton = null;

    private UserInterfaceEvents m_userInterfaceEvents = null;
    private RibbonPanel m_partAddinsRibbonPanel = null;
    private RibbonPanel m_assemblyAddinsRibbonPanel = null;

		public AddInServer()
		{
		}

		#region Ribbon UI

    private void CreateRibbonUI()
    {
      // Add to the Part Environments Add-Ins Panel
      Ribbon oPartRibbon = m_inventorApplication.UserInterfaceManager.Ribbons["Part"];
      BuildAddinUI(oPartRibbon);
      RibbonPanel oPartPanel = m_partAddinsRibbonPanel;

      // Add to the Assembly Environments Add-Ins Panel
      Ribbon oAssemblyRibbon = m_inventorApplication.UserInterfaceManager.Ribbons["Assembly"];
      BuildAddinUI(oAssemblyRibbon);
      m_assemblyAddinsRibbonPanel = m_partAddinsRibbonPanel;
      m_partAddinsRibbonPanel = oPartPanel;
    }

    /// <summary>
    /// This runs once per ribbon and reassigns m_partAddinsRibbonPanel each time, so
    /// CreateRibbonUI keeps each panel in its own field.
    /// </summary>
    private void BuildAddinUI(Inventor.Ribbon pRibbon)
    {
      RibbonTabs oRibbonTabs = pRibbon.RibbonTabs;
      RibbonTab oAddinsTab = oRibbonTabs["id_AddInsTab"];

      RibbonPanels oRibbonPanels = oAddinsTab.RibbonPanels;
      m_partAddinsRibbonPanel = oRibbonPanels.Add("Mirilix", "Autodesk:TorraBex:3DPDFRibbonPanel", "{DB59D9A7-EE4C-434A-BB5A-F93E8866E872}", "", false);

      CommandControls oControls = m_partAddinsRibbonPanel.CommandControls;

      // The three export commands share one split button, and the MRU form shows the last one used
      // as the face of the button.
      ObjectCollection oRightBtnSet = m_inventorApplication.TransientObjects.CreateObjectCollection(System.Reflection.Missing.Value);
      oRightBtnSet.Add(m_create3DPDFButton.ButtonDefinition);
      oRightBtnSet.Add(m_createU3DButton.ButtonDefinition);
      oRightBtnSet.Add(m_copy3DToClipboardButton.ButtonDefinition);
      // The button fields must already be created before this runs, or the dereferences throw.
      oControls.AddSplitButtonMRU(oRightBtnSet, true, true, "", false);

      oControls.AddButton(m_settingsButton.ButtonDefinition, true, true, "", false);
      m_partAddinsRibbonPanel.SlideoutControls.AddButton(m_showLogButton.ButtonDefinition, false, true, "", false);
      m_partAddinsRibbonPanel.SlideoutControls.AddButton(m_howDoIButton.ButtonDefinition, false, true, "", false);
      m_partAddinsRibbonPanel.SlideoutControls.AddButton(m_aboutButton.ButtonDefinition, false, true, "", false);
    }

		#endregion

		#region ApplicationAddInServer Members

		/// <summary>
		/// The event handlers are unsubscribed before the references are cleared. Clearing first
		/// would leave Inventor holding sinks it can still call.
		/// </summary>
		public void Deactivate()
		{
			try
			{
        m_userInterfaceEvents.OnResetCommandBars -= UserInterfaceEventsSink_OnResetCommandBarsEventDelegate;
        m_userInterfaceEvents.OnResetEnvironments -= UserInterfaceEventsSink_OnResetEnvironmentsEventDelegate;

        UserInterfaceEventsSink_OnResetCommandBarsEventDelegate = null;
        UserInterfaceEventsSink_OnResetEnvironmentsEventDelegate = null;
        m_userInterfaceEvents = null;

        // Both the Part and the Assembly panels are deleted here.
        if (m_partAddinsRibbonPanel != null)
          m_partAddinsRibbonPanel.Delete();
        if (m_assemblyAddinsRibbonPanel != null)
          m_assemblyAddinsRibbonPanel.Delete();

        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_inventorApplication);
        m_inventorApplication = null;

				// The add-in is being unloaded so make sure we've 
				// explicity cleaned up all the COM objects by doing 
				// a garbage colleciton.
				System.GC.WaitForPendingFinalizers();
				// The order is WaitForPendingFinalizers and then Collect. Any finalizers queued by
				// this collection are not waited for.
				System.GC.Collect();
			}
			catch (Exception error)
			{
				MessageBox.Show(error.ToString());
			}
		}

    public void ExecuteCommand(int CommandID)
    {
    }

    public object Automation
		{
			// This property is provided to allow the AddIn to expose an API 
			// of its own to other programs. Typically, this  would be done by
			// implementing the AddIn's API interface in a class and returning 
			// that class object through this property.
			get
			{
				return null;
			}
		}

		#endregion

    #region Ribbon UI Callbacks

    #region IUserInterfaceEvents Functions

    private void UserInterfaceEvents_OnResetCommandBars(Inventor.ObjectsEnumerator commandBars, Inventor.NameValueMap context)
    {
      try
      {
        // Inventor collections are 1-based, so the index runs from 1 to Count inclusive.
        for (int i = 1; i <= commandBars.Count; i++)
        {
          CommandBar commandBar = (CommandBar)commandBars[i];

          if (commandBar.InternalName == "Autodesk:TorraBex:3DPDFToolbar")
          {
            // Index 0 puts each button at the front, so adding Settings before Create3DPDF leaves
            // Create3DPDF first.
            commandBar.Controls.AddButton(m_settingsButton.ButtonDefinition, 0);
            commandBar.Controls.AddButton(m_create3DPDFButton.ButtonDefinition, 0);
            break;
          }
        }
      }
      catch (Exception oErr)
      {
        MessageBox.Show(oErr.ToString());
      }
    }

    private void UserInterfaceEvents_OnResetEnvironments(Inventor.ObjectsEnumerator environments, Inventor.NameValueMap context)
    {
      try
      {
        for (int i = 1; i <= environments.Count; i++)
        {
          Inventor.Environment environment = (Inventor.Environment)environments[i];
          // The toolbar is attached only to the part sketch environment, and the loop stops at the
          // first match.
          if (environment.InternalName == "PMxPartSketchEnvironment")
          {
            environment.PanelBar.CommandBarList.Add(m_inventorApplication.UserInterfaceManager.CommandBars["Autodesk:TorraBex:3DPDFToolbar"]);
            break;
          }
        }
      }
      catch (Exception oErr)
      {
        MessageBox.Show(oErr.ToString());
      }
    }

    private void UserInterfaceEvents_OnResetRibbonInterface(Inventor.NameValueMap context)
    {
      CreateRibbonUI();
    }

    #endregion

    #region UserInterfaceEventsSink

    private UserInterfaceEventsSink_OnResetCommandBarsEventHandler UserInterfaceEventsSink_OnResetCommandBarsEventDelegate;
    private UserInterfaceEventsSink_OnResetEnvironmentsEventHandler UserInterfaceEventsSink_OnResetEnvironmentsEventDelegate;
    private UserInterfaceEventsSink_OnResetRibbonInterfaceEventHandler UserInterfaceEventsSink_OnResetRibbonInterfaceEventDelegate;
    #endregion

    #endregion
	}
}
