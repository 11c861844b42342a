/*
 * Loads and saves the preferences dictionary in the user settings XML; the constructor registers
 * this object with the preference manager. Loading reads a deploy time stamp in ticks and the
 * active panel, then user preferences. It then imports a shared preferences file from the common
 * application data folder, which overrides them. The import runs only if the file's last write
 * time is newer than the stored stamp, and the new stamp is recorded. Saving writes the stamp only
 * once one exists.
 */
using System;
using System.IO;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using DradeZa;

namespace Mirilix.Framework.Support.Preferences
{
	public class PreferenceKegManager : IUserSettings
	{
		DateTime userDeployTimeStamp;

		string activePanel;

		public PreferenceKegManager()
		{
			userDeployTimeStamp = DateTime.MinValue;
			activePanel = "General";
			Redline.Core.PreferenceManager.Register("PreferencesDictionary", this, true);
		}

		public string ActivePanel
		{
			set
			{
				activePanel = value;
			}

			get
			{
				return activePanel;
			}
		}

		public void LoadUserSettings(System.Xml.XmlNode pXmlNode)
		{
			XmlNode node = pXmlNode.SelectSingleNode("DeployTimeStamp");
			if (node != null)
			{
				long ticks;
				// Unparseable ticks reset the stamp to MinValue, so an existing shared file is
				// imported again.
				if (Int64.TryParse(node.FirstChild.Value, out ticks))
				{
					userDeployTimeStamp = new DateTime(ticks);
				}
				else
				{
					userDeployTimeStamp = DateTime.MinValue;
				}
			}
			else
			{
				userDeployTimeStamp = DateTime.MinValue;
			}

			node = pXmlNode.SelectSingleNode("ActivePanel");
			if (node != null && node.FirstChild != null)
			{
				activePanel = node.FirstChild.Value;
			}
			else
			{
				activePanel = "General";
			}

			PreferenceKeg.LoadUserSettings(pXmlNode, false);

			//Load Up the Admin Preferences, if any.
			string appData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			string filePath = System.IO.Path.Combine(appData + @"\Mirilix Software\Mirilix Revu\Revu", "RevuPreferences.xml");

			if (System.IO.File.Exists(filePath))
			{
				DateTime fileTimeStamp = System.IO.File.GetLastWriteTime(filePath);
				if (fileTimeStamp > userDeployTimeStamp)
				{
					PreferenceKeg.Import(filePath);
					userDeployTimeStamp = fileTimeStamp;
				}
			}
		}

		public void SaveUserSettings(System.Xml.XmlTextWriter pXmlTextWriter)
		{
			PreferenceKeg.SaveUserSettings(pXmlTextWriter);

			if (userDeployTimeStamp > DateTime.MinValue)
			{
				pXmlTextWriter.WriteElementString("DeployTimeStamp", userDeployTimeStamp.Ticks.ToString());
			}

			pXmlTextWriter.WriteElementString("ActivePanel", activePanel);
		}
	}
}
