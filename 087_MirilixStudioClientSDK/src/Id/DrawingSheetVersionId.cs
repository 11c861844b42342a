using System;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    /// <summary>
    ///     An Id that uniquely identifies a drawing sheet version.
    /// </summary>
    public class DrawingSheetVersionId : IDrawingSheetVersionId
    {        
        /// <summary>
        /// Leaves every id null; used where an empty instance is needed before values are known.
        /// </summary>
        public DrawingSheetVersionId()
        {
        }

        /// <summary>
        ///     Creates a new instance of the <see cref="DrawingSheetVersionId" /> class.
        /// </summary>
        /// <param name="drawingSheetId">Drawing Sheet Id</param>
        /// <param name="id">Drawing Sheet Version Id</param>
        public DrawingSheetVersionId(IDrawingSheetId drawingSheetId, string id)
        {
            // A boxed default DrawingSheetId passes this check yet carries null ids, which are
            // copied through unchecked.
            if (drawingSheetId == null)
                throw new ArgumentNullException(nameof(drawingSheetId));
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentNullException(nameof(id));

            // Copies the parent's ids so the version id stands alone without keeping a reference
            // to the sheet id.
            StudioUserId = drawingSheetId.StudioUserId;
            StudioProjectId = drawingSheetId.StudioProjectId;
            FilingCabinetId = drawingSheetId.FilingCabinetId;
            DrawingSheetId = drawingSheetId.Id;
            Id = id;
        }

        /// <summary>
        ///     Creates a new instance of the <see cref="DrawingSheetVersionId" /> class.
        /// </summary>
        /// <param name="studioUserId">Studio User ID</param>
        /// <param name="studioProjectId">Studio Project ID</param>
        /// <param name="filingCabinetId">Filing Cabinet ID</param>
        /// <param name="drawingSheetId">Drawing Sheet ID</param>
        /// <param name="drawingSheetVersionId">Drawing Sheet Version Id</param>
        public DrawingSheetVersionId(
            string studioUserId,
            string studioProjectId,
            string filingCabinetId,
            string drawingSheetId,
            string drawingSheetVersionId)
        {
            // All five ids must be non-blank; only the parameterless constructor can produce
            // nulls.
            if (string.IsNullOrWhiteSpace(drawingSheetVersionId))
                throw new ArgumentNullException(nameof(drawingSheetVersionId));
            if (string.IsNullOrWhiteSpace(studioProjectId))
                throw new ArgumentNullException(nameof(studioProjectId));
            if (string.IsNullOrWhiteSpace(studioUserId))
                throw new ArgumentNullException(nameof(studioUserId));
            if (string.IsNullOrWhiteSpace(filingCabinetId))
                throw new ArgumentNullException(nameof(filingCabinetId));
            if (string.IsNullOrWhiteSpace(drawingSheetId))
                throw new ArgumentNullException(nameof(drawingSheetId));

            StudioUserId = studioUserId;
            StudioProjectId = studioProjectId;
            FilingCabinetId = filingCabinetId;
            DrawingSheetId = drawingSheetId;
            Id = drawingSheetVersionId;
        }

        public string FilingCabinetId { get; }
        public string StudioUserId { get; }
        public string StudioProjectId { get; }
        public string DrawingSheetId { get; }
        public string Id { get; }
    }
}
