/*
 * Reads an application record from entity tokens, with four attributes: a developer organization,
 * a version label, a full-name label and an identifier. The static generator produces a reference
 * placeholder or a new instance. GenerateMembersFromEntityTokens fills the four properties from
 * the nested list, in record order, through one shared position. ResolveReferences must run after
 * every object is parsed into the dictionary. It replaces each property that still holds a
 * placeholder with the stored object, with a new select wrapper, or with null when the index is
 * absent.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// IfcApplication
    /// </summary>
    public class IfcApplication : IFCBasicObject
    {
        #region Constructors

        /// <summary>
        /// The index is stored by the base class and defaults to -1 when none is given. The
        /// generator passes its own index argument through to this constructor.
        /// </summary>
        public IfcApplication(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// The generator uses this constructor for placeholders that hold only a reference, which
        /// ResolveReferences later swaps for real objects.
        /// </summary>
        public IfcApplication(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This usually arrives as a reference placeholder until ResolveReferences replaces it.
        /// </summary>
        public IfcOrganization ApplicationDeveloper { get; set; }
        public IfcLabel Version { get; set; }
        public IfcLabel ApplicationFullName { get; set; }
        public IfcIdentifier ApplicationIdentifier { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// The order matters: the base attributes come first, then developer, version, full name
        /// and identifier. Each read starts where the previous one stopped, so reordering these
        /// lines would shift every value by one token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            ApplicationDeveloper = (IfcOrganization)IfcOrganization.GenerateIfcOrganizationFromEntityTokenList(entityTokens, ref position);
            // Version and ApplicationFullName use the same label parser; only their position in
            // the record tells them apart.
            Version = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            ApplicationFullName = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            ApplicationIdentifier = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
        }

        #endregion

        #region Static

        /// <summary>
        /// A null list, or a position at or past the count, gives null with position unchanged. An
        /// optional token is consumed and gives null. A reference token such as one with index 42
        /// gives a placeholder holding 42 and moves position by one.
        /// </summary>
        public static IFCBasicObject GenerateIfcApplicationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var item = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(item);
            // After a matching type name, position moves on so that the following token is read as
            // the attribute list.
            if (type == "IFCAPPLICATION")
            {
                position++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(item);
                if (reference >= 0)
                {
                    position++;
                    return new IfcApplication(new IFCObjectReference(reference));
                }
            }

            // If the token at this point is not a nested list, the result is null and position is
            // not moved.
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            var ifcObj = new IfcApplication(index);
            position++;
            // The four attributes are read from the start of the nested list; the outer position
            // has already moved past the whole list.
            var newPosistion = 0;
            ifcObj.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosistion);
            return ifcObj;
        }

        #endregion

        #region Referencing

        /// <summary>
        /// Called with the dictionary of parsed objects keyed by index. Base references are
        /// resolved first, then each of the four properties in turn, and each one is checked on its
        /// own.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            if (ApplicationDeveloper != null && ApplicationDeveloper.IsReference())
            {
                refIndex = ApplicationDeveloper.ObjectReference.ReferenceIndex;
                // For an index that is not in the dictionary, the property becomes null rather
                // than keeping the placeholder.
                if (objectDictionary.ContainsKey(refIndex))
                {
                    // A plain type takes the stored object; the as cast gives null when the stored
                    // object is of another type.
                    if (!ApplicationDeveloper.IsSelectType())
                    {
                        ApplicationDeveloper = objectDictionary[refIndex] as IfcOrganization;
                    }
                    else
                    {
                        // A select type gets a new wrapper built with the index, which then
                        // resolves its own references from the same dictionary.
                        ApplicationDeveloper = new IfcOrganization(refIndex);
                        ApplicationDeveloper.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ApplicationDeveloper = null;
                }
            }

            // The same three outcomes apply to Version, ApplicationFullName and
            // ApplicationIdentifier: the stored object, a new select wrapper, or null.
            if (Version != null && Version.IsReference())
            {
                refIndex = Version.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Version.IsSelectType())
                    {
                        Version = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        Version = new IfcLabel(refIndex);
                        Version.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Version = null;
                }
            }

            if (ApplicationFullName != null && ApplicationFullName.IsReference())
            {
                refIndex = ApplicationFullName.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!ApplicationFullName.IsSelectType())
                    {
                        ApplicationFullName = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        ApplicationFullName = new IfcLabel(refIndex);
                        ApplicationFullName.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ApplicationFullName = null;
                }
            }

            if (ApplicationIdentifier != null && ApplicationIdentifier.IsReference())
            {
                refIndex = ApplicationIdentifier.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!ApplicationIdentifier.IsSelectType())
                    {
                        ApplicationIdentifier = objectDictionary[refIndex] as IfcIdentifier;
                    }
                    else
                    {
                        ApplicationIdentifier = new IfcIdentifier(refIndex);
                        ApplicationIdentifier.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ApplicationIdentifier = null;
                }
            }
        }

        #endregion
    }
}
