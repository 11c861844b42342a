/*
 * Admin panel for Q rendering and tiling settings, which reads and writes the values exposed by
 * GlobalSettings.QSettings and GlobalSettings.FeatureSettings. Every load refreshes the read-only
 * labels from the current settings. The radio lists are set only on the first load, so a posted
 * selection is not overwritten before its change handler reads it. Each change handler first calls
 * QdioControlPasswordCheck, which compares the control panel password box with the stored
 * password; on a mismatch it writes an error to the shared result label and the handler changes
 * nothing. Handlers that pass write the setting, then show the new value in the result and display
 * labels.
 */
using System;
using System.Web.UI.WebControls;

/// <summary>
/// Controls for the Q Portal
/// </summary>
public partial class Controls_qdiocontrols : System.Web.UI.UserControl 
{
    /// <summary>
    /// Set initial labels on page
    /// </summary>
    protected void Page_Load(Object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, before the button and list change handlers
        // fire.
        this.GetQInformation();
    }

    #region Q Portal Code

    /// <summary>
    /// Get the current Q URL
    /// </summary>
    protected void GetQInformation()
    {
        // Labels are rebuilt from the stored settings before any handler runs, so a handler that
        // changes a value updates its own label afterward to show the new value in the same
        // response.
        string qServerURL = Mirilix.Studio.Data.GlobalSettings.QSettings.QServerURL;
        this.lblQUrlText.Text = qServerURL;

        string currentUser = Mirilix.Studio.Data.GlobalSettings.QSettings.QUser;
        this.lblQUserText.Text = currentUser;

        string cloudfrontURL = Mirilix.Studio.Data.GlobalSettings.QSettings.CloudfrontBaseURL;
        this.lblCloudfrontTileURLText.Text = cloudfrontURL;

        float tileDimCutoff = Mirilix.Studio.Data.GlobalSettings.QSettings.TilePageDimensionCutoff;
        // The inch value is also shown multiplied by 72 and truncated: 8.3 gives 597.
        this.lblTileDimCutoffText.Text = String.Format("{0}in ({1} PageSize value)", tileDimCutoff, (int)(tileDimCutoff * 72f));

        int tilePageCountCutoff = Mirilix.Studio.Data.GlobalSettings.QSettings.TilePageCountCutoff;
        this.lblTilePageCountCutoffText.Text = String.Format("{0}", tilePageCountCutoff);

        // Setting SelectedIndex on a postback would replace the user's choice before the matching
        // Update handler reads SelectedValue. Index 0 means enabled and 1 means disabled.
        if (!Page.IsPostBack)
        {
            this.enableQThumbnailRenderingRadioList.SelectedIndex = Mirilix.Studio.Data.GlobalSettings.QSettings.ThumbnailRenderingEnabled ? 0 : 1;
            this.enableServerCheckinRadioList.SelectedIndex = Mirilix.Studio.Data.GlobalSettings.FeatureSettings.ServerCheckinFromSessionEnabled ? 0 : 1;
            this.enableFlattenRadioList.SelectedIndex = Mirilix.Studio.Data.GlobalSettings.FeatureSettings.FlattenSharedFileEnabled ? 0 : 1;
            this.enableQSessionTilingRadioList.SelectedIndex = Mirilix.Studio.Data.GlobalSettings.QSettings.SessionTilingEnabled ? 0 : 1;
            this.enableQTileRenderingRadioList.SelectedIndex = Mirilix.Studio.Data.GlobalSettings.QSettings.ProjectTilingEnabled ? 0 : 1;
            this.enableQSessionBulkTileRequestsRadioList.SelectedIndex = Mirilix.Studio.Data.GlobalSettings.QSettings.CreateBulkTileSessionRequestsOnIpadJoin ? 0 : 1;
            this.enableQBulkTileRequestsRadioList.SelectedIndex = Mirilix.Studio.Data.GlobalSettings.QSettings.CreateBulkTileProjectRequestsOnIpadJoin ? 0 : 1;
            this.enableSaveThumbnailsRadio.SelectedIndex = Mirilix.Studio.Data.GlobalSettings.QSettings.SaveThumbnailsOnDisk ? 0 : 1;
        }
    }

