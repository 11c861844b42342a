using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities;
using Mirilix;
using Mirilix.StampEditor.Properties;


namespace Mirilix.StampEditor
{
	/// <summary>
	/// Class that implement the user interface for the gradient colors dialog box.
	/// </summary>
	public class FormSetGradient  : System.Windows.Forms.Form
	{
		#region Variables Declaration

        private System.Windows.Forms.GroupBox groupBoxSelectColors;
        private System.Windows.Forms.Label labelColor1;
        private System.Windows.Forms.Label labelColor2;
        private System.Windows.Forms.Button buttonSelectLine;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonHelp;
        /// <summary>
        /// Its resource key and Name are "buttonOK", which differ in case from this field name. The
        /// layout comes from the resources under that key.
        /// </summary>
        private System.Windows.Forms.Button buttonOk;
        private Button buttonColor2;
        private Button buttonColor1;
        private ColorDialog colorDialog1;
        private Label labelInformation;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// Constructor.
		/// </summary>
		public FormSetGradient()
		{
			// Closing results are OK and Cancel from their buttons, and Retry from
			// buttonSelectLine; the caller tells them apart by the ShowDialog result.
			// InitializeComponent sets no AcceptButton or CancelButton.
			InitializeComponent();
		}

		/// <summary>
		/// Cleans any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is never assigned in this class, so the null check skips it and
			// base.Dispose releases the child controls.
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code

		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSetGradient));
            this.groupBoxSelectColors = new System.Windows.Forms.GroupBox();
            this.buttonColor2 = new System.Windows.Forms.Button();
            this.buttonColor1 = new System.Windows.Forms.Button();
            this.labelColor2 = new System.Windows.Forms.Label();
            this.labelColor1 = new System.Windows.Forms.Label();
            this.labelInformation = new System.Windows.Forms.Label();
            this.buttonSelectLine = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.groupBoxSelectColors.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSelectColors
            // 
            this.groupBoxSelectColors.AccessibleDescription = null;
            this.groupBoxSelectColors.AccessibleName = null;
            resources.ApplyResources(this.groupBoxSelectColors, "groupBoxSelectColors");
            this.groupBoxSelectColors.BackgroundImage = null;
            this.groupBoxSelectColors.Controls.Add(this.buttonColor2);
            this.groupBoxSelectColors.Controls.Add(this.buttonColor1);
            this.groupBoxSelectColors.Controls.Add(this.labelColor2);
            this.groupBoxSelectColors.Controls.Add(this.labelColor1);
            this.groupBoxSelectColors.Font = null;
            this.groupBoxSelectColors.Name = "groupBoxSelectColors";
            this.groupBoxSelectColors.TabStop = false;
            // 
            // buttonColor2
            // 
            this.buttonColor2.AccessibleDescription = null;
            this.buttonColor2.AccessibleName = null;
            resources.ApplyResources(this.buttonColor2, "buttonColor2");
            this.buttonColor2.BackgroundImage = null;
            this.buttonColor2.Font = null;
            this.buttonColor2.Name = "buttonColor2";
            this.buttonColor2.Click += new System.EventHandler(this.buttonColor2_Click);
            // 
            // buttonColor1
            // 
            this.buttonColor1.AccessibleDescription = null;
            this.buttonColor1.AccessibleName = null;
            resources.ApplyResources(this.buttonColor1, "buttonColor1");
            this.buttonColor1.BackgroundImage = null;
            this.buttonColor1.Font = null;
            this.buttonColor1.Name = "buttonColor1";
            this.buttonColor1.Click += new System.EventHandler(this.buttonColor1_Click);
            // 
            // labelColor2
            // 
            this.labelColor2.AccessibleDescription = null;
            this.labelColor2.AccessibleName = null;
            resources.ApplyResources(this.labelColor2, "labelColor2");
            this.labelColor2.Font = null;
            this.labelColor2.Name = "labelColor2";
            // 
            // labelColor1
            // 
            this.labelColor1.AccessibleDescription = null;
            this.labelColor1.AccessibleName = null;
            resources.ApplyResources(this.labelColor1, "labelColor1");
            this.labelColor1.Font = null;
            this.labelColor1.Name = "labelColor1";
            // 
            // labelInformation
            // 
            this.labelInformation.AccessibleDescription = null;
            this.labelInformation.AccessibleName = null;
            resources.ApplyResources(this.labelInformation, "labelInformation");
            this.labelInformation.Font = null;
            this.labelInformation.Name = "labelInformation";
            // 
            // buttonSelectLine
            // 
            this.buttonSelectLine.AccessibleDescription = null;
            this.buttonSelectLine.AccessibleName = null;
            resources.ApplyResources(this.buttonSelectLine, "buttonSelectLine");
            this.buttonSelectLine.BackgroundImage = null;
            this.buttonSelectLine.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.buttonSelectLine.Font = null;
            this.buttonSelectLine.Name = "buttonSelectLine";
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = null;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonHelp
            // 
            this.buttonHelp.AccessibleDescription = null;
            this.buttonHelp.AccessibleName = null;
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.BackgroundImage = null;
            this.buttonHelp.Font = null;
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.AccessibleDescription = null;
            this.buttonOk.AccessibleName = null;
            resources.ApplyResources(this.buttonOk, "buttonOK");
            this.buttonOk.BackgroundImage = null;
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Font = null;
            this.buttonOk.Name = "buttonOK";
            // 
            // FormSetGradient
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSelectLine);
            this.Controls.Add(this.labelInformation);
            this.Controls.Add(this.groupBoxSelectColors);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "FormSetGradient";
            this.ShowInTaskbar = false;
            this.groupBoxSelectColors.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion

		#endregion
        
		#region Functions / Events handling
        /// <summary>
        /// Gets or sets the first gradient color
        /// </summary>
        public Color Color1
        {
            // The colour is held only in the button's BackColor. Setting it updates the shown
            // swatch and the value read back after the dialog closes.
            get
            {
                return this.buttonColor1.BackColor;
            }
            set
            {
                this.buttonColor1.BackColor = value;
            }
        }


        /// <summary>
        /// Gets or sets the second gradient color
        /// </summary>
        public Color Color2
        {
            // Same storage rule as Color1, using buttonColor2.
            get
            {
                return this.buttonColor2.BackColor;
            }
            set
            {
                this.buttonColor2.BackColor = value;
            }
        }

        /// <summary>
        /// Event triggered when the color 1 button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColor1_Click(Object sender, System.EventArgs e)
        {
            // One ColorDialog serves both buttons, so it is preloaded with this button's colour
            // each time. Only OK replaces the colour.
            this.colorDialog1.Color = this.buttonColor1.BackColor;
            DialogResult result = this.colorDialog1.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                this.buttonColor1.BackColor = this.colorDialog1.Color;
            }
        }

        /// <summary>
        /// Event triggered when the color 2 button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonColor2_Click(Object sender, System.EventArgs e)
        {
            // Same rule as for the first colour: preload from buttonColor2, and replace its colour
            // only on OK.
            this.colorDialog1.Color = this.buttonColor2.BackColor;
            DialogResult result = this.colorDialog1.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                this.buttonColor2.BackColor = this.colorDialog1.Color;
            }
        }

        /// <summary>
        /// Event triggered when the Help button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Any exception from showing help is swallowed, so the dialog stays open.
                FormStampEditor.bbMsgBox.ShowHelp(this, 16);
            }
            catch (Exception )
            {
            }
        }
        #endregion

    }

}

