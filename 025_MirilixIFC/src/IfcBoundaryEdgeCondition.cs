/*
 * Parses and links an edge boundary condition: after the inherited Name, it reads six stiffness
 * values, three linear and three rotational, each for the X, Y and Z axes. The generator follows
 * the same pattern as the base class, returning a placeholder for a link token or building a new
 * object from the attribute list that follows the type token. ResolveReferences first lets the
 * base resolve Name, then handles each stiffness separately, so one unknown link clears only that
 * value and leaves the others as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcBoundaryEdgeCondition : IfcBoundaryCondition
    {
        /// <summary>
        /// Creates an unlinked object; the default of -1 is what the generator passes when its
        /// caller gives no index.
        /// </summary>
        public IfcBoundaryEdgeCondition(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Builds the placeholder the generator returns for a link token; an owner's
        /// ResolveReferences later replaces it with the dictionary entry.
        /// </summary>
        public IfcBoundaryEdgeCondition(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// Attribute Declaration
        /// 
        /// </summary>
        public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthX { get; set; }
        /// <summary>
        /// The six values are typed measures rather than plain numbers, so each may be a link
        /// placeholder that ResolveReferences must still replace.
        /// </summary>
        public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthY { get; set; }
        public IfcModulusOfLinearSubgradeReactionMeasure LinearStiffnessByLengthZ { get; set; }
        /// <summary>
        /// The rotational values use a separate measure type, so a dictionary entry of the linear
        /// type cast here gives null.
        /// </summary>
        public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthX { get; set; }
        public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthY { get; set; }
        public IfcModulusOfRotationalSubgradeReactionMeasure RotationalStiffnessByLengthZ { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens) return;

            // The base runs first and reads Name, leaving position on the token for
            // LinearStiffnessByLengthX.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The six reads share position in the fixed order linear X, Y, Z, then rotational X,
            // Y, Z; swapping two lines would assign each token to the wrong axis or measure type.
            this.LinearStiffnessByLengthX = (IfcModulusOfLinearSubgradeReactionMeasure)IfcModulusOfLinearSubgradeReactionMeasure.GenerateIfcModulusOfLinearSubgradeReactionMeasureFromEntityTokenList(entityTokens, ref position);
            this.LinearStiffnessByLengthY = (IfcModulusOfLinearSubgradeReactionMeasure)IfcModulusOfLinearSubgradeReactionMeasure.GenerateIfcModulusOfLinearSubgradeReactionMeasureFromEntityTokenList(entityTokens, ref position);
            this.LinearStiffnessByLengthZ = (IfcModulusOfLinearSubgradeReactionMeasure)IfcModulusOfLinearSubgradeReactionMeasure.GenerateIfcModulusOfLinearSubgradeReactionMeasureFromEntityTokenList(entityTokens, ref position);
            // The rotational values start where the third linear read left position.
            this.RotationalStiffnessByLengthX = (IfcModulusOfRotationalSubgradeReactionMeasure)IfcModulusOfRotationalSubgradeReactionMeasure.GenerateIfcModulusOfRotationalSubgradeReactionMeasureFromEntityTokenList(entityTokens, ref position);
            this.RotationalStiffnessByLengthY = (IfcModulusOfRotationalSubgradeReactionMeasure)IfcModulusOfRotationalSubgradeReactionMeasure.GenerateIfcModulusOfRotationalSubgradeReactionMeasureFromEntityTokenList(entityTokens, ref position);
            this.RotationalStiffnessByLengthZ = (IfcModulusOfRotationalSubgradeReactionMeasure)IfcModulusOfRotationalSubgradeReactionMeasure.GenerateIfcModulusOfRotationalSubgradeReactionMeasureFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcBoundaryEdgeConditionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null or exhausted input gives null and leaves position unchanged; an optional token
            // is skipped and also gives null.
            if ((null == entityTokens) || (position >= entityTokens.Count)) return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }
            string strToken = entityTokens[position].EntityTokenBuffer;

            string entityType = IFCDataTransformation.GetType(strToken);

            // A typed entity consumes two tokens, the type name and its list, while a link
            // consumes one.
            if (entityType == "IFCBOUNDARYEDGECONDITION")
            {
                ++position;
            }
            else
            {
                int refLink = IFCDataTransformation.GetReferenceIndex(strToken);
                if (refLink >= 0)
                {
                    ++position;
                    return new IfcBoundaryEdgeCondition(new IFCObjectReference(refLink));
                }
            }
            // Also reached with position unchanged when the token is neither this type name nor a
            // link, in which case that token must itself be the attribute list.
            if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;

            IfcBoundaryEdgeCondition oIfcBoundaryEdgeCondition = new IfcBoundaryEdgeCondition(index);

            //work on the attributes
            ++position;

            // Children are indexed from zero within the list, independent of the outer position.
            int _position = 0;

            oIfcBoundaryEdgeCondition.GenerateMembersFromEntityTokens(tokenList.Children, ref _position);

            return oIfcBoundaryEdgeCondition;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary) return;
            base.ResolveReferences(objectDictionary);
            // Reused by each block below, it holds only the number for the block currently
            // running.
            int iLinkReferenceIndex = 0;
            #region LinearStiffnessByLengthX
            if ((null != LinearStiffnessByLengthX) && (LinearStiffnessByLengthX.IsReference()))
            {
                // Each value is resolved the same way: an absent key clears it, a non-select
                // measure is replaced by the entry, and a select measure is rebuilt from the link
                // number and resolves itself.
                iLinkReferenceIndex = LinearStiffnessByLengthX.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iLinkReferenceIndex))
                {
                    if (!LinearStiffnessByLengthX.IsSelectType())
                    {
                        // The cast gives null when the entry has another type, so a wrong-typed
                        // link also ends up null.
                        this.LinearStiffnessByLengthX = objectDictionary[iLinkReferenceIndex] as IfcModulusOfLinearSubgradeReactionMeasure;
                    }
                    else
                    {
                        // A fresh measure is created with the link number as its index argument,
                        // then resolved against the same dictionary.
                        this.LinearStiffnessByLengthX = new IfcModulusOfLinearSubgradeReactionMeasure(iLinkReferenceIndex);
                        this.LinearStiffnessByLengthX.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.LinearStiffnessByLengthX = null;
            }
            #endregion
            #region LinearStiffnessByLengthY
            // The same rule applies to the Y value; a cleared X above does not stop this block.
            if ((null != LinearStiffnessByLengthY) && (LinearStiffnessByLengthY.IsReference()))
            {
                iLinkReferenceIndex = LinearStiffnessByLengthY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iLinkReferenceIndex))
                {
                    if (!LinearStiffnessByLengthY.IsSelectType())
                    {
                        this.LinearStiffnessByLengthY = objectDictionary[iLinkReferenceIndex] as IfcModulusOfLinearSubgradeReactionMeasure;
                    }
                    else
                    {
                        this.LinearStiffnessByLengthY = new IfcModulusOfLinearSubgradeReactionMeasure(iLinkReferenceIndex);
                        this.LinearStiffnessByLengthY.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.LinearStiffnessByLengthY = null;
            }
            #endregion
            #region LinearStiffnessByLengthZ
            // A value that is null, or for which IsReference is false, is left untouched.
            if ((null != LinearStiffnessByLengthZ) && (LinearStiffnessByLengthZ.IsReference()))
            {
                iLinkReferenceIndex = LinearStiffnessByLengthZ.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iLinkReferenceIndex))
                {
                    if (!LinearStiffnessByLengthZ.IsSelectType())
                    {
                        this.LinearStiffnessByLengthZ = objectDictionary[iLinkReferenceIndex] as IfcModulusOfLinearSubgradeReactionMeasure;
                    }
                    else
                    {
                        this.LinearStiffnessByLengthZ = new IfcModulusOfLinearSubgradeReactionMeasure(iLinkReferenceIndex);
                        this.LinearStiffnessByLengthZ.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.LinearStiffnessByLengthZ = null;
            }
            #endregion
            #region RotationalStiffnessByLengthX
            // Rotational X takes the same steps, using the rotational measure type in the cast and
            // in the rebuilt instance.
            if ((null != RotationalStiffnessByLengthX) && (RotationalStiffnessByLengthX.IsReference()))
            {
                iLinkReferenceIndex = RotationalStiffnessByLengthX.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iLinkReferenceIndex))
                {
                    if (!RotationalStiffnessByLengthX.IsSelectType())
                    {
                        this.RotationalStiffnessByLengthX = objectDictionary[iLinkReferenceIndex] as IfcModulusOfRotationalSubgradeReactionMeasure;
                    }
                    else
                    {
                        this.RotationalStiffnessByLengthX = new IfcModulusOfRotationalSubgradeReactionMeasure(iLinkReferenceIndex);
                        this.RotationalStiffnessByLengthX.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.RotationalStiffnessByLengthX = null;
            }
            #endregion
            #region RotationalStiffnessByLengthY
            // Rotational Y and Z follow the same rule, each touching only its own property.
            if ((null != RotationalStiffnessByLengthY) && (RotationalStiffnessByLengthY.IsReference()))
            {
                iLinkReferenceIndex = RotationalStiffnessByLengthY.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iLinkReferenceIndex))
                {
                    if (!RotationalStiffnessByLengthY.IsSelectType())
                    {
                        this.RotationalStiffnessByLengthY = objectDictionary[iLinkReferenceIndex] as IfcModulusOfRotationalSubgradeReactionMeasure;
                    }
                    else
                    {
                        this.RotationalStiffnessByLengthY = new IfcModulusOfRotationalSubgradeReactionMeasure(iLinkReferenceIndex);
                        this.RotationalStiffnessByLengthY.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.RotationalStiffnessByLengthY = null;
            }
            #endregion
            #region RotationalStiffnessByLengthZ
            if ((null != RotationalStiffnessByLengthZ) && (RotationalStiffnessByLengthZ.IsReference()))
            {
                iLinkReferenceIndex = RotationalStiffnessByLengthZ.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(iLinkReferenceIndex))
                {
                    if (!RotationalStiffnessByLengthZ.IsSelectType())
                    {
                        this.RotationalStiffnessByLengthZ = objectDictionary[iLinkReferenceIndex] as IfcModulusOfRotationalSubgradeReactionMeasure;
                    }
                    else
                    {
                        this.RotationalStiffnessByLengthZ = new IfcModulusOfRotationalSubgradeReactionMeasure(iLinkReferenceIndex);
                        this.RotationalStiffnessByLengthZ.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.RotationalStiffnessByLengthZ = null;
            }
            #endregion


        }
    }
}
