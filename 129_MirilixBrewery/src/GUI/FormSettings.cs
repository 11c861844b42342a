/*
 * A settings dialog for a PDF printer that picks a job-options preset for the calling executable
 * from per-user and machine-wide registry keys, and then either prompts the user or applies the
 * preset silently. ProcessShow is the entry point: it resolves the preset name, shows the form
 * when PromptForSettings is "1", and writes the results back to the registry. Choosing a preset in
 * the combo box runs ParseJobOptions to fill the rotation, compression and resolution controls. On
 * OK, SaveJobOptions rewrites those keys in the preset file. The form's height doubles as the
 * record of whether the advanced panel is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Text;
using Mirilix.Utilities;
namespace Mirilix.Brewery.GUI
{
	internal class FormSettings : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created in InitializeComponent with "pdf" as its default extension, and reused on every
		/// call to ShowSaveAsDialog.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog saveFileDialog;

		public FormSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			buttonContinue = new Button();
			buttonCancel = new Button();
			buttonHelp = new Button();
			buttonAdvanced = new Button();
			groupBoxGeneralSettings = new GroupBox();
			checkBoxDeleteTempPsFile = new CheckBox();
			checkBoxOpenInViewer = new CheckBox();
			groupBoxOutputSettings = new GroupBox();
			labelAppPresets = new Label();
			comboBoxJobOptions = new ComboBox();
			groupBoxCCWRotation = new GroupBox();
			radioButtonCCWDefault = new RadioButton();
			radioButtonCCW270 = new RadioButton();
			radioButtonCCW180 = new RadioButton();
			radioButtonCCW90 = new RadioButton();
			radioButtonCCW0 = new RadioButton();
			radioButtonCCWAuto = new RadioButton();
			groupBoxImageCompType = new GroupBox();
			radioButtonDefault = new RadioButton();
			radioButtonZIP = new RadioButton();
			radioButtonJPEG = new RadioButton();
			groupBoxImageRes = new GroupBox();
			comboBoxResolution = new ComboBox();
			groupBoxGeneralSettings.SuspendLayout();
			groupBoxOutputSettings.SuspendLayout();
			groupBoxCCWRotation.SuspendLayout();
			groupBoxImageCompType.SuspendLayout();
			groupBoxImageRes.SuspendLayout();
			SuspendLayout();
			// 
			// saveFileDialog
			// 
			saveFileDialog.DefaultExt = "pdf";
			saveFileDialog.Title = "Mirilix Save PDF As";
			// 
			// buttonContinue
			// 
			buttonContinue.DialogResult = DialogResult.OK;
			buttonContinue.Location = new Point(408, 24);
			buttonContinue.Name = "buttonContinue";
			buttonContinue.Size = new Size(104, 28);
			buttonContinue.TabIndex = 0;
			buttonContinue.Text = "Continue >";
			// 
			// buttonCancel
			// 
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(408, 72);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new Size(104, 28);
			buttonCancel.TabIndex = 1;
			buttonCancel.Text = "Cancel";
			// 
			// buttonHelp
			// 
			buttonHelp.Location = new Point(408, 168);
			buttonHelp.Name = "buttonHelp";
			buttonHelp.Size = new Size(104, 28);
			buttonHelp.TabIndex = 2;
			buttonHelp.Text = "Help";
			buttonHelp.Click += new System.EventHandler(buttonHelp_Click);
			// 
			// buttonAdvanced
			// 
			buttonAdvanced.Location = new Point(408, 216);
			buttonAdvanced.Name = "buttonAdvanced";
			buttonAdvanced.Size = new Size(104, 28);
			buttonAdvanced.TabIndex = 3;
			buttonAdvanced.Text = "Advanced";
			buttonAdvanced.Click += new System.EventHandler(buttonAdvanced_Click);
			// 
			// groupBoxGeneralSettings
			// 
			groupBoxGeneralSettings.Controls.Add(checkBoxDeleteTempPsFile);
			groupBoxGeneralSettings.Controls.Add(checkBoxOpenInViewer);
			groupBoxGeneralSettings.Location = new Point(16, 16);
			groupBoxGeneralSettings.Name = "groupBoxGeneralSettings";
			groupBoxGeneralSettings.Size = new Size(376, 96);
			groupBoxGeneralSettings.TabIndex = 4;
			groupBoxGeneralSettings.TabStop = false;
			groupBoxGeneralSettings.Text = "General Settings";
			// 
			// checkBoxDeleteTempPsFile
			// 
			checkBoxDeleteTempPsFile.Location = new Point(24, 62);
			checkBoxDeleteTempPsFile.Name = "checkBoxDeleteTempPsFile";
			checkBoxDeleteTempPsFile.Size = new Size(328, 24);
			checkBoxDeleteTempPsFile.TabIndex = 1;
			checkBoxDeleteTempPsFile.Text = "Delete Temporary Postscript File";
			// 
			// checkBoxOpenInViewer
			// 
			checkBoxOpenInViewer.Location = new Point(24, 30);
			checkBoxOpenInViewer.Name = "checkBoxOpenInViewer";
			checkBoxOpenInViewer.Size = new Size(328, 24);
			checkBoxOpenInViewer.TabIndex = 0;
			checkBoxOpenInViewer.Text = "Open In Viewer";
			// 
			// groupBoxOutputSettings
			// 
			groupBoxOutputSettings.Controls.Add(labelAppPresets);
			groupBoxOutputSettings.Controls.Add(comboBoxJobOptions);
			groupBoxOutputSettings.Location = new Point(16, 128);
			groupBoxOutputSettings.Name = "groupBoxOutputSettings";
			groupBoxOutputSettings.Size = new Size(376, 120);
			groupBoxOutputSettings.TabIndex = 5;
			groupBoxOutputSettings.TabStop = false;
			groupBoxOutputSettings.Text = "Output Settings";
			// 
			// labelAppPresets
			// 
			labelAppPresets.Location = new Point(24, 36);
			labelAppPresets.Name = "labelAppPresets";
			labelAppPresets.Size = new Size(312, 23);
			labelAppPresets.TabIndex = 1;
			labelAppPresets.Text = "Application Presets:";
			// 
			// comboBoxJobOptions
			// 
			comboBoxJobOptions.Location = new Point(24, 64);
			comboBoxJobOptions.Name = "comboBoxJobOptions";
			comboBoxJobOptions.Size = new Size(312, 25);
			comboBoxJobOptions.TabIndex = 0;
			comboBoxJobOptions.Text = "comboBox1";
			comboBoxJobOptions.SelectedIndexChanged += new System.EventHandler(comboBoxJobOptions_SelectedIndexChanged);
			// 
			// groupBoxCCWRotation
			// 
			groupBoxCCWRotation.Controls.Add(radioButtonCCWDefault);
			groupBoxCCWRotation.Controls.Add(radioButtonCCW270);
			groupBoxCCWRotation.Controls.Add(radioButtonCCW180);
			groupBoxCCWRotation.Controls.Add(radioButtonCCW90);
			groupBoxCCWRotation.Controls.Add(radioButtonCCW0);
			groupBoxCCWRotation.Controls.Add(radioButtonCCWAuto);
			groupBoxCCWRotation.Location = new Point(16, 264);
			groupBoxCCWRotation.Name = "groupBoxCCWRotation";
			groupBoxCCWRotation.Size = new Size(152, 216);
			groupBoxCCWRotation.TabIndex = 6;
			groupBoxCCWRotation.TabStop = false;
			groupBoxCCWRotation.Text = "CCW Rotation";
			// 
			// radioButtonCCWDefault
			// 
			radioButtonCCWDefault.Location = new Point(24, 176);
			radioButtonCCWDefault.Name = "radioButtonCCWDefault";
			radioButtonCCWDefault.TabIndex = 5;
			radioButtonCCWDefault.Text = "[Default]";
			// 
			// radioButtonCCW270
			// 
			radioButtonCCW270.Location = new Point(24, 146);
			radioButtonCCW270.Name = "radioButtonCCW270";
			radioButtonCCW270.TabIndex = 4;
			radioButtonCCW270.Text = "270°";
			// 
			// radioButtonCCW180
			// 
			radioButtonCCW180.Location = new Point(24, 116);
			radioButtonCCW180.Name = "radioButtonCCW180";
			radioButtonCCW180.TabIndex = 3;
			radioButtonCCW180.Text = "180°";
			// 
			// radioButtonCCW90
			// 
			radioButtonCCW90.Location = new Point(24, 86);
			radioButtonCCW90.Name = "radioButtonCCW90";
			radioButtonCCW90.TabIndex = 2;
			radioButtonCCW90.Text = "90°";
			// 
			// radioButtonCCW0
			// 
			radioButtonCCW0.Location = new Point(24, 56);
			radioButtonCCW0.Name = "radioButtonCCW0";
			radioButtonCCW0.TabIndex = 1;
			radioButtonCCW0.Text = "0°";
			// 
			// radioButtonCCWAuto
			// 
			radioButtonCCWAuto.Location = new Point(24, 26);
			radioButtonCCWAuto.Name = "radioButtonCCWAuto";
			radioButtonCCWAuto.TabIndex = 0;
			radioButtonCCWAuto.Text = "Auto";
			// 
			// groupBoxImageCompType
			// 
			groupBoxImageCompType.Controls.Add(radioButtonDefault);
			groupBoxImageCompType.Controls.Add(radioButtonZIP);
			groupBoxImageCompType.Controls.Add(radioButtonJPEG);
			groupBoxImageCompType.Location = new Point(192, 264);
			groupBoxImageCompType.Name = "groupBoxImageCompType";
			groupBoxImageCompType.Size = new Size(256, 128);
			groupBoxImageCompType.TabIndex = 7;
			groupBoxImageCompType.TabStop = false;
			groupBoxImageCompType.Text = "Image Compression Type";
			// 
			// radioButtonDefault
			// 
			radioButtonDefault.Location = new Point(24, 92);
			radioButtonDefault.Name = "radioButtonDefault";
			radioButtonDefault.Size = new Size(216, 24);
			radioButtonDefault.TabIndex = 2;
			radioButtonDefault.Text = "[Default]";
			// 
			// radioButtonZIP
			// 
			radioButtonZIP.Location = new Point(24, 60);
			radioButtonZIP.Name = "radioButtonZIP";
			radioButtonZIP.Size = new Size(216, 24);
			radioButtonZIP.TabIndex = 1;
			radioButtonZIP.Text = "Graphics (ZIP)";
			// 
			// radioButtonJPEG
			// 
			radioButtonJPEG.Location = new Point(24, 28);
			radioButtonJPEG.Name = "radioButtonJPEG";
			radioButtonJPEG.Size = new Size(216, 24);
			radioButtonJPEG.TabIndex = 0;
			radioButtonJPEG.Text = "Photographs (JPEG)";
			// 
			// groupBoxImageRes
			// 
			groupBoxImageRes.Controls.Add(comboBoxResolution);
			groupBoxImageRes.Location = new Point(192, 408);
			groupBoxImageRes.Name = "groupBoxImageRes";
			groupBoxImageRes.Size = new Size(256, 72);
			groupBoxImageRes.TabIndex = 8;
			groupBoxImageRes.TabStop = false;
			groupBoxImageRes.Text = "Image Resolution";
			// 
			// comboBoxResolution
			// 
			comboBoxResolution.Location = new Point(24, 32);
			comboBoxResolution.Name = "comboBoxResolution";
			comboBoxResolution.Size = new Size(200, 25);
			comboBoxResolution.TabIndex = 0;
			comboBoxResolution.Text = "comboBox2";
			// 
			// FormSettings
			// 
			AutoScaleBaseSize = new Size(7, 18);
			ClientSize = new Size(522, 490);
			Controls.Add(groupBoxImageRes);
			Controls.Add(groupBoxImageCompType);
			Controls.Add(groupBoxCCWRotation);
			Controls.Add(groupBoxOutputSettings);
			Controls.Add(groupBoxGeneralSettings);
			Controls.Add(buttonAdvanced);
			Controls.Add(buttonHelp);
			Controls.Add(buttonCancel);
			Controls.Add(buttonContinue);
			Font = new Font("Arial", 9.0f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormSettings";
			Text = "Mirilix PDF Printer";
			groupBoxGeneralSettings.ResumeLayout(false);
			groupBoxOutputSettings.ResumeLayout(false);
			groupBoxCCWRotation.ResumeLayout(false);
			groupBoxImageCompType.ResumeLayout(false);
			groupBoxImageRes.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		#region Methods

		/// <summary>
		/// The first filter is always preselected; the method returns the chosen path, or an empty
		/// string when the user cancels.
		/// </summary>
		public string ShowSaveAsDialog(IWin32Window owner, string pFileName, string pFolder, string pExtFilter)
		{
			saveFileDialog.FileName = pFileName;
			saveFileDialog.Filter = pExtFilter;
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.InitialDirectory = pFolder;
			if(saveFileDialog.ShowDialog(owner) == DialogResult.OK)
				return saveFileDialog.FileName;
			return "";
		} // ShowSaveAsDialog

		public bool ProcessShow(IWin32Window pOwner, string pExeName)
		{
			bool result = false;
			try
			{
				// CreateSubKey opens or creates the per-user keys, so they exist on first run;
				// registry names are case-insensitive, so "V45" and "v45" reach the same path.
				RegistryKey _RegKey = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Brewery\\V45\\Printer Driver");
				RegistryKey _RegApps = Registry.CurrentUser.CreateSubKey("Software\\Mirilix Software\\Brewery\\v45\\Applications");
				// If either key is null, nothing runs and the method returns false.
				if(_RegKey != null && _RegApps != null)
				{
					string _PromptForSettings = (string) _RegKey.GetValue("PromptForSettings", "0");
					pbPsOrientationEnu _PsOrientation;
					pbCompressionEnu _ImageCompression;
					int _Resolution = 0;
					// Lowercased so each executable is looked up and stored under a single name.
					pExeName = pExeName.ToLower();
					string _JobOptions;
					RegistryKey _RegDefaultApps = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Brewery\\v45\\Applications");
					// Lookup order: with no exe name, the user's JobOptions value; otherwise the
					// user's per-app value, then the machine's per-app value; if that is still
					// empty, the machine key's unnamed default value, falling back to "Standard
					// Document.JobOptions".
					if(pExeName.Length == 0)
						_JobOptions = (string) _RegKey.GetValue("JobOptions");
					else
					{
						_JobOptions = (string) _RegApps.GetValue(pExeName);
						if(_JobOptions == null || _JobOptions.Length == 0)
							_JobOptions = (string) _RegDefaultApps.GetValue(pExeName);
					}
					if(_JobOptions == null || _JobOptions.Length == 0)
						_JobOptions = (string) _RegDefaultApps.GetValue("", "Standard Document.JobOptions");
					_RegDefaultApps.Close();

					// Only "1" shows the dialog; any other value, including the "0" default, takes
					// the silent path below.
					if(_PromptForSettings == "1")
					{
						checkBoxOpenInViewer.Checked = ((string) _RegKey.GetValue("OpenInViewer", "1")) != "0";
						checkBoxDeleteTempPsFile.Checked = ((string) _RegKey.GetValue("DeleteTargetPs", "1")) != "0";

						// The list holds "[Default]" first, followed by the subkey names of the
						// machine Resolutions key.
						comboBoxResolution.Items.Clear();
						comboBoxResolution.Items.Add("[Default]");
						RegistryKey _RegRes = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Brewery\\V45\\Resolutions");
						if(_RegRes != null)
						{
							string[] _Values = _RegRes.GetSubKeyNames();
							_RegRes.Close();
							foreach(string _Name in _Values)
								comboBoxResolution.Items.Add(_Name);
						}
						// Presets are the base names of the *.joboptions files in the settings
						// folder, listed after "[Default]" at index 0.
						comboBoxJobOptions.Items.Clear();
						comboBoxJobOptions.Items.Add("[Default]");
						string[] _Options = System.IO.Directory.GetFiles(Utilities.GetBrewerySettingsFolder(), "*.joboptions");
						foreach(string _Name in _Options)
							comboBoxJobOptions.Items.Add(Path.GetFileNameWithoutExtension(_Name));
						
						try
						{
							// A name that is not in the list leaves SelectedIndex at -1, so index
							// 0 is chosen instead. Changing the selection fires
							// comboBoxJobOptions_SelectedIndexChanged, which loads that preset's
							// values into the controls.
							if(_JobOptions.Length > 0)
								comboBoxJobOptions.SelectedItem = Path.GetFileNameWithoutExtension(_JobOptions);
							if(comboBoxJobOptions.SelectedIndex < 0)
								comboBoxJobOptions.SelectedIndex = 0;
						}
						catch(Exception)
						{
							comboBoxJobOptions.SelectedIndex = 0;       // first item will be [Default]
						}

						// The stored flag is the reverse of its name: "0" opens the advanced view,
						// while "1" or a missing value opens the basic view.
						if(((string) _RegKey.GetValue("ShowAdvanced", "1")) == "0")
							ShowAdvanced(true);
						else
							ShowAdvanced(false);

						// Continue and Cancel close the modal form through their DialogResult
						// properties.
						DialogResult _Result = this.ShowDialog(pOwner);
						if(_Result == DialogResult.OK)
						{
							string _Name;
							// "[Default]" is stored as an empty name; any other entry gets
							// ".joboptions" appended to form the file name.
							if(comboBoxJobOptions.Text == "[Default]")
								_Name = "";
							else
								_Name = comboBoxJobOptions.Text + ".joboptions";
							if(pExeName.Length > 0)
								_RegApps.SetValue(pExeName, _Name);
							// Always written, so the last choice also becomes the default used
							// when no exe name is given.
							_RegKey.SetValue("JobOptions", _Name);		// set application default
							_RegKey.SetValue("OpenInViewer", checkBoxOpenInViewer.Checked ? "1" : "0");
							_RegKey.SetValue("DeleteTargetPs", checkBoxDeleteTempPsFile.Checked ? "1" : "0");

							// The resolution is taken from the machine Resolutions value named by
							// the combo text, else from the text parsed as a number, else 600. For
							// example, "300" has no registry value, gives 0, then parses to 300;
							// "[Default]" fails both steps and becomes 600.
							_RegKey.SetValue("NamedResolution", comboBoxResolution.Text);
							_RegRes = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Brewery\\V45\\Resolutions");
							if(_RegRes != null)
							{
								_Resolution = int.Parse((string) _RegRes.GetValue(comboBoxResolution.Text, "0"));
								_RegRes.Close();
							}
							if(_Resolution == 0)
								int.TryParse(comboBoxResolution.Text.Trim(), out _Resolution);
							if(_Resolution == 0)
								_Resolution = 600;
							_RegKey.SetValue("DefaultResolution", _Resolution.ToString());
							// If no compression radio button is checked, Default is used.
							if(radioButtonJPEG.Checked)
								_ImageCompression = pbCompressionEnu.JPEG;
							else if(radioButtonZIP.Checked)
								_ImageCompression = pbCompressionEnu.Flate;
							else
								_ImageCompression = pbCompressionEnu.Default;
							_RegKey.SetValue("DefaultCompression", ((int) _ImageCompression).ToString());

							// The "[Default]" radio button, or none checked, maps to the Default
							// orientation.
							if(radioButtonCCW0.Checked)
								_PsOrientation = pbPsOrientationEnu.Orientation0;
							else if(radioButtonCCW90.Checked)
								_PsOrientation = pbPsOrientationEnu.Orientation90;
							else if(radioButtonCCW180.Checked)
								_PsOrientation = pbPsOrientationEnu.Orientation180;
							else if(radioButtonCCW270.Checked)
								_PsOrientation = pbPsOrientationEnu.Orientation270;
							else if(radioButtonCCWAuto.Checked)
								_PsOrientation = pbPsOrientationEnu.Auto;
							else
								_PsOrientation = pbPsOrientationEnu.Default;
							_RegKey.SetValue("DefaultOrientation", ((int) _PsOrientation).ToString());

							// Any height at or below BASIC_HEIGHT counts as the basic view and is
							// stored as "1".
							_RegKey.SetValue("ShowAdvanced", (this.Height <= BASIC_HEIGHT) ? "1" : "0");
							// Only a named preset file is rewritten; choosing "[Default]" leaves
							// every file untouched.
							if(_Name.Length > 0)
								SaveJobOptions(_Name, _PsOrientation, _ImageCompression, _Resolution);
							result = true;
						}
						else
							result = false;
					}
					else
					{
						// The silent path writes the resolved preset name, which may have come
						// from the machine defaults, back to the user keys. It then copies the
						// values parsed from that file into the registry.
						if(pExeName.Length > 0)
							_RegApps.SetValue(pExeName, _JobOptions);
						_RegKey.SetValue("JobOptions", _JobOptions);		// set application default
						ParseJobOptions(_JobOptions, out _PsOrientation, out _ImageCompression, out _Resolution);
						_RegKey.SetValue("DefaultOrientation", ((int) _PsOrientation).ToString());
						_RegKey.SetValue("DefaultCompression", ((int) _ImageCompression).ToString());
						_RegKey.SetValue("DefaultResolution", _Resolution.ToString());
						result = true;
					}
					
					_RegApps.Close();
					_RegKey.Close();
				}
			}
			catch(Exception)
			{
				// Any exception, whether from the registry, the file system or parsing, makes the
				// result false.
				result = false;
			}
			return result;
		} // ProcessShow

		/// <summary>
		/// Outputs start at Default, Default and 0. The file is the settings folder plus the base
		/// name plus ".joboptions", so "Standard Document.JobOptions" and "Standard Document" open
		/// the same file. If the file is missing, or a value is absent or not a number, the method
		/// returns the values parsed so far.
		/// </summary>
		public void ParseJobOptions(string pJobOptions, out pbPsOrientationEnu pOrient, out pbCompressionEnu pCompress, out int pResolution) 
		{
			pOrient = pbPsOrientationEnu.Default;
			pCompress = pbCompressionEnu.Default;
			pResolution = 0;
			try
			{
				string _File = Utilities.GetBrewerySettingsFolder() + @"\" + Path.GetFileNameWithoutExtension(pJobOptions) + ".joboptions";
				StreamReader _Reader = new StreamReader(_File, Encoding.ASCII);
				if(_Reader != null)
				{
					String _Data = _Reader.ReadToEnd();
					_Reader.Close();
					// "%ImageCompression 0"
					// "%Orientation 0"
					// "%DownSampleResolution 600"
					int _StartPos = 0;
					int _EndPos = 0;
					_StartPos = _Data.IndexOf(KEY_IMAGE_COMPRESSION);
					// Each value is the text between the end of the key and the next carriage
					// return, trimmed and parsed. For example, "%DownSampleResolution 600\r\n"
					// gives " 600", which becomes 600. Without a '\r' after the key, Substring
					// throws and the remaining keys are skipped.
					if(_StartPos > -1)
					{
						_StartPos += KEY_IMAGE_COMPRESSION.Length;
						_EndPos = _Data.IndexOf('\r', _StartPos);
						pCompress = (pbCompressionEnu) (int.Parse(_Data.Substring(_StartPos, _EndPos - _StartPos).Trim()));
					}
					_StartPos = _Data.IndexOf(KEY_ORIENTATION);
					if(_StartPos > -1)
					{
						_StartPos += KEY_ORIENTATION.Length;
						_EndPos = _Data.IndexOf('\r', _StartPos);
						pOrient = (pbPsOrientationEnu) (int.Parse(_Data.Substring(_StartPos, _EndPos - _StartPos).Trim()));
					}
					_StartPos = _Data.IndexOf(KEY_RESOLUTION);
					if(_StartPos > -1)
					{
						_StartPos += KEY_RESOLUTION.Length;
						_EndPos = _Data.IndexOf('\r', _StartPos);
						pResolution = int.Parse(_Data.Substring(_StartPos, _EndPos - _StartPos).Trim());
					}
				}
			}
			catch(Exception )
			{
			}
		} // ParseJobOptions

		/// <summary>
		/// Only lines that already contain a key are replaced, as "key value"; keys missing from
		/// the file are not added. Every error is swallowed.
		/// </summary>
		public void SaveJobOptions(string pJobOptions, pbPsOrientationEnu pOrient, pbCompressionEnu pCompress, int pResolution)
		{
			try
			{
				string _File = Utilities.GetBrewerySettingsFolder() + @"\" + Path.GetFileNameWithoutExtension(pJobOptions) + ".joboptions";
				StreamReader _Reader = new StreamReader(_File, Encoding.ASCII);
				if(_Reader != null)
				{
					String _Data = _Reader.ReadToEnd();
					_Reader.Close();
					// For example, "a\r\nb\r\n" becomes "a\rb\r", then "a\rb", then ["a","b"];
					// trimming the trailing '\r' keeps an empty last line from being written.
					String[] _Lines = _Data.Replace("\r\n", "\r").TrimEnd('\r').Split('\r');
					// The file is truncated only after it has been fully read and closed.
					StreamWriter _Writer = new StreamWriter(_File, false, Encoding.ASCII);
					if(_Writer == null)
						return;
					for(int i = 0; i < _Lines.Length; i++)
					{
						if(_Lines[i].IndexOf(KEY_IMAGE_COMPRESSION) > -1)
							_Lines[i] = KEY_IMAGE_COMPRESSION + " " + (int) pCompress;
						if(_Lines[i].IndexOf(KEY_ORIENTATION) > -1)
							_Lines[i] = KEY_ORIENTATION + " " + (int) pOrient;
						if(_Lines[i].IndexOf(KEY_RESOLUTION) > -1)
							_Lines[i] = KEY_RESOLUTION + " " + pResolution;
						// Every line loses its trailing whitespace when it is written back.
						_Writer.WriteLine(_Lines[i].TrimEnd());
					}
					_Writer.Close();
				}
			}
			catch(Exception )
			{
			}
		} // SaveJobOptions

		#endregion
		#region Constants

		/// <summary>
		/// These values set the form height and also act as the flag for the advanced view.
		/// </summary>
		private int BASIC_HEIGHT = 288;
		private int ADVANCED_HEIGHT = 520;
		/// <summary>
		/// Keys match as substrings anywhere in the file text or in a line, not only at the start.
		/// </summary>
		private const string KEY_IMAGE_COMPRESSION	= "%ImageCompression";
		private const string KEY_ORIENTATION		= "%Orientation";
		private const string KEY_RESOLUTION			= "%DownSampleResolution";

		#endregion 
		#region Events

		private void buttonAdvanced_Click(object sender, System.EventArgs e)
		{
			// Toggles the view: a basic-height form expands, and an advanced-height form
			// collapses.
			ShowAdvanced(this.Height <= BASIC_HEIGHT);
		}

		private void ShowAdvanced(bool pShow)
		{
			groupBoxCCWRotation.Visible = pShow;
			groupBoxImageRes.Visible = pShow;
			groupBoxImageCompType.Visible = pShow;
			buttonAdvanced.Text = pShow ? "Hide" : "Advanced...";
			// This height is what buttonAdvanced_Click and ProcessShow later read back as the view
			// state.
			this.Height = pShow ? ADVANCED_HEIGHT : BASIC_HEIGHT;
		} // ShowAdvanced

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			// The help file path comes from the machine key; if that key is missing, clicking Help
			// does nothing.
			RegistryKey _Config = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\Brewery\\V45\\");
			if(_Config != null)
			{
				string _HelpFile = (string) _Config.GetValue("HelpFile");
				_Config.Close();
				Help.ShowHelp(this, _HelpFile, HelpNavigator.Topic, "html\\hs0.htm");
			}
		}

		private void comboBoxJobOptions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A null selection becomes an empty string; when no matching file can be read,
			// ParseJobOptions returns its defaults.
			string _JobOpt = Convert.ToString(comboBoxJobOptions.SelectedItem);
			pbPsOrientationEnu _Orient;
			pbCompressionEnu _Compress;
			int _Resolution;
			ParseJobOptions(_JobOpt, out _Orient, out _Compress, out _Resolution);
			// Any orientation value not listed here checks the "[Default]" radio button.
			switch(_Orient)
			{
				case pbPsOrientationEnu.Orientation0:
					radioButtonCCW0.Checked = true;
					break;
				case pbPsOrientationEnu.Orientation90:
					radioButtonCCW90.Checked = true;
					break;
				case pbPsOrientationEnu.Orientation180:
					radioButtonCCW180.Checked = true;
					break;
				case pbPsOrientationEnu.Orientation270:
					radioButtonCCW270.Checked = true;
					break;
				case pbPsOrientationEnu.Auto:
					radioButtonCCWAuto.Checked = true;
					break;
				default:
					radioButtonCCWDefault.Checked = true;
					break;
			}
			switch(_Compress)
			{
				case pbCompressionEnu.JPEG:
					radioButtonJPEG.Checked = true;
					break;
				case pbCompressionEnu.Flate:
					radioButtonZIP.Checked = true;
					break;
				default:
					radioButtonDefault.Checked = true;
					break;
			}
			// If the resolution is not already in the list, for example 0 when nothing was parsed,
			// it is appended and selected.
			int _Index = comboBoxResolution.Items.IndexOf(_Resolution.ToString());
			if(_Index > -1)
				comboBoxResolution.SelectedIndex = _Index;
			else
			{
				comboBoxResolution.Items.Add(_Resolution.ToString());
				comboBoxResolution.SelectedIndex = comboBoxResolution.Items.Count - 1;
			}

		}

		#endregion

		#region Fields

		private ComboBox comboBoxJobOptions;
		private Label labelAppPresets;
		private Button buttonAdvanced;
		private Button buttonHelp;
		private Button buttonContinue;
		private Button buttonCancel;
		private GroupBox groupBoxGeneralSettings;
		private GroupBox groupBoxOutputSettings;
		private CheckBox checkBoxOpenInViewer;
		private CheckBox checkBoxDeleteTempPsFile;
		private GroupBox groupBoxCCWRotation;
		private GroupBox groupBoxImageCompType;
		private GroupBox groupBoxImageRes;
		private RadioButton radioButtonCCWAuto;
		private RadioButton radioButtonCCW0;
		private RadioButton radioButtonCCW90;
		private RadioButton radioButtonCCW180;
		private RadioButton radioButtonCCW270;
		private RadioButton radioButtonCCWDefault;
		private RadioButton radioButtonJPEG;
		private RadioButton radioButtonZIP;
		private RadioButton radioButtonDefault;
		private ComboBox comboBoxResolution;
		private System.ComponentModel.Container components = null;

		#endregion
	}
}
