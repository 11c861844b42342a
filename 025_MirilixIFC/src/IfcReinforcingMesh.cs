/*
 * Builds a reinforcing-mesh object from parsed entity tokens, then swaps any of its reference-only
 * values for the objects they point to. The static generator looks at one token and returns one of
 * three things: null for an optional token, a reference-only object for a reference token, or a
 * fully populated object whose attributes come from the children of the list token that follows.
 * GenerateMembersFromEntityTokens reads the inherited attributes first and then the eight mesh
 * measures in a fixed order, all through one shared position. ResolveReferences needs a dictionary
 * of already generated objects keyed by index, so it runs only after parsing.
 */
using System.Collections.Generic;
using System;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Holds the mesh length and width, the bar diameters, the bar cross-section areas and the bar
    /// spacings as measure objects. Each property can hold a reference-only value between parsing
    /// and ResolveReferences.
    /// </summary>
    public class IfcReinforcingMesh : IfcReinforcingElement
    {
        /// <summary>
        /// The index is the one the generator passes in, and it is -1 when the caller gives none.
        /// </summary>
        public IfcReinforcingMesh(int index = -1) : base(index) {}
        /// <summary>
        /// Used for values that carry only a reference index and no attributes; ResolveReferences
        /// on the owning object replaces them.
        /// </summary>
        public IfcReinforcingMesh(IFCObjectReference objectReference ) : base(objectReference ) {}
        public IfcPositiveLengthMeasure MeshLength { get; set; }
        public IfcPositiveLengthMeasure MeshWidth { get; set; }
        public IfcPositiveLengthMeasure LongitudinalBarNominalDiameter { get; set; }
        public IfcPositiveLengthMeasure TransverseBarNominalDiameter { get; set; }
        public IfcAreaMeasure LongitudinalBarCrossSectionArea { get; set; }
        public IfcAreaMeasure TransverseBarCrossSectionArea { get; set; }
        public IfcPositiveLengthMeasure LongitudinalBarSpacing { get; set; }
        public IfcPositiveLengthMeasure TransverseBarSpacing { get; set; }

        /// <summary>
        /// Attributes are read in token order. The base class consumes its own attributes first, so
        /// position points at the mesh length when the first assignment runs. Swapping two of these
        /// lines would put each value into the wrong measure.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens , ref int position )
        {
            // A null list leaves every property unset instead of throwing.
            if( entityTokens == null )
                return;            
            base.GenerateMembersFromEntityTokens( entityTokens, ref position ); 
            // Each call takes position by reference, so the next assignment reads from wherever
            // this one stopped.
            MeshLength = ( IfcPositiveLengthMeasure )IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList( entityTokens, ref position ) ;
            MeshWidth = ( IfcPositiveLengthMeasure )IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList( entityTokens, ref position ) ;
            LongitudinalBarNominalDiameter = ( IfcPositiveLengthMeasure )IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList( entityTokens, ref position ) ;
            TransverseBarNominalDiameter = ( IfcPositiveLengthMeasure )IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList( entityTokens, ref position ) ;
            // The two areas sit between the diameters and the spacings and use the area generator
            // instead of the length one; a length read here would misalign every later attribute.
            LongitudinalBarCrossSectionArea = ( IfcAreaMeasure )IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList( entityTokens, ref position ) ;
            TransverseBarCrossSectionArea = ( IfcAreaMeasure )IfcAreaMeasure.GenerateIfcAreaMeasureFromEntityTokenList( entityTokens, ref position ) ;
            LongitudinalBarSpacing = ( IfcPositiveLengthMeasure )IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList( entityTokens, ref position ) ;
            TransverseBarSpacing = ( IfcPositiveLengthMeasure )IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList( entityTokens, ref position ) ;
        }

        /// <summary>
        /// Gives null when the tokens are exhausted or the current token is optional, a
        /// reference-only object when the token is a reference, and otherwise a new object filled
        /// from the next entity list token.
        /// </summary>
        public new static IFCBasicObject GenerateIfcReinforcingMeshFromEntityTokenList( List<IFCEntityToken> entityTokens , ref int position, int index = -1 )
        {
            if( entityTokens == null || position >= entityTokens.Count )
                return null;
            // The optional token is consumed even though nothing is built, so the caller's next
            // read starts at the following attribute.
            if( entityTokens[ position ].IsOptional() )
            {
                position++;
                return null;
            }
            string buffer = entityTokens[ position ].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType( buffer );
            // A matching type name is its own token, separate from the attribute list, so it is
            // skipped and the list is expected at the next position.
            if( typeName == "IFCREINFORCINGMESH" ) //Expect to hit this case
            {
                position++;
            }
            else
            {
                // A token that neither names this type nor gives a reference index of zero or more
                // is not consumed. That same token is then tried as the attribute list below.
                int refIndex = IFCDataTransformation.GetReferenceIndex( buffer );
                if( refIndex >= 0 )
                {
                    position++;
                    // The new object keeps only the reference index; ResolveReferences on whatever
                    // holds it later swaps it for the indexed object.
                    return new IfcReinforcingMesh( new IFCObjectReference( refIndex ) );
                }
            }
            // Anything but a token list here ends parsing with null and leaves position where it
            // is.
            IFCEntityTokenList entityList = entityTokens[ position ] as IFCEntityTokenList;
            if( entityList == null )
                return null;
            IfcReinforcingMesh localObject = new IfcReinforcingMesh( index );   
            // The outer position passes the whole list token in one step, while the children are
            // read with their own counter from zero. For example, a type-name token followed by
            // its list raises position by two in total, however many attributes the list holds.
            position++;
            int childPosition = 0;
            localObject.GenerateMembersFromEntityTokens( entityList.Children , ref childPosition );
            return localObject;
        }

        /// <summary>
        /// Resolves the base attributes first, then every measure that is still a reference. A null
        /// dictionary leaves everything unchanged.
        /// </summary>
        public override void ResolveReferences( Dictionary<int,IFCBasicObject> objectDictionary )
        {
            if( objectDictionary == null )
                return;
            base.ResolveReferences( objectDictionary ); 
            // One scratch index, reused by each block below for the property it is resolving.
            int refIndex = 0;
            if( this.MeshLength != null && this.MeshLength.IsReference() )
            {
                refIndex = this.MeshLength.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    // For a non-select type the dictionary entry is used directly; the as cast
                    // gives null when the stored object is not a length measure.
                    if( !this.MeshLength.IsSelectType() )
                    {
                        this.MeshLength = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    } 
                    else
                    {
                        // For a select type, a fresh measure is built from the index and resolves
                        // its own references against the same dictionary.
                        this.MeshLength = new IfcPositiveLengthMeasure( refIndex );
                        this.MeshLength.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    // An index with no dictionary entry clears the property instead of leaving an
                    // unresolved reference behind.
                    this.MeshLength = null;
                }
            }
            // Each following block repeats the same three outcomes for one property: direct
            // lookup, select-type rebuild, or null when the index is missing.
            if( this.MeshWidth != null && this.MeshWidth.IsReference() )
            {
                refIndex = this.MeshWidth.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.MeshWidth.IsSelectType() )
                    {
                        this.MeshWidth = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    } 
                    else
                    {
                        this.MeshWidth = new IfcPositiveLengthMeasure( refIndex );
                        this.MeshWidth.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.MeshWidth = null;
                }
            }
            if( this.LongitudinalBarNominalDiameter != null && this.LongitudinalBarNominalDiameter.IsReference() )
            {
                refIndex = this.LongitudinalBarNominalDiameter.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.LongitudinalBarNominalDiameter.IsSelectType() )
                    {
                        this.LongitudinalBarNominalDiameter = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    } 
                    else
                    {
                        this.LongitudinalBarNominalDiameter = new IfcPositiveLengthMeasure( refIndex );
                        this.LongitudinalBarNominalDiameter.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.LongitudinalBarNominalDiameter = null;
                }
            }
            if( this.TransverseBarNominalDiameter != null && this.TransverseBarNominalDiameter.IsReference() )
            {
                refIndex = this.TransverseBarNominalDiameter.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.TransverseBarNominalDiameter.IsSelectType() )
                    {
                        this.TransverseBarNominalDiameter = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    } 
                    else
                    {
                        this.TransverseBarNominalDiameter = new IfcPositiveLengthMeasure( refIndex );
                        this.TransverseBarNominalDiameter.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.TransverseBarNominalDiameter = null;
                }
            }
            // The two area properties follow the same steps but cast to, and construct, area
            // measures instead of length measures.
            if( this.LongitudinalBarCrossSectionArea != null && this.LongitudinalBarCrossSectionArea.IsReference() )
            {
                refIndex = this.LongitudinalBarCrossSectionArea.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.LongitudinalBarCrossSectionArea.IsSelectType() )
                    {
                        this.LongitudinalBarCrossSectionArea = objectDictionary[refIndex] as IfcAreaMeasure;
                    } 
                    else
                    {
                        this.LongitudinalBarCrossSectionArea = new IfcAreaMeasure( refIndex );
                        this.LongitudinalBarCrossSectionArea.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.LongitudinalBarCrossSectionArea = null;
                }
            }
            if( this.TransverseBarCrossSectionArea != null && this.TransverseBarCrossSectionArea.IsReference() )
            {
                refIndex = this.TransverseBarCrossSectionArea.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.TransverseBarCrossSectionArea.IsSelectType() )
                    {
                        this.TransverseBarCrossSectionArea = objectDictionary[refIndex] as IfcAreaMeasure;
                    } 
                    else
                    {
                        this.TransverseBarCrossSectionArea = new IfcAreaMeasure( refIndex );
                        this.TransverseBarCrossSectionArea.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.TransverseBarCrossSectionArea = null;
                }
            }
            // The spacings are resolved last. No block depends on another, so one missing index
            // clears only its own property.
            if( this.LongitudinalBarSpacing != null && this.LongitudinalBarSpacing.IsReference() )
            {
                refIndex = this.LongitudinalBarSpacing.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.LongitudinalBarSpacing.IsSelectType() )
                    {
                        this.LongitudinalBarSpacing = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    } 
                    else
                    {
                        this.LongitudinalBarSpacing = new IfcPositiveLengthMeasure( refIndex );
                        this.LongitudinalBarSpacing.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.LongitudinalBarSpacing = null;
                }
            }
            if( this.TransverseBarSpacing != null && this.TransverseBarSpacing.IsReference() )
            {
                refIndex = this.TransverseBarSpacing.ObjectReference.ReferenceIndex;
                if( objectDictionary.ContainsKey( refIndex ) )
                {
                    if( !this.TransverseBarSpacing.IsSelectType() )
                    {
                        this.TransverseBarSpacing = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
                    } 
                    else
                    {
                        this.TransverseBarSpacing = new IfcPositiveLengthMeasure( refIndex );
                        this.TransverseBarSpacing.ResolveReferences( objectDictionary );
                    }
               }
                else
                {
                    this.TransverseBarSpacing = null;
                }
            }
        }
    }
}
