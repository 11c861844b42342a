/*
 * Admin panel that shows the status of two named services, lets an operator queue scheduled jobs
 * by hand and edits the portal password complexity setting. Each send button builds a
 * QueuedExecution that names a CLR job type by its full type name with empty input. It hands that
 * execution to the publisher resolved from StudioContainer. Service status is read again on every
 * request, while the complexity radio list is loaded from GlobalSettings only on the first
 * request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data;
using Mirilix.Studio.Notifications;

public partial class Controls_controlpanel : System.Web.UI.UserControl
{

    #region Event handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        cmdSendDailyReports.Visible = true;
        cmdSendSessionChangeNotification.Visible = true;
        cmdSendProjectChangeNotification.Visible = true;
        cmdSendMarkupAlertNotifications.Visible = true;

        // Also runs on postbacks, so the status labels show the current service state after each
        // button click.
        UpdateServiceControls();

        if (!Page.IsPostBack)
        {
            string passwordComplexity = GlobalSettings.PortalSettings.PasswordComplexity;
            // Only the exact string "Complex" selects the second option; any other value, null
            // included, selects the first.
            switch (passwordComplexity)
            {
                case "Complex":
                    passwordComplexityRadioList.SelectedIndex = 1;
                    break;

                default:
                    passwordComplexityRadioList.SelectedIndex = 0;
                    break;
            }
        }
    }

    protected void cmdSendDailyReports_Click(object sender, EventArgs e)
    {

        INotificationPublisher publisher = StudioContainer.Instance.ResolveScheduledOperationPublisher();
        // Type holds the full name of the job class to run; the "CLR" runtime and the empty input
        // go to the publisher unchanged.
        QueuedExecution execution = new QueuedExecution()
        {
            Name = "Daily Report",
            Runtime = "CLR",
            Type = "Mirilix.Studio.JobQueue.DailyReportScheduledOperation",
            Input = string.Empty
        };

        publisher.Publish(execution);

    }

    protected void cmdSendSessionChangeNotifications_Click(object sender, EventArgs e)
    {
        INotificationPublisher publisher = StudioContainer.Instance.ResolveScheduledOperationPublisher();
        QueuedExecution execution = new QueuedExecution()
        {
            Name = "Session Change Notifications",
            Runtime = "CLR",
            Type = "Mirilix.Studio.JobQueue.SessionChangeScheduledOperation",
            Input = string.Empty
        };
        publisher.Publish(execution);
    }

    protected void cmdSendProjectChangeNotifications_Click(object sender, EventArgs e)
    {
        INotificationPublisher publisher = StudioContainer.Instance.ResolveScheduledOperationPublisher();
        QueuedExecution execution = new QueuedExecution()
        {
            Name = "Project Change Notifications",
            Runtime = "CLR",
            Type = "Mirilix.Studio.JobQueue.ProjectChangeScheduledOperation",
            Input = string.Empty
        };
        publisher.Publish(execution);
    }

    protected void cmdSendMarkupAlertNotifications_Click(object sender, EventArgs e)
    {
        INotificationPublisher publisher = StudioContainer.Instance.ResolveScheduledOperationPublisher();
        // Publishes three identical executions of the markup alert job for each click.
        for (int i = 0; i < 3; i++)
        {
            QueuedExecution execution = new QueuedExecution()
            {
                Name = "Markup Alert Notifications",
                Runtime = "CLR",
                Type = "Mirilix.Studio.JobQueue.MarkupAlertEmailScheduledOperation",
                Input = string.Empty
            };
            publisher.Publish(execution);
        }
    }

    protected void UpdatePasswordComplexity(object sender, EventArgs e)
    {
        string complexity = passwordComplexityRadioList.SelectedValue;
        // Stores the raw SelectedValue; on a later first load, Page_Load maps only "Complex" back
        // to the second option.
        GlobalSettings.PortalSettings.PasswordComplexity = complexity;
    }

    #endregion

    protected void UpdateServiceControls()
    {
        // Each status is looked up by the exact service name string, and the returned text is
        // shown as it is.
        string status = StudioUtilities.GetServiceStatus("Mirilix Studio Service");

        lblStudioServiceStatus.Text = status;

        status = StudioUtilities.GetServiceStatus("BBStudioJobQueueSvc");
        lblJobQueueStatus.Text = status;
    }
}
