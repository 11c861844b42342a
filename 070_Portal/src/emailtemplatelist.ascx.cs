/*
 * Grid of email templates backed by SqlDataSource1. Each load sets the data source's connection
 * string from cached settings. Each data row gets a click handler and an etid attribute taken from
 * its first cell. A registered script turns a row click into navigation to
 * EmailTemplateDetails.aspx for that id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_emailtemplatelist : System.Web.UI.UserControl
{

    protected void Page_Load(object sender, EventArgs e)
    {

        Mirilix.Studio.Settings oSettings = Mirilix.Studio.Settings.GetFromCache();
        // here we set connecting string
        SqlDataSource1.ConnectionString = oSettings.ConnectionString;

    }

    /// <summary>
    /// The fixed key means the script block is registered only once per page, even if the control
    /// appears more than once.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        // this happens right before render()
        this.Page.ClientScript.RegisterClientScriptBlock( 
            typeof(Page),
            "selectItem.js",    // key
            _Script);           // actual script
    }

    /// <summary>
    /// Clicks on input elements are ignored. Otherwise the script climbs one or two levels to find
    /// the row, reads etid and navigates. bbSetFrameSize must exist on the parent window.
    /// </summary>
    private readonly string _Script =
           @"<script type='text/javascript'>
            function itemclicked(param, event)
            {
                event = event || window.event;
                var target = event.srcElement || event.target;
                if (target.tagName == 'INPUT')
                    return;

                var tr = target.parentNode;
                if (tr.tagName != 'TR')
                    tr = target.parentNode.parentNode;

                var etid = tr.getAttribute('etid');
                var url = 'EmailTemplateDetails.aspx?etid=' + etid + '&prev=all';
                document.location.href = url;
                window.parent.bbSetFrameSize('TabbedPanel');
            }
         </script>";

    protected void emailTemplateGridView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // DataItem is null for header, footer and pager rows, so only data rows become clickable.
        if (e.Row.DataItem != null)
        {
            //The use of '' in OnClick Event ensures that the script that is passed is updated correctly when sorting.
            e.Row.Attributes.Add("onclick", "itemclicked('', event);");
            e.Row.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
            // Cell 0 must hold the template id; because this uses the rendered cell text,
            // reordering columns changes the id passed.
            string etid = e.Row.Cells[0].Text;
            e.Row.Attributes.Add("etid", etid);
        }
    }
}
