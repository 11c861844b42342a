// Stand-in for the Revit API (RevitAPI.dll, namespace Autodesk.Revit.DB): the project's site
// location and linked-file references. Only the members the project's Revit add-ins call.
namespace Autodesk.Revit.DB
{
    public class ProjectPosition
    {
        public double EastWest { get; set; }
        public double NorthSouth { get; set; }
        public double Elevation { get; set; }
        public double Angle { get; set; }
    }

    public class ProjectLocation : Element
    {
        public ProjectPosition Position { get; set; } = new ProjectPosition();
        public ProjectPosition get_ProjectPosition(XYZ point) => Position;
    }

    public partial class Document
    {
        public ProjectLocation ActiveProjectLocation { get; set; } = new ProjectLocation();
    }

    public class ExternalFileReference
    {
        public ModelPath Path { get; set; }
        public ModelPath AbsolutePath { get; set; }
        public ModelPath GetPath() => Path;
        public ModelPath GetAbsolutePath() => AbsolutePath ?? Path;
    }
}
