/*
 * Application-level hooks for the portal: log4net is configured and two page routes are registered
 * at startup, session starts and ends are reported to SessionManager, and unhandled errors are
 * logged. The constructor subscribes an end-of-request handler that marks every outgoing cookie
 * Secure. SessionManager.ClearSessions runs at both application start and application end.
 */
using System;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.Routing;

using log4net;

public class Global : System.Web.HttpApplication
{
    private System.ComponentModel.IContainer components;
    readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    
    public Global()
    {
        InitializeComponent();
        EndRequest += Global_EndRequest;
    }

    /// <summary>
    /// Runs for each request this application instance serves; browsers send Secure cookies only
    /// over HTTPS.
    /// </summary>
    void Global_EndRequest(object sender, EventArgs e)
    {
        foreach (string cookieKey in Response.Cookies)
        {
            Response.Cookies[cookieKey].Secure = true;
        }
    }
    
    protected void Application_Start(Object sender, EventArgs e)
    {
        log4net.Config.XmlConfigurator.Configure();
        RegisterRoutes(RouteTable.Routes);
        SessionManager.ClearSessions();
    }
    
    protected void Application_End(Object sender, EventArgs e)
    {
        SessionManager.ClearSessions();
    }
    
    protected void Application_Error(Object sender, EventArgs e)
    {
        // Get the exception object.
        var exc = Server.GetLastError();
        
        // The error should be logged with the earliest opportunity preferably on application error or when the session is started 
        log.Error("Unhandled error", exc);
    }
    
    protected void Session_Start(Object sender, EventArgs e)
    {
        SessionManager.AddSession(Session, Request);
        // Marks the session ID cookie Secure as soon as the session begins, in addition to the
        // end-of-request pass.
        Response.Cookies["ASP.NET_SessionID"].Secure = true;
    }
    
    protected void Session_End(Object sender, EventArgs e)
    {
        // Session_End is raised only for in-process session state, so other session modes skip
        // this deletion.
        SessionManager.DeleteSession(Session);
    }

    private void RegisterRoutes(RouteCollection routes)
    {
        // The "health" route maps to health.aspx with no route name; share/{linkID} hands linkID
        // to share.aspx as a route value.
        routes.MapPageRoute("", "health", "~/health.aspx");
        routes.MapPageRoute("ShareRoute", "share/{linkID}", "~/share.aspx");
    }

    #region Web Form Designer generated code
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }
    #endregion
}
