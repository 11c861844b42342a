/*
 * Markup shape data: a type with height and width, optional nested geometry and properties, and
 * points as coordinate lists; EditMarkupLinkLocation builds a Rectangle one.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Services.Markups.DtoModels
{
    public class GeometryDto
    {
        public string type { get; set; }
        public double height { get; set; }
        public double width { get; set; }
        public GeometryDto geometry { get; set; }
        public PropertiesDto properties { get; set; }
        public List<List<double>> points { get; set; }
    }
}
