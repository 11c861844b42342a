/*
 * Presents a drop-down list of caller-supplied objects for one of three choices (page size, plot
 * style or job options) and returns the pick as text, as index or as the object itself. The
 * constructor fills the list in the given order and preselects the first entry. The selection type
 * only changes the two label texts.
 */
namespace SelviDex.GUI;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;

/// <summary>
/// Summary description for SelectionForm.
/// </summary>
public class SelectionForm : Form
{
    #region Class members

    private Label labelDescription;
    private Label labelCaption;
    private Button buttonOK;
    private Button buttonCancel;
    private ComboBox comboBoxData;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private Container components = null;

    #endregion

    #region Constructor

    public SelectionForm(ArrayList pObjects, SelectionTypeEnu pSelectionType)
	{
		this.InitializeComponent();
		this.LocalizeTextContent();
        // Runs after LocalizeTextContent, so the brand's medium company name replaces the
        // localized title; swapping the two calls would undo this.
        this.Text = UtilitiesFactory.Worker.GetBrand().CompanyNameMedium;

        // Each known selection type replaces both localized labels, and any other value keeps the
        // defaults from LocalizeTextContent.
        switch(pSelectionType)
		{
			case SelectionTypeEnu.pbPageSize:
                labelDescription.Text = CoreLoc.Translated.PaperSizeDescription;
                labelCaption.Text = CoreLoc.Translated.PaperSizeCaption;
                break;

			case SelectionTypeEnu.pbPlotStyle:
                labelDescription.Text = CoreLoc.Translated.PlotStyleDescription;
                labelCaption.Text = CoreLoc.Translated.PlotStyleCaption;
                break;

			case SelectionTypeEnu.pbJobOpts:
                labelDescription.Text = CoreLoc.Translated.JobOptsDescription;
                labelCaption.Text = CoreLoc.Translated.JobOptsCaption;
                break;
		}

		foreach(object o in pObjects)
		{
			this.comboBoxData.Items.Add(o);
		}

        // pObjects must hold at least one item. With the DropDownList style, setting Text selects
        // the item whose text matches the first object's ToString.
        this.comboBoxData.Text = pObjects[0].ToString();
	}

	#endregion

	#region Properties

	public string SelectedText
	{
		get 
		{  
			return this.comboBoxData.Text; 
		}
	}

	public int SelectedIndex
	{
		get 
		{ 
			// Is -1 when no item is selected, and SelectedObject's Items lookup then throws
			// ArgumentOutOfRangeException.
			return this.comboBoxData.SelectedIndex; 
		}
	}

	public object SelectedObject
	{
		get 
		{ 
			// Returns the object as it was passed in, not its text, so callers can cast it back to
			// the type they supplied.
			return this.comboBoxData.Items[this.SelectedIndex];
		}
	}

	#endregion

	#region Dispose

	protected override void Dispose( bool disposing )
	{
		if(disposing)
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	#endregion
		
	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectionForm));
                this.comboBoxData = new ComboBox();
                this.labelDescription = new Label();
                this.labelCaption = new Label();
                this.buttonOK = new Button();
                this.buttonCancel = new Button();
                base.SuspendLayout();
                this.comboBoxData.DropDownStyle = ComboBoxStyle.DropDownList;
                resources.ApplyResources(this.comboBoxData, "comboBoxData");
                this.comboBoxData.Name = "comboBoxData";
                resources.ApplyResources(this.labelDescription, "labelDescription");
                this.labelDescription.Name = "labelDescription";
                resources.ApplyResources(this.labelCaption, "labelCaption");
                this.labelCaption.Name = "labelCaption";
                this.buttonOK.DialogResult = DialogResult.OK;
                resources.ApplyResources(this.buttonOK, "buttonOK");
                this.buttonOK.Name = "buttonOK";
                this.buttonCancel.DialogResult = DialogResult.Cancel;
                resources.ApplyResources(this.buttonCancel, "buttonCancel");
                this.buttonCancel.Name = "buttonCancel";
                this.AcceptButton = this.buttonOK;
                resources.ApplyResources(this, "$this");
                this.CancelButton = this.buttonCancel;
                base.Controls.Add(this.buttonCancel);
                base.Controls.Add(this.buttonOK);
                base.Controls.Add(this.labelCaption);
                base.Controls.Add(this.labelDescription);
                base.Controls.Add(this.comboBoxData);
                base.FormBorderStyle = FormBorderStyle.FixedDialog;
                base.MaximizeBox = false;
                base.MinimizeBox = false;
                base.Name = "SelectionForm";
                base.ShowInTaskbar = false;
                base.ResumeLayout(false);
        }
        #endregion

        private void LocalizeTextContent()
        {
            this.Text               = CoreLoc.Translated.CommandGroupTitle;
            this.labelCaption.Text  = CoreLoc.Translated.LabelCaption_SelectionForm;
            this.labelDescription.Text = CoreLoc.Translated.LabelVersion_AboutForm;
            this.buttonOK.Text      = CoreLoc.Translated.M_oButtonOK;
            this.buttonCancel.Text  = CoreLoc.Translated.ButtonCancel;
        }
}
