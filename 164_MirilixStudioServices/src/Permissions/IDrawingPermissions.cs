/*
 * Read-only flags for what a user may do with drawings, from viewing and uploading to exporting,
 * publishing and auditing.
 */
namespace Mirilix.Studio.Services.Permissions
{
    public interface IDrawingPermissions
    {
        bool AuditDrawings { get; }
        bool ViewDrawings { get; }
        bool Update { get; }
        bool Upload { get; }
        bool Delete { get; }
        bool Export { get; }
        bool ViewDrawingLog { get; }
        bool ExportDrawingLog { get; }
        bool PublishSheetVersion { get; }
        bool DocumentsToDrawings { get; }
        bool ViewDiscipline { get; }

    }
}
