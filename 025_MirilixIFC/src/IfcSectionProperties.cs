using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;


namespace Mirilix.IFC
{
    /// <summary>
    /// <para>Define section properties at the start and the end of the element.</para>
    /// <para>HISTORY IFC2x2 TECHNICALCORRIGENDUM</para>       
    /// <para>  - intoduced new entity </para>     
    /// </summary>
    public class IfcSectionProperties : IFCBasicObject
    {
        /*** Constructor ***/

        public IfcSectionProperties(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Reference placeholder; its members stay null until the owner resolves it.
        /// </summary>
        public IfcSectionProperties(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /*** Public Members ***/

        private IfcSectionTypeEnum _sectionType = null;
        /// <summary>
        /// Enumeration type defining whether the section properties are constant or defined differently at the start and the end.
        /// </summary>
        public IfcSectionTypeEnum SectionType { get => _sectionType; set => _sectionType = value; }

        /// <summary>
        /// Required first profile. It stays null if the token was omitted or its reference could
        /// not be resolved.
        /// </summary>
        private IfcProfileDef _startProfile = null;
        /// <summary>
        /// Profile used to define first cross section of the section.
        /// </summary>
        public IfcProfileDef StartProfile { get => _startProfile; set => _startProfile = value; }

        /// <summary>
        /// For a uniform section this is usually omitted, which leaves it null.
        /// </summary>
        private IfcProfileDef _endProfile = null;
        /// <summary>
        /// Optional profile used to define second, final cross section of the section in the case of non-constant properties.
        /// </summary>
        public IfcProfileDef EndProfile { get => _endProfile; set => _endProfile = value; }

        /*** Regular Methods ***/

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Base attributes come first, then SectionType, StartProfile and EndProfile in file
            // order. Each call moves position one attribute forward.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            _sectionType = (IfcSectionTypeEnum)IfcSectionTypeEnum.GenerateIfcSectionTypeEnumFromEntityTokenList(entityTokens, ref position);
            _startProfile = (IfcProfileDef)IfcProfileDef.GenerateIfcProfileDefFromEntityTokenList(entityTokens, ref position);
            // A trailing omitted EndProfile still consumes its token, so later attributes keep
            // their positions.
            _endProfile = (IfcProfileDef)IfcProfileDef.GenerateIfcProfileDefFromEntityTokenList(entityTokens, ref position);
        }

        /*** Static Members ***/

        /// <summary>
        /// <para>Tries to create an IFCEntity with the value type IfcSectionProperties<para>
        /// <para>This method requires the type name inside IfcSectionProperties EntityTokenList, if not available the object must be a reference<para>
        /// </summary>
        public static IFCBasicObject GenerateIfcSectionPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position once the tokens run out.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An omitted attribute consumes its token and gives null.
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            {
                string buffer = entityTokens[position].EntityTokenBuffer;
                string type = IFCDataTransformation.GetType(buffer);

                // The type name is consumed here; its attribute list is expected as the next
                // token.
                if (type == "IFCSECTIONPROPERTIES")
                {
                    position = position + 1;
                }
                else
                {
                    // try to get a reference
                    int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                    // A reference consumes one token and returns an unresolved placeholder.
                    if (referenceIndex >= 0)
                    {
                        position = position + 1;
                        return new IfcSectionProperties(new IFCObjectReference(referenceIndex));
                    }
                }
            }

            // contain the properties of the entity
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            // A type name with no following list yields null after the name was consumed.
            if (entityTokenList == null)
                return null;

            IfcSectionProperties ifcObj = new IfcSectionProperties(index);

            position = position + 1;    // consume the token containing the entity information

            // generate the properties of this entity
            int internalPosition = 0;
            // Attributes are read from the nested children using their own counter, starting at 0.
            ifcObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref internalPosition);
            return ifcObj;
        }

        /*** ResolveReferences ***/

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary leaves every placeholder unresolved.
            if (objectDictionary == null)
                return;

            // Base references are resolved before this entity's three members.
            base.ResolveReferences(objectDictionary);

            int refId = 0;
            // Each member is handled the same way: a found index is replaced, a select type is
            // rebuilt and resolved, and a missing index becomes null.
            if (_sectionType != null && _sectionType.IsReference())
            {
                refId = _sectionType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refId))
                {
                    if (_sectionType.IsSelectType() == false)
                    {
                        _sectionType = objectDictionary[refId] as IfcSectionTypeEnum;
                    }
                    else
                    {
                        _sectionType = new IfcSectionTypeEnum(refId);
                        _sectionType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    _sectionType = null;
                }
            }
            if (_startProfile != null && _startProfile.IsReference())
            {
                refId = _startProfile.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refId))
                {
                    if (_startProfile.IsSelectType() == false)
                    {
                        _startProfile = objectDictionary[refId] as IfcProfileDef;
                    }
                    else
                    {
                        _startProfile = new IfcProfileDef(refId);
                        _startProfile.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A dangling reference to a start profile is dropped rather than kept as a
                    // placeholder.
                    _startProfile = null;
                }
            }
            if (_endProfile != null && _endProfile.IsReference())
            {
                refId = _endProfile.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refId))
                {
                    if (_endProfile.IsSelectType() == false)
                    {
                        _endProfile = objectDictionary[refId] as IfcProfileDef;
                    }
                    else
                    {
                        _endProfile = new IfcProfileDef(refId);
                        _endProfile.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    _endProfile = null;
                }
            }
        }
    }
}
