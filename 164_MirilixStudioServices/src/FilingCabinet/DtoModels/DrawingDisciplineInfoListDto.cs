namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    using System.Collections.Generic;

    /// <summary>
    /// A filing cabinet drawing discipline info list DTO.
    /// </summary>
    public class DrawingDisciplineInfoListDto
    {
        /// <summary>
        /// Gets or sets the list of drawing discipline info DTOs.
        /// </summary>
        public IEnumerable<DrawingDisciplineInfoDto> Items { get; set; }
    }
}