namespace Mirilix.StampEditor.Properties
{
    /// <summary>
    /// Strongly typed access to the Mirilix.StampEditor.Properties.Resources table. Each property
    /// looks up one string by its key in the current Culture.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Resources are generated by tools.")]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use without a lock. Two threads may each build a manager; they
                // are equivalent, and the last one stored is kept.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's namespace-qualified name.
                    // If the namespace or the resource file is renamed without it, GetString
                    // throws MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mirilix.StampEditor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                // Null means lookups use the calling thread's CurrentUICulture.
                return resourceCulture;
            }
            set
            {
                // The field is static, so this sets the culture for every lookup through this
                // class on all threads.
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string for the image import file filter.
        /// </summary>
        internal static string FileImport_File_Filter
        {
            get
            {
                // The property name differs from its resource key "ImportImageFileFilter". Rename
                // the key only together with this string, because GetString returns null for a key
                // that is not in the table.
                return Resources.ResourceManager.GetString("ImportImageFileFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select color on the page.
        /// </summary>
        internal static string InfoEyeDropper
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoEyeDropper", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Press F1 for more detailed help.
        /// </summary>
        internal static string InfoForHelp
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoForHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Draw using the pencil on the page.
        /// </summary>
        internal static string InfoPencilDrawing
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoPencilDrawing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select first control point of curve on the page.
        /// </summary>
        internal static string InfoSelectingControlPoint1OfCurve
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingControlPoint1OfCurve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select second control point of curve on the page.
        /// </summary>
        internal static string InfoSelectingControlPoint2OfCurve
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingControlPoint2OfCurve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select first starting point for curve on the page.
        /// </summary>
        internal static string InfoSelectingPoint1OfCurve
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingPoint1OfCurve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select center of ellipse on the page.
        /// </summary>
        internal static string InfoSelectingPoint1OfEllipse
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingPoint1OfEllipse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select first point for gradient on the page.
        /// </summary>
        internal static string InfoSelectingPoint1OfGradient
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingPoint1OfGradient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select start of line on the page.
        /// </summary>
        internal static string InfoSelectingPoint1OfLine
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingPoint1OfLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select upper left corner of rectangle on the page.
        /// </summary>
        internal static string InfoSelectingPoint1OfRectangle
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingPoint1OfRectangle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select second ending point for curve on the page.
        /// </summary>
        internal static string InfoSelectingPoint2OfCurve
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingPoint2OfCurve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select semimajor axis (x-axis) of ellipse on the page.
        /// </summary>
        internal static string InfoSelectingPoint2OfEllipse
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingPoint2OfEllipse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select second point for gradient on the page.
        /// </summary>
        internal static string InfoSelectingPoint2OfGradient
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingPoint2OfGradient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select end of line on the page.
        /// </summary>
        internal static string InfoSelectingPoint2OfLine
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingPoint2OfLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select lower right corner of rectangle on the page.
        /// </summary>
        internal static string InfoSelectingPoint2OfRectangle
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectingPoint2OfRectangle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Left click for points of polygon on the page, Right click to finish polygon creation.
        /// </summary>
        internal static string InfoSelectPointsForPolygon
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectPointsForPolygon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select point to place stamp on the page.
        /// </summary>
        internal static string InfoSelectPointToPlaceStamp
        {
            get
            {
                return Resources.ResourceManager.GetString("InfoSelectPointToPlaceStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to save the modification(s) to this stamp?.
        /// </summary>
        internal static string MsgSaveChanges
        {
            get
            {
                return Resources.ResourceManager.GetString("MsgSaveChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reviewers 2008.
        /// </summary>
        internal static string MsgTitleSaveChanges
        {
            get
            {
                return Resources.ResourceManager.GetString("MsgTitleSaveChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can not delete history item.
        /// </summary>
        internal static string SE_COULD_NOT_DELETE_HISTORY_ITEM
        {
            get
            {
                return Resources.ResourceManager.GetString("SE_COULD_NOT_DELETE_HISTORY_ITEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Can not save file.
        /// </summary>
        internal static string SE_COULD_NOT_SAVE_FILE
        {
            get
            {
                return Resources.ResourceManager.GetString("SE_COULD_NOT_SAVE_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text must be entered before selecting two points.
        /// </summary>
        internal static string SE_ENTER_TEXT_BEFORE_SELECTING
        {
            get
            {
                return Resources.ResourceManager.GetString("SE_ENTER_TEXT_BEFORE_SELECTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error loading stamps.
        /// </summary>
        internal static string SE_ERROR_LOADING_STAMP
        {
            get
            {
                return Resources.ResourceManager.GetString("SE_ERROR_LOADING_STAMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image not found.
        /// </summary>
        internal static string SE_IMAGE_NOT_FOUND
        {
            get
            {
                return Resources.ResourceManager.GetString("SE_IMAGE_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stamp size must be between 0" and 24".
        /// </summary>
        internal static string SE_INVALID_DIMENSIONS
        {
            get
            {
                // FormStampAttributes passes this key as the literal "SE_INVALID_DIMENSIONS" to
                // FormStampEditor.MsgBox, so the name must stay in step. The 0 to 24 inch range in
                // the text matches the check in buttonOk_Click (above 0, at most 1728 px).
                return Resources.ResourceManager.GetString("SE_INVALID_DIMENSIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected file is not a valid image.
        /// </summary>
        internal static string SE_INVALID_IMAGE
        {
            get
            {
                return Resources.ResourceManager.GetString("SE_INVALID_IMAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Stamp.
        /// </summary>
        internal static string TitleNewStamp
        {
            get
            {
                return Resources.ResourceManager.GetString("TitleNewStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stamp Attributes.
        /// </summary>
        internal static string TitleStampAttributes
        {
            get
            {
                return Resources.ResourceManager.GetString("TitleStampAttributes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Untitled.
        /// </summary>
        internal static string Untitled
        {
            get
            {
                return Resources.ResourceManager.GetString("Untitled", resourceCulture);
            }
        }
    }
}
