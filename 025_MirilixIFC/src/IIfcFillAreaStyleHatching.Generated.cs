#region USING DIRECTIVES
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
#endregion // USING DIRECTIVES

namespace Mirilix.IFC
{
    /// <summary>
    /// Typed hatching fill built from one parsed entity. Its five attributes are read in a fixed
    /// order, and each may hold a placeholder reference until ResolveReferences replaces it with
    /// the object it points to.
    /// </summary>
    public class IfcFillAreaStyleHatching : IfcGeometricRepresentationItem
    {
        /// <summary>
        /// An index of -1 is the default for an object built without a known entity number.
        /// </summary>
        public IfcFillAreaStyleHatching(int index = -1) : base(index) {}
        /// <summary>
        /// Builds a placeholder that carries only a reference number, so a later ResolveReferences
        /// can swap it for the real object.
        /// </summary>
        public IfcFillAreaStyleHatching(IFCObjectReference objectReference) : base(objectReference) { }


        #region Property: HatchLineAppearance
        /// <summary>
        ///  Subtype of IfcCurveStyle.
        /// <para>IfcFillAreaStyleHatching#HatchLineAppearance</para>
        /// </summary>
        private IfcCurveStyle m_oHatchLineAppearance = null;

        /// <summary>
        ///  Subtype of IfcCurveStyle.
        /// <para>IfcFillAreaStyleHatching#HatchLineAppearance</para>
        /// </summary>
        public IfcCurveStyle HatchLineAppearance
        {
            get { return m_oHatchLineAppearance; }
            set { m_oHatchLineAppearance = value;}
        }
        #endregion // Property: HatchLineAppearance


        #region Property: StartOfNextHatchLine
        /// <summary>
        /// 
        /// <para>IfcFillAreaStyleHatching#StartOfNextHatchLine</para>
        /// </summary>
        private IfcHatchLineDistanceSelect m_oStartOfNextHatchLine = null;

        /// <summary>
        /// 
        /// <para>IfcFillAreaStyleHatching#StartOfNextHatchLine</para>
        /// </summary>
        public IfcHatchLineDistanceSelect StartOfNextHatchLine
        {
            get { return m_oStartOfNextHatchLine; }
            set { m_oStartOfNextHatchLine = value;}
        }
        #endregion // Property: StartOfNextHatchLine


        #region Property: PointOfReferenceHatchLine
        /// <summary>
        /// Defines the point of the coordinate system for which all other hatching definitions are based on. If not present a projection of the appropriate axes is used.
        /// <para>IfcFillAreaStyleHatching#PointOfReferenceHatchLine</para>
        /// </summary>
        private IfcCartesianPoint m_oPointOfReferenceHatchLine = null;

        /// <summary>
        /// Defines the point of the coordinate system for which all other hatching definitions are based on. If not present a projection of the appropriate axes is used.
        /// <para>IfcFillAreaStyleHatching#PointOfReferenceHatchLine</para>
        /// </summary>
        public IfcCartesianPoint PointOfReferenceHatchLine
        {
            get { return m_oPointOfReferenceHatchLine; }
            set { m_oPointOfReferenceHatchLine = value;}
        }
        #endregion // Property: PointOfReferenceHatchLine


        #region Property: PatternStart
        /// <summary>
        /// Provides the off-set of the start of the first hatch line from the Pattern_Start. Different to other start attributes this is a Cartesian-Point such that the vector between this point and the PointOfReferenceHatchLine is defining the off-set of the actual starting point of the hatch pattern along this hatch line.
        /// <para>IfcFillAreaStyleHatching#PatternStart</para>
        /// </summary>
        private IfcCartesianPoint m_oPatternStart = null;

        /// <summary>
        /// Provides the off-set of the start of the first hatch line from the Pattern_Start. Different to other start attributes this is a Cartesian-Point such that the vector between this point and the PointOfReferenceHatchLine is defining the off-set of the actual starting point of the hatch pattern along this hatch line.
        /// <para>IfcFillAreaStyleHatching#PatternStart</para>
        /// </summary>
        public IfcCartesianPoint PatternStart
        {
            get { return m_oPatternStart; }
            set { m_oPatternStart = value;}
        }
        #endregion // Property: PatternStart


        #region Property: HatchLineAngle
        /// <summary>
        /// Defines the angle increment within the Cartesian-Coordinate-System for which the single hatch pattern line is defined. Positive values are counterclockwise, negative values are clockwise. Refer to X and Y axis of the parent geometric entity (for example the parent profile, e.g. the 2D projected area definition shape to which these lines are applied).
        /// <para>IfcFillAreaStyleHatching#HatchLineAngle</para>
        /// </summary>
        private IfcPlaneAngleMeasure m_oHatchLineAngle = null;

        /// <summary>
        /// Defines the angle increment within the Cartesian-Coordinate-System for which the single hatch pattern line is defined. Positive values are counterclockwise, negative values are clockwise. Refer to X and Y axis of the parent geometric entity (for example the parent profile, e.g. the 2D projected area definition shape to which these lines are applied).
        /// <para>IfcFillAreaStyleHatching#HatchLineAngle</para>
        /// </summary>
        public IfcPlaneAngleMeasure HatchLineAngle
        {
            get { return m_oHatchLineAngle; }
            set { m_oHatchLineAngle = value;}
        }
        #endregion // Property: HatchLineAngle


