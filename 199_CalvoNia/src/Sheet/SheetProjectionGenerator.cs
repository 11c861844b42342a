/*
 * Turns the elements visible in a sheet's BIM view into outline loops and writes them as an SVG
 * and two PNG images, returning the file names, a model-to-SVG matrix and the view box. Elements
 * are ordered by depth along the view direction, and that order sets the SVG painting order. When
 * an offset between the loops and the elements' 3D boxes is found, the loops are shifted by it
 * before drawing. Each projection's element GUIDs are also kept in a static map that stays
 * readable after the call until it is cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Brirario.DomainModels.Bim;
using Brirario.DomainModels.Bim.Colorize;
using ElementOutline;
using CalvoNia.Utils;
using Point = System.Drawing.Point;

namespace CalvoNia.Sheet
{
    public class SheetProjectionGenerator
    {
        /// <summary>
        /// Element names skipped in section and elevation views. The list can use the constants
        /// declared below because const values are fixed at compile time.
        /// </summary>
        private static readonly IList<string> CategoriesNotToProject = new ReadOnlyCollection<string>(new List<string>
        {
            CategorySurface,
            CategorySubregion
        });

        /// <summary>
        /// Scale from loop units to the SVG space built in CalculateModelToSvgTransform; for
        /// example, a width of 10000 becomes 400.
        /// </summary>
        private const double SvgScaleFactor = 0.04;

        private const string CategorySurface = "Surface";

        private const string CategorySubregion = "Subregion";

        private readonly Document document;

        /// <summary>
        /// Keyed by the GUID string that WelvoDorSystem derives from an element's UniqueId. It
        /// supplies the object id, name and fill colour for each SVG group.
        /// </summary>
        private readonly Dictionary<string, BimObjectSimplified> bimObjectsSimplifiedMap;

        /// <summary>
        /// Uses the same GUID keys; Compare3DModelSpace compares each element's 3D extent here with
        /// its 2D loop to find an offset.
        /// </summary>
        private readonly Dictionary<string, BoundingBox3D> bimObjects3DBoundingBoxMap;

        /// <summary>
        /// Static, so it is shared by every instance and outlives each run. Each projection adds
        /// its ProjectionId with its element GUIDs, a repeated ProjectionId throws
        /// ArgumentException, and it must be cleared before a new collection, as
        /// SheetsMetadataCollector does.
        /// </summary>
        private static Dictionary<string, List<string>> objectIdsForProjections = new Dictionary<string, List<string>>();

        public SheetProjectionGenerator(Document document,
            Dictionary<string, BimObjectSimplified> bimObjectsSimplifiedMap,
            Dictionary<string, BoundingBox3D> bimObjects3DBoundingBoxMap)
        {
            this.document = document;
            this.bimObjectsSimplifiedMap = bimObjectsSimplifiedMap;
            this.bimObjects3DBoundingBoxMap = bimObjects3DBoundingBoxMap;
        }

        /// <summary>
        /// Null boxes give false. Otherwise it returns true when the boxes overlap strictly along
        /// at least one of X, Y or Z, so faces that only touch do not count.
        /// </summary>
        private bool IsInsideCropRegion(BoundingBoxXYZ bimElementsBox, BoundingBoxXYZ cropBox)
        {
            if (bimElementsBox == null || cropBox == null)
                return false;
            var isInsideX = bimElementsBox.Max.X > cropBox.Min.X && bimElementsBox.Min.X < cropBox.Max.X;
            var isInsideY = bimElementsBox.Max.Y > cropBox.Min.Y && bimElementsBox.Min.Y < cropBox.Max.Y;
            var isInsideZ = bimElementsBox.Max.Z > cropBox.Min.Z && bimElementsBox.Min.Z < cropBox.Max.Z;
            return isInsideX || isInsideY || isInsideZ;
        }

        /// <summary>
        /// Collects every element in the view, orders it by depth, builds loops and image files for
        /// it and records its GUIDs under the new ProjectionId. Returns null when no loops could be
        /// made.
        /// </summary>
        public SheetProjectionData GenerateProjectionAndShapeImage(ViewSheet sheet, View bimView)
        {
            var sheetIds = new List<ElementId>();
            var sheetsUniqueIds = new List<string>();
            var elementsCollector = new FilteredElementCollector(document, bimView.Id);
            // Sort key: the transform built below maps a point's Z to Origin.Z plus the point's
            // dot product with ViewDirection. Elements are therefore ordered ascending by the
            // depth of their box's max corner along the view direction.
            var elements = elementsCollector.ToElements().OrderBy((element) =>
            {
                var elementBox = element.get_BoundingBox(null);
                if (elementBox != null)
                {
                    var stdView = Transform.Identity;
                    var traslate = new XYZ(bimView.RightDirection.X, bimView.UpDirection.X,
                        bimView.ViewDirection.X);
                    var rotate = new XYZ(bimView.RightDirection.Y, bimView.UpDirection.Y,
                        bimView.ViewDirection.Y);
                    var zoom = new XYZ(bimView.RightDirection.Z, bimView.UpDirection.Z,
                        bimView.ViewDirection.Z);

                    stdView.BasisX = traslate;
                    stdView.BasisY = rotate;
                    stdView.BasisZ = zoom;
                    stdView.Origin = bimView.Origin;

                    var min = stdView.OfPoint(elementBox.Min);
                    var max = stdView.OfPoint(elementBox.Max);

                    // Ugly palliative solution to the Rooms, which False BoundingBox starts in 0
                    if (element is Room)
                    {
                        // Rooms are keyed by their min corner plus one instead of their max
                        // corner.
                        return min.Z + 1;
                    }

                    return max.Z;
                }

                // Elements without a model bounding box get this very low key, so they come first.
                return -1000000;
            }).ToList();
            foreach (var element in elements)
            {
                // Only section and elevation views drop elements named Surface or Subregion; other
                // view types keep them.
                if (bimView.ViewType == ViewType.Section || bimView.ViewType == ViewType.Elevation)
                {
                    if (CategoriesNotToProject.Contains(element.Name)) continue;
                }
                var elementId = element.Id;
                var elementUniqueId = element.UniqueId;
                var bimUniqueId = WelvoDorSystem.Instance.GetGuidFromUniqueId(elementUniqueId).ToString();
                sheetIds.Add(elementId);
                sheetsUniqueIds.Add(bimUniqueId);
            }

            var imageName = sheet.SheetNumber + " - " + sheet.Name;

            var rotationAngle = GetViewportRotationAngle(sheet, bimView);

            var sheetProjection = CreateOutlineImagesForElementsOnView(bimView, bimObjectsSimplifiedMap, sheetIds, rotationAngle, imageName,
                WelvoDorSystem.Instance.OutputDirImages);

            if (sheetProjection != null)
            {
                // Bypass code to be able to obtain the projected elementIds
                objectIdsForProjections.Add(sheetProjection.ProjectionId, sheetsUniqueIds);
            }

            return sheetProjection;
        }


        /// <summary>
        /// Returns the rotation of the sheet's BIM viewport in radians, or 0 when BimSheetHelper
        /// finds no viewport.
        /// </summary>
        private double GetViewportRotationAngle(ViewSheet sheet, View bimView)
        {
            double rotationAngle = 0;
            var sheetHelper = new BimSheetHelper(document, sheet);
            var viewport = sheetHelper.GetBimViewport();
            if (viewport != null)
            {
                rotationAngle = GeomUtil.GetViewPortRotationAngleInRadians(viewport.Rotation);
            }

            return rotationAngle;
        }

        /// <summary>
        /// Builds the loops with no offset first. If Compare3DModelSpace finds an offset, the loops
        /// are rebuilt shifted by it, and the shifted loops feed the SVG and both PNGs, while the
        /// unshifted loops define the model-to-SVG matrix.
        /// </summary>
        private SheetProjectionData CreateOutlineImagesForElementsOnView(View view,
            Dictionary<string, BimObjectSimplified> bimObjectsSimplifiedMap, List<ElementId> ids, double rotationAngle, string imageName, string outputPath)
        {
            var loops = Clipper2Rvt.GetElementLoops(view, bimObjectsSimplifiedMap, ids, rotationAngle, new Point2dInt(0, 0));
            // No outlines means no files are written and the caller receives null.
            if (loops.Count == 0)
            {
                return null;
            }

            Dictionary<int, JtLoops> overAlignedLoops = null;
            var delta = Compare3DModelSpace(loops);
            if (delta.X != 0 || delta.Y != 0)
            {
                overAlignedLoops = Clipper2Rvt.GetElementLoops(view, bimObjectsSimplifiedMap, ids, rotationAngle, delta);
            }
            else
            {
                overAlignedLoops = loops;
            }

            var imageNameFilenameEscaped = EscapeCharsUtil.GetFilenameEscaped(imageName);
            var projectionSvgImageName = "Projection_Image_" + imageNameFilenameEscaped + ".svg";
            // The SVG goes to the sheets output directory and both PNGs go to outputPath. All
            // three names share the escaped sheet title, so sheets with equal titles write to the
            // same files.
            var svgPath = WelvoDorSystem.Instance.OutputDirSheets + "/" + projectionSvgImageName;
            var snoortTransf = GenerateProjectionSvg(overAlignedLoops, svgPath, view, false);

            // Bounding box of the unshifted loops, used only for modelToSvgTransform.
            var loopsBBox = new JtBoundingBox2dInt();

            foreach (var loop in loops.Values)
            {
                loopsBBox.ExpandToContain(loop.BoundingBox);
            }

            var modelToSvgTransform = CalculateModelToSvgTransform(loopsBBox);
            // Two renderings of the same loops: the default one and, with the extra true flag, the
            // shape image. Each bitmap is disposed right after it is saved.
            var bmp = GeoSnoop.DrawLoops(overAlignedLoops, ids);

            var shapeImageBmp = GeoSnoop.DrawLoops(overAlignedLoops, ids, true);

            var imageFileName = "Projection_Image_" + imageNameFilenameEscaped + ".png";
            var imagePath = outputPath + "/" + imageFileName;
            bmp.Save(imagePath, ImageFormat.Png);
            bmp.Dispose();

            var shapeImageFileName = "Shape_Image_" + imageNameFilenameEscaped + ".png";
            var shapeImagePath = outputPath + "/" + shapeImageFileName;
            shapeImageBmp.Save(shapeImagePath, ImageFormat.Png);
            shapeImageBmp.Dispose();

            // The view box list comes from the bounding box of the shifted loops, which
            // GenerateProjectionSvg returns.
            return new SheetProjectionData(projectionSvgImageName, shapeImageFileName, imageFileName, modelToSvgTransform, snoortTransf.SvgViewBoxList);
        }


        /// <summary>
        /// Returns the offset from the loop's min corner to the 3D box's min corner for the first
        /// loop whose 2D size equals its element's 3D X/Y size (loop size truncated, 3D size
        /// rounded); returns (0,0) when none matches. Example: a 3D box with Lx 1000.4 and Hx
        /// 3000.4, and a loop 2000 wide starting at X 400, give an X offset of 1000 - 400 = 600.
        /// </summary>
        private Point2dInt Compare3DModelSpace(Dictionary<int, JtLoops> loops)
        {
            var loopElementIds = new List<int>(loops.Keys);
            var zeroPoint = new Point2dInt(0d, 0d);
            if (loopElementIds.Count > 0)
            {
                foreach (var elId in loopElementIds)
                {
                    var sourceId = loops[elId].ElementUniqueId;
                    var bimId = WelvoDorSystem.Instance.GetGuidFromUniqueId(sourceId).ToString();
                    if (bimObjects3DBoundingBoxMap.TryGetValue(bimId, out var boundingBox))
                    {
                        var elLenght = boundingBox.Hx - boundingBox.Lx;
                        var elHeight = boundingBox.Hy - boundingBox.Ly;
                        var currentElement = document.GetElement(new ElementId(elId));
                        var bbox = loops[elId].BoundingBox;
                        if ((long)bbox.Width == Convert.ToInt64(elLenght) && (long)bbox.Height == Convert.ToInt64(elHeight))
                        {
                            int intDifferenceX = (int)boundingBox.Lx - bbox.Min.X;
                            int intDifferenceY = (int)boundingBox.Ly - bbox.Min.Y;
                            return new Point2dInt(intDifferenceX, intDifferenceY);
                        }
                    }
                }
            }
            return zeroPoint;
        }

        /// <summary>
        /// Writes one SVG group per element and returns the bounding box of all loops, which also
        /// sets the viewBox. Groups are written in ascending depth, so later groups paint over
        /// earlier ones.
        /// </summary>
        private JtBoundingBox2dInt GenerateProjectionSvg(Dictionary<int, JtLoops> loops, string svgPath, View view, bool addColors)
        {
            var bbox = new JtBoundingBox2dInt();
            foreach (var loop in loops.Values)
            {
                bbox.ExpandToContain(loop.BoundingBox);
            }
            using (var swriter = new StreamWriter(svgPath))
            {
                swriter.WriteLine("<svg viewBox = \"" + bbox.SvgViewBox + "\" xmlns = \"http://www.w3.org/2000/svg\" >");
                var keys = new List<int>(loops.Keys);
                // The basis vectors again make Z equal Origin.Z plus depth along ViewDirection.
                // The view-specific box is preferred, with the model box as the fallback.
                keys.Sort((el1, el2) => 
                    {
                        //Get which element is in front 
                        var e1 = document.GetElement(new ElementId(el1));
                        var e2 = document.GetElement(new ElementId(el2));
                        var boxe1 = e1.get_BoundingBox(view);
                        if(boxe1 == null)
                        {
                            boxe1 = e1.get_BoundingBox(null);
                        }
                        var boxe2 = e2.get_BoundingBox(view);
                        if (boxe2 == null)
                        {
                            boxe2 = e2.get_BoundingBox(null);
                        }
                        var stdView = Transform.Identity;
                        var traslate = new XYZ(view.RightDirection.X, view.UpDirection.X,
                            view.ViewDirection.X);
                        var zoom = new XYZ(view.RightDirection.Y, view.UpDirection.Y,
                            view.ViewDirection.Y);
                        var rotate = new XYZ(view.RightDirection.Z, view.UpDirection.Z,
                            view.ViewDirection.Z);
                        stdView.BasisX = traslate;
                        stdView.BasisY = zoom;
                        stdView.BasisZ = rotate;
                        stdView.Origin = view.Origin;
                        var viewZe1 = stdView.OfPoint(boxe1.Max).Z;
                        var viewZe2 = stdView.OfPoint(boxe2.Max).Z;
                        return viewZe1.CompareTo(viewZe2);
                    });
                foreach (var id in keys)
                {
                    var sourceId = loops[id].ElementUniqueId;
                    var bimId = WelvoDorSystem.Instance.GetGuidFromUniqueId(sourceId).ToString();
                    string objectId = "";
                    string objectName = "";
                    BimObjectSimplified bimObject = null;
                    // When the GUID is not in the map, id and name stay empty and the path is
                    // drawn as a plain outline.
                    if (bimObjectsSimplifiedMap.TryGetValue(bimId, out bimObject))
                    {
                        objectId = bimObject.ObjectId;
                        objectName = bimObject.ObjectName;
                    }
                    var elementId = new ElementId(id);
                    var element = document.GetElement(elementId);
                    var category = element.Category.Name;

                    // sourceId carries the GUID, so a group can be traced back to its element even
                    // when objectId is empty.
                    swriter.WriteLine("<g id=\"" + objectId + "\" sourceId=\"" + bimId + "\" name=\"" + SecurityElement.Escape(objectName) + "\">");

                    // With addColors false, as in the only call here, every path is an unfilled
                    // black outline; otherwise the first three Shape values give an rgb fill.
                    if (!addColors || bimObject == null)
                    {
                        swriter.WriteLine("<path fill=\"none\" stroke =\"black\" stroke-width=\"5.0\" d=\"" + loops[id].SvgPath + "\" />");
                    }
                    else
                    {
                        swriter.WriteLine($"<path fill=\"rgb({bimObject.Shape[0]}, {bimObject.Shape[1]}, {bimObject.Shape[2]})\" stroke =\"black\" stroke-width=\"5.0\" d=\"{loops[id].SvgPath}\" />");
                    }

                    swriter.WriteLine("</g>");
                }
                swriter.WriteLine("</svg >");
                swriter.Close();
            }

            return bbox;
        }

        /// <summary>
        /// Maps the loops box into a scaled SVG space with Y flipped. The rectangle's upper-left
        /// (smallest Y) corner goes to (0, scaledHeight), its upper-right corner to (scaledWidth,
        /// scaledHeight) and its lower-left corner to (0,0). Example: a 10000 x 5000 box becomes
        /// 400 x 200, with its min-Y edge at y 200.
        /// </summary>
        private Matrix CalculateModelToSvgTransform(JtBoundingBox2dInt boundingBox)
        {
            int scaledWidth = (int)(boundingBox.Width * SvgScaleFactor);
            int scaledHeight = (int)(boundingBox.Height * SvgScaleFactor);

            var pts = new Point[]
            {
                new Point(0, scaledHeight),
                new Point(scaledWidth, scaledHeight),
                new Point(0, 0)
            };

            return new Matrix(boundingBox.Rectangle, pts);
        }

        /// <summary>
        /// Returns the live static dictionary rather than a copy, so later projections and
        /// ClearObjectIdsToProjectionMap change what the caller holds.
        /// </summary>
        public static Dictionary<string, List<string>> GetObjectIdsForProjectionMap()
        {
            // Bypass code to send element to API for Colorization
            return objectIdsForProjections;
        }

        public static void ClearObjectIdsToProjectionMap()
        {
            // Bypass code to send element to API for Colorization
            objectIdsForProjections.Clear();
        }
    }
}
