// Stand-in for the Revit API (RevitAPI.dll): a document's worksharing facts (central model path
// and GUIDs) and the session's application. Only the members the add-ins call.
using System;

namespace Autodesk.Revit.DB
{
    public class ModelPath
    {
        public ModelPath(Guid projectGuid) { ProjectGuid = projectGuid; }
        public Guid ProjectGuid { get; }
        public Guid GetProjectGUID() => ProjectGuid;
        public ModelPath(string userVisiblePath) { UserVisiblePath = userVisiblePath; }
        public string UserVisiblePath { get; }
    }

    public partial class Document
    {
        public Autodesk.Revit.ApplicationServices.Application Application { get; set; } = new Autodesk.Revit.ApplicationServices.Application();
        public bool IsWorkshared { get; set; }
        public Guid WorksharingCentralGUID { get; set; }
        public ModelPath WorksharingCentralModelPath { get; set; }
        public ModelPath GetWorksharingCentralModelPath() => WorksharingCentralModelPath;
    }
}
