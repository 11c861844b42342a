/*
 * Holds a texture vertex whose one attribute is a list of parameter values, read from a parsed
 * token stream and linked up later. The static factory turns the token at the current position
 * into null for an optional marker, into a placeholder for a reference, or into a filled object
 * when the type name is followed by a token list. Filling goes through
 * GenerateMembersFromEntityTokens, which walks the list's children one value at a time.
 * ResolveReferences is meant to run after parsing and replaces placeholder entries in Coordinates
 * with objects looked up by instance number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    // Defined from:  'IfcTextureVertex', line: 18318, file: 'Ifc2x3.exp'

    public class IfcTextureVertex : IFCBasicObject
    {
        // Constructor
        // Default Constructor
        public IfcTextureVertex(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Placeholder form: only the instance number is kept, and the real object is found later
        /// through ResolveReferences.
        /// </summary>
        public IfcTextureVertex(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // Implemented the XsdObject
        public List<IfcParameterValue> Coordinates { get; set; } // List of IfcParameterValue

        // Generate object from tokens
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base reads its attributes first and advances position past them.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // IFCEntityTokenList which has list of IfcParameterValue, 1st (0) parameter - Coordinates
            int i = 0, j = 0, k = 0;
            IFCEntityTokenList entityTokenListIfcParameterValue = null;
            // A fresh empty list is created each time, so Coordinates is never null after this
            // method runs past the null check.
            Coordinates = new List<IfcParameterValue>();
            // The attribute token is consumed whether or not it is a list; a non-list token leaves
            // Coordinates empty.
            entityTokenListIfcParameterValue = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenListIfcParameterValue != null && entityTokenListIfcParameterValue.Children != null)
            {
                j = 0; // List index
                k = 0; // loop counter limit

                i = entityTokenListIfcParameterValue.Children.Count();
                // Two bounds apply: j < i stops when every child has been read, and k limits the
                // loop to at most the child count passes. For example, two children each read as
                // one value give j = 1 then 2 and end the loop.
                while ((k++ < i) && (j < i))
                {
                    // The value factory advances j itself, and an optional child comes back as
                    // null and is stored as null.
                    IfcParameterValue ifcParameterValue = (IfcParameterValue)IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokenListIfcParameterValue.Children, ref j);
                    Coordinates.Add(ifcParameterValue);
                }
            }

            return;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        public static IFCBasicObject GenerateIfcTextureVertexFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null token list or a position at or past the end returns null and leaves position
            // where it was.
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;

            // An optional marker is consumed and stands for no value.
            if (entityTokens[position].IsOptional() == true)
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // A matching type name is consumed here, and the attribute list is expected next.
            if (type == "IFCTEXTUREVERTEX")
                position++;
            else
            {
                int objectIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A non-negative reference index, e.g. 7, returns a placeholder for instance 7
                // after consuming one token.
                if (objectIndex >= 0)
                {
                    position++;
                    return new IfcTextureVertex(new IFCObjectReference(objectIndex));
                }
            }

            // If the current token is not a list, null is returned.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            IfcTextureVertex ifcTextureVertex = new IfcTextureVertex(index);
            position++;
            // Members are read from the list's children starting at zero, and the whole list
            // counts as one token for position.
            int i = 0;
            ifcTextureVertex.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);

            return ifcTextureVertex;
        }

        // Resolve references (INSTANCE_NAME) given object dictionary : Dictionary<INSTANCE_NAME(int), IFCBasicObject>
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateResolveReferencesFunction()
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // we need to resolve the references for parent/base class first
            base.ResolveReferences(objectDictionary);

            // referenceId is reused for each entry that needs lookup.
            int referenceId = 0;

            // List<IfcParameterValue>, 1st (0) parameter - Coordinates
            if (Coordinates != null)
            {
                int l = Coordinates.Count;
                for (int i = 0; i < l; i++)
                {
                    // Only entries marked as references are looked up; values already read in
                    // place are left as they are.
                    if (Coordinates[i] != null && Coordinates[i].IsReference() == true)
                    {
                        referenceId = Coordinates[i].ObjectReference.ReferenceIndex;
                        IfcParameterValue resolvedInstance = null;
                        // When the dictionary has no such instance number, resolvedInstance stays
                        // null and the slot is cleared.
                        if (objectDictionary.ContainsKey(referenceId) == true)
                        {
                            if (Coordinates[i].IsSelectType() == false) // If it is not a select type it is just reference to instance
                                resolvedInstance = objectDictionary[referenceId] as IfcParameterValue;
                            else // if it is a select type it is #123=(#123)  (a reference yet contains type info)
                            {
                                // A select-type entry is rebuilt from the instance number and then
                                // resolves its own references against the dictionary.
                                resolvedInstance = new IfcParameterValue(referenceId);
                                resolvedInstance.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and reinserting at index i replaces the entry without changing
                        // the length that the loop relies on.
                        Coordinates.RemoveAt(i);
                        Coordinates.Insert(i, resolvedInstance);
                    }
                }
            }

            return;
        }

    }
}
