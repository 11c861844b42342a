/*
 * Hosts the item undelete table and runs AdminCheck on each load. Before rendering, it registers
 * the click script that table rows call.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Mirilix.Studio.Portal;

public class ProjectItemUnDeleteTable : StudioPortalPage
{
    protected HtmlForm form1;
    protected Controls_projectitemundeletetable projectitemundeletetable;

    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCheck();
    }
    #region asp.net script handling

    /// <summary>
    /// itemclicked ignores clicks on input elements and climbs up to two parents to reach the TR.
    /// It reads the row's did attribute, using -1 when absent, and opens DocumentDetails.aspx with
    /// that ID. It then asks the parent window to resize the TabbedPanel frame.
    /// </summary>
    private readonly string _Script = @"<script type='text/javascript'>
            function itemclicked(param, event)
            {
                event = event || window.event;
                var target = event.srcElement || event.target;
                if (target.tagName == 'INPUT')
                    return;

                var tr = target;
                if (tr.tagName != 'TR')
                    tr = target.parentNode;
                
                if (tr.tagName != 'TR')
                    tr = target.parentNode.parentNode;

                var did = tr.getAttribute('did');
                if (did == null) did = -1;
                var url = 'DocumentDetails.aspx?did=' + did;
                document.location.href = url;
                window.parent.bbSetFrameSize('TabbedPanel');
            }
         </script>";

    protected override void OnPreRender(EventArgs e)
    {
        // Keyed by type Page and the name selectItem.js, so a second registration with the same
        // key adds no extra copy.
        this.Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "selectItem.js", _Script);
    }

    #endregion asp.net script handling

}
