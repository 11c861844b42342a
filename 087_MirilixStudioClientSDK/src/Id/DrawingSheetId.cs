using System;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    /// <summary>
    ///     An Id that uniquely identifies a <see cref="DrawingSheetId" />.
    /// </summary>
    public struct DrawingSheetId : IDrawingSheetId
    {
        #region Constructors

        /// <summary>
        ///     Creates a new instance of the <see cref="DrawingSheetId" /> class.
        /// </summary>
        /// <param name="studioUserId">Studio User ID</param>
        /// <param name="studioProjectId">Studio Project ID</param>
        /// <param name="filingCabinetId">Filing Cabinet ID</param>
        /// <param name="drawingSheetId">Drawing Sheet ID</param>
        /// <exception cref="ArgumentNullException"></exception>
        public DrawingSheetId(
            string studioUserId,
            string studioProjectId,
            string filingCabinetId,
            string drawingSheetId)
        {
            // A struct's default value bypasses this constructor, so default(DrawingSheetId) has
            // all four ids null despite these checks.
            if (string.IsNullOrWhiteSpace(drawingSheetId))
                throw new ArgumentNullException(nameof(drawingSheetId));
            if (string.IsNullOrWhiteSpace(studioProjectId))
                throw new ArgumentNullException(nameof(studioProjectId));
            if (string.IsNullOrWhiteSpace(studioUserId))
                throw new ArgumentNullException(nameof(studioUserId));
            if (string.IsNullOrWhiteSpace(filingCabinetId))
                throw new ArgumentNullException(nameof(filingCabinetId));

            // The constructor parameter drawingSheetId becomes Id.
            StudioUserId = studioUserId;
            StudioProjectId = studioProjectId;
            FilingCabinetId = filingCabinetId;
            Id = drawingSheetId;
        }

        #endregion

        public string FilingCabinetId { get; }
        public string StudioUserId { get; }
        public string StudioProjectId { get; }
        public string Id { get; }
    }
}
