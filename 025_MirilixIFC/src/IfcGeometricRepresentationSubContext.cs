/*
 * Extends the geometric representation context with a parent context, a target scale, a target
 * view and a user-defined view label, read from entity tokens after all inherited context
 * attributes. The factory and the member reader work as they do for the parent type: an inline
 * record is parsed from its attribute list, a bare reference becomes a placeholder, and an omitted
 * value becomes null. A parent context given as a reference stays a placeholder until
 * ResolveReferences runs with the dictionary of all parsed records and swaps it, and the other own
 * members, for the stored objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /*
        ENTITY IfcGeometricRepresentationSubContext
             SUBTYPE OF  (IfcGeometricRepresentationContext);
                 ParentContext : IfcGeometricRepresentationContext;
                 TargetScale : OPTIONAL IfcPositiveRatioMeasure;
                 TargetView : IfcGeometricProjectionEnum;
                 UserDefinedTargetView : OPTIONAL IfcLabel;
             WHERE
                 ParentDef : SELF.ParentContext :=: SELF;
             END_ENTITY; -- IfcGeometricRepresentationSubContext (line:5720 file:ifcproject_wall_.ifc)

    IfcGeometricRepresentationContext = ENTITY SUPERTYPE OF (IfcGeometricRepresentationSubContext) ;
                 CoordinateSpaceDimension : IfcDimensionCount;
                 Precision : OPTIONAL REAL;
                 WorldCoordinateSystem : IfcAxis2Placement;
                 TrueNorth : OPTIONAL IfcDirection;
             WHERE
                 PrecisionPositive : NOT EXISTS (Precision) OR (Precision > 0.0);
             END_ENTITY; -- IfcGeometricRepresentationContext (line:5697 file:ifcproject_wall_.ifc)

    IfcRepresentationContext = ENTITY ;
                 ContextIdentifier    : OPTIONAL IfcLabel;
                 ContextType          : OPTIONAL IfcLabel;
    INVERSE
                 RepresentationsInContext : SET [1:?] OF IfcRepresentation FOR ContextOfItems;
    END_ENTITY; -- IfcRepresentationContext (line:14172 file:ifcproject_wall_.ifc)
    */
    public class IfcGeometricRepresentationSubContext : IfcGeometricRepresentationContext
    {
        public IfcGeometricRepresentationSubContext(int index = -1) : base(index) { }

        /// <summary>
        /// This placeholder form is returned by the factory for a bare reference token.
        /// </summary>
        public IfcGeometricRepresentationSubContext(IFCObjectReference objectReference) :
            base(objectReference) { }

        #region Ifc exposed properties

        //  SELF\IfcGeometricRepresentationSubContext.ParentContext : IfcGeometricRepresentationContext;
        public IfcGeometricRepresentationContext ParentContext { get; set; }

        //  SELF\IfcGeometricRepresentationSubContext.TargetScale : OPTIONAL IfcPositiveRatioMeasure;
        public IfcPositiveRatioMeasure TargetScale { get; set; }

        //  SELF\IfcGeometricRepresentationSubContext.TargetView : IfcGeometricProjectionEnum;
        public IfcGeometricProjectionEnum TargetView { get; set; }

        //  SELF\IfcGeometricRepresentationSubContext.UserDefinedTargetView : OPTIONAL IfcLabel;
        public IfcLabel UserDefinedTargetView { get; set; }

        #endregion


        /// <summary>
        /// Reads after the base call, which consumes the context attributes, then reads this type's
        /// four attributes in record order on the same position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens,
            ref int position)
        {
            // Nothing is read and position stays unchanged.
            if (entityTokens == null)
                return;


            // The base call reads the representation context attributes, then dimension count,
            // precision, world coordinate system and true north, so position is past all of them
            // before ParentContext is read.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);


            // SELF\IfcGeometricRepresentationSubContext.ParentContext : IfcGeometricRepresentationContext;
            ParentContext =
                (IfcGeometricRepresentationContext)
                    IfcGeometricRepresentationContext.GenerateIfcGeometricRepresentationContextFromEntityTokenList(
                        entityTokens, ref position);


            // SELF\IfcGeometricRepresentationSubContext.TargetScale : OPTIONAL IfcPositiveRatioMeasure;
            TargetScale =
                (IfcPositiveRatioMeasure)
                    IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens,
                        ref position);


            // SELF\IfcGeometricRepresentationSubContext.TargetView : IfcGeometricProjectionEnum;
            TargetView =
                (IfcGeometricProjectionEnum)
                    IfcGeometricProjectionEnum.GenerateIfcGeometricProjectionEnumFromEntityTokenList(entityTokens,
                        ref position);


            // SELF\IfcGeometricRepresentationSubContext.UserDefinedTargetView : OPTIONAL IfcLabel;
            UserDefinedTargetView =
                (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);

        }

        /// <summary>
        /// Example: a reference at position 9 returns a placeholder and leaves position at 10; an
        /// inline record with its name at 9 and its list at 10 leaves position at 11. A null list,
        /// a position past the end, or a non-list token where the list should be gives null.
        /// </summary>
        public static IFCBasicObject GenerateIfcGeometricRepresentationSubContextFromEntityTokenList(
            List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;

            // An omitted value is consumed as one token so that later attributes stay aligned.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(token);

            // Only this exact name is treated as an inline record; the list that follows holds all
            // inherited and own attributes as its children.
            if (typeName == "IFCGEOMETRICREPRESENTATIONSUBCONTEXT")
            {
                ++position;
            }
            else
            {
                // If this is just an index, that index may not have been assigned yet so create a reference object
                // which will be resolved at a later time (see IfcObjectDefinition.ResolveReferences).
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A negative index means no reference, so the same token is tried as the attribute
                // list.
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcGeometricRepresentationSubContext(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList entityTokenList;
            IfcGeometricRepresentationSubContext geometricRepresentationSubContext;
            int subTokenPosition;

            // A non-list token gives null with position unchanged.
            entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            // The new instance gets the caller's index, and its children are parsed from 0
            // independently of the outer position.
            geometricRepresentationSubContext = new IfcGeometricRepresentationSubContext(index);
            ++position;
            subTokenPosition = 0;
            geometricRepresentationSubContext.GenerateMembersFromEntityTokens(entityTokenList.Children,
                ref subTokenPosition);

            return geometricRepresentationSubContext;
        }


        /// <summary>
        /// Resolves inherited members first, then the four own members with the same rule: a
        /// dictionary hit replaces the placeholder, and a miss sets the member to null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;


            base.ResolveReferences(objectDictionary);

            int objectIndex = 0;

            // SELF\IfcGeometricRepresentationSubContext.ParentContext : IfcGeometricRepresentationContext;
            if ((ParentContext != null) && ParentContext.IsReference())
            {
                objectIndex = ParentContext.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    // The parent is replaced by the stored object only if that object is a
                    // geometric representation context. A stored subcontext also qualifies because
                    // it derives from that type; any other type gives null.
                    if (!ParentContext.IsSelectType())
                        ParentContext = objectDictionary[objectIndex] as IfcGeometricRepresentationContext;
                    else
                    {
                        // A select-typed placeholder instead gets a new context built with that
                        // index, which then resolves against the same dictionary.
                        ParentContext = new IfcGeometricRepresentationContext(objectIndex);
                        ParentContext.ResolveReferences(objectDictionary);
                    }
                }
                else
                    ParentContext = null;
            }

            // SELF\IfcGeometricRepresentationSubContext.TargetScale : OPTIONAL IfcPositiveRatioMeasure;
            if ((TargetScale != null) && TargetScale.IsReference())
            {
                objectIndex = TargetScale.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!TargetScale.IsSelectType())
                        TargetScale = objectDictionary[objectIndex] as IfcPositiveRatioMeasure;
                    else
                    {
                        TargetScale = new IfcPositiveRatioMeasure(objectIndex);
                        TargetScale.ResolveReferences(objectDictionary);
                    }
                }
                else
                    TargetScale = null;
            }

            // SELF\IfcGeometricRepresentationSubContext.TargetView : IfcGeometricProjectionEnum;
            if ((TargetView != null) && TargetView.IsReference())
            {
                objectIndex = TargetView.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    // The stored object must be a geometric projection enumeration instance for
                    // the cast to succeed; otherwise TargetView becomes null.
                    if (!TargetView.IsSelectType())
                        TargetView = objectDictionary[objectIndex] as IfcGeometricProjectionEnum;
                    else
                    {
                        TargetView = new IfcGeometricProjectionEnum(objectIndex);
                        TargetView.ResolveReferences(objectDictionary);
                    }
                }
                else
                    TargetView = null;
            }

            // SELF\IfcGeometricRepresentationSubContext.UserDefinedTargetView : OPTIONAL IfcLabel;
            if ((UserDefinedTargetView != null) && UserDefinedTargetView.IsReference())
            {
                objectIndex = UserDefinedTargetView.ObjectReference.ReferenceIndex;
                // A miss sets the label to null, the same as an omitted label.
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!UserDefinedTargetView.IsSelectType())
                        UserDefinedTargetView = objectDictionary[objectIndex] as IfcLabel;
                    else
                    {
                        UserDefinedTargetView = new IfcLabel(objectIndex);
                        UserDefinedTargetView.ResolveReferences(objectDictionary);
                    }
                }
                else
                    UserDefinedTargetView = null;
            }

        }
    }
}
