/*
 * Saves preference dialog state with the user settings and pulls in a machine-wide preferences
 * file when it is newer than the last one imported. SetRedline registers this object with the user
 * settings. LoadUserSettings reads the stored import time and active panel, loads the preference
 * values, and then imports the shared file if its write time is later. SaveUserSettings writes the
 * values, the import time when one is set, and the active panel.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Mirilix.Redline;
using Mirilix.Redline.Dialogs.Preferences;
using DradeZa;

namespace Mirilix.Redline.Support.Preferences
{
	public class PreferenceKegManager : IRedlineControl
	{
		private Redline redline;

		/// <summary>
		/// MinValue means no shared file has been imported yet, and in that case it is not saved.
		/// </summary>
		private DateTime deployTimeStamp;

		private DialogPreferences2.PreferencePanelTypeEnu activePanel;

		public PreferenceKegManager()
		{
			deployTimeStamp = DateTime.MinValue;
			activePanel = DialogPreferences2.PreferencePanelTypeEnu.General;
		}

		#region Public Properties

		public DialogPreferences2.PreferencePanelTypeEnu ActivePanel
		{
			get { return activePanel; }
			set { activePanel = value; }
		}

		#endregion

		#region Public Methods : IRedlineControl

		public void SetRedline(Redline pRedline)
		{
			redline = pRedline;
			pRedline.UserSettings.Register("PreferencesDictionary", this, true);
		}

		public void LoadUserSettings(XmlNode pXmlNode)
		{
			XmlNode timeStamp = pXmlNode.SelectSingleNode("DeployTimeStamp");
			if (timeStamp != null)
			{
				long ticks;
				// The ticks are the decimal string written by SaveUserSettings. An unreadable
				// value falls back to MinValue, so the shared file is imported again.
				if (long.TryParse(timeStamp.FirstChild.Value, out ticks))
				{
					deployTimeStamp = new DateTime(ticks);
				}
				else
				{
					deployTimeStamp = DateTime.MinValue;
				}
			}
			else
			{
				deployTimeStamp = DateTime.MinValue;
			}

			XmlNode activePanelNode = pXmlNode.SelectSingleNode("ActivePanel");
			if (activePanelNode != null && activePanelNode.FirstChild != null)
			{
				// Parsing is case-sensitive, and a name that is not in the enum throws
				// ArgumentException.
				activePanel = (DialogPreferences2.PreferencePanelTypeEnu)Enum.Parse(
					typeof(DialogPreferences2.PreferencePanelTypeEnu),
					activePanelNode.FirstChild.Value, false);
			}
			else
			{
				activePanel = DialogPreferences2.PreferencePanelTypeEnu.General;
			}

			// Runs before the import, so whatever Import sets comes after the user's stored
			// values.
			PreferenceKeg.LoadUserSettings(pXmlNode);

			// Check to see if the registry file was deployed after the user settings.
			string commonAppData
				= Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			string prefPath = Path.Combine(commonAppData + @"\Mirilix Software\Redline",
				"RevuPreferences.xml");
			if (File.Exists(prefPath))
			{
				DateTime writeTime = File.GetLastWriteTime(prefPath);
				// Recording the write time makes each file version import once: on the next load,
				// an unchanged file has a write time equal to the stamp and is skipped.
				if (writeTime > deployTimeStamp)
				{
					PreferenceKeg.Import(prefPath);
					deployTimeStamp = writeTime;
				}
			}
		}

		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			{
				PreferenceKeg.SaveUserSettings(pXmlTextWriter);

				if (deployTimeStamp > DateTime.MinValue)
				{
					pXmlTextWriter.WriteElementString("DeployTimeStamp",
						deployTimeStamp.Ticks.ToString());
				}
				pXmlTextWriter.WriteElementString("ActivePanel",
					activePanel.ToString());
			}
		}

		#endregion
	}
}
