/*
 * Parses and resolves an IfcEllipse, which adds two semi-axis lengths to the inherited IfcConic
 * attributes. The static factory returns a reference placeholder, or skips the type name and fills
 * a new object from the following token list. GenerateMembersFromEntityTokens reads the base
 * attributes, then SemiAxis1, then SemiAxis2, each through the same length factory.
 * ResolveReferences resolves inherited members first and then swaps each semi-axis placeholder
 * independently.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcEllipse : IfcConic
    {
		#region constructors
        public IfcEllipse(int index = -1)
            : base(index)
        {
        }

        public IfcEllipse(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
		#endregion constructors

        /// <summary>
        /// Read from the first token after the inherited attributes; it may be a value, a
        /// placeholder or null.
        /// </summary>
        public IfcPositiveLengthMeasure SemiAxis1
        {
            get;
            set;
        }

        /// <summary>
        /// Read from the token after SemiAxis1.
        /// </summary>
        public IfcPositiveLengthMeasure SemiAxis2
        {
            get;
            set;
        }

		#region methods
        /// <summary>
        /// Both semi-axes use the same factory, so only their order tells them apart. The first
        /// length token goes to SemiAxis1 and the second to SemiAxis2, and reversing the lines
        /// would swap the axes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.SemiAxis1 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position); 
			this.SemiAxis2 = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position); 
        }

        /// <summary>
        /// Example: tokens [IFCELLIPSE, (list)] at position 0 leave position at 2, with the list's
        /// children parsed from 0. A null list, an out-of-range position, an optional token or a
        /// missing list yields null, and the optional token is still consumed.
        /// </summary>
        public static IFCBasicObject GenerateIfcEllipseFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            String tokenBuffer = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCELLIPSE")
            {
                position = position + 1;
            }
            else
            {
                // A non-negative index returns a placeholder ellipse holding only the reference.
                int objRefIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (objRefIndex >= 0)
                {
                    position = position + 1;
                    return new IfcEllipse(new IFCObjectReference(objRefIndex));
                }
            }
            // Also reached when the token is neither the name nor a reference, so an unnamed list
            // is parsed as an ellipse.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcEllipse resObject = new IfcEllipse(index);
            position = position + 1;
            int subPosition = 0;
			resObject.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return resObject;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int objectIndex = 0;
            // Each axis is resolved on its own, so one can become null after a failed lookup while
            // the other resolves. A wrong entry type also gives null through the as cast.
            if (this.SemiAxis1 != null && this.SemiAxis1.IsReference())
            {
                objectIndex = this.SemiAxis1.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!(this.SemiAxis1.IsSelectType()))
                    {
                        this.SemiAxis1 = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        this.SemiAxis1 = new IfcPositiveLengthMeasure(objectIndex);
                        this.SemiAxis1.ResolveReferences(objectDictionary);
                    }
                
                }
                else
                {
                    this.SemiAxis1 = null;
                }
            }
            // Same lookup for the second axis, reusing objectIndex.
            if (this.SemiAxis2 != null && this.SemiAxis2.IsReference())
            {
                objectIndex = this.SemiAxis2.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!(this.SemiAxis2.IsSelectType()))
                    {
                        this.SemiAxis2 = objectDictionary[objectIndex] as IfcPositiveLengthMeasure;
                    }
                    else
                    {
                        this.SemiAxis2 = new IfcPositiveLengthMeasure(objectIndex);
                        this.SemiAxis2.ResolveReferences(objectDictionary);
                    }
                
                }
                else
                {
                    this.SemiAxis2 = null;
                }
            }
        }
		#endregion methods
    }
}
