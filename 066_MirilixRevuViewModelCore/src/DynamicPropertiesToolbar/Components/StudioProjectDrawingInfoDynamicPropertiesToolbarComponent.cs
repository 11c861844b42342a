/*
 * Describes a drawing-info toolbar section titled with the translated drawing string, handing the
 * drawing model and the caller's canEditPath to the base. Its four path properties hold the names
 * of the model's Modified, Issued, CreatedBy and FileSize properties, fixed at construction
 * through nameof.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class StudioProjectDrawingInfoDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public StudioProjectDrawingInfoDynamicPropertiesToolbarComponent(IStudioDrawingDocumentModel drawing, string canEditPath)
            : base(drawing, null, canEditPath, CoreLoc.Translated.StrDrawing)
        {
            ModifiedPath = nameof(IStudioDrawingDocumentModel.Modified);
            IssuedPath = nameof(IStudioDrawingDocumentModel.Issued);
            CreatedByPath = nameof(IStudioDrawingDocumentModel.CreatedBy);
            FileSizePath = nameof(IStudioDrawingDocumentModel.FileSize);
        }

        public string ModifiedPath { get; }
        public string IssuedPath { get; }
        public string CreatedByPath { get; }
        public string FileSizePath { get; }
    }
}
