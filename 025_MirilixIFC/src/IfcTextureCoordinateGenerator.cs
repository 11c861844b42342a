using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    // Defined from:  'IfcTextureCoordinateGenerator', line: 18250, file: 'Ifc2x3.exp'

    public class IfcTextureCoordinateGenerator : IfcTextureCoordinate
    {
        // Constructor
        // Default Constructor
        public IfcTextureCoordinateGenerator(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Builds a placeholder that only carries the instance number; ResolveReferences later
        /// swaps it for the parsed object.
        /// </summary>
        public IfcTextureCoordinateGenerator(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // Implemented the XsdObject
        public IfcLabel Mode { get; set; }
        public List<IfcSimpleValue> Parameter { get; set; } // List of IfcSimpleValue

        // Generate object from tokens
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base class consumes its own attributes first, so position must already point
            // past them before Mode is read.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // string,         1st (0) parameter - Mode
            Mode = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);

            // IFCEntityTokenList which has list of IfcSimpleValue, 2nd (1) parameter - Parameter
            int i = 0, j = 0, k = 0;
            IFCEntityTokenList entityTokenListIfcSimpleValue = null;
            Parameter = new List<IfcSimpleValue>();
            // Parameter is always consumed as one token even when it is not a list, so a missing
            // or optional list still advances position by one and leaves Parameter empty rather
            // than null.
            entityTokenListIfcSimpleValue = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenListIfcSimpleValue != null && entityTokenListIfcSimpleValue.Children != null)
            {
                j = 0; // List index
                k = 0; // loop counter limit

                i = entityTokenListIfcSimpleValue.Children.Count();
                // k caps the loop at one pass per child; if a child parser ever fails to advance
                // j, the loop still ends after Count passes instead of spinning.
                while ((k++ < i) && (j < i))
                {
                    // j is advanced by the child parser, which may consume more than one token per
                    // value (for example a type name followed by its bracketed list).
                    IfcSimpleValue ifcSimpleValue = (IfcSimpleValue)IfcSimpleValue.GenerateIfcSimpleValueFromEntityTokenList(entityTokenListIfcSimpleValue.Children, ref j);
                    Parameter.Add(ifcSimpleValue);
                }
            }

            return;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        public static IFCBasicObject GenerateIfcTextureCoordinateGeneratorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Running off the end of the token list yields null rather than throwing, so callers
            // see it the same as an absent value.
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;

            // An optional marker still consumes one token so the caller's position stays aligned
            // with the next attribute.
            if (entityTokens[position].IsOptional() == true)
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            if (type == "IFCTEXTURECOORDINATEGENERATOR")
                position++;
            else
            {
                // A token that is neither the type name nor an instance reference falls through
                // and is tried as an inline list.
                int objectIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (objectIndex >= 0)
                {
                    position++;
                    return new IfcTextureCoordinateGenerator(new IFCObjectReference(objectIndex));
                }
            }

            // After the type name, the next token must be the bracketed attribute list; anything
            // else yields null, with position left on that token.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
                return null;

            IfcTextureCoordinateGenerator ifcTextureCoordinateGenerator = new IfcTextureCoordinateGenerator(index);
            position++;
            int i = 0;
            // Members are read from the list's children with their own index starting at 0,
            // independent of the outer position.
            ifcTextureCoordinateGenerator.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);

            return ifcTextureCoordinateGenerator;
        }

        // Resolve references (INSTANCE_NAME) given object dictionary : Dictionary<INSTANCE_NAME(int), IFCBasicObject>
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateResolveReferencesFunction()
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // we need to resolve the references for parent/base class first
            base.ResolveReferences(objectDictionary);

            int referenceId = 0;

            // string,         1st (0) parameter - Mode
            if (Mode != null && Mode.IsReference() == true) // It doesn't matter if it is selecttype or enum type, if it is reference instance, we need to resolve
            {
                // Only a reference kept by the parser is swapped here; inline values already hold
                // their data.
                referenceId = Mode.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceId) == true)
                {
                    if (Mode.IsSelectType() == false) // If it is not a select type it is just reference to instance
                        Mode = objectDictionary[referenceId] as IfcLabel;
                    else // if it is a select type it is #123=(#123)  (a reference yet contains type info)
                    {
                        // A select-type reference is rebuilt as a fresh wrapper that resolves
                        // itself, instead of taking the dictionary entry directly.
                        Mode = new IfcLabel(referenceId);
                        Mode.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference to an instance number missing from the dictionary clears Mode to
                    // null, so callers must handle null after resolution.
                    Mode = null;
                }
            }

            // List<IfcSimpleValue>, 2nd (1) parameter - Parameter
            if (Parameter != null)
            {
                // The count is taken once; RemoveAt followed by Insert keeps the length unchanged,
                // so the bound stays valid.
                int l = Parameter.Count;
                for (int i = 0; i < l; i++)
                {
                    if (Parameter[i] != null && Parameter[i].IsReference() == true)
                    {
                        referenceId = Parameter[i].ObjectReference.ReferenceIndex;
                        IfcSimpleValue resolvedInstance = null;
                        if (objectDictionary.ContainsKey(referenceId) == true)
                        {
                            if (Parameter[i].IsSelectType() == false) // If it is not a select type it is just reference to instance
                                resolvedInstance = objectDictionary[referenceId] as IfcSimpleValue;
                            else // if it is a select type it is #123=(#123)  (a reference yet contains type info)
                            {
                                resolvedInstance = new IfcSimpleValue(referenceId);
                                resolvedInstance.ResolveReferences(objectDictionary);
                            }
                        }
                        // The slot is replaced even when the reference could not be resolved,
                        // leaving null at that index rather than the stale reference; list order
                        // and length are kept.
                        Parameter.RemoveAt(i);
                        Parameter.Insert(i, resolvedInstance);
                    }
                }
            }

            return;
        }

    }
}
