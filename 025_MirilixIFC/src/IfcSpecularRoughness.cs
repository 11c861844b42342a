using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// http://www.buildingsmart-tech.org/ifc/IFC4/Add1/html/schema/ifcpresentationappearanceresource/lexical/ifcspecularroughness.htm
    /// </summary>
    public class IfcSpecularRoughness : IFCBasicObject
    {
        #region Properties

        /// <summary>
        /// SELF\IfcFVRoughnessMeasure.VALUE. This class is a property definition wrapper.
        /// </summary>
        public double Value { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates an unreferenced instance; the index is the entity number in the file, and the
        /// default of -1 is used for a value parsed inline rather than from a numbered entity.
        /// </summary>
        public IfcSpecularRoughness(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Creates a placeholder that only records a reference index, so the real object can be
        /// looked up after parsing.
        /// </summary>
        public IfcSpecularRoughness(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// generate members from the entity tokens
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves the object untouched and does not move the position.
            if (entityTokens == null)
                return;

            // The base reads its own attributes first and advances the position, so this type's
            // value is read from the token after them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // must be called first

            // Convert2Double consumes the token at the position and advances it, so the next
            // attribute starts at the following token.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// Generate a specularRoughness object from an entity token list
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcSpecularRoughnessFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            // Returns null without consuming anything when the list is null or the position is
            // already past the end.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional (omitted) attribute still takes one token, so the position moves past it
            // to keep later attributes aligned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcSpecularRoughness thisObject = new IfcSpecularRoughness(index);

            string entityTokenString = entityTokens[position].EntityTokenBuffer;
            string instanceType = IFCDataTransformation.GetType(entityTokenString);

            //skip wrapper type
            if (instanceType == "IFCSPECULARROUGHNESS")
            {
                // A typed value is written as the type name followed by a bracketed list, so the
                // list is the next token.
                position++; // hop into the list

                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                // A missing list returns null with the position left on the token after the type
                // name.
                if (tokenList == null) return null;

                int pos = 0;
                // The members are read from the list's own children, starting at 0, not from the
                // outer list.
                thisObject.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);

                // Steps past the list, so a typed value uses two outer tokens in total: the name
                // and the list.
                position++; // hop to next
            }
            else
            {
                // A token that is not the type name may be a reference to another entity; a
                // negative result means it is not.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    // A reference uses one token; the placeholder it returns is filled in when
                    // references are resolved.
                    position++;
                    return new IfcSpecularRoughness((new IFCObjectReference(referenceIndex)));
                }

                // Otherwise the token is read directly as a bare value, which advances the
                // position itself.
                thisObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return thisObject;
        }

        #endregion
    }
    /// <summary>
    /// http://www.buildingsmart-tech.org/ifc/IFC4/Add1/html/schema/ifcgeometricmodelresource/lexical/ifcsphere.htm
    /// </summary>
    public class IfcSphere : IfcCsgPrimitive3D
    {
        #region Properties

        /// <summary>
        /// The radius of the sphere. EXPRESS definition: 
        /// 		/*	(1) If Radius defined as circular area using IfcCircleProfileDef, then sweep it around local Z-axis using IfcRevolvedAreaSolid (recommended)
        ///(2) If Radius defined as spherical boundary using IfcSphere, then place it directly in 3d space using IfcCsgSolid	*/
        ///		ATTRIBUTE
        /// 	Radius : IfcPositiveLengthMeasure;
        /// 	WHERE
        /// 		WR31 : Radius > 0;
        /// 	END_ENTITY;
        /// </summary>
        public IfcPositiveLengthMeasure Radius
        {
            get; set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an unreferenced sphere; -1 means it has no entity number of its own.
        /// </summary>
        public IfcSphere(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Creates a placeholder that holds only a reference index until ResolveReferences runs.
        /// </summary>
        public IfcSphere(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        #endregion

        #region methods

        /// <summary>
        /// generate members from the entity tokens
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The inherited attributes come first in the token list, so the radius is read after
            // them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // must be called first

            // A null result means the radius was omitted or unreadable, and ResolveReferences
            // skips a null radius.
            Radius = (IfcPositiveLengthMeasure)IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate a sphere object from an entity token list
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcSphereFromEntityTokenList(List<IFCEntityToken> entityTokens,
            ref int position, int index = -1)
        {
            // Returns null without moving the position when there is nothing left to read.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An omitted attribute uses one token and produces no object.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenString = entityTokens[position].EntityTokenBuffer;
            string instanceType = IFCDataTransformation.GetType(entityTokenString);
            if (instanceType == "IFCSPHERE")
            {
                // The type name is skipped so the position lands on its attribute list.
                position++;
            }
            else
            {
                // When the token is neither the type name nor a reference, it falls through and is
                // expected to be the attribute list itself.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSphere((new IFCObjectReference(referenceIndex)));
                }
            }

            // If the token at the position is not a list, null is returned and the position is not
            // advanced.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return null;

            IfcSphere thisObject = new IfcSphere(index);

            // The whole attribute list counts as one outer token.
            position++;
            // The attributes are indexed from 0 inside the list's children.
            int pos = 0;
            thisObject.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);

            return thisObject;
        }

        /// <summary>
        /// Resolve the reference in this object
        /// </summary>
        /// <param name="objectDictionary"></param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Without a dictionary nothing is resolved, including the inherited attributes.
            if (objectDictionary == null)
                return;

            // Inherited references are resolved before the radius.
            base.ResolveReferences(objectDictionary);

            int nReferenceIndex = 0;
            // Only a placeholder created from a reference needs replacing; a radius read inline is
            // kept.
            if (this.Radius != null && this.Radius.IsReference())
            {
                nReferenceIndex = this.Radius.ObjectReference.ReferenceIndex;
                // A reference to an entity that is not in the dictionary clears the radius to null
                // instead of keeping the placeholder.
                if (objectDictionary.ContainsKey(nReferenceIndex))
                {
                    // If the stored object is not an IfcPositiveLengthMeasure, the cast gives null
                    // and the radius is cleared.
                    if (!this.Radius.IsSelectType())
                        this.Radius = objectDictionary[nReferenceIndex] as IfcPositiveLengthMeasure;
                    else
                    {
                        // For a select type, a new wrapper is built around the index and resolves
                        // its own contents.
                        this.Radius = new IfcPositiveLengthMeasure(nReferenceIndex);
                        this.Radius.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.Radius = null;
            }

        }

        #endregion
    }
}
