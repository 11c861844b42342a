using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Associations between object types and profiles.
    /// </summary>
    public class IfcRelAssociatesProfileProperties : IfcRelAssociates
    {
        #region Constructor
        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="index">Index of the object.</param>
        public IfcRelAssociatesProfileProperties(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor of the object.
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcRelAssociatesProfileProperties(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Profile properties related to one or more occurrences, to define their types.
        /// </summary>
        public IfcProfileProperties RelatingProfileProperties { get; set; }

        /// <summary>
        /// Location along the profile sweep at which the profile is applied.
        /// </summary>
        public IfcShapeAspect ProfileSectionLocation { get; set; }

        /// <summary>
        /// Orientation in which the profile is applied (here the secondary curve will act as the base curve for orientation).
        /// </summary>
        public IfcOrientationSelect ProfileOrientation { get; set; }
        #endregion

        #region Override Function
        /// <summary>
        /// Generates the members base on the list of the entity tokens.
        /// The definitions of the interested tokens within the list will be marked for subsequent handling.
        /// </summary>
        /// <param name="entityTokens">Entity Token List to be processed (containing at least one entity token).</param>
        /// <param name="position">The starting position of the tokens to be processed.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            RelatingProfileProperties =
                (IfcProfileProperties)IfcProfileProperties.GenerateIfcProfilePropertiesFromEntityTokenList(entityTokens, ref position);

            // Note: this property may return a null value.
            ProfileSectionLocation =
                (IfcShapeAspect)IfcShapeAspect.GenerateIfcShapeAspectFromEntityTokenList(entityTokens, ref position);

            ProfileOrientation =
                (IfcOrientationSelect)IfcOrientationSelect.GenerateIfcOrientationSelectFromEntityTokenList(entityTokens, ref position);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Generate the entity instance using the corresponding entity tokens.
        /// </summary>
        /// <param name="entityTokens">Entity Token List to be processed (containing at least one entity token).</param>
        /// <param name="position">The starting position of the tokens to be processed.</param>
        /// <param name="index">Identification Number of Current Instance.</param>
        /// <returns>Generated Entity.</returns>
        public static IFCBasicObject GenerateIfcRelAssociatesProfilePropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            // If the entity is optional, it may return a null value.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string ifcType = IFCDataTransformation.GetType(token);
            if (ifcType == "IFCRELASSOCIATESPROFILEPROPERTIES")
                position++;
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcRelAssociatesProfileProperties(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList tokenListInfo = entityTokens[position] as IFCEntityTokenList;
            if (null == tokenListInfo)
            {
                return null;
            }

            IfcRelAssociatesProfileProperties tmp = new IfcRelAssociatesProfileProperties(index);
            position++;

            int pos = 0;
            tmp.GenerateMembersFromEntityTokens(tokenListInfo.Children, ref pos);
            return tmp;
        }
        #endregion

        #region Override Function
        /// <summary>
        /// Resolve the references of the object.
        /// </summary>
        /// <param name="objectDictionary">Dictionary of all objects</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Resolve the reference
            if (null != RelatingProfileProperties && RelatingProfileProperties.IsReference())
            {
                referenceIndex = RelatingProfileProperties.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatingProfileProperties.IsSelectType())
                    {
                        RelatingProfileProperties = objectDictionary[referenceIndex] as IfcProfileProperties;
                    }
                    else
                    {
                        RelatingProfileProperties = new IfcProfileProperties(referenceIndex);
                        RelatingProfileProperties.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatingProfileProperties = null;
                }
            }

            if (null != ProfileSectionLocation && ProfileSectionLocation.IsReference())
            {
                referenceIndex = ProfileSectionLocation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ProfileSectionLocation.IsSelectType())
                    {
                        ProfileSectionLocation = objectDictionary[referenceIndex] as IfcShapeAspect;
                    }
                    else
                    {
                        ProfileSectionLocation = new IfcShapeAspect(referenceIndex);
                        ProfileSectionLocation.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ProfileSectionLocation = null;
                }
            }

            if (null != ProfileOrientation && ProfileOrientation.IsReference())
            {
                referenceIndex = ProfileOrientation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ProfileOrientation.IsSelectType())
                    {
                        ProfileOrientation = objectDictionary[referenceIndex] as IfcOrientationSelect;
                    }
                    else
                    {
                        ProfileOrientation = new IfcOrientationSelect(referenceIndex);
                        ProfileOrientation.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ProfileOrientation = null;
                }
            }
        }
        #endregion
    }
}
