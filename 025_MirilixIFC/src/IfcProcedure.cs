using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
  public class IfcProcedure : IfcProcess
    {
        /// <summary>
        /// Construct an instance of IfcProcedure that is to be represented by an IFC instance line.
        /// </summary>
        /// <param name="index">
        /// The index within the list of instances that this class belongs to.
        /// </param>
        public IfcProcedure(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Construct an IFC Wrapper Class that is represented by an external IFC Reference
        /// </summary>
        /// <param name="objectReference">
        /// The Instance Reference related with respect IFC Instance Line
        /// </param>
        public IfcProcedure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// The combination of identifier and optional name. NOTE in IFC2x Edition 3, this attribute has been deprecated; The optional name attribute is inherited from Identifier attribute in Declaration/Resource layer.
        /// </summary>
        public IfcIdentifier ProcedureID { get; set; }
        /// <summary>
        /// The predefined type of a procedure.
        /// </summary>
        public IfcProcedureTypeEnum ProcedureType { get; set; }
        /// <summary>
        /// The user defined procedure type, may be used if the value USERDEFINED is set for the attribute ProcedureType.
        /// </summary>
        public IfcLabel UserDefinedProcedureType { get; set; }

        /// <summary>
        /// Handles the parsed entity tokens in the first step of the post processing. Derived Modifiers that are specific to a class should be implemented here.
        /// </summary>
        /// <param name="entityTokens">
        /// The entity tokens that was parsed from the exchange file. This represents the attributes that are passed into the respective class.
        /// </param>
        /// <param name="position">
        /// The position in the entity tokens to start parsing attributes at. This index is updated to point at the last entity token parsed.
        /// </param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null token list leaves the attributes unset and position unchanged.
            if (entityTokens == null)
                return;

            // The inherited process attributes must be consumed first so position lands on
            // ProcedureID.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Order matches the file: ProcedureID, ProcedureType, then UserDefinedProcedureType.
            ProcedureID = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);

            ProcedureType = (IfcProcedureTypeEnum)IfcProcedureTypeEnum.GenerateIfcProcedureTypeEnumFromEntityTokenList(entityTokens, ref position);
            // Read regardless of ProcedureType; an optional token here yields null.
            UserDefinedProcedureType = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Generate the respective instance of this particular class. If Null is passed as the Entity Token List, the instance will be defined by a IFCObjectReference
        /// </summary>
        /// <param name="entityTokens">
        /// List of entities (or properties) pertaining to this particular instance.
        /// </param>
        /// <param name="index">
        /// Unique record number within the file. This is an ID within the file as defined by ISO 10303-21
        /// </param>
        /// <returns>
        /// An IFC Wrapper Class for the respective Base Class
        /// </returns>
        public static IFCBasicObject GenerateIfcProcedureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null when position is past the end, so callers must handle a missing
            // attribute.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string data = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(data);
            if (type == "IFCPROCEDURE")
                position++;
            else
            {
                // A numbered reference yields a placeholder filled later by ResolveReferences.
                int refIndex = IFCDataTransformation.GetReferenceIndex(data);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcProcedure(new IFCObjectReference(refIndex));
                }
            }

            // Generate IfcProcess, IfcProcedure Members
            IFCEntityTokenList ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            // If the type name matched but no list follows, the result is null, and position rests
            // on the type name token.
            if (ifcEntityTokenList == null)
                return null;

            IfcProcedure entity = new IfcProcedure(index);
            position++;
            int i = 0;
            // Members are parsed from the children with a fresh counter; the outer position moved
            // by one list token.
            entity.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref i);
            return entity;
        }

        /// <summary>
        /// Resolve IFC References. This method should be called after the first step of post processing (GenerateMembersFromEntityTokens())
        /// </summary>
        /// <param name="objectDictionary">
        ///  Dictionary containing Index to IFCBasicClass called IFBasicObject.
        /// </param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Resolves the inherited process attributes before this entity's own.
            base.ResolveReferences(objectDictionary);

            int index = 0;
            if (ProcedureID != null && ProcedureID.IsReference())
            {
                index = ProcedureID.ObjectReference.ReferenceIndex;
                // Each reference whose number is missing from the dictionary is cleared to null
                // instead of kept as a placeholder.
                if (objectDictionary.ContainsKey(index))
                {
                    if (!ProcedureID.IsSelectType())
                        ProcedureID = objectDictionary[index] as IfcIdentifier;
                    else
                    {
                        ProcedureID = new IfcIdentifier(index);
                        ProcedureID.ResolveReferences(objectDictionary);
                    }
                }
                else
                    ProcedureID = null;
            }

            if (ProcedureType != null && ProcedureType.IsReference())
            {
                index = ProcedureType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // The enum may itself be a select; in that case it is rebuilt from the number
                    // and resolves its own branch.
                    if (!ProcedureType.IsSelectType())
                        ProcedureType = objectDictionary[index] as IfcProcedureTypeEnum;
                    else
                    {
                        ProcedureType = new IfcProcedureTypeEnum(index);
                        ProcedureType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    ProcedureType = null;
            }

            if (UserDefinedProcedureType != null && UserDefinedProcedureType.IsReference())
            {
                index = UserDefinedProcedureType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    // A plain label reference is cast directly; a wrong type at that number also
                    // ends up null through the cast.
                    if (!UserDefinedProcedureType.IsSelectType())
                        UserDefinedProcedureType = objectDictionary[index] as IfcLabel;
                    else
                    {
                        UserDefinedProcedureType = new IfcLabel(index);
                        UserDefinedProcedureType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    UserDefinedProcedureType = null;
            }
        }
    }
}