        /// <summary>
        /// Reads the attributes in schema order after the base-class attributes. Each generator
        /// advances position past what it consumes, so reordering these lines shifts every later
        /// attribute onto the wrong token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, 
            ref int position)
        {
            // A null token list leaves every attribute at its null default.
            if(entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            HatchLineAppearance = (IfcCurveStyle)IfcCurveStyle.GenerateIfcCurveStyleFromEntityTokenList(entityTokens, ref position);
            StartOfNextHatchLine = (IfcHatchLineDistanceSelect)IfcHatchLineDistanceSelect.GenerateIfcHatchLineDistanceSelectFromEntityTokenList(entityTokens, ref position);
            PointOfReferenceHatchLine = (IfcCartesianPoint)IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList(entityTokens, ref position);
            PatternStart = (IfcCartesianPoint)IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList(entityTokens, ref position);
            HatchLineAngle = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null when no token is left or the token is the optional marker, and a bare
        /// reference placeholder when the token is a reference. Otherwise it returns a fully built
        /// object, and position ends one past the tokens it used.
        /// </summary>
        public static IFCBasicObject GenerateIfcFillAreaStyleHatchingFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1)
        {
            if(entityTokens == null || position >= entityTokens.Count) { return null; }

            // An optional attribute still takes up one token, so position must advance even though
            // nothing is built.
            if(entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sObjectType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            // A matching type name consumes the name token, and the nested attribute list is
            // expected at the next position.
            if (sObjectType == "IFCFILLAREASTYLEHATCHING")
            {
                ++position;
            }
            else
            {
                int iObjectReferenceIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                // A negative index means the token is not a reference. In that case the same token
                // is tried below as a nested list.
                if (iObjectReferenceIndex >= 0)
                {
                    ++position;
                    return new IfcFillAreaStyleHatching(new IFCObjectReference(iObjectReferenceIndex));
                }
            }

            IFCEntityTokenList entityTokensList = entityTokens[position] as IFCEntityTokenList;
            // Returns without advancing, so the caller's position still points at the token that
            // could not be parsed.
            if (entityTokensList == null)
            {
                return null;
            }

            IfcFillAreaStyleHatching obj = new IfcFillAreaStyleHatching(index);
            ++position;

            // Child positions count from zero inside the nested list and are separate from the
            // outer position.
            int iNewPosition = 0;
            obj.GenerateMembersFromEntityTokens(entityTokensList.Children, ref iNewPosition);
            return obj;
        }

        /// <summary>
        /// Replaces each placeholder attribute with the object stored under its reference number. A
        /// number missing from the dictionary clears that attribute to null instead of leaving the
        /// placeholder in place.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }

            // Base attributes are resolved first, in the same order they were parsed.
            base.ResolveReferences(objectDictionary);

            int iReferenceIndex = 0;

            // HatchLineAppearance
            if (HatchLineAppearance != null && HatchLineAppearance.IsReference())
            {
                iReferenceIndex = HatchLineAppearance.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(iReferenceIndex))
                {
                    // For a select type, a new wrapper is built under the reference number and
                    // resolves itself, because the stored object is the chosen member rather than
                    // the wrapper. Otherwise the stored object is used directly, and the "as" cast
                    // gives null when its type does not match.
                    if(!HatchLineAppearance.IsSelectType())
                    {
                        HatchLineAppearance = objectDictionary[iReferenceIndex] as IfcCurveStyle; ;
                    }
                    else
                    {
                        HatchLineAppearance = new IfcCurveStyle(iReferenceIndex);
                        HatchLineAppearance.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    HatchLineAppearance = null;
                }
            }

            // StartOfNextHatchLine
            if (StartOfNextHatchLine != null && StartOfNextHatchLine.IsReference())
            {
                iReferenceIndex = StartOfNextHatchLine.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if(!StartOfNextHatchLine.IsSelectType())
                    {
                        StartOfNextHatchLine = objectDictionary[iReferenceIndex] as IfcHatchLineDistanceSelect; ;
                    }
                    else
                    {
                        StartOfNextHatchLine = new IfcHatchLineDistanceSelect(iReferenceIndex);
                        StartOfNextHatchLine.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    StartOfNextHatchLine = null;
                }
            }

            // PointOfReferenceHatchLine
            if (PointOfReferenceHatchLine != null && PointOfReferenceHatchLine.IsReference())
            {
                iReferenceIndex = PointOfReferenceHatchLine.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if(!PointOfReferenceHatchLine.IsSelectType())
                    {
                        PointOfReferenceHatchLine = objectDictionary[iReferenceIndex] as IfcCartesianPoint; ;
                    }
                    else
                    {
                        PointOfReferenceHatchLine = new IfcCartesianPoint(iReferenceIndex);
                        PointOfReferenceHatchLine.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PointOfReferenceHatchLine = null;
                }
            }

            // PatternStart
            if (PatternStart != null && PatternStart.IsReference())
            {
                iReferenceIndex = PatternStart.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if(!PatternStart.IsSelectType())
                    {
                        PatternStart = objectDictionary[iReferenceIndex] as IfcCartesianPoint; ;
                    }
                    else
                    {
                        PatternStart = new IfcCartesianPoint(iReferenceIndex);
                        PatternStart.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PatternStart = null;
                }
            }

            // HatchLineAngle
            if (HatchLineAngle != null && HatchLineAngle.IsReference())
            {
                iReferenceIndex = HatchLineAngle.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(iReferenceIndex))
                {
                    if(!HatchLineAngle.IsSelectType())
                    {
                        HatchLineAngle = objectDictionary[iReferenceIndex] as IfcPlaneAngleMeasure; ;
                    }
                    else
                    {
                        HatchLineAngle = new IfcPlaneAngleMeasure(iReferenceIndex);
                        HatchLineAngle.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    HatchLineAngle = null;
                }
            }
        }
    }
}
