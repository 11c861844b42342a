/*
 * Represents a presentation style for surfaces: the side it applies to plus a list of style
 * elements, parsed from entity tokens and then linked to the model. The static generator yields
 * null, a reference placeholder, or an object filled by GenerateMembersFromEntityTokens. That
 * method reads the base arguments, then Side, then a nested list of style selects.
 * ResolveReferences replaces placeholder Side and Styles entries from the model dictionary, so it
 * must run after all entities are parsed.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceStyle : IfcPresentationStyle
    {
        public IfcSurfaceStyle(int index = -1)
            : base(index)
        {
        }

        public IfcSurfaceStyle(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcSurfaceSide Side
        {
            get;
            set;
        }

        public List<IfcSurfaceStyleElementSelect> Styles
        {
            get;
            set;
        }

        /// <summary>
        /// Side and then the Styles list are read in this order from the shared cursor, after the
        /// base arguments.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            //Side
            this.Side = (IfcSurfaceSide) IfcSurfaceSide.GenerateIfcSurfaceSideFromEntityTokenList(entityTokens, ref position);
            //Styles
            int j = 0;
            int i = 0;
            int counter = 0;
            IFCEntityTokenList oEntityList = null;
            // Styles is replaced by a new list here, so it is empty rather than null when the next
            // token is not a list.
            this.Styles = new List<IfcSurfaceStyleElementSelect>();
            // The Styles token is consumed whether or not it turns out to be a list.
            oEntityList = entityTokens[position++] as IFCEntityTokenList;

            if (oEntityList != null && oEntityList.Children != null)
            {
                j = 0;
                counter = 0;
                i = oEntityList.Children.Count();

                // j is the cursor inside the nested list and advances as each select is parsed.
                // counter caps the loop at one pass per child, so a parse that leaves j unchanged
                // cannot loop forever; for example, three children give at most three items. A
                // null result is added like any other item.
                while ((counter++) < i && j < i)
                {
                    IfcSurfaceStyleElementSelect oItem = (IfcSurfaceStyleElementSelect)IfcSurfaceStyleElementSelect.GenerateIfcSurfaceStyleElementSelectFromEntityTokenList(oEntityList.Children, ref j);
                    Styles.Add(oItem);
                }
            }
        }

        public static IFCBasicObject GenerateIfcSurfaceStyleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (entityName == "IFCSURFACESTYLE")
            {
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    IfcSurfaceStyle obj = new IfcSurfaceStyle(new IFCObjectReference(referenceIndex));
                    return obj;
                }
            }

            // A non-list token here returns null without advancing position.
            IFCEntityTokenList entityTokensData = entityTokens[position] as IFCEntityTokenList;
            if (entityTokensData == null)
            {
                return null;
            }

            IfcSurfaceStyle ifcSurfaceStyle = new IfcSurfaceStyle(index);

            ++position;
            int newPosition = 0;
            ifcSurfaceStyle.GenerateMembersFromEntityTokens(entityTokensData.Children, ref newPosition);
            return ifcSurfaceStyle;
        }

        /// <summary>
        /// Side follows the usual rule: a placeholder is replaced by the dictionary entry, rebuilt
        /// and resolved when it is a select type, or cleared to null when its index is missing.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            //Resolve Side
            if (Side != null && Side.IsReference())
            {
                referenceIndex = Side.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!Side.IsSelectType())
                    {
                        Side = objectDictionary[referenceIndex] as IfcSurfaceSide;
                    }
                    else
                    {
                        Side = new IfcSurfaceSide(referenceIndex);
                        Side.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Side = null;
                }
            }

            // Each placeholder entry in Styles is resolved in place, keeping list order. Entries
            // whose index is missing from the dictionary become null rather than being removed.
            if (Styles != null)
            {
                for (int i = Styles.Count, j = 0; j < i; j++)
                {
                    //Resolve SurfaceStyleElementSelect
                    if (Styles[j] != null && Styles[j].IsReference())
                    {
                        referenceIndex = Styles[j].ObjectReference.ReferenceIndex;
                        // Starts null so that an unresolved reference leaves null at slot j.
                        IfcSurfaceStyleElementSelect surfaceStyleElementSelect = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!Styles[j].IsSelectType())
                            {
                                surfaceStyleElementSelect = objectDictionary[referenceIndex] as IfcSurfaceStyleElementSelect;
                            }
                            else
                            {
                                surfaceStyleElementSelect = new IfcSurfaceStyleElementSelect(referenceIndex);
                                surfaceStyleElementSelect.ResolveReferences(objectDictionary);
                            }
                        }
                        // RemoveAt followed by Insert at the same j replaces the entry in place,
                        // so Count is unchanged and the cached bound i stays valid.
                        Styles.RemoveAt(j);
                        Styles.Insert(j, surfaceStyleElementSelect);

                    }
                }
            }
        }
    }
}
