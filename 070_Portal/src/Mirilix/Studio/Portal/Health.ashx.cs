/*
 * Health endpoint: asks HealthChecker whether the system is healthy and answers 200 with the
 * plain-text body "OK". It answers 500 with no body when the check fails or throws, logging either
 * case through log4net.
 */
namespace Mirilix.Studio.Portal
{
    using System;
    using System.Reflection;
    using System.Web;
    using System.Web.UI;

    using Mirilix.Studio.HealthCheck;

    using log4net;

    public class Health : Page
    {
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                var checker = new HealthChecker();
                if (!checker.IsHealthy())
                {
                    this.log.Error("Health check failed");
                    this.Response.StatusCode = 500;
                    // Returning here leaves the body empty and the content type unset; only the
                    // 500 status is sent.
                    return;
                }

                this.Response.ContentType = "text/plain";
                this.Response.StatusCode = 200;
                this.Response.Write("OK");
            }
            catch (Exception ex)
            {
                this.log.Error("Health check error", ex);
                this.Response.StatusCode = 500;
            }
        }
    }
}
