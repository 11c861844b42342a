/*
 * Holds a point as a list of length measures and exposes up to three coordinates, plus a WPF Point
 * for 2D drawing. Parsing reads one nested list token and turns each child into a length measure
 * in order, so Coordinates[0], [1] and [2] line up with X, Y and Z. ResolveReferences replaces
 * referenced measures in place and keeps every slot, so the coordinate positions still line up
 * after resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcCartesianPoint : IfcPoint
    {
        /// <summary>
        /// Builds a point with two coordinates and no index, so Z reads as 0.
        /// </summary>
        public IfcCartesianPoint(double x, double y)
            : base()
        {
            Coordinates = new List<IfcLengthMeasure>();

            var p = new IfcLengthMeasure();
            p.Value = x;
            Coordinates.Add(p);

            p = new IfcLengthMeasure();
            p.Value = y;
            Coordinates.Add(p);
        }

        /// <summary>
        /// Z is dropped, and any coordinate that is absent becomes 0.
        /// </summary>
        public Point WPoint2D() { return new Point(X, Y); }

        /// <summary>
        /// X, Y and Z read 0 when the list is missing, has too few entries or holds null there. A
        /// 2D point therefore gives Z = 0, and an empty point gives (0, 0, 0).
        /// </summary>
        public double X
        {
            get { if (Coordinates != null && Coordinates.Count > 0 && Coordinates[0] != null) return Coordinates[0].Value; return 0; }
        }

        public double Y
        {
            get { if (Coordinates != null && Coordinates.Count > 1 && Coordinates[1] != null) return Coordinates[1].Value; return 0; }
        }

        public double Z
        {
            get { if (Coordinates != null && Coordinates.Count > 2 && Coordinates[2] != null) return Coordinates[2].Value; return 0; }
        }

        public IfcCartesianPoint(int index = -1) : base(index) { }
        public IfcCartesianPoint(IFCObjectReference objectReference) : base(objectReference) { }
        public List<IfcLengthMeasure> Coordinates { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int parsedIterations = 0, iCount = 0;
            int j = 0;
            IFCEntityTokenList list = null;

           // Coordinates is replaced rather than appended to, so parsing twice does not duplicate
           // entries.
           Coordinates = new List<IfcLengthMeasure>();

            // position moves past this token even when it is not a list, which leaves Coordinates
            // empty.
            list = entityTokens[position++] as IFCEntityTokenList;
            if (list != null && list.Children != null)
            {
                parsedIterations = 0;
                j = 0;
                iCount = list.Children.Count();
                // j caps the loop at the child count even if a call fails to advance
                // parsedIterations, and parsedIterations ends the loop once every child is
                // consumed. For example, three number children that each consume one token add
                // three measures.
                while (j++ < iCount && parsedIterations < iCount)
                {
                    var lengthMeasure = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(list.Children, ref parsedIterations);
                    // Whatever the generator returns is added, null included, so slot numbers
                    // follow the order of the children.
                    Coordinates.Add(lengthMeasure);
                }
            }
        }

        public static IFCBasicObject GenerateIfcCartesianPointFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;

                return null;
            }

            var strBuffer = entityTokens[position].EntityTokenBuffer;
            var strType = IFCDataTransformation.GetType(strBuffer);

            if (strType == "IFCCARTESIANPOINT")
            {
                // The type name is skipped so that the next token is taken as the coordinate
                // attribute list.
                position++;
            }
            else
            {
                var indexReferenced = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (indexReferenced >= 0)
                {
                    position++;
                    // A reference gives a placeholder with no coordinates, so X, Y and Z read 0
                    // until it is resolved.
                    return new IfcCartesianPoint(new IFCObjectReference(indexReferenced));
                }
            }

            // A type name was consumed above, or the token is a bare list; any other token returns
            // null.
            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null)
                return null;

            var instance = new IfcCartesianPoint(index);
            position++;

            // The children get their own counter, so the outer position advances exactly one token
            // for the whole list.
            int tempPosition = 0;
            instance.GenerateMembersFromEntityTokens(list.Children, ref tempPosition);

            return instance;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int i = 0, iCount = 0;
            int referenceIndex = 0;
            IfcLengthMeasure pLengthMeasure = null;
            
            if (Coordinates != null)
            {
                iCount = Coordinates.Count;
                // The count is read once. This holds because each replacement removes one entry
                // and inserts one, leaving the count unchanged.
                for (i = 0; i < iCount; i++)
                {
                    if (Coordinates[i] != null && Coordinates[i].IsReference())
                    {
                        referenceIndex = Coordinates[i].ObjectReference.ReferenceIndex;
                        pLengthMeasure = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            // When IsSelectType is false, the dictionary entry is used directly;
                            // an entry of another type casts to null.
                            if (!Coordinates[i].IsSelectType())
                                pLengthMeasure = objectDictionary[referenceIndex] as IfcLengthMeasure;
                            else
                            {
                                // For a select type, a new measure with the referenced index is
                                // built and resolved further.
                                pLengthMeasure = new IfcLengthMeasure(referenceIndex);
                                pLengthMeasure.ResolveReferences(objectDictionary);
                            }
                        }
                        else
                            pLengthMeasure = null;

                        // Removing and inserting at the same index swaps the entry in place. An
                        // unresolved reference leaves null in its slot instead of shifting later
                        // coordinates down, so that axis then reads 0.
                        Coordinates.RemoveAt(i);
                        Coordinates.Insert(i, pLengthMeasure);
                    }
                }
            }
        }
    }
}
