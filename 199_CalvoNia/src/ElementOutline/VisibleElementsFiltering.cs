/*
 * Prunes a projection SVG down to the elements that show in a rendered PNG.
 * FilterPartiallyVisibleElements runs three steps in order. First it collects every RGB colour in
 * the PNG. Then it takes the id of each g element in the shape SVG whose first child's fill is one
 * of those colours. Last it deletes from the projection SVG every g whose id was not taken, and
 * saves over the same file. The two SVGs are matched only by g ids, and SvgColor's value equality
 * lets colours act as dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace ElementOutline
{
    internal class VisibleElementsFiltering
    {
        /// <summary>
        /// Filter the original projection SVG by removing g elements whose ids are not listed in the
        /// partiallyVisibleElements.
        /// </summary>
        static private int RemoveNonVisibleSvgElements(string projectionSvgFilePath, Dictionary<string, int> partiallyVisibleElements) {

            int counter = 0;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(projectionSvgFilePath);
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("g");
            // The loop runs from the end because the list from GetElementsByTagName follows the
            // live document, and removing nodes while walking forward would shift later indexes.
            // Walking backwards also reaches nested g elements before their ancestors.
            for (int i = nodeList.Count - 1; i >= 0; i--)
            {
                XmlAttribute attr = nodeList[i].Attributes["id"];

                // A g with no id attribute is never removed, whatever its content.
                if(attr != null)
                {
                    string elementId = attr.Value;
                    if (!partiallyVisibleElements.ContainsKey(elementId))
                    {
                        // Removing a g also takes its nested g elements with it. Those are counted
                        // only if they were removed on their own earlier.
                        nodeList[i].ParentNode.RemoveChild(nodeList[i]);
                        counter++;
                    }
                }
            }
            // The filtered result overwrites the input projection file.
            xmlDoc.Save(projectionSvgFilePath);

            return counter;
        }

        static private Dictionary<string, int> GetPartiallyVisibleSVGElements(string shapeSvgFilePath, Dictionary<SvgColor, int> pngUsedColorsMap) {

            Dictionary<string, int> paritalyVisibleElementsMap = new Dictionary<string, int>();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(shapeSvgFilePath);
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("g");
            for (int i = nodeList.Count - 1; i >= 0; i--)
            {
                //parse the g class id and inner path fill color
                XmlAttribute attrClass = nodeList[i].Attributes["id"];
                // Only g elements with a non-empty id are checked. Each must have a first child
                // carrying a fill attribute, or the lookup on the next line throws.
                if(attrClass != null && attrClass.Value != "")
                {
                    SvgColor svgColor = SvgColor.Parse(nodeList[i].ChildNodes[0].Attributes["fill"].Value);
                    // Dictionary.Add throws ArgumentException if two qualifying g elements share
                    // an id.
                    if (pngUsedColorsMap.ContainsKey(svgColor))
                        paritalyVisibleElementsMap.Add(attrClass.Value, 0);
                }
            }

            return paritalyVisibleElementsMap;
        }

        static private Dictionary<SvgColor, int> GetAllColorsInPng(string pngFilePath) {

            Dictionary<SvgColor, int> usedColors = new Dictionary<SvgColor, int>();


            // A missing PNG yields an empty map. Then no shape element qualifies, and every g with
            // an id is removed from the projection.
            if (!File.Exists(pngFilePath))
            {
                Console.WriteLine("file {0} does not exists", pngFilePath);
                return usedColors;
            }


            using (Bitmap currFile = Image.FromFile(pngFilePath) as Bitmap)
            {
                for (int currRow = 0; currRow < currFile.Height; ++currRow)
                {
                    for (int currCol = 0; currCol < currFile.Width; ++currCol)
                    {
                        // Alpha is ignored, so a fully transparent pixel still adds its RGB
                        // colour.
                        Color currPx = currFile.GetPixel(currCol, currRow);
                        SvgColor currSvgColor = new SvgColor
                        {
                            red = currPx.R,
                            green = currPx.G,
                            blue = currPx.B
                        };
                        // The stored value counts repeats beyond the first, e.g. a colour on 3
                        // pixels ends at 2. Later steps use only whether the key is present.
                        if (!usedColors.ContainsKey(currSvgColor))
                        {
                            //first occurence of an unique color
                            usedColors.Add(currSvgColor, 0);
                        }
                        else
                        {
                            //this color exists in the image
                            usedColors[currSvgColor]++;
                        }
                    }
                }
            }

            return usedColors;
        }

        static public void FilterPartiallyVisibleElements(string shapeSVGFilePath, string projectionSVGFilePath, string shapePNGfilePath) {

            //first step: create a dictionary with all the colors that exist on the shapePNGfilePath
            Dictionary<SvgColor, int> allColorsInPng = GetAllColorsInPng(shapePNGfilePath);


            //second step: extract all the paritally visible elements from the shape SVG by using the colors map
            Dictionary<string, int> partiallyVisibleElements = GetPartiallyVisibleSVGElements(shapeSVGFilePath, allColorsInPng);


            //third step: remove invisible elements from the projection svg file using the paritallyVisibleElements map
            int removedElementsCounter = RemoveNonVisibleSvgElements(projectionSVGFilePath, partiallyVisibleElements);

            Console.WriteLine("{0} elements removed from the original projection SVG", removedElementsCounter);
        }

        internal class SvgColor
        {
            public int red { get; set; }
            public int green { get; set; }
            public int blue { get; set; }

            public override bool Equals(object obj)
            {
                // Two colours are equal when all three channels match, regardless of object
                // identity.
                if (!(obj is SvgColor other))
                    return false;
                else
                    if (other.red == red && other.green == green && other.blue == blue)
                    return true;
                else
                    return false;
            }

            public override int GetHashCode()
            {
                // XOR of the channel values. Equal colours always hash alike, while (1,2,3) and
                // (3,2,1) collide, which only slows lookups.
                return red.GetHashCode() ^ green.GetHashCode() ^ blue.GetHashCode();
            }

            static public SvgColor Parse(string svgColorString) {
                //example fill svg attr--> "rgb(255,                 255,                 240)"
                //extract all digits from the svgColorString
                SvgColor sc = new SvgColor();

                // Splitting on runs of non-digits leaves the numbers: "rgb(255, 255, 240)" gives
                // "", "255", "255", "240", "". Empty pieces are skipped, numbers after the third
                // are ignored, and if fewer than three numbers are found, the remaining channels
                // stay 0.
                string[] numberStrings = Regex.Split(svgColorString, @"\D+");
                int counter = 0;
                foreach (string value in numberStrings)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        int i = int.Parse(value);
                        if(counter == 0)
                            sc.red = i;
                        if (counter == 1)
                            sc.green = i;
                        if (counter == 2)
                            sc.blue = i;

                        counter++;
                    }
                }
                return sc;
            }
        }
    }
}
