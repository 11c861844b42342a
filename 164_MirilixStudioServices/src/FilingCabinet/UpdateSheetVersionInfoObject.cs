using System;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet
{
    /// <summary>
    /// Parameter to be passed into the UpdateSheetVersion endpoint.
    /// </summary>
    public class UpdateSheetVersionInfoObject
    {
        public UpdateSheetVersionInfoObject() {}

        /// <summary>
        /// Copies only the identity fields. toUpdate must not be null, because reading Id from it
        /// would throw.
        /// </summary>
        public UpdateSheetVersionInfoObject(DrawingSheetVersionInfo toUpdate)
        {
            Id = toUpdate.Id;
            SheetId = toUpdate.SheetId;
            Name = null; // only field passed in that we can't assume, force the caller to use the helper functions when setting this.
            DrawingNumber = null; // only field passed in that we can't assume, force the caller to use the helper functions when setting this.
            Issued = null; // only field passed in that we can't assume, force the caller to use the helper functions when setting this.
            DisciplineId = null; // only field passed in that we can't assume, force the caller to use the helper functions when setting this.
            Revision = null; // only field passed in that we can't assume, force the caller to use the helper functions when setting this.
        }

        /// <summary>
        /// The specific version to update.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The sheet the version for.
        /// </summary>
        public string SheetId { get; set; }

        /// <summary>
        /// Optional. The new sheet name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Optional. The new drawing number.
        /// </summary>
        public string DrawingNumber { get; set; }

        /// <summary>
        /// Optional. The new DateTimeOffset issued value, preferably UTC.
        /// </summary>
        public DateTimeOffset? Issued { get; set; }

        /// <summary>
        /// Optional. The new discipline based on type.
        /// Expected to run GetDisciplinesAsync initially and provide the proper disciplineId for the discipline.
        /// </summary>
        public int? DisciplineId { get; set; }

        /// <summary>
        /// Optional. The new revision string.
        /// </summary>
        public string Revision { get; set; }

        /// <summary>
        /// A new DTO is built on each read, so changes made to the copy do not flow back.
        /// </summary>
        public UpdateSheetVersionInfoDto Dto => new UpdateSheetVersionInfoDto()
        {
            Id = Id,
            SheetId = SheetId,
            Name = Name,
            DrawingNumber = DrawingNumber,
            Issued = Issued,
            DisciplineId = DisciplineId,
            Revision = Revision
        };
    }
}
