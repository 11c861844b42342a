/*
 * Shows one email record, chosen by the emid request parameter, in a set of labels, or swaps in a
 * no-data panel when no record matches. On a first load it reads the email through a
 * StudioDbContext, looks up the related session row for its public ID and decodes the stored error
 * bytes into text.
 */
using System;
using System.Linq;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data;

public class Controls_emaildata : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.Panel panelData;
    protected System.Web.UI.WebControls.Label lblUserEmail;
    protected System.Web.UI.WebControls.Label lblEmailTemplate;
    protected System.Web.UI.WebControls.Label lblSessionID;
    protected System.Web.UI.WebControls.Label lblCreated;
    protected System.Web.UI.WebControls.Label lblLastUpdated;
    protected System.Web.UI.WebControls.Label lblStatus;
    protected System.Web.UI.WebControls.Label lblPriority;
    protected System.Web.UI.WebControls.Label lblErrorMessage;
    protected System.Web.UI.WebControls.Panel panelNoData;

    protected void Page_Load(object sender, EventArgs e)
    {
        string emailValue = Request.Params["emid"];
        // Stays -1 if the conversion throws, as for emid=abc; the query then matches only a row
        // with that ID.
        int  emailID = -1 ;
        try
        {
            emailID = Convert.ToInt32(emailValue);
        }
        catch {}

        // The context is disposed at the end of this block.
        using (StudioDbContext csdb = StudioUtilities.CreateStudioDbContext())
        {
            Email currentEmail = (
                from em in csdb.Emails
                where em.EmailID == emailID
                select em).FirstOrDefault<Email>();

            // The email is queried on every request, but the labels are filled only on the first
            // load.
            if (!IsPostBack)
            {
                if (currentEmail != null)
				{
                    lblUserEmail.Text = currentEmail.EmailAddress;
                    lblEmailTemplate.Text = currentEmail.EmailTemplateName;

                    Session session = (
					from s in csdb.Sessions
					where s.SessionID == currentEmail.SessionID
					select s).FirstOrDefault<Session>();
                        		
                    // Without a matching session row the label keeps its markup text.
                    if (session != null)
						lblSessionID.Text = session.PublicID;
                    
                    lblStatus.Text = currentEmail.Status.ToString();
                    lblPriority.Text = currentEmail.Priority.ToString();
                    lblCreated.Text = currentEmail.Created.ToString();
                    lblLastUpdated.Text = currentEmail.LastUpdated.ToString();
					
                    // The error message column is read as bytes in its own query and turned into a
                    // string by StudioUtilities.ByteArray2String.
                    String s_error = StudioUtilities.ByteArray2String
                        ((from ew in csdb.Emails
                          where ew.EmailID == emailID
                          select ew.ErrorMessage).FirstOrDefault<byte[]>());
                                    lblErrorMessage.Text = s_error;
				}
                else
				{
					panelData.Visible = false;
					panelNoData.Visible = true; 
				}
			}
		}
       
	}
}