    /// <summary>
    /// Enable or Disable Q Thumbnail Rendering
    /// </summary>
    protected void UpdateEnableQThumbnailRendering(Object sender, System.EventArgs e)
    {
        // Only the exact value "True" enables the setting; any other value, including the empty
        // value when nothing is selected, disables it.
        if (QdioControlPasswordCheck())
        {
            string enableQThumbnailRendering = this.enableQThumbnailRenderingRadioList.SelectedValue;
            if (enableQThumbnailRendering == "True")
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.ThumbnailRenderingEnabled = true;
            }
            else
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.ThumbnailRenderingEnabled = false;
            }
            
        }
    }

    /// <summary>
    /// Enable or Disable ServerCheckinFromSession
    /// </summary>
    protected void UpdateEnableServerCheckin(Object sender, System.EventArgs e)
    {
        // Same pattern as the thumbnail handler, but the value goes to FeatureSettings rather than
        // QSettings.
        if (QdioControlPasswordCheck())
        {
            string enableServerCheckin = this.enableServerCheckinRadioList.SelectedValue;
            if (enableServerCheckin == "True")
            {
                Mirilix.Studio.Data.GlobalSettings.FeatureSettings.ServerCheckinFromSessionEnabled = true;
            }
            else
            {
                Mirilix.Studio.Data.GlobalSettings.FeatureSettings.ServerCheckinFromSessionEnabled = false;
            }

        }
    }

    /// <summary>
    /// Enable or Disable Flatten Shared Files
    /// </summary>
    protected void UpdateEnableFlatten(Object sender, System.EventArgs e)
    {
        // FlattenSharedFileEnabled is stored in FeatureSettings next to
        // ServerCheckinFromSessionEnabled, not in QSettings.
        if (QdioControlPasswordCheck())
        {
            string flattenEnabled = this.enableFlattenRadioList.SelectedValue;
            if (flattenEnabled == "True")
            {
                Mirilix.Studio.Data.GlobalSettings.FeatureSettings.FlattenSharedFileEnabled = true;
            }
            else
            {
                Mirilix.Studio.Data.GlobalSettings.FeatureSettings.FlattenSharedFileEnabled = false;
            }

        }
    }

    /// <summary>
    ///  Enable or Disable Q Session Tile Rendering
    /// </summary>
    protected void UpdateEnableQSessionTileRendering(Object sender, System.EventArgs e)
    {
        if (QdioControlPasswordCheck())
        {
            string enableQSessionTileRendering = this.enableQSessionTilingRadioList.SelectedValue;
            if (enableQSessionTileRendering == "True")
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.SessionTilingEnabled = true;
            }
            else
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.SessionTilingEnabled = false;
            }

        }
    }

    /// <summary>
    /// Enable or Disable Q Tile Rendering
    /// </summary>
    protected void UpdateEnableQTileRendering(Object sender, System.EventArgs e)
    {
        // Writes ProjectTilingEnabled, the project-level value next to SessionTilingEnabled, which
        // is set by the handler above.
        if (QdioControlPasswordCheck())
        {
            string enableQTileRendering = this.enableQTileRenderingRadioList.SelectedValue;
            if (enableQTileRendering == "True")
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.ProjectTilingEnabled = true;
            }
            else
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.ProjectTilingEnabled = false;
            }

        }
    }

    /// <summary>
    /// Enable or Disable Q Bulk Tile Rendering Requests on Session Join
    /// </summary>
    protected void UpdateEnableSessionBulkTileRequests(Object sender, System.EventArgs e)
    {
        // Writes the session-join bulk tile flag; UpdateEnableBulkTileRequests below writes the
        // project flag.
        if (QdioControlPasswordCheck())
        {
            string enableQSessionBulkTileRequests = this.enableQSessionBulkTileRequestsRadioList.SelectedValue;
            if (enableQSessionBulkTileRequests == "True")
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.CreateBulkTileSessionRequestsOnIpadJoin = true;
            }
            else
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.CreateBulkTileSessionRequestsOnIpadJoin = false;
            }

        }
    }

    /// <summary>
    /// Enable or Disable Q Bulk Tile Render Requests on Project Download
    /// </summary>
    protected void UpdateEnableBulkTileRequests(Object sender, System.EventArgs e)
    {
        // The list's selection is written to CreateBulkTileProjectRequestsOnIpadJoin.
        if (QdioControlPasswordCheck())
        {
            string enableQBulkTileRequests = this.enableQBulkTileRequestsRadioList.SelectedValue;
            if (enableQBulkTileRequests == "True")
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.CreateBulkTileProjectRequestsOnIpadJoin = true;
            }
            else
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.CreateBulkTileProjectRequestsOnIpadJoin = false;
            }

        }
    }

    /// <summary>
    /// Enable or Disable Q Thumbnail Saving to Disk
    /// </summary>
    protected void UpdateEnableSaveThumbnails(Object sender, System.EventArgs e)
    {
        // The list here is enableSaveThumbnailsRadio, which GetQInformation sets from
        // SaveThumbnailsOnDisk.
        if (QdioControlPasswordCheck())
        {
            string enableQSaveThumbnails = this.enableSaveThumbnailsRadio.SelectedValue;
            if (enableQSaveThumbnails == "True")
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.SaveThumbnailsOnDisk = true;
            }
            else
            {
                Mirilix.Studio.Data.GlobalSettings.QSettings.SaveThumbnailsOnDisk = false;
            }

        }
    }

    /// <summary>
    /// Force re authentication with Q
    /// </summary>
    protected void cmdReAuthQ_Click(System.Object sender, System.EventArgs e)
    {

        // Only raises the ForceReAuthenticateQ flag; the reauthentication happens wherever that
        // flag is read.
        if (QdioControlPasswordCheck())
        {
            Mirilix.Studio.Data.GlobalSettings.QSettings.ForceReAuthenticateQ = true;
            // The message reports the queued reauthentication; this handler sends no request to Q.
            this.lblQPortalResultText.Text = "Studio will reauthenticate with Q when the next request comes through";
        }
    }

   
    /// <summary>
    /// Change Q Login User name
    /// </summary>
    protected void cmdUpdateQUser_Click(System.Object sender, System.EventArgs e)
    {
        if (QdioControlPasswordCheck())
        {
            // Both boxes must match exactly, case and spaces included; two empty boxes also match
            // and store an empty user name.
            string userOne = this.inputUpdateQUser.Text;
            string userTwo = this.inputConfirmQUser.Text;

            // check if user names are the same
            if (userOne != userTwo)
            {
                this.lblQPortalResultText.Text = "Error updating User Name, two inputs don't match.";
                this.lblQPortalResultText.Style["color"] = "#FF0000";
                return;
            }

            // all good update settings
            Mirilix.Studio.Data.GlobalSettings.QSettings.QUser = userTwo;
            // The message reads the setting back rather than the input, so it shows what the
            // setting holds after the write.
            this.lblQPortalResultText.Text = "Studio will now use '" + Mirilix.Studio.Data.GlobalSettings.QSettings.QUser + "' to post requests to Q.";
            this.lblQPortalResultText.Style["color"] = "#00FF00";
            this.lblQUserText.Text = userTwo;
        }
    }


    /// <summary>
    /// Change Q Login Password
    /// </summary>
    protected void cmdUpdateQPassword_Click(System.Object sender, System.EventArgs e)
    {
        // A failed panel-password check stores nothing and leaves both password boxes as they are.
        if (QdioControlPasswordCheck())
        {
            // Get password string and compare them
            string passOne = this.inputUpdateQPassword.Text;
            // Unlike the user name, the new password is never echoed to a label.
            string passTwo = this.inputConfirmQPassword.Text;

            // check if passwords are the same
            if (passOne != passTwo)
            {
                // Entries that don't match stop here with a red message, and the stored password
                // is unchanged.
                this.lblQPortalResultText.Text = "Error updating Password, two inputs don't match.";
                this.lblQPortalResultText.Style["color"] = "#FF0000";
                return;
            }

            // all good update settings
            Mirilix.Studio.Data.GlobalSettings.QSettings.QPassword = passTwo;

            this.lblQPortalResultText.Text = "Studio will use this new password when authenticating with Q in the future.";
            this.lblQPortalResultText.Style["color"] = "#00CC00";
        }


    }


    /// <summary>
    /// Change Q Login URL
    /// </summary>
    protected void cmdUpdateQServerURL_Click(System.Object sender, System.EventArgs e)
    {
        if (QdioControlPasswordCheck())
        {
            // Get URL from text
            string url = this.inputQServerURL.Text;

            // set it
            Mirilix.Studio.Data.GlobalSettings.QSettings.QServerURL = url;

            // The URL is stored as typed, with no format check, and is then read back from the
            // setting for both labels.
            this.lblQPortalResultText.Text = "Studio will now post Q Requests to '" + Mirilix.Studio.Data.GlobalSettings.QSettings.QServerURL + "'.";
            this.lblQPortalResultText.Style["color"] = "#00CC00";
            this.lblQUrlText.Text = Mirilix.Studio.Data.GlobalSettings.QSettings.QServerURL;
        }
    }


    /// <summary>
    /// Change the CloudFront URL for tile zip downloads
    /// </summary>
    protected void cmdUpdateCloudfrontTileURL_Click(System.Object sender, System.EventArgs e)
    {
        // Stores the Cloudfront base used for tile zip URLs exactly as typed.
        if (QdioControlPasswordCheck())
        {
            // Get URL from text
            string url = this.inputCloudfrontTileURL.Text;

            // set it
            Mirilix.Studio.Data.GlobalSettings.QSettings.CloudfrontBaseURL = url;

            this.lblQPortalResultText.Text = "Q will now use '" + Mirilix.Studio.Data.GlobalSettings.QSettings.CloudfrontBaseURL + "' as the base url for Tile zips.";
            this.lblQPortalResultText.Style["color"] = "#00CC00";
            // The display label is set here because Page_Load filled it before this handler ran.
            this.lblCloudfrontTileURLText.Text = Mirilix.Studio.Data.GlobalSettings.QSettings.CloudfrontBaseURL;
        }
    }

    /// <summary>
    /// Change the cutoff point for tiling pages and how large they must be to be tiled.
    /// </summary>
    protected void cmdUpdateTileDimCutoff_Click(System.Object sender, System.EventArgs e)
    {
        // The text is parsed before any write, so input that fails to parse never changes the
        // stored cutoff.
        if (QdioControlPasswordCheck())
        {
            // Get cutoff from text
            string cutoff = this.inputTileDimCutoff.Text;

            // Verify cutoff is a number
            float cutoffValue = 0;
            // TryParse uses the current culture's number format; on failure only the error message
            // is shown.
            bool success = float.TryParse(cutoff, out cutoffValue);
            if (success)
            {
                // set it
                Mirilix.Studio.Data.GlobalSettings.QSettings.TilePageDimensionCutoff = cutoffValue;

                this.lblQPortalResultText.Text = "Q will now use '" + Mirilix.Studio.Data.GlobalSettings.QSettings.TilePageDimensionCutoff + "' as the minimum threshold page dimension for tile rendering.";
                this.lblQPortalResultText.Style["color"] = "#00CC00";
                // Same conversion to 72 per inch as the initial label, so 11 gives 792.
                this.lblTileDimCutoffText.Text = String.Format("{0}in ({1} DPI)", cutoffValue, (int)(cutoffValue * 72f));
            }
            else
            {
                this.lblQPortalResultText.Text = "Please enter a floating point number for the minimum dimension of pages to tile.";
                this.lblQPortalResultText.Style["color"] = "#CC0000";
            }
        }
    }

    /// <summary>
    /// Change the maximum page count for documents to be tiled.
    /// </summary>
    protected void cmdUpdateTilePageCountCutoff_Click(System.Object sender, System.EventArgs e)
    {
        // The page-count cutoff is an integer; the parse below decides between saving it and
        // showing the error text.
        if (QdioControlPasswordCheck())
        {
            // Get cutoff from text
            string cutoff = this.inputTilePageCountCutoff.Text;

            // Verify cutoff is a number
            int cutoffValue = 0;
            // int.TryParse rejects decimals such as 12.5 and values outside the int range, which
            // leaves the stored count unchanged.
            bool success = int.TryParse(cutoff, out cutoffValue);
            if (success)
            {
                // set it
                Mirilix.Studio.Data.GlobalSettings.QSettings.TilePageCountCutoff = cutoffValue;

                this.lblQPortalResultText.Text = "Q will now use '" + Mirilix.Studio.Data.GlobalSettings.QSettings.TilePageCountCutoff + "' as the maximum threshold page count for tile rendering.";
                this.lblQPortalResultText.Style["color"] = "#00CC00";
                // After a change the label reads like "40 pages", while the initial load shows the
                // bare number.
                this.lblTilePageCountCutoffText.Text = cutoffValue + " pages";
            }
            else
            {
                this.lblQPortalResultText.Text = "Please enter a floating point number for the minimum dimension of pages to tile.";
                this.lblQPortalResultText.Style["color"] = "#CC0000";
            }
        }
    }
    #endregion Q Portal Code

    /// <summary>
    /// Perform password verification for control panel
    /// </summary>
    protected bool QdioControlPasswordCheck()
    {
        // Checked on every change. A mismatch writes the error to the shared result label, which
        // replaces any earlier result text, and returns false so the caller changes nothing.
        string password = Mirilix.Studio.Data.GlobalSettings.QSettings.QControlPanelPassword;
        if (password != this.inputQControlPassword.Text)
        {
            this.lblQPortalResultText.Text = "Error: if you want to change a Q setting you must input the Q Control Panel password in addition to making your change.";
            this.lblQPortalResultText.Style["color"] = "#FF0000";
            // On a rejected change the Cloudfront label is also reset from the stored setting.
            this.lblCloudfrontTileURLText.Text = Mirilix.Studio.Data.GlobalSettings.QSettings.CloudfrontBaseURL;
            return false;
        }
        return true;
    }
    
}
