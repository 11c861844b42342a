/*
 * Shows an admin the tile-rendering state of project items and session documents, and lets the
 * admin queue new tile requests for them. Each click handler reads an ID from a text box and opens
 * its own StudioDbContext for the length of the click. It then looks up the record and either
 * fills tableTiles or the single-item labels, or publishes one change notification per chosen
 * record through the resolved INotificationPublisher. A public ID is matched against projects
 * first, and against sessions only when no project matches. Outcomes go to lblQPortalResultText in
 * green or red, and RenderStatusText and RenderManifestText turn a stored TileRenderState integer
 * into table cell text.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.QRequests;
using Mirilix.Studio.Notifications;


/// <summary>
/// Holds no state besides the markup controls below, so every handler rebuilds its output from a
/// fresh database read.
/// </summary>
public class Controls_tilestatus : System.Web.UI.UserControl
{
    // Admin control to get tiling status and send tile requests

    protected TextBox inputSessionProjectPublicID;
    /// <summary>
    /// The load, tile-whole and retry handlers all read inputSessionProjectPublicID, which may hold
    /// either a project or a session public ID.
    /// </summary>
    protected Button cmdLoadWholeSessionProject;
    protected Button cmdTileWholeSessionProject;
    protected Button cmdRetryErrorsWholeSessionProject;
    /// <summary>
    /// inputProjectItemID feeds both single project item handlers, which share the four item labels
    /// below with the session document handlers.
    /// </summary>
    protected TextBox inputProjectItemID;
    protected Button cmdGetCurrentTileData;
    protected Button cmdSendTileRequest;
    /// <summary>
    /// inputSessionDocID is parsed the same way as inputProjectItemID but is looked up in Documents
    /// instead of ProjectItems.
    /// </summary>
    protected TextBox inputSessionDocID;
    protected Button cmdGetSessionDocTileData;
    protected Button cmdSendSessionTileRequest;
    /// <summary>
    /// lblProjectItemID and lblProjectItemName also receive session document IDs and names when a
    /// session document handler runs.
    /// </summary>
    protected Label lblProjectItemID;
    protected Label lblProjectItemName;
    protected Label lblTileRenderStatus;
    protected Label lblTileManifestLocation;
    /// <summary>
    /// Every error path writes red (#FF0000) text here and every send writes green (#00CC00);
    /// lookups that succeed do not write to it at all.
    /// </summary>
    protected Label lblQPortalResultText;
    /// <summary>
    /// Cleared and refilled by the load helpers, one row per record holding name, ID, status text
    /// and manifest cell.
    /// </summary>
    protected Table tableTiles;

    /// <summary>
    /// Left empty; all reading and sending happens in the click handlers.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void cmdLoadAllTiles_Click(object sender, EventArgs e)
    {
        // Get tiles for all items in project/session

        string publicId = inputSessionProjectPublicID.Text;

        // Connect to database and find project or session
        using (var context = StudioUtilities.CreateStudioDbContext())
        {
            // Try finding a project with this id
            var project = context.Projects.FirstOrDefault(project_ => (project_.PublicID == publicId));

            // If not a project, try finding session
            if (project == null)
            {
                // Sessions are searched only when no project has this public ID, so a project wins
                // if both share the same ID.
                var session = context.Sessions.FirstOrDefault(session_ => (session_.PublicID == publicId));

                if (session != null)
                {
                    // Found session, print status for session docs
                    LoadAllSessionDocuments(session, context);
                }
                else
                {
                    // No match for project or session
                    lblQPortalResultText.Text = "Error: Could not find Session or Project with ID : " + HttpUtility.HtmlEncode(publicId) + ".";
                    lblQPortalResultText.Style["color"] = "#FF0000";
                }
            }
            else
            {
                // Found project, print status for all project items

                LoadAllProjectItems(project, context);
            }
        }
    }

    /// <summary>
    /// Fills tableTiles with one row per active document of the session, in the order the query
    /// returns them, using the caller's context, which stays open while the rows are built.
    /// </summary>
    private void LoadAllSessionDocuments(Session sessionToLoad, StudioDbContext context)
    {
        // Only documents whose Status equals DocumentStatus.Active are listed; ToList runs the
        // query once before any row is built.
        var session_docs = context.Documents.Where(sessiondoc => (sessiondoc.Session.SessionID == sessionToLoad.SessionID && sessiondoc.Status == (int)DocumentStatus.Active)).ToList<Document>();

        // Clearing first keeps rows from an earlier load from mixing with this one.
        tableTiles.Rows.Clear();

        // Add all items to table
        foreach (var doc in session_docs)
        {
            TableRow row = new TableRow();
            // Each row gets a 1-pixel solid border with collapsed borders, the same styling
            // LoadAllProjectItems applies.
            row.Style.Add(HtmlTextWriterStyle.BorderCollapse, "collapse");
            row.BorderStyle = BorderStyle.Solid;
            row.BorderWidth = Unit.Pixel(1);

            var cell1 = new TableCell();
            // Cell text is written into the page as HTML, so the stored name is encoded before
            // display.
            cell1.Text = HttpUtility.HtmlEncode(doc.Name);

            row.Cells.Add(cell1);

            var cell2 = new TableCell();
            cell2.Text = (string) ((doc.DocumentID).ToString());
            row.Cells.Add(cell2);

            var cellTileStatus = new TableCell();
            var cellManifest = new TableCell();

            // These empty values are replaced a few lines below; the final text always comes from
            // the two Render helpers.
            cellTileStatus.Text = ("");
            cellManifest.Text = ("");

            // TileRenderState is stored as an int, and the helpers compare it against
            // StudioTileRenderState values cast to int.
            int tileRenderState = doc.DocumentS3Content.TileRenderState;
            var manifestURL = (string)doc.DocumentS3Content.TileManifestURL;

            cellTileStatus.Text = (RenderStatusText(tileRenderState));
            // The manifest cell may receive an anchor tag from RenderManifestText, which is why
            // its output is not encoded again here.
            cellManifest.Text = (RenderManifestText(tileRenderState, manifestURL));

            row.Cells.Add(cellTileStatus);
            row.Cells.Add(cellManifest);
            tableTiles.Rows.Add(row);
        }
    }

    /// <summary>
    /// Same layout as LoadAllSessionDocuments, but for the project's non-folder items sorted by
    /// Name, so folders never appear in the table.
    /// </summary>
    private void LoadAllProjectItems(Project projectToLoad, StudioDbContext context)
    {
        var project_items = context.ProjectItems.Where(projitem => (projitem.ProjectID == projectToLoad.ProjectID && projitem.IsFolder==false)).OrderBy(i => i.Name).ToList<ProjectItem>();

        tableTiles.Rows.Clear();

        // Add all items to table
        foreach (var item in project_items)
        {
            TableRow row = new TableRow();
            row.Style.Add(HtmlTextWriterStyle.BorderCollapse, "collapse");
            row.BorderStyle = BorderStyle.Solid;
            row.BorderWidth = Unit.Pixel(1);

            var cell1 = new TableCell();
            cell1.Text = HttpUtility.HtmlEncode(item.Name);

            row.Cells.Add(cell1);

            var cell2 = new TableCell();
            cell2.Text = (string)((item.ProjectItemID).ToString());
            row.Cells.Add(cell2);

            var cellTileStatus = new TableCell();
            var cellManifest = new TableCell();

            cellTileStatus.Text = ("");
            cellManifest.Text = ("");

            // Status and manifest come from the item's ProjectItemS3Content and pass through the
            // same two helpers used for documents.
            int tileRenderState = item.ProjectItemS3Content.TileRenderState;
            var manifestURL = (string) item.ProjectItemS3Content.TileManifestURL;

            cellTileStatus.Text = (RenderStatusText(tileRenderState));
            cellManifest.Text = (RenderManifestText(tileRenderState, manifestURL));


            row.Cells.Add(cellTileStatus);
            row.Cells.Add(cellManifest);


            tableTiles.Rows.Add(row);
        }
    }

    /// <summary>
    /// Maps seven named StudioTileRenderState values to short text; any other stored integer falls
    /// through to "Unknown tile status."
    /// </summary>
    private string RenderStatusText(int tileRenderStatus)
    {
        // Return text describing how tiling went.
        switch (tileRenderStatus)
        {
            case (int)StudioTileRenderState.PageCountSkipped:
                return "Tiles skipped: Page count";
            case (int)StudioTileRenderState.PageDimSkipped:
                return "Tiles skipped: Page dimension";
            case (int)StudioTileRenderState.TileSkipped:
                return "Tiles skipped.";
            case (int)StudioTileRenderState.TileComplete:
                return "Tiles done.";
            case (int)StudioTileRenderState.NotRequested:
                return "No tiles requested.";
            case (int)StudioTileRenderState.TileInvalid:
                return "Tiles invalid.";
            case (int)StudioTileRenderState.ErrorTiling:
                return "Error during tiling.";
        }
        return "Unknown tile status.";
    }

    /// <summary>
    /// Handles TileSkipped, TileComplete, NotRequested, TileInvalid and ErrorTiling; every other
    /// value returns "Unknown tile status."
    /// </summary>
    private string RenderManifestText(int tileRenderStatus, string manifestURL)
    {
        // Return manifest description
        switch (tileRenderStatus)
        {
            case (int)StudioTileRenderState.TileSkipped:
                return "No tiles made.";
            case (int)StudioTileRenderState.TileComplete:
                // Only TileComplete and TileInvalid produce a link; the URL is attribute-encoded
                // so a quote inside it cannot end the href early.
                return ("<a href=\"" + HttpUtility.HtmlAttributeEncode(manifestURL) + "\"> Click Here to Download Manifest </a>");
            case (int)StudioTileRenderState.NotRequested:
                return "No tiles requested.";
            case (int)StudioTileRenderState.TileInvalid:
                return ("<a href=\"" +HttpUtility.HtmlAttributeEncode(manifestURL)+ "\"> Click Here for Old Manifest </a>");
            case (int)StudioTileRenderState.ErrorTiling:
                return "Error during tiling.";
        }
        return "Unknown tile status.";
    }

    /// <summary>
    /// Publishes one change notification per eligible record and reports how many were sent; it
    /// neither waits for nor checks the tiling outcome.
    /// </summary>
    protected void cmdTileWholeProject_Click(object sender, EventArgs e)
    {
        // Send tile requests for every non-folder item in project.

        string publicID = inputSessionProjectPublicID.Text;
        // The loops below read navigation properties such as Documents, Session and
        // ProjectItemHistories from entities of this context, so they run inside the using block.
        using (var context = StudioUtilities.CreateStudioDbContext())
        {
            // Try finding a project with this id
            var project = context.Projects.FirstOrDefault(project_ => (project_.PublicID == publicID));

            // If not found, try looking for a session
            if (project == null)
            {
                var session = context.Sessions.FirstOrDefault(session_ => (session_.PublicID == publicID));

                if (session != null)
                {

                    // Found a session, send renderreqests for all docs in the session
                    int i = 0;
                    // Documents are filtered to Active in memory here, the same rule
                    // LoadAllSessionDocuments applies in its query.
                    foreach (var doc in session.Documents)
                    {
                        if (doc.Status == (int)DocumentStatus.Active)
                        {
                            // The publisher is resolved again for each document. Every
                            // notification in this control carries the same flags: HasIpadUsers,
                            // Upload and PostBackToStudio true, CompareToPrevious false.
                            INotificationPublisher publisher = Mirilix.Studio.Data.StudioContainer.Instance.ResolveNotificationPublisher();
                            publisher.Publish<SessionDocumentChangeNotification>(new SessionDocumentChangeNotification
                            {
                                DocumentName = doc.Name,
                                DocumentId = doc.DocumentID,
                                SessionId = doc.Session.SessionID,
                                SessionPublicId = doc.Session.PublicID,
                                HasIpadUsers = true,
                                Upload = true,
                                CompareToPrevious = false,
                                PostBackToStudio = true
                            });
                            // i counts only published notifications, so for a session with 5
                            // documents of which 3 are active the message reports 3.
                            i++;
                        }
                    }

                    // The typed public ID is HTML-encoded because Label text is written into the
                    // page as markup.
                    lblQPortalResultText.Text = "Sent Tile Requests for " + i + " items in Session '" + HttpUtility.HtmlEncode(publicID) + "'.";
                    lblQPortalResultText.Style["color"] = "#00CC00";
                }
                else
                {
                    // Not found
                    lblQPortalResultText.Text = "Error: Could not find Session or Project with ID : " + HttpUtility.HtmlEncode(publicID) + ".";
                    lblQPortalResultText.Style["color"] = "#FF0000";
                }
            }
            else
            {


                // Found project, send renderrequests for all items
                int i = 0;
                // Folders are skipped; every other item gets a notification whatever its current
                // tile state.
                foreach (var item in project.ProjectItems)
                {
                    if (item.IsFolder == false)
                    {
                        var itemRevisions = item.ProjectItemHistories.Select(h =>
                        {
                            return h.RevisionNumber;
                        });

                        // Descending order with FirstOrDefault picks the highest revision, so
                        // histories with 1, 3 and 2 give 3. Null sorts below any number, so it is
                        // picked only when no history has a number. An item with no histories also
                        // yields null, which is sent as revision 0.
                        var latestRevision = itemRevisions.OrderByDescending(h => h).FirstOrDefault();

                        INotificationPublisher publisher = Mirilix.Studio.Data.StudioContainer.Instance.ResolveNotificationPublisher();
                        publisher.Publish<ProjectItemChangeNotification>(new ProjectItemChangeNotification
                        {
                            DocumentName = item.Name,
                            ProjectItemId = item.ProjectItemID,
                            ProjectId = item.ProjectID,
                            RevisionNumber = (latestRevision.HasValue ? latestRevision.Value : 0),
                            ProjectPublicId = item.Project.PublicID,
                            HasIpadUsers = true,
                            Upload = true,
                            CompareToPrevious = false,
                            PostBackToStudio = true
                        });
                        i++;
                    }
                }
                // The count and the encoded public ID go into the green message even when the
                // count is 0.
                lblQPortalResultText.Text = "Sent Tile Requests for " + i + " items in Project '" + HttpUtility.HtmlEncode(publicID) + "'.";
                lblQPortalResultText.Style["color"] = "#00CC00";
            }
        }
    }

    /// <summary>
    /// Same flow as cmdTileWholeProject_Click with one extra filter: only records whose stored
    /// TileRenderState equals ErrorTiling are sent again.
    /// </summary>
    protected void cmdRetryErrors_Click(object sender, EventArgs e)
    {
        // Send tile requests for every non-folder item in project that had a tiling error.

        string publicID = inputSessionProjectPublicID.Text;
        using (var context = StudioUtilities.CreateStudioDbContext())
        {
            // Try finding a project with this id
            var project = context.Projects.FirstOrDefault(project_ => (project_.PublicID == publicID));

            // If not found, try looking for a session
            if (project == null)
            {
                var session = context.Sessions.FirstOrDefault(session_ => (session_.PublicID == publicID));

                if (session != null)
                {
                    // Found a session, send renderreqests for all docs in the session
                    int i = 0;
                    foreach (var doc in session.Documents)
                    {
                        // Both conditions must hold, so an inactive document in ErrorTiling and an
                        // active one in any other state are both skipped. If none match, the green
                        // message still appears with a count of 0.
                        if (doc.Status == (int)DocumentStatus.Active
                            && doc.DocumentS3Content.TileRenderState == (int)StudioTileRenderState.ErrorTiling)
                        {
                            INotificationPublisher publisher = Mirilix.Studio.Data.StudioContainer.Instance.ResolveNotificationPublisher();
                            publisher.Publish<SessionDocumentChangeNotification>(new SessionDocumentChangeNotification
                            {
                                DocumentName = doc.Name,
                                DocumentId = doc.DocumentID,
                                SessionId = doc.Session.SessionID,
                                SessionPublicId = doc.Session.PublicID,
                                HasIpadUsers = true,
                                Upload = true,
                                CompareToPrevious = false,
                                PostBackToStudio = true
                            });
                            i++;
                        }
                    }

                    lblQPortalResultText.Text = "Sent Tile Requests for " + i + " items in Session '" + HttpUtility.HtmlEncode(publicID) + "'.";
                    lblQPortalResultText.Style["color"] = "#00CC00";
                }
                else
                {
                    // Not found
                    lblQPortalResultText.Text = "Error: Could not find Session or Project with ID : " + HttpUtility.HtmlEncode(publicID) + ".";
                    lblQPortalResultText.Style["color"] = "#FF0000";
                }
            }
            else
            {


                // Found project, send renderrequests for all items
                int i = 0;
                foreach (var item in project.ProjectItems)
                {
                    // The folder test comes first in the &&, so the content of a folder is never
                    // read.
                    if (item.IsFolder == false && item.ProjectItemS3Content.TileRenderState == (int)StudioTileRenderState.ErrorTiling)
                    {
                        var itemRevisions = item.ProjectItemHistories.Select(h =>
                        {
                            return h.RevisionNumber;
                        });

                        // Same highest-revision rule as in cmdTileWholeProject_Click: an item with
                        // no histories is sent with revision 0.
                        var latestRevision = itemRevisions.OrderByDescending(h => h).FirstOrDefault();

                        INotificationPublisher publisher = Mirilix.Studio.Data.StudioContainer.Instance.ResolveNotificationPublisher();
                        publisher.Publish<ProjectItemChangeNotification>(new ProjectItemChangeNotification
                        {
                            DocumentName = item.Name,
                            ProjectItemId = item.ProjectItemID,
                            ProjectId = item.ProjectID,
                            RevisionNumber = (latestRevision.HasValue ? latestRevision.Value : 0),
                            ProjectPublicId = item.Project.PublicID,
                            HasIpadUsers = true,
                            Upload = true,
                            CompareToPrevious = false,
                            PostBackToStudio = true
                        });
                        i++;
                    }
                }
                lblQPortalResultText.Text = "Sent Tile Requests for " + i + " items in Project '" + HttpUtility.HtmlEncode(publicID) + "'.";
                lblQPortalResultText.Style["color"] = "#00CC00";
            }
        }
    }

    /// <summary>
    /// Shows one project item's stored tiling values in the four item labels rather than in
    /// tableTiles.
    /// </summary>
    protected void cmdGetCurrentTileData_Click(object sender, EventArgs e)
    {
        // Get tiling status for single project item

        int requestedItem = -1;
        // TryParse rejects text that is not an Int32, and the second test rejects negatives, while
        // zero passes on to the lookup. For example "abc" and "-4" show the red input error, while
        // "0" and "17" reach the database.
        if (!Int32.TryParse(inputProjectItemID.Text, out requestedItem) || requestedItem < 0)
        {
            // Input error

            lblQPortalResultText.Text = "Error: please enter a positive integer for requested Project Item ID.";
            lblQPortalResultText.Style["color"] = "#FF0000";
        }

        else
        {

            using (var context = StudioUtilities.CreateStudioDbContext())
            {
                // Connect to database and get the item with given id
                var item = context.ProjectItems.FirstOrDefault(item_ => (item_.ProjectItemID == requestedItem));

                // FirstOrDefault gives null when no item has this ID. Missing items and folders
                // each get their own red message, and only a non-folder item reaches the labels.
                if (item == null)
                {
                    // No match
                    lblQPortalResultText.Text = "Error: Could not find Project Item with ID : " + requestedItem + ".";
                    lblQPortalResultText.Style["color"] = "#FF0000";
                }

                else if (item.IsFolder == true)
                {
                    // Item is folder 
                    lblQPortalResultText.Text = "Error: Item with ID : " + requestedItem + " is a folder.";
                    lblQPortalResultText.Style["color"] = "#FF0000";
                }

                else
                {
                    // Found item, print out tiling info
                    lblProjectItemID.Text = (item.ProjectItemID).ToString();
                    lblProjectItemName.Text = HttpUtility.HtmlEncode(item.Name);
                    // The status label shows the raw integer, not the text from RenderStatusText.
                    lblTileRenderStatus.Text = (item.ProjectItemS3Content.TileRenderState).ToString();

                    // The three checks run in order and a later match overwrites an earlier one.
                    // TileComplete gives the link even after a null URL set the "not available"
                    // text, and TileInvalid always shows the invalidated text. Any other state
                    // with a non-null URL leaves the empty string.
                    string manifestLocation = "";
                    if (item.ProjectItemS3Content.TileManifestURL == null)
                    {
                        manifestLocation = "Manifest not available";
                    }
                    if (item.ProjectItemS3Content.TileRenderState == (int)StudioTileRenderState.TileComplete)
                    {
                        manifestLocation = "<a href=\"" + HttpUtility.HtmlAttributeEncode(item.ProjectItemS3Content.TileManifestURL) + "\"> Click Here to Download Manifest </a>";
                    }
                    if (item.ProjectItemS3Content.TileRenderState == (int)StudioTileRenderState.TileInvalid)
                    {
                        manifestLocation = "Tiles have been invalidated.";
                    }

                    lblTileManifestLocation.Text = manifestLocation;
                }

            }
        }

    }

    /// <summary>
    /// Queues a tile request for one project item by ID and fills the item labels without waiting
    /// for the result. Unlike cmdGetCurrentTileData it has no folder branch.
    /// </summary>
    protected void cmdSendTileRequest_Click(object sender, EventArgs e)
    {
        // Send tile request to single project item

        int requestedItem = -1;
        if (!Int32.TryParse(inputProjectItemID.Text, out requestedItem) || requestedItem < 0)
        {
            // Input error
            lblQPortalResultText.Text = "Error: please enter a positive integer for requested Project Item ID.";
            lblQPortalResultText.Style["color"] = "#FF0000";
        }

        else
        {

            using (var context = StudioUtilities.CreateStudioDbContext())
            {

                // Get item with that id
                var requestedProjectItem = context.ProjectItems.FirstOrDefault(item_ => (item_.ProjectItemID == requestedItem));


                if (requestedProjectItem == null)
                {
                    // No match
                    lblQPortalResultText.Text = "Error: Could not find Project Item with ID : " + requestedItem + ".";
                    lblQPortalResultText.Style["color"] = "#FF0000";
                }

                else
                {

                    var itemRevisions = requestedProjectItem.ProjectItemHistories.Select(h =>
                    {
                        return h.RevisionNumber;
                    });

                    // Same highest-revision rule as the whole-project send; with no histories
                    // revision 0 is sent.
                    var latestRevision = itemRevisions.OrderByDescending(h => h).FirstOrDefault();

                    INotificationPublisher publisher = Mirilix.Studio.Data.StudioContainer.Instance.ResolveNotificationPublisher();
                    publisher.Publish<ProjectItemChangeNotification>(new ProjectItemChangeNotification
                    {
                        DocumentName = requestedProjectItem.Name,
                        ProjectItemId = requestedProjectItem.ProjectItemID,
                        ProjectId = requestedProjectItem.ProjectID,
                        RevisionNumber = (latestRevision.HasValue ? latestRevision.Value : 0),
                        ProjectPublicId = requestedProjectItem.Project.PublicID,
                        HasIpadUsers = true,
                        Upload = true,
                        CompareToPrevious = false,
                        PostBackToStudio = true
                    });

                    // No need to wait for these data to be updated, update in page
                    lblProjectItemID.Text = (requestedProjectItem.ProjectItemID).ToString();
                    lblProjectItemName.Text = HttpUtility.HtmlEncode(requestedProjectItem.Name);
                    // These labels show values read before publishing: the status is the integer
                    // stored before the request, and the manifest label is set to "Tiles Pending."
                    // rather than read back.
                    lblTileRenderStatus.Text = (requestedProjectItem.ProjectItemS3Content.TileRenderState).ToString();
                    lblTileManifestLocation.Text = "Tiles Pending.";

                    // The note about non-PDF files is message text only; this handler sends the
                    // request whatever the file type.
                    lblQPortalResultText.Text = "A request to tile '" + HttpUtility.HtmlEncode(requestedProjectItem.Name) + "' has been created. Please note that if this is not a PDF the tiles will be cancelled.";
                    lblQPortalResultText.Style["color"] = "#00CC00";
                }
            }
        }

    }

    /// <summary>
    /// Session document counterpart of cmdGetCurrentTileData, reading Documents and
    /// DocumentS3Content. It has no folder check and no Status filter, so inactive documents are
    /// shown too.
    /// </summary>
    protected void cmdGetCurrentSessionTileData_Click(object sender, EventArgs e)
    {
        // Get tiling status for single session item

        int requestedItem = -1;
        // Same parse rule as the project item handlers: non-integers and negatives are rejected
        // and zero is accepted.
        if (!Int32.TryParse(inputSessionDocID.Text, out requestedItem) || requestedItem < 0)
        {
            // Input error

            lblQPortalResultText.Text = "Error: please enter a positive integer for requested Session Document ID.";
            lblQPortalResultText.Style["color"] = "#FF0000";
        }

        else
        {

            using (var context = StudioUtilities.CreateStudioDbContext())
            {
                // Connect to database and get the item with given id
                var item = context.Documents.FirstOrDefault(item_ => (item_.DocumentID == requestedItem));

                if (item == null)
                {
                    // No match
                    lblQPortalResultText.Text = "Error: Could not find Project Item with ID : " + requestedItem + ".";
                    lblQPortalResultText.Style["color"] = "#FF0000";
                }

                else
                {
                    // Found item, print out tiling info
                    lblProjectItemID.Text = (item.DocumentID).ToString();
                    lblProjectItemName.Text = HttpUtility.HtmlEncode(item.Name);
                    lblTileRenderStatus.Text = (item.DocumentS3Content.TileRenderState).ToString();

                    string manifestLocation = "";
                    // Same overwrite order as the project item version: TileComplete or
                    // TileInvalid replace the "Manifest not available" text set for a null URL.
                    if (item.DocumentS3Content.TileManifestURL == null)
                    {
                        manifestLocation = "Manifest not available";
                    }
                    if (item.DocumentS3Content.TileRenderState == (int)StudioTileRenderState.TileComplete)
                    {
                        manifestLocation = "<a href=\"" + HttpUtility.HtmlAttributeEncode(item.DocumentS3Content.TileManifestURL) + "\"> Click Here to Download Manifest </a>";
                    }
                    if (item.DocumentS3Content.TileRenderState == (int)StudioTileRenderState.TileInvalid)
                    {
                        manifestLocation = "Tiles have been invalidated.";
                    }

                    lblTileManifestLocation.Text = manifestLocation;
                }

            }
        }
    }

    /// <summary>
    /// Publishes a SessionDocumentChangeNotification for one document by ID, with the same flags as
    /// the bulk session send but without its Active check.
    /// </summary>
    protected void cmdSendSessionTileRequest_Click(object sender, EventArgs e)
    {
        // Send tile request to single session document

        int requestedItem = -1;
        if (!Int32.TryParse(inputSessionDocID.Text, out requestedItem) || requestedItem < 0)
        {
            // Input error
            lblQPortalResultText.Text = "Error: please enter a positive integer for requested Project Item ID.";
            lblQPortalResultText.Style["color"] = "#FF0000";
        }

        else
        {

            using (var context = StudioUtilities.CreateStudioDbContext())
            {

                // Get item with that id
                var requestedDoc = context.Documents.FirstOrDefault(item_ => (item_.DocumentID == requestedItem));


                if (requestedDoc == null)
                {
                    // No match
                    lblQPortalResultText.Text = "Error: Could not find Session Document with ID : " + requestedItem + ".";
                    lblQPortalResultText.Style["color"] = "#FF0000";
                }

                else
                {
                    INotificationPublisher publisher = Mirilix.Studio.Data.StudioContainer.Instance.ResolveNotificationPublisher();
                    // SessionId and SessionPublicId come from the document's Session navigation,
                    // not from any input box.
                    publisher.Publish<SessionDocumentChangeNotification>(new SessionDocumentChangeNotification
                    {
                        DocumentName = requestedDoc.Name,
                        DocumentId = requestedDoc.DocumentID,
                        SessionId = requestedDoc.Session.SessionID,
                        SessionPublicId = requestedDoc.Session.PublicID,
                        HasIpadUsers = true,
                        Upload = true,
                        CompareToPrevious = false,
                        PostBackToStudio = true
                    });


                    // No need to wait for these data to be updated, update in page
                    lblProjectItemID.Text = (requestedDoc.DocumentID).ToString();
                    lblProjectItemName.Text = HttpUtility.HtmlEncode(requestedDoc.Name);
                    // As in cmdSendTileRequest_Click, the labels reflect the state read before
                    // publishing, with the manifest shown as pending.
                    lblTileRenderStatus.Text = (requestedDoc.DocumentS3Content.TileRenderState).ToString();
                    lblTileManifestLocation.Text = "Tiles Pending.";

                    lblQPortalResultText.Text = "A request to tile '" + HttpUtility.HtmlEncode(requestedDoc.Name) + "' has been created. Please note that if this is not a PDF the tiles will be cancelled.";
                    lblQPortalResultText.Style["color"] = "#00CC00";
                }
            }
        }

    }
}
