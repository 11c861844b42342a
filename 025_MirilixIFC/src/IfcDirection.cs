/*
 * Stores a direction as a list of ratios and provides its dimension and a 2D WPF Vector. The
 * ratios come from one nested list token, with each child converted to a double in order. Because
 * the ratios are plain numbers, resolution has nothing of its own to replace and only calls the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcDirection : IfcGeometricRepresentationItem
    {
        /// <summary>
        /// Returns 0 when no ratios were parsed, so callers can test for an empty direction without
        /// a null check.
        /// </summary>
        public int Dim()
        {
            return DirectionRatios == null ? 0 : DirectionRatios.Count;
        }

        /// <summary>
        /// This function returns X and Y ratio.
        /// </summary>
        /// <returns></returns>
        public Vector WVector()
        {
            // Missing ratios read as 0 and a third ratio is ignored. For example, ratios [0, 0, 1]
            // give Vector(0, 0), and [1] gives Vector(1, 0).
            double x = Dim() > 0 ? DirectionRatios[0] : 0, y = Dim() > 1 ? DirectionRatios[1] : 0;
            return new Vector(x, y);
        }

        public IfcDirection(int index = -1)
              : base(index) { }

        public IfcDirection(IFCObjectReference objectReference)
              : base(objectReference) { }

        public List<double> DirectionRatios { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int parsedIterations = 0, iCount = 0;
            int j = 0;
            IFCEntityTokenList list = null;

            // The list is replaced, so parsing twice does not append duplicate ratios.
            DirectionRatios = new List<double>();

            // position moves past this token even when it is not a list, which leaves the ratios
            // empty.
            list = entityTokens[position++] as IFCEntityTokenList;
            if (list != null && list.Children != null)
            {
                parsedIterations = 0;
                j = 0;
                iCount = list.Children.Count();
                // j caps the loop at the child count even if a conversion fails to advance
                // parsedIterations, and parsedIterations ends it once every child is consumed.
                while (j++ < iCount && parsedIterations < iCount)
                {
                    // Convert2Double advances parsedIterations through the children. Each value it
                    // returns is appended, so the list keeps the source order.
                    var directionRatio = IFCDataTransformation.Convert2Double(list.Children, ref parsedIterations);
                    DirectionRatios.Add(directionRatio);
                }
            }
        }

        public static IFCBasicObject GenerateIfcDirectionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            if (strType == "IFCDIRECTION")
            {
                position++;
            }
            else
            {
                var indexReferenced = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (indexReferenced >= 0)
                {
                    position++;
                    // A reference token yields a placeholder with no ratios, and Dim returns 0
                    // until it is replaced by the resolved object.
                    return new IfcDirection(new IFCObjectReference(indexReferenced));
                }
            }

            var list = entityTokens[position] as IFCEntityTokenList;
            if (list == null)
                return null;

            var instance = new IfcDirection(index);
            position++;

            // The children get their own counter, so the outer position advances exactly one token
            // for the list.
            int tempPosition = 0;
            instance.GenerateMembersFromEntityTokens(list.Children, ref tempPosition);

            return instance;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
        }
    }
}
