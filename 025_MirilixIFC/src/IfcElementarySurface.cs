/*
 * Parses and resolves an IfcElementarySurface, whose one attribute beyond IfcSurface is a 3D axis
 * placement. The static factory returns a reference placeholder, or skips the type name and fills
 * a new object from the token list that follows. GenerateMembersFromEntityTokens reads the
 * inherited attributes first and then Position from the next token. ResolveReferences later
 * replaces a placeholder Position with the placement found under its index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcElementarySurface : IfcSurface
    {
		#region constructors
        public IfcElementarySurface(int index = -1)
            : base(index)
        {
        }

        public IfcElementarySurface(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
		#endregion constructors

        /// <summary>
        /// Holds whatever the placement factory returned: a full object, a placeholder until
        /// resolution, or null.
        /// </summary>
        public IfcAxis2Placement3D Position
        {
            get;
            set;
        }

		#region methods
        /// <summary>
        /// Position is the token that directly follows the inherited attributes, so the base read
        /// must run first. Subclasses rely on position ending just after Position.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.Position = (IfcAxis2Placement3D)IfcAxis2Placement3D.GenerateIfcAxis2Placement3DFromEntityTokenList(entityTokens, ref position); 
        }

        /// <summary>
        /// Returns null for a null list, for a position at or past the end, for an optional token
        /// (which is consumed) and when no token list is found. Otherwise it advances the caller's
        /// position past the name and the list.
        /// </summary>
        public static IFCBasicObject GenerateIfcElementarySurfaceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type == "IFCELEMENTARYSURFACE")
            {
                position = position + 1;
            }
            else
            {
                // A non-negative index yields a placeholder instead of a parsed surface.
                int objRefIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (objRefIndex >= 0)
                {
                    position = position + 1;
                    return new IfcElementarySurface(new IFCObjectReference(objRefIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            // The new object takes index, while its attributes come from the list's children, read
            // with a separate counter from 0.
            IfcElementarySurface resObject = new IfcElementarySurface(index);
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
            // A hit that is not a select type takes the dictionary entry, which becomes null if it
            // is not an IfcAxis2Placement3D. A select type is rebuilt and resolved, and a missing
            // index sets Position to null.
            if (this.Position != null && this.Position.IsReference())
            {
                objectIndex = this.Position.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    if (!(this.Position.IsSelectType()))
                    {
                        this.Position = objectDictionary[objectIndex] as IfcAxis2Placement3D;
                    }
                    else
                    {
                        this.Position = new IfcAxis2Placement3D(objectIndex);
                        this.Position.ResolveReferences(objectDictionary);
                    }
                
                }
                else
                {
                    this.Position = null;
                }
            }
        }
		#endregion methods
    }
}
