/*
 * Markup record exchanged with the markups service, with property names used as the JSON keys
 * under Json.NET's default naming. UpdateCore receives pages of these and converts each, with its
 * links, into cache rows; AddMarkupLink posts one. The nullable style and checkpoint fields may be
 * absent.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Services.Markups.DtoModels
{
    public class MarkupDto
    {
        public string id { get; set; }
        public string type { get; set; }
        public string status { get; set; }
        public string createdBy { get; set; }
        public string created { get; set; }
        public string modifiedBy { get; set; }
        public string modified { get; set; }
        public string projectId { get; set; }
        public string sheetVersionId { get; set; }
        public string originalMarkupId { get; set; }
        public bool isCurrentSheetVersion { get; set; }
        public string ownerId { get; set; }
        /// <summary>
        /// The @ allows the C# keyword private as the property name; Json.NET writes it as private.
        /// </summary>
        public bool @private { get; set; }
        public bool display { get; set; }
        public string strokeColor { get; set; }
        public string strokeWidth { get; set; }
        public string strokeDash { get; set; }
        public int? strokeOpacity { get; set; }
        public int? strokeLineCap { get; set; }
        public string fillColor { get; set; }
        public double? fillOpacity { get; set; }
        public string text { get; set; }
        public string fontColor { get; set; }
        public string fontSize { get; set; }
        public string fontType { get; set; }
        public string fontStyles { get; set; }
        /// <summary>
        /// EditMarkupLinkLocation sends this as two corners [x0, y0, x1, y1], taking width from
        /// [2]−[0] and height from [3]−[1].
        /// </summary>
        public List<double> bBox { get; set; }
        public GeometryDto geometry { get; set; }
        /// <summary>
        /// SaveMarkupsToDatabase enumerates this for every markup, so it must be non-null, possibly
        /// empty.
        /// </summary>
        public List<MarkupLinkDto> links { get; set; }
        public DateTime? checkpoint { get; set; }
    }
}
