/*
 * Describes a level symbol on a sheet drawing: its name, the sheet drawing id, an integer
 * elevation and floor, and three integer points.
 */
namespace Brirario.DomainModels.Model
{
    public class LevelSymbol
    {
        public string Name { get; set; }
        public string SheetDrawingId { get; set; }
        public int Elevation { get; set; }
        public int BuildingFloor { get; set; }

        public Point CenterPosition { get; set; }
        public Point StartPosition { get; set; }
        public Point EndPosition { get; set; }

        /// <summary>
        /// Leaves the three points null, while the other constructor stores whatever points it is
        /// given.
        /// </summary>
        public LevelSymbol()
        {

        }
        public LevelSymbol(string name,string sheetDrawingId,int elevation, int buildingFloor, Point centerPosition, Point startPosition, Point endPosition)
        {

            this.Name = name;
            this.SheetDrawingId = sheetDrawingId;
            this.Elevation = elevation;
            this.BuildingFloor = buildingFloor;

            this.CenterPosition = centerPosition;
            this.StartPosition = startPosition;
            this.EndPosition = endPosition;

        }

    }
}
