/*
 * Reads a site entity from parsed tokens. First come the inherited spatial-structure attributes,
 * then latitude, longitude, elevation, land title number and postal address, each read in turn
 * from one shared position. GenerateIfcSiteFromEntityTokenList accepts either a reference token,
 * which yields an unresolved reference object, or an optional IFCSITE type word followed by the
 * attribute list. ResolveReferences later replaces any of the five attributes that were read as
 * references with the matching dictionary object. It must therefore run after the referenced
 * entities have been parsed and stored.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcSite : IfcSpatialStructureElement
    {
        public IfcSite(int index = -1)
            : base(index)
        {
        }

        public IfcSite(IFC.Data.IFCObjectReference objectReference)
          : base(objectReference)
        {
        }

        /// <summary>
        /// Reference to IfcCompoundPlaneAngleMeasure
        /// </summary>
        public IFC.IfcCompoundPlaneAngleMeasure RefLatitude { get; set; }
        
        /// <summary>
        /// Reference to IfcCompoundPlaneAngleMeasure
        /// </summary>
        public IFC.IfcCompoundPlaneAngleMeasure RefLongitude { get; set; }
        
        /// <summary>
        /// Reference to IfcLengthMeasure
        /// </summary>
        public IFC.IfcLengthMeasure RefElevation { get; set; }
        
        /// <summary>
        /// Reference to IfcLabel
        /// </summary>
        public IFC.IfcLabel LandTitleNumber { get; set; }
        
        /// <summary>
        /// Reference to IfcPostalAddress
        /// </summary>
        public IFC.IfcPostalAddress SiteAddress { get; set; }
        
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            // The order below must match the order of the inner token list. The base call consumes
            // the inherited attributes, and each generator advances position past what it read,
            // including a consumed optional token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // An optional token or the end of the list leaves the property null. RefLatitude and
            // RefLongitude use the same generator and differ only by where position stands.
            RefLatitude = IFC.IfcCompoundPlaneAngleMeasure.GenerateIfcCompoundPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position) as IFC.IfcCompoundPlaneAngleMeasure;	
            RefLongitude = IFC.IfcCompoundPlaneAngleMeasure.GenerateIfcCompoundPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position) as IFC.IfcCompoundPlaneAngleMeasure;	
            RefElevation = IFC.IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position) as IFC.IfcLengthMeasure;	
            LandTitleNumber = IFC.IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IFC.IfcLabel;	
            // As with the other four attributes, a reference token here produces a reference
            // object that ResolveReferences later replaces.
            SiteAddress = IFC.IfcPostalAddress.GenerateIfcPostalAddressFromEntityTokenList(entityTokens, ref position) as IFC.IfcPostalAddress;	
        }
        
        /// <summary>
        /// Returns null, an unresolved reference object, or a fully read IfcSite. Only the fully
        /// read site receives the index argument.
        /// </summary>
        public static IFC.Base.IFCBasicObject GenerateIfcSiteFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            // The optional token is consumed so the caller's next attribute starts at the right
            // token.
            if(entityTokens[position].IsOptional()) 
            {
                ++ position;
                return null;
            }

            String typeWord = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(typeWord);

            // Example: with the IFCSITE word at position p and a list at p+1, position ends at p+2
            // and the list's children are parsed from zero. With a bare list at p, position ends
            // at p+1.
            if (type == "IFCSITE")
            {	
                ++position;
            }
            else
            {
                // A non-negative reference index consumes one token and returns a reference object
                // with no index argument.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeWord);

                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcSite(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
                }
            }
            
            IFCEntityTokenList inner = entityTokens[position] as IFCEntityTokenList;
            
            // If no list is found, nothing is built, and a type word already consumed is not given
            // back.
            if (inner == null) return null;
            
            IfcSite obj = new IfcSite(index);
            ++position;

            int innerPosition = 0;
            obj.GenerateMembersFromEntityTokens(inner.Children, ref innerPosition);

            return obj;
        }

        /// <summary>
        /// Resolve WEAK references by mapping a member as a reference to a certain IFCObject in the objectDictionary.
        /// 
        /// Example:
        /// 
        /// IFCDISTRIBUTIONPORT( 's8jx0YNN9BSOhZB2b2ATIl' , $,$,$,$,$,.NULL., .SINK., .PIPE.,.NOTDEFINED.);
        /// 
        /// 
        ///  ( ,  ,  ,  ,  , IfcPort????FlowType, IfcPort????FlowDirection, IfcPort????PredefinedType, IfcPort????FlowTypeOverride, IfcPort????FlowDirectionOverride, IfcPort????PredefinedTypeOverride, IfcDistributionPort????UserDefinedFlowType, IfcDistributionPort????UserDefinedFlowDirection)
        /// 
        /// In this case, .PIPE. is IfcPort????PredefinedType. and the others just remain NULL.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFC.Base.IFCBasicObject> objectDictionary)
        {
            // With no dictionary, nothing is resolved, including the inherited members.
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
            // Every attribute goes through the same check. Only a non-null reference is looked up,
            // and plain values read from the tokens are left untouched.
            if (RefLatitude != null && RefLatitude.IsReference())
            {
                referenceIndex = RefLatitude.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RefLatitude.IsSelectType())
                    {
                        // Example: if RefLatitude refers to index 12 and the dictionary maps 12 to
                        // an IfcCompoundPlaneAngleMeasure, that object replaces the reference. If
                        // 12 maps to an object of another type, the cast makes RefLatitude null.
                        RefLatitude = objectDictionary[referenceIndex] as IFC.IfcCompoundPlaneAngleMeasure;
                    }
                    else
                    {
                        // convert select type into its own type
                        RefLatitude = new IfcCompoundPlaneAngleMeasure(referenceIndex);
                        // A select-typed reference is replaced by a fresh object that carries the
                        // reference index as its own index, and that object is then resolved
                        // against the same dictionary.
                        RefLatitude.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary clears the attribute instead of keeping
                    // the reference.
                    RefLatitude = null;
                }
            }
            // RefLongitude follows the same three cases using its own reference index.
            if (RefLongitude != null && RefLongitude.IsReference())
            {
                referenceIndex = RefLongitude.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RefLongitude.IsSelectType())
                    {
                        RefLongitude = objectDictionary[referenceIndex] as IFC.IfcCompoundPlaneAngleMeasure;
                    }
                    else
                    {
                        // convert select type into its own type
                        RefLongitude = new IfcCompoundPlaneAngleMeasure(referenceIndex);
                        RefLongitude.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RefLongitude = null;
                }
            }
            // RefElevation follows the same three cases, with IfcLengthMeasure as the cast target.
            if (RefElevation != null && RefElevation.IsReference())
            {
                referenceIndex = RefElevation.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RefElevation.IsSelectType())
                    {
                        RefElevation = objectDictionary[referenceIndex] as IFC.IfcLengthMeasure;
                    }
                    else
                    {
                        // convert select type into its own type
                        RefElevation = new IfcLengthMeasure(referenceIndex);
                        RefElevation.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RefElevation = null;
                }
            }
            // LandTitleNumber follows the same three cases, with IfcLabel as the cast target.
            if (LandTitleNumber != null && LandTitleNumber.IsReference())
            {
                referenceIndex = LandTitleNumber.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!LandTitleNumber.IsSelectType())
                    {
                        LandTitleNumber = objectDictionary[referenceIndex] as IFC.IfcLabel;
                    }
                    else
                    {
                        // convert select type into its own type
                        LandTitleNumber = new IfcLabel(referenceIndex);
                        LandTitleNumber.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    LandTitleNumber = null;
                }
            }
            // SiteAddress is the last one. After this block, none of the five attributes still
            // holds the reference object it was parsed with, because every branch reassigns the
            // property.
            if (SiteAddress != null && SiteAddress.IsReference())
            {
                referenceIndex = SiteAddress.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!SiteAddress.IsSelectType())
                    {
                        SiteAddress = objectDictionary[referenceIndex] as IFC.IfcPostalAddress;
                    }
                    else
                    {
                        // convert select type into its own type
                        SiteAddress = new IfcPostalAddress(referenceIndex);
                        SiteAddress.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    SiteAddress = null;
                }
            }
        }
    }
}
