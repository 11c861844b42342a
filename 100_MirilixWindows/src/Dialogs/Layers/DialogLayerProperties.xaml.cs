/*
 * Edits the properties of one or more optional content groups (layers): title, default state,
 * lock, view, print and export usage, and zoom range. The constructor fills each combo box with a
 * fixed list whose positions are the codes that LoadProperties selects and SaveProperties reads
 * back. For a multi-selection, a field whose groups disagree is left with no selection or an
 * indeterminate checkbox, and saving then skips that field. OkCommand runs SaveProperties, which
 * writes to the groups and the active configuration, rebuilds inside a document transaction and
 * closes the dialog with DialogResult true. Title and zoom can only be edited when exactly one
 * group is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using DradeZa.OptionalContent;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.UI.WPF;
using DradeZa;

namespace Mirilix.Windows.Dialogs.Layers
{
    /// <summary>
    /// Interaction logic for DialogLayerProperties.xaml
    /// </summary>
    public partial class DialogLayerProperties : BBWindow
    {
        #region Constructor

		/// <summary>
		/// The group list is kept by reference and SaveProperties changes those same groups. An
		/// empty list still loads, with every field left unselected and the title and zoom
		/// disabled.
		/// </summary>
		public DialogLayerProperties(OCProperties pProperties, List<OCGroup> pSelectedGroups)
		{
            InitializeComponent();

			// Setup dialog
			m_oProperties = pProperties;
			m_oSelectedGroups = pSelectedGroups;

			// Item order is significant because indices are mapped to states. For zoom, 0 means
			// default and 1 means a range. For export, print and view, 0 means no usage entry, 1
			// means ON and 2 means OFF. For the default state, 0 is ON, 1 is OFF and 2 is
			// Unchanged.
			comboBoxZoom.Items.Clear();
			comboBoxZoom.Items.Add(CoreLoc.Translated.StrUseDefault);
			comboBoxZoom.Items.Add(CoreLoc.Translated.StrOnWhenInRange);

			comboBoxExport.Items.Clear();
			comboBoxExport.Items.Add(CoreLoc.Translated.StrUseDefault);
			comboBoxExport.Items.Add(CoreLoc.Translated.StrOn);
			comboBoxExport.Items.Add(CoreLoc.Translated.StrOff);

			comboBoxDefaultState.Items.Clear();
			comboBoxDefaultState.Items.Add(CoreLoc.Translated.StrOn);
			comboBoxDefaultState.Items.Add(CoreLoc.Translated.StrOff);
			comboBoxDefaultState.Items.Add(CoreLoc.Translated.StrUnchanged);

			comboBoxPrint.Items.Clear();
			comboBoxPrint.Items.Add(CoreLoc.Translated.StrUseDefault);
			comboBoxPrint.Items.Add(CoreLoc.Translated.StrOn);
			comboBoxPrint.Items.Add(CoreLoc.Translated.StrOff);

			comboBoxView.Items.Clear();
			comboBoxView.Items.Add(CoreLoc.Translated.StrUseDefault);
			comboBoxView.Items.Add(CoreLoc.Translated.StrOn);
			comboBoxView.Items.Add(CoreLoc.Translated.StrOff);

			// This must run after the combo boxes are filled, because it selects items by index.
			LoadProperties();

			// The dialog closes only when OkButtonClicked reports success, and that method saves
			// the changes first. An exception thrown while saving leaves the dialog open.
			OkCommand = new RelayCommand<object>((e) =>
			{
				if (OkButtonClicked())
				{
					DialogResult = true;
					Close();
				}
			});

			// The window is its own DataContext, which exposes OkCommand to the markup.
			DataContext = this;
        }

		#endregion

		#region Methods

		/// <summary>
		/// load describes the xaml items with the property values from the pfd/layer
		/// </summary>
		private void LoadProperties()
		{
			Title = (m_oSelectedGroups.Count == 1) ? CoreLoc.Translated.StrLayerProperties : CoreLoc.Translated.StrMultipleLayerProperties;

			OCConfiguration ocConfig = m_oProperties.ActiveConfiguration;

			if (m_oSelectedGroups.Count == 1)
			{
				textBoxTitle.Text = m_oSelectedGroups[0].Name;
			}
			else
			{
				// With several groups the title is blanked and disabled. SaveProperties writes the
				// name only for a single group, so the blank text is never stored.
				labelTitle.IsEnabled = textBoxTitle.IsEnabled = false;
				textBoxTitle.Text = "";
			}

			// The first group seeds the value, and the flag stays true only if every later group
			// matches. At the first mismatch the flag is cleared and the loop stops. For example,
			// ON, ON, OFF seeds ON, fails at the third group and leaves the combo unselected.
			bool bFirstDefaultStateSet = false;
			OCStateEnum oDefaultState = OCStateEnum.ON;
			foreach (OCGroup group in m_oSelectedGroups)
			{
				OCStateEnum oGroupDefaultState = ocConfig.GetDefaultState(group);
				if (bFirstDefaultStateSet == false)
				{
					oDefaultState = oGroupDefaultState;
					bFirstDefaultStateSet = true;
				}
				else if (oGroupDefaultState != oDefaultState)
				{
					bFirstDefaultStateSet = false;
					break;
				}
			}

			if (bFirstDefaultStateSet == true)
			{
				// Enum values other than these three leave the selection untouched.
				switch (oDefaultState)
				{
					case OCStateEnum.ON:
						comboBoxDefaultState.SelectedIndex = 0;
						break;
					case OCStateEnum.OFF:
						comboBoxDefaultState.SelectedIndex = 1;
						break;
					case OCStateEnum.Unchanged:
						comboBoxDefaultState.SelectedIndex = 2;
						break;
				}
			}
			else
			{
				// No selection marks mixed states, and SaveProperties then leaves every group's
				// default state as it is.
				comboBoxDefaultState.SelectedItem = null;
			}

			// Same agreement check for the lock flag. A null IsChecked shows an indeterminate
			// checkbox, and saving skips the lock.
			bool bFirstLockSet = false;
			bool bIsLocked = false;
			foreach (OCGroup group in m_oSelectedGroups)
			{
				bool bGroupLocked = group.Locked;
				if (bFirstLockSet == false)
				{
					bIsLocked = bGroupLocked;
					bFirstLockSet = true;
				}
				else if (bGroupLocked != bIsLocked)
				{
					bFirstLockSet = false;
					break;
				}
			}

			if (bFirstLockSet == true)
			{
				checkBoxLocked.IsChecked = bIsLocked;
			}
			else
			{
				checkBoxLocked.IsChecked = null;
			}

			// Each group's view usage is reduced to a code matching the combo indices: 0 for no
			// usage or no view entry, 1 when ViewState is "ON", and 2 for any other state. For
			// example, a group without usage next to one with ViewState "OFF" gives 0 versus 2, so
			// the field is shown as mixed.
			bool bFirstViewUsageSet = false;
			int iFoundUsage = 0;
			foreach (OCGroup group in m_oSelectedGroups)
			{
				int iUsage = 0;
				if (group.Usage != null)
				{
					if (group.Usage.HasView)
					{
						if (group.Usage.ViewState == "ON")
						{
							iUsage = 1;
						}
						else
						{
							iUsage = 2;
						}
					}
				}
				if (bFirstViewUsageSet == false)
				{
					iFoundUsage = iUsage;
					bFirstViewUsageSet = true;
				}
				else if (iUsage != iFoundUsage)
				{
					bFirstViewUsageSet = false;
					break;
				}
			}

			if (bFirstViewUsageSet == true)
			{
				// The code can be used directly as the index because of the item order set in the
				// constructor.
				comboBoxView.SelectedIndex = iFoundUsage;
			}
			else
			{
				comboBoxView.SelectedItem = null;
			}

			// Same encoding and agreement check as the view block, applied to print usage.
			bool bFirstPrintUsageSet = false;
			int iFoundPrintUsage = 0;
			foreach (OCGroup group in m_oSelectedGroups)
			{
				int iUsage = 0;
				if (group.Usage != null)
				{
					if (group.Usage.HasPrint)
					{
						if (group.Usage.PrintState == "ON")
						{
							iUsage = 1;
						}
						else
						{
							iUsage = 2;
						}
					}
				}
				if (bFirstPrintUsageSet == false)
				{
					iFoundPrintUsage = iUsage;
					bFirstPrintUsageSet = true;
				}
				else if (iUsage != iFoundPrintUsage)
				{
					bFirstPrintUsageSet = false;
					break;
				}
			}

			if (bFirstPrintUsageSet == true)
			{
				comboBoxPrint.SelectedIndex = iFoundPrintUsage;
			}
			else
			{
				comboBoxPrint.SelectedItem = null;
			}

			// Same encoding and agreement check as the view block, applied to export usage.
			bool bFirstExportUsageSet = false;
			int iFoundExportUsage = 0;
			foreach (OCGroup group in m_oSelectedGroups)
			{
				int iUsage = 0;
				if (group.Usage != null)
				{
					if (group.Usage.HasExport)
					{
						if (group.Usage.ExportState == "ON")
						{
							iUsage = 1;
						}
						else
						{
							iUsage = 2;
						}
					}
				}
				if (bFirstExportUsageSet == false)
				{
					iFoundExportUsage = iUsage;
					bFirstExportUsageSet = true;
				}
				else if (iUsage != iFoundExportUsage)
				{
					bFirstExportUsageSet = false;
					break;
				}
			}

			if (bFirstExportUsageSet == true)
			{
				comboBoxExport.SelectedIndex = iFoundExportUsage;
			}
			else
			{
				comboBoxExport.SelectedItem = null;
			}

			// The spinners show whole percentages. The max limit of 6400 matches the 64x factor
			// clamp applied in SaveProperties.
			numericUpDownZoomRangeMin.Precision = 0;
			numericUpDownZoomRangeMin.Interval = 1;
			numericUpDownZoomRangeMin.MaxValue = 1200m;
			numericUpDownZoomRangeMin.MinValue = 0;

			numericUpDownZoomRangeMax.Precision = 0;
			numericUpDownZoomRangeMax.Interval = 1;
			numericUpDownZoomRangeMax.MaxValue = 6400m;
			numericUpDownZoomRangeMax.MinValue = 0;

			// The zoom range is loaded only for a single group. Otherwise every zoom control is
			// disabled and SaveProperties ignores zoom.
			if (m_oSelectedGroups.Count == 1)
			{
				var oUsage = m_oSelectedGroups[0].Usage;
				bool bHasZoom = (oUsage != null && oUsage.HasZoom);
				comboBoxZoom.SelectedIndex = (bHasZoom == true) ? 1 : 0;

				if (bHasZoom == true)
				{
					// Stored factors are shown as percentages, so a ZoomMin of 0.25 appears as 25.
					if (oUsage.ZoomMin == 0)
					{
						numericUpDownZoomRangeMin.Value = 0;
					}
					else
					{
						numericUpDownZoomRangeMin.Value = (decimal)(oUsage.ZoomMin * 100);
					}

					// float.MaxValue marks an open upper end and is shown as 0. A finite max such
					// as 2.5 appears as 250.
					if (oUsage.ZoomMax == float.MaxValue)
					{
						numericUpDownZoomRangeMax.Value = 0;
					}
					else
					{
						numericUpDownZoomRangeMax.Value = (decimal)(oUsage.ZoomMax * 100);
					}
				}
				else
				{
					numericUpDownZoomRangeMin.IsEnabled = false;
					numericUpDownZoomRangeMin.Value = 0;
					numericUpDownZoomRangeMax.IsEnabled = false;
					numericUpDownZoomRangeMax.Value = 0;
					labelZoomRange1.IsEnabled = false;
				}
			}
			else
			{
				labelZoom.IsEnabled = false;
				comboBoxZoom.IsEnabled = false;
				numericUpDownZoomRangeMin.IsEnabled = false;
				numericUpDownZoomRangeMax.IsEnabled = false;
				labelZoomRange1.IsEnabled = false;
			}
		}

		/// <summary>
		/// save writes the xaml items back to the pdf/layer item
		/// </summary>
		private void SaveProperties()
		{
			if (m_oSelectedGroups.Count == 1)
			{
				m_oSelectedGroups[0].Name = textBoxTitle.Text;
			}

			OCConfiguration ocConfig = m_oProperties.ActiveConfiguration;

			// No selection means the groups disagreed and none was changed, so nothing is written.
			if (comboBoxDefaultState.SelectedItem != null)
			{
				var oDefaultState = OCStateEnum.ON;
				switch (comboBoxDefaultState.SelectedIndex)
				{
					case 0:
						oDefaultState = OCStateEnum.ON;
						break;
					case 1:
						oDefaultState = OCStateEnum.OFF;
						break;
					case 2:
						oDefaultState = OCStateEnum.Unchanged;
						break;
				}

				foreach (OCGroup group in m_oSelectedGroups)
				{
					// The current on/off state is set to on for both ON and Unchanged, and to off
					// only for OFF. The configuration's default state then keeps the exact choice.
					group.OCProperties.SetOCGroupState(group, oDefaultState != OCStateEnum.OFF);
					ocConfig.SetDefaultState(group, oDefaultState);
				}
			}

			// The lock is written through the configuration, while LoadProperties reads
			// group.Locked.
			if (checkBoxLocked.IsChecked != null)
			{
				foreach (OCGroup group in m_oSelectedGroups)
				{
					ocConfig.SetLocked(group, checkBoxLocked.IsChecked == true);
				}
			}

			// Index 0 clears the view entry, but only on groups that already have a usage, and
			// does not touch the usage application. Indices 1 and 2 set the state through
			// CreateUsage and collect the group for registration.
			var changedGroupsView = new List<OCGroup>();
			if (comboBoxView.SelectedItem != null)
			{
				foreach (OCGroup group in m_oSelectedGroups)
				{
					switch (comboBoxView.SelectedIndex)
					{
						case 0:
							if (group.Usage != null)
							{
								group.Usage.ClearView();
							}

							break;
						case 1:
							group.CreateUsage().SetViewState(true);
							changedGroupsView.Add(group);
							break;
						case 2:
							group.CreateUsage().SetViewState(false);
							changedGroupsView.Add(group);
							break;
					}
				}
			}

			// Only groups given an explicit view state are added to the View usage application.
			// The Contains check stops a group that is already listed from being added twice.
			if (changedGroupsView.Count > 0)
			{
				var usageApp = ocConfig.CreateUsageApplication(OCEventTypeEnum.View, "View");
				foreach (OCGroup group in changedGroupsView)
				{
					if (usageApp.OCGs.Contains(group) == false)
					{
						usageApp.OCGs.Add(group);
					}
				}
			}

			// Same pattern as view, using print states and the Print usage application.
			var changedGroupsPrint = new List<OCGroup>();
			if (comboBoxPrint.SelectedItem != null)
			{
				foreach (OCGroup group in m_oSelectedGroups)
				{
					switch (comboBoxPrint.SelectedIndex)
					{
						case 0:
							if (group.Usage != null)
							{
								group.Usage.ClearPrint();
							}

							break;
						case 1:
							group.CreateUsage().SetPrintState(true);
							changedGroupsPrint.Add(group);
							break;
						case 2:
							group.CreateUsage().SetPrintState(false);
							changedGroupsPrint.Add(group);
							break;
					}
				}
			}

			if (changedGroupsPrint.Count > 0)
			{
				var usageApp = ocConfig.CreateUsageApplication(OCEventTypeEnum.Print, "Print");
				foreach (OCGroup group in changedGroupsPrint)
				{
					if (usageApp.OCGs.Contains(group) == false)
					{
						usageApp.OCGs.Add(group);
					}
				}
			}

			// Same pattern as view, using export states and the Export usage application.
			var changedGroupsExport = new List<OCGroup>();
			if (comboBoxExport.SelectedItem != null)
			{
				foreach (OCGroup group in m_oSelectedGroups)
				{
					switch (comboBoxExport.SelectedIndex)
					{
						case 0:
							if (group.Usage != null)
							{
								group.Usage.ClearExport();
							}

							break;
						case 1:
							group.CreateUsage().SetExportState(true);
							changedGroupsExport.Add(group);
							break;
						case 2:
							group.CreateUsage().SetExportState(false);
							changedGroupsExport.Add(group);
							break;
					}
				}
			}

			if (changedGroupsExport.Count > 0)
			{
				var usageApp = ocConfig.CreateUsageApplication(OCEventTypeEnum.Export, "Export");
				foreach (OCGroup group in changedGroupsExport)
				{
					if (usageApp.OCGs.Contains(group) == false)
					{
						usageApp.OCGs.Add(group);
					}
				}
			}

			if (m_oSelectedGroups.Count == 1)
			{
				OCGroup group = m_oSelectedGroups[0];

				// "Use default" removes any stored zoom range.
				if (comboBoxZoom.SelectedIndex == 0)
				{
					if (group.Usage != null)
					{
						group.Usage.ClearZoom();
					}
				}
				else
				{
					float zoomMin = 0;
					float zoomMax = float.MaxValue;

					// Spinner values are percentages and the usage stores factors, so 150 becomes
					// 1.5; the max spinner reads 0 for an open upper end, which is stored as a
					// zoomMax of float.MaxValue below.
					zoomMin = (float)(float)numericUpDownZoomRangeMin.Value / 100f;
					zoomMax = (float)(float)numericUpDownZoomRangeMax.Value / 100f;

					if (zoomMin < 0)
					{
						zoomMin = 0;
					}

					// The factor is clamped at 64, which is 6400 percent.
					if (zoomMax > 64.00f)
					{
						zoomMax = 64.00f;
					}

					// A max of 0 means no upper limit. For example, spinners of 50 and 0 give
					// SetZoom(0.5, float.MaxValue).
					if (zoomMax == 0)
					{
						zoomMax = float.MaxValue;
					}

					group.CreateUsage().SetZoom(zoomMin, zoomMax);

					// The zoom range is registered in a usage application with the View event type
					// under the name "Zoom".
					var usageApp = ocConfig.CreateUsageApplication(OCEventTypeEnum.View, "Zoom");
					if (usageApp.OCGs.Contains(group) == false)
					{
						usageApp.OCGs.Add(group);
					}
				}
			}

			// Done with settings changes save with transaction
			var doc = m_oProperties.Document;

			try
			{
				doc.TransactionStart(CoreLoc.Translated.StrEditLayerProperties, DocTransRebuildEnum.Rebuild);
				m_oProperties.Rebuild();
			}
			finally
			{
				doc.TransactionEnd();
			}
		}

		/// <summary>
		/// Command for OkButtonClicked
		/// Also saves property changes back to the pdf content
		/// </summary>
		public ICommand OkCommand { get; set; }

		/// <summary>
		/// OkButton shared code to be shared with code calling this dialog
		/// </summary>
		protected bool OkButtonClicked() 
		{
			SaveProperties();

			return true;
		}

		/// <summary>
		/// handles a selection change from the Zoom combobox. sets the numeric entries accordingly
		/// </summary>
		private void comboBoxZoom_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
		{
			// Choosing "use default" disables the range inputs but keeps their values until the
			// next save clears the zoom.
			if (comboBoxZoom.SelectedIndex == 0)
			{
				numericUpDownZoomRangeMin.IsEnabled = false;
				numericUpDownZoomRangeMax.IsEnabled = false;
				labelZoomRange1.IsEnabled = false;
			}
			else
			{
				// Re-enabling reloads the range from the first group's stored usage rather than
				// the previous spinner values. The zoom combo is only enabled for a single
				// selection, so index 0 refers to that group.
				numericUpDownZoomRangeMin.IsEnabled = true;
				numericUpDownZoomRangeMax.IsEnabled = true;

				if (m_oSelectedGroups[0].Usage != null)
				{
					if (m_oSelectedGroups[0].Usage.ZoomMax == float.MaxValue)
					{
						numericUpDownZoomRangeMax.Value = 0m;
					}
					else
					{
						numericUpDownZoomRangeMax.Value = (decimal)(m_oSelectedGroups[0].Usage.ZoomMax * 100f);
					}

					// No zero check is needed here because a ZoomMin of 0 times 100 already gives
					// 0.
					numericUpDownZoomRangeMin.Value = (decimal)(m_oSelectedGroups[0].Usage.ZoomMin * 100f);
				}
				else
				{
					numericUpDownZoomRangeMax.Value = 0m;
					numericUpDownZoomRangeMin.Value = 0m;
				}

				labelZoomRange1.IsEnabled = true;
			}
		}

		#endregion

		#region Private Variables

		/// <summary>
		/// Provides ActiveConfiguration for states and usage applications, and Document for the
		/// save transaction.
		/// </summary>
		OCProperties m_oProperties; // the pdf property the layer belongs to
		/// <summary>
		/// The caller's list, shared by reference, holding the groups that are edited in place.
		/// </summary>
		List<OCGroup> m_oSelectedGroups; // the layer(s) to change the properties on

		#endregion
	}
}
