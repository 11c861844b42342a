/*
 * Holds the choices made when finalizing a session: the chosen and the full sets of user IDs, how
 * to save, an optional target folder, whether to close files afterwards and the report options.
 * Every value except the public ReportOptions field is fixed at construction. SpecifiedFolder is
 * readable only under the SaveToSpecifiedFolder option and creates the folder when it is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    public class FinalizeSessionConfig
    {
        private readonly ISet<string> m_oUserIDs;
        private readonly ISet<string> m_oAllUserIDs;
        private readonly SaveOption m_oSaveOption;
        private readonly string m_sSpecifiedFolder;
        private readonly bool m_bCloseOnFinish;
        public SessionReportOptions ReportOptions;

        public FinalizeSessionConfig(ISet<string> pUserIDs, ISet<string> pAllUserIDs, SaveOption pSaveOption, string pSpecifiedFolder, bool pCloseFilesOnFinish, SessionReportOptions pReportOptions)
        {
            m_oUserIDs = pUserIDs;
            m_oAllUserIDs = pAllUserIDs;
            m_oSaveOption = pSaveOption;
            m_bCloseOnFinish = pCloseFilesOnFinish;
            m_sSpecifiedFolder = pSpecifiedFolder;
            ReportOptions = pReportOptions;
        }

        public ISet<string> UserIDs => m_oUserIDs;
        public ISet<string> AllUserIDs => m_oAllUserIDs;
        public SaveOption SaveOption => m_oSaveOption;
        public bool CloseOnFinish => m_bCloseOnFinish;

        public string SpecifiedFolder
        {
            get
            {
                // Any other save option throws, so callers must check SaveOption before reading
                // the folder.
                if (m_oSaveOption != SaveOption.SaveToSpecifiedFolder)
                    throw new InvalidOperationException();

                //check to see if the folder exists. If not, create it now
                if (!Directory.Exists(m_sSpecifiedFolder))
                    Directory.CreateDirectory(m_sSpecifiedFolder);

                // Reading the property touches the file system and can throw if the stored path
                // cannot be created.
                return m_sSpecifiedFolder;
            }
        }
    }
}
