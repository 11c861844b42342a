/*
 * Turns the section, elevation and callout markers shown in a sheet's views into short line
 * segments in sheet image coordinates, and writes them as CSV records. GenerateCalloutsFile drives
 * the work: for each marker it gathers the visible lines and bubble origins
 * (GetCalloutlineGeometry), reduces them to (line, bubble) pairs (ProcessCalloutLines, which may
 * call CalclateSplittedPaths), maps each pair to an image segment (CalculateCalloutLine), then
 * formats it (GetCalloutlineStringCsvRecord). The sheet-to-image matrix is computed once per
 * sheet, while the view transform and the model-to-sheet matrix are recomputed for each placed
 * view. DrawCalloutLinesOnProjectionImage draws such segments onto the sheet's PNG.
 */
using Autodesk.Revit.DB;
using CalvoNia.Sheet.Connection;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CalvoNia.Sheet
{
    public class CalloutLinesExporter
    {
        private readonly Document rvtDocument;
        private readonly ViewSheet sheet;

        public CalloutLinesExporter(Document rvtDocument, ViewSheet sheet) {
            this.rvtDocument = rvtDocument;
            this.sheet = sheet;
        }

		/// <summary>
		/// Writes the callout lines of the section, elevation and callout markers in the sheet's
		/// views, as sheet image coordinates, to "number - name-callouts.csv" in the sheets folder.
		/// Returns false, and writes nothing, when the sheet has no callout lines.
		/// </summary>
		public bool GenerateCalloutsFile() {
			Matching2Dto3DHelper matchingHelper = new Matching2Dto3DHelper();
			// The sheet-to-image matrix depends only on the sheet, so it is computed once and
			// shared by every view's points.
			double[] matrixFromSheetToSheetImg = matchingHelper.FindTransformationFromSheetToSheetImage(sheet);
			List<string> records = new List<string>();
			foreach(ElementId viewId in sheet.GetAllPlacedViews()) {
				View view = rvtDocument.GetElement(viewId) as View;
				Transform viewTransformation = matchingHelper.GetViewTransformation(view);
				// Model-to-sheet is obtained by inverting the view's sheet-to-model matrix, so
				// points go model, then sheet, then image.
				double[] matrixFromModelToSheet = matchingHelper.CalculateInverse(matchingHelper.FindTransformationFromSheetToModelInFeets(rvtDocument, sheet, view));

				// Viewer-category elements visible in this view are the section, elevation and
				// callout markers whose lines are exported.
				IList<Element> markers = new FilteredElementCollector(rvtDocument, view.Id).OfCategory(BuiltInCategory.OST_Viewers).ToElements();
				foreach(Element marker in markers) {
					GeometryElement geomElem = marker.get_Geometry(new Options { View = view });
					if(geomElem == null) {
						continue;
					}
					List<Tuple<XYZ, XYZ>> lines = new List<Tuple<XYZ, XYZ>>();
					List<XYZ> bubbles = new List<XYZ>();
					// The two lists start empty for each marker, so lines and bubbles from
					// different markers are never mixed.
					GetCalloutlineGeometry(ref geomElem, ref lines, ref bubbles);
					if(lines.Count == 0) {
						continue;
					}
					foreach(Tuple<Tuple<XYZ, XYZ>, XYZ> path in ProcessCalloutLines(ref lines, ref bubbles)) {
						CalloutLine calloutLine = CalculateCalloutLine(marker.Name, path, matchingHelper, viewTransformation, matrixFromModelToSheet, matrixFromSheetToSheetImg);
						records.Add(GetCalloutlineStringCsvRecord(calloutLine, marker.Name));
					}
				}
			}
			// With no records the file is not created at all, and the caller sees false.
			if(records.Count == 0) {
				return false;
			}
			string filename = Utils.EscapeCharsUtil.GetFilenameEscaped(sheet.SheetNumber + " - " + sheet.Name) + "-callouts.csv";
			File.WriteAllLines(Utils.WelvoDorSystem.Instance.PluginOutputDir + "\\sheets\\" + filename, records);
			return true;
		}

		#region Help methods
		/// <summary>
		/// Compares 3D distances; on a tie point2 is returned, because the test is a strict
		/// less-than.
		/// </summary>
		private XYZ GetClosestPointToBuble(XYZ point1, XYZ point2, XYZ bubleLocation) {
			if(bubleLocation.DistanceTo(point1) < bubleLocation.DistanceTo(point2)) {
				return point1;
			}
			return point2;
		}

		/// <summary>
		/// Keeps the first of equally long lines, since only a strictly longer line replaces the
		/// current one. Requires at least one line.
		/// </summary>
		private Tuple<XYZ, XYZ> GetLongestLineFromPolyLine(List<Tuple<XYZ, XYZ>> lines) {
			Tuple<XYZ, XYZ> longestLine = lines.ElementAt(0);
			for(int i = 1; i < lines.Count; i++) {
				Tuple<XYZ, XYZ> currentLine = lines.ElementAt(i);
				if(GetDistance(longestLine.Item1, longestLine.Item2) < GetDistance(currentLine.Item1, currentLine.Item2)) {
					longestLine = currentLine;
				}
			}
			return longestLine;
		}

		/// <summary>
		/// Planar length only: Z is ignored, so a line's length is measured in the view's XY plane.
		/// </summary>
		private double GetDistance(XYZ p1, XYZ p2) {
			return Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));
		}

		/// <summary>
		/// Lines are taken in list order, and each pair of neighbours counts as joined when any
		/// endpoint of one lies within 10 units of any endpoint of the next. The method returns
		/// true only if every neighbouring pair is joined. The first gap stops the loop and returns
		/// false.
		/// </summary>
		private bool AreLinesConnectedInPolyLine(List<Tuple<XYZ, XYZ>> lines) {
			bool connected = false;
			Tuple<XYZ, XYZ> lastLine = lines.ElementAt(0);
			for(int i = 1; i < lines.Count; i++) {
				Tuple<XYZ, XYZ> currentLine = lines.ElementAt(i);

				XYZ p11 = lastLine.Item1;
				XYZ p12 = lastLine.Item2;
				XYZ p21 = currentLine.Item1;
				XYZ p22 = currentLine.Item2;

				double connectionOffset = 6;
				var temp1 = p11.IsAlmostEqualTo(p21, connectionOffset);
				var temp2 = p11.DistanceTo(p21);
				var temp3 = p11.IsAlmostEqualTo(p22, connectionOffset);
				var temp4 = p11.DistanceTo(p22);
				var temp5 = p12.IsAlmostEqualTo(p21, connectionOffset);
				var temp6 = p12.DistanceTo(p21);
				var temp7 = p12.IsAlmostEqualTo(p22, connectionOffset);
				var temp8 = p12.DistanceTo(p22);

				// Ten units is the joining tolerance, and it is also used by
				// CalclateSplittedPaths.
				if(p11.DistanceTo(p21) < 10 || p11.DistanceTo(p22) < 10 || p12.DistanceTo(p21) < 10 || p12.DistanceTo(p22) < 10) {
					connected = true;
					lastLine = currentLine;
				} else {
					connected = false;
					break;
				}
			}
			return connected;
		}

		/// <summary>
		/// Reads "&lt;name&gt;.png" from the sheets folder, draws each segment in red with
		/// coordinates truncated to int, and saves the result as
		/// "&lt;name&gt;-callouts_colored.jpeg" beside it.
		/// </summary>
		private void DrawCalloutLinesOnProjectionImage(List<CalloutLineData> calloutsList, string sheetDrawingName) {
			using(Bitmap bmp = new Bitmap(Utils.WelvoDorSystem.Instance.PluginOutputDir + "\\sheets\\" + sheetDrawingName + ".png")) {
				using(Graphics graph = Graphics.FromImage(bmp)) {
					foreach(CalloutLineData calloutLineData in calloutsList) {
						if(calloutLineData.CalloutLines.Count > 0) {
							foreach(CalloutLine calloutLine in calloutLineData.CalloutLines) {
								graph.DrawLine(Pens.Red, (int) calloutLine.P1.X, (int) calloutLine.P1.Y, (int) calloutLine.P2.X, (int) calloutLine.P2.Y);
							}
						}
					}
				}
				bmp.Save(Utils.WelvoDorSystem.Instance.PluginOutputDir + "\\sheets\\" + sheetDrawingName + "-callouts_colored.jpeg", System.Drawing.Imaging.ImageFormat.Jpeg);
			}
		}

		/// <summary>
		/// Returns the point lying the given distance from startPoint along the direction to
		/// endPoint. Example: start (0,0), end (100,0), distance 40 gives x = 0 - 40*(0-100)/100 =
		/// 40, so the result is (40,0).
		/// </summary>
		private CalloutPoint GetPointFromDistance(CalloutPoint startPoint, CalloutPoint endPoint, double distance) {
			double distanseBetweenPoints = Math.Sqrt(Math.Pow(startPoint.X - endPoint.X, 2) + Math.Pow(startPoint.Y - endPoint.Y, 2));
			double x = startPoint.X - distance * (startPoint.X - endPoint.X) / distanseBetweenPoints;
			double y = startPoint.Y - distance * (startPoint.Y - endPoint.Y) / distanseBetweenPoints;
			return new CalloutPoint(x, y);
		}

		/// <summary>
		/// Used when the lines are not one connected polyline. Exactly two lines each become their
		/// own path. Otherwise, at each gap between line i-1 and line i, the longest line of the
		/// run since the last gap is kept. Example: A and B joined, C apart, so at i=2 the longer
		/// of A and B is kept and the next run starts at C.
		/// </summary>
		private List<Tuple<Tuple<XYZ, XYZ>, XYZ>> CalclateSplittedPaths(List<Tuple<XYZ, XYZ>> lines, List<XYZ> bubbles) {
			List<Tuple<XYZ, XYZ>> splittedPaths = new List<Tuple<XYZ, XYZ>>();

			if(lines.Count == 2) {
				splittedPaths.Add(lines.ElementAt(0));
				splittedPaths.Add(lines.ElementAt(1));
			} else {
				Tuple<XYZ, XYZ> lastLine = lines.ElementAt(0);
				int lastAddedLineStartIndex = 0;
				for(int i = 1; i < lines.Count; i++) {
					Tuple<XYZ, XYZ> currentLine = lines.ElementAt(i);

					XYZ p11 = lastLine.Item1;
					XYZ p12 = lastLine.Item2;
					XYZ p21 = currentLine.Item1;
					XYZ p22 = currentLine.Item2;

					if(!(p11.DistanceTo(p21) < 10 || p11.DistanceTo(p22) < 10 ||
						p12.DistanceTo(p21) < 10 || p12.DistanceTo(p22) < 10)) {
						Tuple<XYZ, XYZ> longestLine = lines.ElementAt(i - 1);
						for(int j = i - 1; j >= lastAddedLineStartIndex; j--) {
							Tuple<XYZ, XYZ> tempLine = lines.ElementAt(j);
							if(GetDistance(longestLine.Item1, longestLine.Item2) < GetDistance(tempLine.Item1, tempLine.Item2)) {
								longestLine = tempLine;
							}
						}
						splittedPaths.Add(longestLine);
						lastAddedLineStartIndex = i;
					}
					lastLine = currentLine;
				}
			}

			List<Tuple<Tuple<XYZ, XYZ>, XYZ>> calloutPath = new List<Tuple<Tuple<XYZ, XYZ>, XYZ>>();

			foreach(Tuple<XYZ, XYZ> splitPath in splittedPaths) {
				// With a single bubble every path shares it. Otherwise only the first two bubbles
				// are compared.
				if(bubbles.Count == 1) { // One callout on the path
					calloutPath.Add(new Tuple<Tuple<XYZ, XYZ>, XYZ>(splitPath, bubbles.ElementAt(0)));
				} else {
					XYZ p1 = bubbles.ElementAt(0); // First Bubbles point
					XYZ p2 = bubbles.ElementAt(1); // Second Bubbles point
					XYZ p3 = splitPath.Item1; // Start of line
					XYZ p4 = splitPath.Item2; // End of line

					double distaceP1P3 = p3.DistanceTo(p1);
					double distaceP1P4 = p3.DistanceTo(p2);
					double distaceP2P3 = p4.DistanceTo(p1);
					double distaceP2P4 = p4.DistanceTo(p2);

					// P1min is the distance from the first bubble to the nearer line end, and
					// P2min the same for the second bubble. The path is paired with whichever
					// bubble is nearer.
					double P1min = distaceP1P3 > distaceP2P3 ? distaceP2P3 : distaceP1P3;
					double P2min = distaceP1P4 > distaceP2P4 ? distaceP2P4 : distaceP1P4;

					if(P1min > P2min) { // If P2 closer than P1
						calloutPath.Add(new Tuple<Tuple<XYZ, XYZ>, XYZ>(splitPath, bubbles.ElementAt(1)));
					} else {
						calloutPath.Add(new Tuple<Tuple<XYZ, XYZ>, XYZ>(splitPath, bubbles.ElementAt(0)));
					}
				}
			}
			return calloutPath;
		}

		/// <summary>
		/// Visible Line objects become segments, and the origin of every GeometryInstance (the
		/// marker's bubble symbol) becomes a bubble position. Other geometry is ignored.
		/// </summary>
		private void GetCalloutlineGeometry(ref GeometryElement geomElem, ref List<Tuple<XYZ, XYZ>> lines, ref List<XYZ> bubbles) {
			foreach(GeometryObject geomObj in geomElem) {
				Autodesk.Revit.DB.Line line = geomObj as Autodesk.Revit.DB.Line;
				if(line != null && line.Visibility == Visibility.Visible) {
					lines.Add(new Tuple<XYZ, XYZ>(line.GetEndPoint(0), line.GetEndPoint(1)));
				}
				GeometryInstance geomInst = geomObj as GeometryInstance;
				if(geomInst != null) {
					bubbles.Add(geomInst.Transform.Origin);
				}
			}
		}

		/// <summary>
		/// Produces one (line, bubble) pair per bubble when the marker has a single line, or when
		/// its lines form one connected polyline (the longest line is used). Disconnected lines are
		/// delegated to CalclateSplittedPaths. With no bubbles, the first two cases yield no pairs.
		/// </summary>
		private List<Tuple<Tuple<XYZ, XYZ>, XYZ>> ProcessCalloutLines(ref List<Tuple<XYZ, XYZ>> lines, ref List<XYZ> bubbles) {
			List<Tuple<Tuple<XYZ, XYZ>, XYZ>> calloutPath = new List<Tuple<Tuple<XYZ, XYZ>, XYZ>>();
			if(lines.Count > 1) {
				bool connected = AreLinesConnectedInPolyLine(lines);
				if(connected) {
					Tuple<XYZ, XYZ> longetLine = GetLongestLineFromPolyLine(lines);

					foreach(XYZ bubble in bubbles) {
						calloutPath.Add(new Tuple<Tuple<XYZ, XYZ>, XYZ>(longetLine, bubble));
					}
				} else {
					calloutPath = CalclateSplittedPaths(lines, bubbles);
				}
			} else {
				foreach(XYZ bubble in bubbles) {
					calloutPath.Add(new Tuple<Tuple<XYZ, XYZ>, XYZ>(new Tuple<XYZ, XYZ>(lines.ElementAt(0).Item1, lines.ElementAt(0).Item2), bubble));
				}
			}
			return calloutPath;
		}

		/// <summary>
		/// Picks the line end nearest the bubble in model space, maps both ends to image pixels,
		/// and returns a 40-pixel segment from that end toward the other. The name parameter is not
		/// used here.
		/// </summary>
		private CalloutLine CalculateCalloutLine(string name, Tuple<Tuple<XYZ, XYZ>, XYZ> tuple, Matching2Dto3DHelper matchingHelper, Transform viewTransformation, double[] matrixFromModelToSheet, double[] matrixFromSheetToSheetImg) {
			XYZ p1 = tuple.Item1.Item1;
			XYZ p2 = tuple.Item1.Item2;

			XYZ closestPointToBuble = GetClosestPointToBuble(p1, p2, tuple.Item2);

			XYZ transformedP1 = matchingHelper.GetTransformedPointFromModelSpaceToSheetImg(p1, viewTransformation, matrixFromModelToSheet, matrixFromSheetToSheetImg);
			XYZ transformedP2 = matchingHelper.GetTransformedPointFromModelSpaceToSheetImg(p2, viewTransformation, matrixFromModelToSheet, matrixFromSheetToSheetImg);

			CalloutPoint calloutPoint1 = new CalloutPoint(transformedP1.X, transformedP1.Y);
			CalloutPoint calloutPoint2 = new CalloutPoint(transformedP2.X, transformedP2.Y);

			CalloutLine calloutLine;
			// GetClosestPointToBuble returns one of its own arguments, so this test tells which
			// end was chosen.
			if(closestPointToBuble.Equals(p1)) {
				CalloutPoint endPoint = GetPointFromDistance(calloutPoint1, calloutPoint2, 40);
				calloutLine = new CalloutLine(calloutPoint1, endPoint);
			} else {
				CalloutPoint endPnt = GetPointFromDistance(calloutPoint2, calloutPoint1, 40);
				calloutLine = new CalloutLine(calloutPoint2, endPnt);
			}
			return calloutLine;
		}

		/// <summary>
		/// This method return the Callout record for the DB File
		/// </summary>
		private string GetCalloutlineStringCsvRecord(CalloutLine cl, string name) {

			CalloutPoint startPnt, endPnt;

			// Vertical segments (X within 0.001) are ordered by ascending Y, and horizontal ones
			// by ascending X, so equal lines give the same record. Diagonal segments keep their
			// order. Example output: "Section 1",120.5000,300.0000,160.5000,300.0000.
			if(Math.Abs(cl.P1.X - cl.P2.X) <= 0.001) {
				if(cl.P1.Y < cl.P2.Y) {
					startPnt = cl.P1;
					endPnt = cl.P2;
				} else {
					startPnt = cl.P2;
					endPnt = cl.P1;
				}
			} else if(Math.Abs(cl.P1.Y - cl.P2.Y) <= 0.001) {
				if(cl.P1.X < cl.P2.X) {
					startPnt = cl.P1;
					endPnt = cl.P2;
				} else {
					startPnt = cl.P2;
					endPnt = cl.P1;
				}
			} else {
				startPnt = cl.P1;
				endPnt = cl.P2;
			}
			// Numbers use the invariant culture, so the decimal separator is always a dot whatever
			// the machine locale. The marker name is quoted.
			return string.Format("\"{0}\",{1},{2},{3},{4}", name, string.Format(CultureInfo.InvariantCulture, "{0:0.0000}", startPnt.X), string.Format(CultureInfo.InvariantCulture, "{0:0.0000}", startPnt.Y), string.Format(CultureInfo.InvariantCulture, "{0:0.0000}", endPnt.X), string.Format(CultureInfo.InvariantCulture, "{0:0.0000}", endPnt.Y));
		}

		#endregion
	}
}
