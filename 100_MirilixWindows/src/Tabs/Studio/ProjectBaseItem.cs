/*
 * Adapts an IProjectFile to the BaseItem model: names come from the file, and paths are resolved
 * through StudioManager.Client.ActiveProject on every read, so they follow the current active
 * project. Draw paints nothing, and UpdateBounds lets the owner set the inherited bounds directly.
 */
using Mirilix.Windows.Tabs.FileManager;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio
{
    public class ProjectBaseItem : BaseItem
    {
        #region Properties
        private IProjectFile m_projectFile;
        public IProjectFile ProjectFile
        {
            get { return m_projectFile; }
            private set { m_projectFile = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The file is fixed at construction; every name and path below is derived from it.
        /// </summary>
        public ProjectBaseItem(IProjectFile pProjectFile)
        {
            ProjectFile = pProjectFile;
        }
        #endregion

        #region Public Methods
        public void UpdateBounds(Rectangle pRectangle)
        {
            this.m_rBounds = pRectangle;
        }
        #endregion

        #region Overridden Methods
        public override string Name
        {
            get { return ProjectFile.Name; }
        }
        public override string Path
        {
            get { return ProjectFile.Name; }
        }
        public override string FullPathSimple
        {
            get
            {
                return StudioManager.Client.ActiveProject.GetURIFor(ProjectFile);
            }
        }
        public override string FullPath
        {
            get
            {
                // Returns the active copy path when DradeZa.APreferences.Keg.RecentFileShowPreview
                // is set, otherwise the same URI as FullPathSimple.
                if (DradeZa.APreferences.Keg.RecentFileShowPreview)
                {
                    return StudioManager.Client.ActiveProject.GetActiveCopyPathFor(ProjectFile);
                }
                else 
                {
                    return StudioManager.Client.ActiveProject.GetURIFor(ProjectFile);
                }
            }
        }
        /// <summary>
        /// Draws nothing and reports 0 to the caller.
        /// </summary>
        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset,
            int pRowHeight, Rectangle pDrawRect)
        {
            // No-Op.  We don't need to do anything.
            return 0;
        }

        public override void ShowToolTip(IItemPreviewContainer pPanel, Point pMousePosition, int pScrollOffset, bool pClearActivate)
        {
            base.ShowToolTip(pPanel, pMousePosition, pScrollOffset, true);

            base.ShowToolTip(pPanel, pMousePosition, pScrollOffset, pClearActivate);
        }
        #endregion
    }
}
