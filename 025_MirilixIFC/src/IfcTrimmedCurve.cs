using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// IFCTRIMMEDCURVE(BasisCurve, (Trim1), (Trim2), SenseAgreement, MasterRepresentation): a bounded piece of a
    /// basis curve between two trims, each a point and/or a parameter value. IFCDataTransformation registers its
    /// reader and the U3D converter's BoundFace reads it.
    /// </summary>
    public class IfcTrimmedCurve : IfcBoundedCurve
    {
        public IfcTrimmedCurve(int index = -1) : base(index) { }
        public IfcTrimmedCurve(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcCurve BasisCurve { get; set; }
        public List<IfcTrimmingSelect> Trim1 { get; set; }
        public List<IfcTrimmingSelect> Trim2 { get; set; }
        public bool SenseAgreement { get; set; }
        public IfcTrimmingPreference MasterRepresentation { get; set; }

        /// <summary>
        /// The trim's Cartesian point; without one, and when evaluateParameter is set, the point of the
        /// basis line or circle at the trim's parameter (circle parameters taken as degrees). Else null.
        /// </summary>
        public IfcCartesianPoint Trim1Point(bool evaluateParameter) { return TrimPoint(Trim1, evaluateParameter); }
        public IfcCartesianPoint Trim2Point(bool evaluateParameter) { return TrimPoint(Trim2, evaluateParameter); }

        protected IfcCartesianPoint TrimPoint(List<IfcTrimmingSelect> trims, bool evaluateParameter)
        {
            if (trims == null)
                return null;
            IfcParameterValue parameter = null;
            foreach (IfcTrimmingSelect trim in trims)
            {
                IFCBasicObject value = trim == null ? null : trim.GetValue();
                if (value is IfcCartesianPoint)
                    return (IfcCartesianPoint)value;
                if (value is IfcParameterValue)
                    parameter = (IfcParameterValue)value;
            }
            if (!evaluateParameter || parameter == null)
                return null;

            IfcCircle circle = BasisCurve as IfcCircle;
            if (circle != null && circle.Position != null && circle.Position.GetLocation() != null && circle.Radius != null)
            {
                IfcCartesianPoint center = circle.Position.GetLocation();
                double angle = parameter.Value * Math.PI / 180.0;
                IfcAxis2Placement2D placement = circle.Position.GetValue() as IfcAxis2Placement2D;
                if (placement != null && placement.RefDirection != null && placement.RefDirection.DirectionRatios != null && placement.RefDirection.DirectionRatios.Count > 1)
                    angle += Math.Atan2(placement.RefDirection.DirectionRatios[1], placement.RefDirection.DirectionRatios[0]);
                return new IfcCartesianPoint(center.X + circle.Radius.Value * Math.Cos(angle), center.Y + circle.Radius.Value * Math.Sin(angle));
            }
            IfcLine line = BasisCurve as IfcLine;
            if (line != null && line.Pnt != null && line.Dir != null && line.Dir.Orientation != null && line.Dir.Orientation.DirectionRatios != null && line.Dir.Orientation.DirectionRatios.Count > 1)
            {
                double length = line.Dir.Magnitude == null ? 1.0 : line.Dir.Magnitude.Value;
                List<double> d = line.Dir.Orientation.DirectionRatios;
                return new IfcCartesianPoint(line.Pnt.X + parameter.Value * length * d[0], line.Pnt.Y + parameter.Value * length * d[1]);
            }
            return null;
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            BasisCurve = (IfcCurve)IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position);
            Trim1 = ReadTrims(entityTokens, ref position);
            Trim2 = ReadTrims(entityTokens, ref position);
            SenseAgreement = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
            MasterRepresentation = (IfcTrimmingPreference)IfcTrimmingPreference.GenerateIfcTrimmingPreferenceFromEntityTokenList(entityTokens, ref position);
        }

        protected static List<IfcTrimmingSelect> ReadTrims(List<IFCEntityToken> entityTokens, ref int position)
        {
            List<IfcTrimmingSelect> trims = new List<IfcTrimmingSelect>();
            IFCEntityTokenList tokenList = position < entityTokens.Count ? entityTokens[position++] as IFCEntityTokenList : null;
            if (tokenList == null || tokenList.Children == null)
                return trims;
            int count = 0;
            int subPosition = 0;
            int tokenCount = tokenList.Children.Count;
            while (count++ < tokenCount && subPosition < tokenCount)
            {
                IfcTrimmingSelect member = (IfcTrimmingSelect)IfcTrimmingSelect.GenerateIfcTrimmingSelectFromEntityTokenList(tokenList.Children, ref subPosition);
                if (member != null)
                    trims.Add(member);
            }
            return trims;
        }

        public static IFCBasicObject GenerateIfcTrimmedCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            if (IFCDataTransformation.GetType(entityTokenBuffer) == "IFCTRIMMEDCURVE")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTrimmedCurve(new IFCObjectReference(referenceIndex));
                }
            }
            IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
            if (children == null)
                return null;
            IfcTrimmedCurve curve = new IfcTrimmedCurve(index);
            position++;
            int innerPosition = 0;
            curve.GenerateMembersFromEntityTokens(children.Children, ref innerPosition);
            return curve;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);
            if (BasisCurve != null && BasisCurve.IsReference())
            {
                int referenceIndex = BasisCurve.ObjectReference.ReferenceIndex;
                BasisCurve = objectDictionary.ContainsKey(referenceIndex) ? objectDictionary[referenceIndex] as IfcCurve : null;
            }
            ResolveTrims(Trim1, objectDictionary);
            ResolveTrims(Trim2, objectDictionary);
        }

        protected static void ResolveTrims(List<IfcTrimmingSelect> trims, Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (trims == null)
                return;
            for (int i = 0; i < trims.Count; i++)
            {
                if (trims[i] == null)
                    continue;
                if (trims[i].IsReference())
                {
                    int referenceIndex = trims[i].ObjectReference.ReferenceIndex;
                    trims[i] = objectDictionary.ContainsKey(referenceIndex) ? new IfcTrimmingSelect(objectDictionary[referenceIndex], referenceIndex) : null;
                }
                else
                {
                    IfcCartesianPoint point = trims[i].GetValue() as IfcCartesianPoint;
                    if (point != null && point.IsReference())
                    {
                        int referenceIndex = point.ObjectReference.ReferenceIndex;
                        trims[i] = objectDictionary.ContainsKey(referenceIndex) ? new IfcTrimmingSelect(objectDictionary[referenceIndex], referenceIndex) : null;
                    }
                }
            }
        }
    }
}
