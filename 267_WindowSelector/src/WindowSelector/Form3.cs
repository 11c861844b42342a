namespace WindowSelector {

	using System;
	using System.IO;
	using System.Windows.Forms;

	using Mirilix.Hydra.Job.WindowHandler;
	using Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses;

	/// <summary>
	/// Asks what to do with the window picked on screen: the program it belongs to (its executable
	/// name, filled in from the window), the macro to add the action to, the interaction (an
	/// ActionType name) and the keys to send for a key entry. Closes with OK or Cancel.
	/// </summary>
	public class Form3 : Form {

		private TextBox textBoxApplication;
		private TextBox textBoxMacro;
		private ComboBox comboBoxInteraction;
		private TextBox textBoxText;
		private Button buttonOK;
		private Button buttonCancel;
		private Window window;

		public Form3() {
			textBoxApplication = new TextBox();
			textBoxMacro = new TextBox();
			comboBoxInteraction = new ComboBox();
			textBoxText = new TextBox();
			buttonOK = new Button();
			buttonCancel = new Button();
			SuspendLayout();
			AddRow("Application:", textBoxApplication, 12);
			AddRow("Macro:", textBoxMacro, 40);
			AddRow("Interaction:", comboBoxInteraction, 68);
			AddRow("Keys to send:", textBoxText, 96);
			comboBoxInteraction.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxInteraction.Items.AddRange(Enum.GetNames(typeof(ActionType)));
			comboBoxInteraction.SelectedIndex = 0;
			buttonOK.Text = "OK";
			buttonOK.Location = new System.Drawing.Point(116, 130);
			buttonOK.Click += new EventHandler(buttonOK_Click);
			buttonCancel.Text = "Cancel";
			buttonCancel.Location = new System.Drawing.Point(197, 130);
			buttonCancel.Click += new EventHandler(buttonCancel_Click);
			Controls.Add(buttonOK);
			Controls.Add(buttonCancel);
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			ClientSize = new System.Drawing.Size(284, 165);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Text = "Window Action";
			ResumeLayout(false);
		}

		private void AddRow(string label, Control control, int top) {
			Label l = new Label();
			l.Text = label;
			l.Location = new System.Drawing.Point(12, top + 3);
			l.Size = new System.Drawing.Size(80, 20);
			control.Location = new System.Drawing.Point(96, top);
			control.Size = new System.Drawing.Size(176, 20);
			Controls.Add(l);
			Controls.Add(control);
		}

		/// <summary>
		/// The picked window; its program's file name becomes the application name.
		/// </summary>
		public Window Window {
			get { return window; }
			set {
				window = value;
				string exe = value == null ? null : value.ExecutableName;
				textBoxApplication.Text = exe == null ? "" : Path.GetFileName(exe);
			}
		}

		public string ApplicationName {
			get { return textBoxApplication.Text; }
		}

		public string MacroName {
			get { return textBoxMacro.Text; }
		}

		public string Interaction {
			get { return comboBoxInteraction.Text; }
		}

		public string TextToSend {
			get { return textBoxText.Text; }
		}

		private void buttonOK_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.OK;
			Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
