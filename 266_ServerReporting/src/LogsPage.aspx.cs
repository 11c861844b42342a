using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace ServerReporting
{
	/// <summary>
	/// Summary description for LogsPage.
	/// </summary>
	public partial class LogsPage : System.Web.UI.Page
	{
        /// <summary>
        /// Owner of the bbserver process; it decides which user's temp folder holds the server
        /// logs.
        /// </summary>
        private string m_sUsername;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Get the username of the person running the bbserver process.
            // Determines where the temp folder is.
            m_sUsername = (string)Session["bbserveruser"];

            // Get the username of the person running the bbserver process.
            // Determines where the temp folder is.
            if (m_sUsername == null)
            {
                // Looked up once per session because finding the owner may fall back to scanning
                // the profile folders.
                m_sUsername = ProcessData.GetServerUsername();
                Session["bbserveruser"] = m_sUsername;
            }

            // Don't update logs when performing postback functions.
            if (!IsPostBack)
                PopulateLogList();
        }

        /// <summary>
        ///  Gets list of logs in appdata & custom temp folder.
        /// </summary>
        private void PopulateLogList()
        {
            // Don't dupe names
            this.DropDownListLogFiles.Items.Clear();

            // Get the reporting log first
            string sAppDataFolder = Path.GetTempPath() + @"Mirilix Software\";
            // The reporting site's own log sits under this process's temp folder, not the server
            // user's.
            if(File.Exists(sAppDataFolder + "ServerReporting.log"))
                this.DropDownListLogFiles.Items.Add("ServerReporting.log");

            // Used for getting all of the bbserver logs.
            string sPath = ProcessData.GetServerTempPath(m_sUsername);
            // A missing or inaccessible server temp folder leaves only the reporting log in the
            // list.
            try
            {
                // Get the log files in the bbserver temp folder.
                string[] aFilePaths = Directory.GetFiles(sPath,"*.log", SearchOption.TopDirectoryOnly);

                // Add the name of each log file to the list.
                for (int i = 0; i < aFilePaths.Length; i++)
                {
                    this.DropDownListLogFiles.Items.Add(Path.GetFileName(aFilePaths[i]));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the log file selected in DropDownListLogFiles and writes to TextBoxLog.
        /// </summary>
        protected void ButtonLoadLog_Click(object sender, EventArgs e)
        {
            string sPath = String.Empty;
            string sReadFile = this.DropDownListLogFiles.SelectedValue;
            // The file name picks the folder, so a server log with this same name cannot be read
            // through the list.
            if (sReadFile == "ServerReporting.log")
                sPath = Path.GetTempPath() + @"Mirilix Software\";
            else
                sPath = ProcessData.GetServerTempPath(m_sUsername);

            string sFullPath = sPath + sReadFile;
            try
            {
                // The first attempt reads in place and fails if another process has the file open
                // in an incompatible share mode.
                TextBoxLog.Text = File.ReadAllText(sFullPath);
            }
            catch
            {
                try
                {
                    // Can't read it normally - maybe the bbserver is writing to it
                    // Copy the log to a temp location, then attempt to read
                    string sTempFile = Path.GetTempFileName();
                    try
                    {
                        // Overwrites whatever random name was created
                        File.Copy(sFullPath, sTempFile, true);
                        // Reading the copy avoids sharing conflicts with the writer; any failure here
                        // is only logged and the text box keeps its previous content.
                        TextBoxLog.Text = File.ReadAllText(sTempFile);
                    }
                    finally
                    {
                        File.Delete(sTempFile);
                    }
                }
                catch (Exception ex)
                {
                    ProcessData.LogError("ButtonLoadLog_Click", "Cannot read log file: " + sReadFile, ex);
                }
            }
        }
	}
}
