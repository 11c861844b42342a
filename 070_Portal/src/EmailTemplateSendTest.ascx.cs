/*
 * Builds a form for test-sending an email template. Each load reads the template ID from the etid
 * request parameter and loads that template. It then adds a table row with a label and a text box
 * for every distinct placeholder name. On Send, placeholder names are paired by position with the
 * text box values and passed to the dispatcher along with the name typed into txtTemplateName. A
 * non-zero error code shows the returned message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public class emailtemplatesendtest : System.Web.UI.UserControl
{
    /// <summary>
    /// Becomes -1 when etid is present but not a number, because the conversion error is swallowed;
    /// a missing etid becomes 0, since Convert.ToInt32 returns 0 for a null string.
    /// </summary>
    public int m_iEmailTemplateID = -1;
    private EmailDispatcher emaildispatcher;
    /// <summary>
    /// Parallel to parameters: the text box at index i holds the value for the placeholder at index
    /// i, and btnSend_Click depends on that pairing.
    /// </summary>
    private List<TextBox> textboxes;
    private List<string> parameters;

    protected Label lblFormMailParams;
    protected PlaceHolder controls;
    protected TextBox txtTemplateName;
    protected Button btnSend;
    protected Label lblErrorMessage;


    /// <summary>
    /// Runs on postbacks too, so the dynamic text boxes exist again before the click handler reads
    /// their posted text.
    /// </summary>
    protected void Page_Load( object sender, EventArgs e )
    {
        string strUserTypeID = Request.Params["etid"];

        StudioData dataUtility = new StudioData( "Mirilix-Studio/1.0" );

        int iError = 0;
        string sError = string.Empty;

        try
        {
            m_iEmailTemplateID = Convert.ToInt32( strUserTypeID );
        }
        catch { }

        EmailTemplateData results = null;
        results = dataUtility.GetEmailTemplateByID( m_iEmailTemplateID, out iError, out sError );

        emaildispatcher = new EmailDispatcher();
        // Distinct gives each placeholder a single box and keeps the dictionary built in
        // btnSend_Click free of duplicate keys.
        parameters = results.GetParameters().Distinct().ToList();
        textboxes = new List<TextBox>();

        foreach (string p in parameters)
        {
            Label lblName = new Label();
            lblName.Text = p;
            lblName.Width = 150;
            lblName.CssClass = "smalltext";

            TextBox txtName = new TextBox();
            // Each box starts with the placeholder wrapped in percent signs (Name shows %Name%),
            // so an untouched field sends that text.
            txtName.Text = "%" + p + "%";
            txtName.Width = 200;
            txtName.CssClass = "smalltext";

            this.textboxes.Add( txtName );
            this.controls.Controls.Add( new LiteralControl( "<tr>" ) );
            this.controls.Controls.Add( new LiteralControl( "<td>" ) );
            this.controls.Controls.Add( lblName );
            this.controls.Controls.Add( new LiteralControl( "</td><td>" ) );
            this.controls.Controls.Add( txtName );
            this.controls.Controls.Add( new LiteralControl( "</td>" ) );
            this.controls.Controls.Add( new LiteralControl( "</tr>" ) );
        }
    }


    protected void btnSend_Click( object sender, EventArgs e )
    {
        int errorCode;
        string errorMessage;

        Dictionary<string, string> dict = new Dictionary<string, string>();
        
        for (int index = 0; index < this.parameters.Count; index++)
        {
            dict.Add( this.parameters[index], this.textboxes[index].Text );
        }

        emaildispatcher.SendTemplateEmail( m_iEmailTemplateID, this.txtTemplateName.Text, dict, out errorCode, out errorMessage );

        if (errorCode != 0)
        {
            this.lblErrorMessage.Visible = true;
            this.lblErrorMessage.Text = errorMessage;
        }
        else
        {
            this.lblErrorMessage.Visible = false;
            this.lblErrorMessage.Text = string.Empty;
        }
    }
}
