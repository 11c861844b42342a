/*
 * Holds one section-reinforcement entity read from tokenized entity data and later links its
 * reference placeholders to parsed objects. The static generator looks at the current token and
 * decides whether it holds a typed entity, a reference or an optional marker. For an entity it
 * hands the child tokens to GenerateMembersFromEntityTokens, which reads the base attributes and
 * then this type's attributes in declared order, each through its own type's generator.
 * ResolveReferences must run afterwards with the dictionary of all parsed objects, because until
 * then attributes given as references are only placeholder objects that carry an index.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// <para>Section location, orientation and shape definition of longitudinal reinforcement.</para>
    /// <para>HISTORY IFC2x2 TECHNICALCORRIGENDUM</para>
    /// <para>  - introduced new entity</para>
    /// </summary>
    public class IfcSectionReinforcementProperties : IFCBasicObject
    {
        /*** Constructor ***/

        public IfcSectionReinforcementProperties(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Builds a placeholder that carries only the index of another entity; ResolveReferences of
        /// the owning object later swaps it for the parsed object or for null.
        /// </summary>
        public IfcSectionReinforcementProperties(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /*** Public Members ***/

        private IfcLengthMeasure _longitudinalStartPosition = null;
        /// <summary>
        /// Distance along the length of the element that determines from where the section is defined.
        /// </summary>
        public IfcLengthMeasure LongitudinalStartPosition { get => _longitudinalStartPosition; set => _longitudinalStartPosition = value; }

        private IfcLengthMeasure _longitudinalEndPosition = null;
        /// <summary>
        /// Distance along the length axis of the element that determines the end of the section. This parameter is currently not in use. Therefore, the same value as used for LongitudinalStartPosition has to be provided.
        /// </summary>
        public IfcLengthMeasure LongitudinalEndPosition { get => _longitudinalEndPosition; set => _longitudinalEndPosition = value; }

        private IfcLengthMeasure _transversePosition = null;
        /// <summary>
        /// Position of the reinforcement in the perpendicular direction of the principal load axis of the element.
        /// </summary>
        public IfcLengthMeasure TransversePosition { get => _transversePosition; set => _transversePosition = value; }

        private IfcReinforcingBarRoleEnum _reinforcementRole = null;
        /// <summary>
        /// Major function of the reinforcing bar in resisting structural actions.
        /// </summary>
        public IfcReinforcingBarRoleEnum ReinforcementRole { get => _reinforcementRole; set => _reinforcementRole = value; }

        private IfcSectionProperties _sectionDefinition = null;
        /// <summary>
        /// Relative positioning and orientation of cross sections cut by the longitudinal directional criterion.
        /// </summary>
        public IfcSectionProperties SectionDefinition { get => _sectionDefinition; set => _sectionDefinition = value; }

        /// <summary>
        /// Entries keep the order of the aggregate's children. An entry may be null when its token
        /// was optional or could not be parsed, or when its reference was not found during
        /// resolution.
        /// </summary>
        private List<IfcReinforcementBarProperties> _crossSectionReinforcementDefinitions = null;
        /// <summary>
        /// Longitudinal reinforcing bar properties and spatial distribution (position and orientation) of the bars within the cross sections at the section placement positions.
        /// </summary>
        public List<IfcReinforcementBarProperties> CrossSectionReinforcementDefinitions { get => _crossSectionReinforcementDefinitions; set => _crossSectionReinforcementDefinitions = value; }

        /*** Regular Methods ***/
#pragma warning disable
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null token list leaves every attribute at its default, including a null
            // definitions list.
            if (entityTokens == null)
                return;

            // Inherited attributes come first in the token sequence, so they must be read before
            // this type's own. Each generator advances position past the tokens it consumes.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // An optional marker yields null but still advances one token, so the attributes that
            // follow stay aligned with their tokens.
            _longitudinalStartPosition = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
            _longitudinalEndPosition = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
            _transversePosition = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
            _reinforcementRole = (IfcReinforcingBarRoleEnum)IfcReinforcingBarRoleEnum.GenerateIfcReinforcingBarRoleEnumFromEntityTokenList(entityTokens, ref position);
            _sectionDefinition = (IfcSectionProperties)IfcSectionProperties.GenerateIfcSectionPropertiesFromEntityTokenList(entityTokens, ref position);

            {
                int position_list = 0;
                int count_list = 0;
                int count = 0;
                IFCEntityTokenList tokenlist = null;
                // The list is created before the token is checked, so an aggregate token that is
                // not a token list leaves an empty list rather than null.
                _crossSectionReinforcementDefinitions = new List<IfcReinforcementBarProperties>();
                // At the outer level the whole aggregate is a single token, so it is consumed with
                // one increment however many children it holds.
                tokenlist = entityTokens[position++] as IFCEntityTokenList;
                if (tokenlist != null && tokenlist.Children != null)
                {
                    position_list = 0;
                    count_list = 0;
                    count = tokenlist.Children.Count();
                    // count_list caps the loop at one iteration per child, so it ends even when a
                    // generator call returns without advancing position_list; position_list <
                    // count stops it once the children are used up. For example, with two children
                    // that are both references, each call consumes one child, two placeholders are
                    // added and the loop ends with position_list at 2.
                    while (count_list++ < count && position_list < count)
                    {
                        IfcReinforcementBarProperties member = (IfcReinforcementBarProperties)IfcReinforcementBarProperties.GenerateIfcReinforcementBarPropertiesFromEntityTokenList(tokenlist.Children, ref position_list);
                        // Null results are added as well, so the list can hold null entries.
                        _crossSectionReinforcementDefinitions.Add(member);
                    }
                }
            }

        }
#pragma warning restore
        /*** Static Members ***/

        /// <summary>
        /// <para>Tries to create an IFCEntity with the value type IfcSectionReinforcementProperties<para>
        /// <para>This method requires the type name inside IfcSectionReinforcementProperties EntityTokenList, if not available the object must be a reference<para>
        /// </summary>
        public static IFCBasicObject GenerateIfcSectionReinforcementPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // With no list or no token left, null is returned without advancing, so the caller's
            // position is unchanged.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional-attribute marker is consumed as one token and stands for an absent
            // value.
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            {
                string buffer = entityTokens[position].EntityTokenBuffer;
                string type = IFCDataTransformation.GetType(buffer);

                // A leading type name means that the next token holds the attribute list; the name
                // is consumed here and the list is read below.
                if (type == "IFCSECTIONREINFORCEMENTPROPERTIES")
                {
                    position = position + 1;
                }
                else
                {
                    // try to get a reference
                    int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                    // A reference is consumed as one token and returned as a placeholder with no
                    // attributes; its target is looked up later in ResolveReferences.
                    if (referenceIndex >= 0)
                    {
                        position = position + 1;
                        return new IfcSectionReinforcementProperties(new IFCObjectReference(referenceIndex));
                    }
                }
            }

            // contain the properties of the entity
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            // If the token matched neither a type name nor a reference, the current token itself
            // must be the attribute list. Anything else returns null, and in the type-name case
            // position has then already moved one token past the name.
            if (entityTokenList == null)
                return null;

            IfcSectionReinforcementProperties ifcObj = new IfcSectionReinforcementProperties(index);

            position = position + 1;    // consume the token containing the entity information

            // generate the properties of this entity
            int internalPosition = 0;
            // Attributes are read from the children with a separate index starting at zero, so the
            // outer position moves by exactly one token for the whole entity.
            ifcObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref internalPosition);
            return ifcObj;
        }

        /*** ResolveReferences ***/

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Without a dictionary nothing is resolved and the placeholders remain.
            if (objectDictionary == null)
                return;

            // Inherited attributes are resolved before this type's own.
            base.ResolveReferences(objectDictionary);

            // refId is reused for each attribute below.
            int refId = 0;
            if (_longitudinalStartPosition != null && _longitudinalStartPosition.IsReference())
            {
                refId = _longitudinalStartPosition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refId))
                {
                    // A plain reference is replaced by the parsed object stored under that index;
                    // the as cast gives null if that object is of another type.
                    if (_longitudinalStartPosition.IsSelectType() == false)
                    {
                        _longitudinalStartPosition = objectDictionary[refId] as IfcLengthMeasure;
                    }
                    else
                    {
                        // For a select type, a new object is built with refId as its index and
                        // then resolves itself against the same dictionary.
                        _longitudinalStartPosition = new IfcLengthMeasure(refId);
                        _longitudinalStartPosition.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary sets the attribute to null rather than
                    // keeping the placeholder.
                    _longitudinalStartPosition = null;
                }
            }
            if (_longitudinalEndPosition != null && _longitudinalEndPosition.IsReference())
            {
                refId = _longitudinalEndPosition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refId))
                {
                    if (_longitudinalEndPosition.IsSelectType() == false)
                    {
                        _longitudinalEndPosition = objectDictionary[refId] as IfcLengthMeasure;
                    }
                    else
                    {
                        _longitudinalEndPosition = new IfcLengthMeasure(refId);
                        _longitudinalEndPosition.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    _longitudinalEndPosition = null;
                }
            }
            if (_transversePosition != null && _transversePosition.IsReference())
            {
                refId = _transversePosition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refId))
                {
                    if (_transversePosition.IsSelectType() == false)
                    {
                        _transversePosition = objectDictionary[refId] as IfcLengthMeasure;
                    }
                    else
                    {
                        _transversePosition = new IfcLengthMeasure(refId);
                        _transversePosition.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    _transversePosition = null;
                }
            }
            if (_reinforcementRole != null && _reinforcementRole.IsReference())
            {
                refId = _reinforcementRole.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refId))
                {
                    if (_reinforcementRole.IsSelectType() == false)
                    {
                        _reinforcementRole = objectDictionary[refId] as IfcReinforcingBarRoleEnum;
                    }
                    else
                    {
                        _reinforcementRole = new IfcReinforcingBarRoleEnum(refId);
                        _reinforcementRole.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    _reinforcementRole = null;
                }
            }
            // The remaining attributes follow the same three outcomes: a direct lookup, a
            // select-type rebuild, or null when the index is missing.
            if (_sectionDefinition != null && _sectionDefinition.IsReference())
            {
                refId = _sectionDefinition.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refId))
                {
                    if (_sectionDefinition.IsSelectType() == false)
                    {
                        _sectionDefinition = objectDictionary[refId] as IfcSectionProperties;
                    }
                    else
                    {
                        _sectionDefinition = new IfcSectionProperties(refId);
                        _sectionDefinition.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    _sectionDefinition = null;
                }
            }
            // Only placeholders in the list are resolved; entries that already hold parsed objects
            // are left as they are and are not resolved further here.
            if (_crossSectionReinforcementDefinitions != null)
            {
                // The count can be taken once because each replacement keeps the list length
                // unchanged.
                int countMembers = _crossSectionReinforcementDefinitions.Count;
                for (int i = 0; i < countMembers; i++)
                {
                    IfcReinforcementBarProperties item = _crossSectionReinforcementDefinitions[i];
                    if (item != null && item.IsReference())
                    {
                        refId = item.ObjectReference.ReferenceIndex;
                        // newvalue stays null when the index is missing, so an unresolved entry
                        // becomes null in place instead of being removed.
                        IfcReinforcementBarProperties newvalue = null;
                        if (objectDictionary.ContainsKey(refId))
                        {
                            if (item.IsSelectType() == false)
                            {
                                newvalue = objectDictionary[refId] as IfcReinforcementBarProperties;
                            }
                            else
                            {
                                newvalue = new IfcReinforcementBarProperties(refId);
                                newvalue.ResolveReferences(objectDictionary);
                            }
                        }

                        // Removing and inserting at i replaces the entry in place, so the order of
                        // the entries still matches the order of the aggregate's children.
                        _crossSectionReinforcementDefinitions.RemoveAt(i);
                        _crossSectionReinforcementDefinitions.Insert(i, newvalue);
                    }
                }
            }
        }

    }
}
