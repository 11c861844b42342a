namespace Mirilix.Redline.Support.Templates
{
	using DradeZa;
	using DradeZa.Util;
	using Mirilix.Redline;
	using Mirilix.Redline.Properties;
	using Mirilix.Utilities;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml;
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Support class for managing attachment templates
	/// </summary>
	public class TemplateManager : IRedlineControl, Mirilix.Framework.IUserSettings
	{
		/// <summary>Inst of Redline</summary>
		private Redline _pRedline = null;
		/// <summary>Path to common template path</summary>
		private string _commonTemplPath = null;
		/// <summary>Path to the designated template folder</summary>
		private string _templatePath = null;
		/// <summary>Path to the default template folder</summary>
		private string _defaultTemplPath;
		/// <summary>Template path was set explicitly</summary>
		private bool _upgradeInProcess = false;


		/// <summary>
		/// Construct a new TemplateManager
		/// </summary>
		/// <param name="pRedline">Instance of Redline</param>
		public TemplateManager(Redline pRedline)
		{
			_pRedline = pRedline;

			// Per-user folder. GetTemplates falls back to it whenever the chosen folder is
			// missing, and SaveUserSettings leaves the setting out while the path still matches
			// it.
			_defaultTemplPath = System.IO.Path.Combine(
				System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
				"Mirilix Software\\Redline\\Templates");

			_templatePath = _defaultTemplPath;

			// Machine-wide seed folder. Its PDFs are copied into the per-user folder only on the
			// first call that finds that folder absent.
			_commonTemplPath = System.IO.Path.Combine(
				System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
				"Mirilix Software\\Redline\\Templates");
		}

		/// <summary>
		/// Attach redline to this connector
		/// </summary>
		/// <param name="pRedline">Redline instance</param>
		public void SetRedline(Redline pRedline)
		{
			_pRedline = pRedline;

			pRedline.PreferenceManager.Register("TemplateData", this, true);
		}

		/// <summary>
		/// Load the user settings for the connector
		/// </summary>
		/// <param name="pXmlNode">XML user-config node</param>
		public void LoadUserSettings(XmlNode pXmlNode)
		{
			try
			{
				XmlNode _pathNode = pXmlNode.SelectSingleNode("Path");
				if (_pathNode != null)
				{
					// Takes the stored text as given, without checking that the folder exists.
					// GetTemplates drops back to the default if it does not.
					_templatePath = _pathNode.FirstChild.Value;
				}
			}
			catch (System.Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Save the user settings for the connector
		/// </summary>
		/// <param name="pXmlTextWriter">XML user-config writer</param>
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			// The comparison ignores case, so a path that differs from the default only in case is
			// still not written. Once the setter has run, the path is written even when it equals
			// the default.
			if (String.Compare(this._templatePath, this._defaultTemplPath, true) != 0 || this._upgradeInProcess)
				pXmlTextWriter.WriteElementString("Path", this._templatePath);
		}

		/// <summary>Template path to use</summary>
		public string TemplatePath
		{
			get { return this._templatePath; }
			set 
			{ 
				// A folder that does not exist is ignored silently and leaves both the path and
				// the flag unchanged.
				if (System.IO.Directory.Exists(value))
				{
					this._templatePath = value;
					_upgradeInProcess = true;
				}
			}
		}

		/// <summary>
		/// Retrieve the current list of templates
		/// </summary>
		/// <returns>List of template files</returns>
		public string[] LoadFiles()
		{
			try
			{
				// Seeding runs only while the per-user folder is missing. After that, files added
				// to the shared folder never reach an existing per-user folder.
				if (!Directory.Exists(this._defaultTemplPath) && Directory.Exists(this._commonTemplPath))
				{
					Directory.CreateDirectory(this._defaultTemplPath);
					string[] _list = Directory.GetFiles(this._commonTemplPath, "*.pdf");

					foreach (string _name in _list)
					{
						LocalizationUtil.CopyLocalizedFile(_name, System.IO.Path.Combine(this._defaultTemplPath, System.IO.Path.GetFileName(_name)));
					}
				}

				// A custom folder deleted since it was chosen is replaced for the rest of the
				// session. The replacement is saved only if the setter has already set the flag.
				if (!Directory.Exists(this._templatePath))
					this._templatePath = this._defaultTemplPath;

				if (Directory.Exists(this._templatePath))
					return Directory.GetFiles(this._templatePath, "*.pdf");
			}
			catch (System.Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}

			// Returns null, not an empty array, when neither folder exists or an error was
			// reported. Callers must check for null.
			return null;
		}

		/// <summary>
		/// Locate a template with the specific name
		/// </summary>
		/// <param name="pName">Name of templatee</param>
		/// <returns>Document instance, null if not found</returns>
		internal Document GetTemplate(string pName)
		{
			// Only names carrying this prefix are looked up. Matching drops the prefix and ignores
			// case against the file name without its extension.
			string _prefix = "<" + Resources.GetTemplateFolderName() + "> ";

			// Hardcode build in templates path
			if (pName.StartsWith(_prefix))
			{
				pName = pName.Substring(_prefix.Length).ToLower();

				string[] _list = LoadFiles();

				if (_list == null)
					return null;

				foreach (string _str in _list)
				{
					if (System.IO.Path.GetFileNameWithoutExtension(_str).ToLower() == pName)
					{
						DradeZa.Documents.DocumentOpenResultEnu _outcome;

						return _pRedline.Documents.Open(_str, true, out _outcome);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Reset the template list
		/// </summary>
		internal void ResetTemplates()
		{
			// Goes through the setter, so nothing changes while the default folder does not exist
			// yet.
			this.TemplatePath = this._defaultTemplPath;
		}
	}
}
