using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache;
using DradeZa.Sequences;
using DradeZa.Spaces;
using DradeZa.Annotations;

namespace DradeZa
{
	/// <summary>
	/// Represents a new Melt Markup dialog box popup window property item object
	/// </summary>
	public class MeltMarkupPopupPropertiyItem
	{
		#region Construction
		/// <summary>
		/// Creates a new <see cref="MeltMarkupPopupPropertiyItem"/>.
		/// </summary>
		/// <param name="pIndex">The index of the property item.</param>
		/// <param name="pChecked">The default checked value of the property item.</param>
		public MeltMarkupPopupPropertiyItem(int pIndex, bool pChecked)
		{
			Index		= pIndex;
			Checked		= pChecked;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the index of the property item.
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// Gets or sets the checked value of the property item.
		/// </summary>
		public bool Checked { get; set; }

		#endregion
	}
	/// <summary>
	/// Represents a new Melt Markup option object
	/// </summary>
	public class MeltMarkupOptions 
	{
		#region Enumerations

		/// <summary>
		/// Represents which set of markups should be processed.
		/// </summary>
		public enum MarkupSetEnum
		{
			/// <summary>
			/// Process all the markups on the page.
			/// </summary>
			All, 
			/// <summary>
			/// Process only the filtered markups.
			/// </summary>
			Filtered, 
			/// <summary>
			/// Process only the currently selected markups.
			/// </summary>
			Selected, 
			/// <summary>
			/// Process markups that are non-conforming with ISO 19005-1 Annex G
			/// </summary>
			PDFA,
			/// <summary>
			/// Process markups that are non-conforming with ISO 19005-1 Annex G and adds to an overlay of the content in the page
			/// </summary>
			PDFAPrepend
		}

		#endregion

		#region Public Variables

		/// <summary>
		/// A boolean indicating if the melted markups should be recoverable.
		/// </summary>
		public bool																MakeRecoverable;
		/// <summary>
		/// Which set of markups should be processed?
		/// </summary>
		public MarkupSetEnum													MarkupSet;
		/// <summary>
		/// A list of annotations to process.
		/// </summary>
		public List<Annotations.Annotation>										SelectedAnnots;
		/// <summary>
		/// A collection of sequences to process.
		/// </summary>
		public HashSet<string>													Sequences;
		/// <summary>
		/// How should the target contents be appended?
		/// </summary>
		public AppendType														MarkupAppendType;
		/// <summary>
		/// A boolean indicating if the markups should be left onto their current layers that the markups are currently inside.
		/// </summary>
		public bool																LeaveMarkupsOnLayer;
		/// <summary>
		/// A boolean indicating to only process and leave markups on the currently selected layer in <see cref="MirilixLayersControl"/>
		/// </summary>
		public bool																SelectedLayerOnly;
		/// <summary>
		/// A boolean indicating if the convert layer text to page content option is checked.
		/// </summary>
		public bool																OverlayLayerText;
		/// <summary>
		/// The font of the converted layer text.
		/// </summary>
		public Fonts.Cache.FontItem.AFontItem												OverlayFont;
		/// <summary>
		/// The font size of the converted layer text.
		/// </summary>
		public float															OverlayFontSize;
		/// <summary>
		/// The font color of the converted layer text.
		/// </summary>
		public BBColor															OverlayFontColor;
		/// <summary>
		/// The font underline property of the converted layer text.
		/// </summary>
		public bool																OverlayUnderline;
		/// <summary>
		/// The x coordinate of the converted layer text in the parent markups coordinate space.
		/// </summary>
		public float															OverlayX;
		/// <summary>
		/// The y coordinate of the converted layer text in the parent markups coordinate space.
		/// </summary>
		public float															OverlayY;
		/// <summary>
		/// The appearance origin of the converted layer text.
		/// </summary>
		public Mirilix.Types.Core.Enums.AnchorPosition								OverlayOrigin;
		/// <summary>
		/// A boolean indicating if the attach capture media report option is checked.
		/// </summary>
		public bool																AttachCaptureMediaReport;
        /// <summary>
        /// A boolean indicating to flatten Mirilix 9 Images
        /// </summary>
        public bool                                                             FlattenBBImage;
        /// <summary>
        /// A boolean indicating to flatten Circle Markups.
        /// </summary>
        public bool                                                             FlattenCircle;
		/// <summary>
		/// A boolean indicating to flatten File Attachment Markups.
		/// </summary>
		public bool																FlattenFileAttachment;
		/// <summary>
		/// A boolean indicating to flatten Flag Markups.
		/// </summary>
		public bool																FlattenFlag;
		/// <summary>
		/// A boolean indicating to flatten Free Text Markups.
		/// </summary>
		public bool																FlattenFreeText;
        /// <summary>
        /// A boolean indicating to flatten Highlight, Ink and Squiggly Markups.
        /// </summary>
        public bool                                                             FlattenInk;
        /// <summary>
        /// A boolean indicating to flatten Line/Arrow, Rectangle and Ellipse Markups.
        /// </summary>
        public bool                                                             FlattenLine;
		/// <summary>
		/// A boolean indicating to flatten Area Measurement Markups.
		/// </summary>
		public bool																FlattenMeasureArea;
		/// <summary>
		/// A boolean indicating to flatten Polyline Markups.
		/// </summary>
		public bool																FlattenPolyLine;
		/// <summary>
		/// A boolean indicating to flatten Polygon Markups.
		/// </summary>
		public bool																FlattenPolygon;
        /// <summary>
        /// A boolean indicating to flatten Cloud 9 Markups.
        /// </summary>
        public bool                                                             FlattenCloud9;
		/// <summary>
		/// A boolean indicating to flatten Square Markups.
		/// </summary>
		public bool																FlattenSquare;
		/// <summary>
		/// A boolean indicating to flatten Callout Markups.
		/// </summary>
		public bool																FlattenTextNote;
		/// <summary>
		/// A boolean indicating to flatten Grouped Markups.
		/// </summary>
		public bool																FlattenGroups;
		/// <summary>
		/// A boolean indicating to flatten all redactions including Area Redaction, and markups that overlap area redactions.
		/// </summary>
		public bool																FlattenRedact;
		/// <summary>
		/// A boolean indicating to flatten Text Stamp Markups.
		/// </summary>
		public bool																FlattenTextStamp;
		/// <summary>
		/// A boolean indicating to flatten Snapshot Stamp Markups.
		/// </summary>
		public bool																FlattenSnapshot;
		/// <summary>
		/// A boolean indicating to flatten Text Markup Markups.
		/// </summary>
		public bool																FlattenTextMarkup;
		/// <summary>
		/// A boolean indicating to flatten Form Field Widgets.
		/// </summary>
		public bool																FlattenFormFields;
		/// <summary>
		/// A boolean indicating to flatten Digital Signatures.
		/// </summary>
		public bool																FlattenSignatures;
		/// <summary>
		/// A boolean indicating to flatten 3D models.
		/// </summary>
		public bool																Flatten3D;
		/// <summary>
		/// A boolean indicating to flatten everything that can't be identified as one of the listed options.
		/// </summary>
		public bool																FlattenEverythingElse;

        #endregion

        #region Construction

		/// <summary>
		/// Creates a new <see cref="MeltMarkupOptions"/>.
		/// </summary>
		/// <param name="pDocuments">A reference to all Documents</param>
		/// <param name="pMakeRecoverable">A boolean indicating if the melted markups should be recoverable.</param>
		public MeltMarkupOptions(Documents pDocuments, bool pMakeRecoverable)
		{
			// Defaults leave file attachments, flags, callouts, redactions, form fields,
			// signatures, 3D and unknown kinds unflattened; most drawn markups are flattened.
			MarkupAppendType		= AppendType.Append;
			MakeRecoverable			= pMakeRecoverable;
			MarkupSet				= MarkupSetEnum.All;
			OverlayLayerText		= false;
			LeaveMarkupsOnLayer		= false;
			SelectedLayerOnly		= false;
			OverlayFont				= Factory.Worker.GetFontCache().Helvetica;
			OverlayFontSize			= 12f;
			OverlayFontColor		= BBColor.Black;
			OverlayUnderline		= false;
			OverlayX				= 0;
			OverlayY				= 0;
			OverlayOrigin			= Mirilix.Types.Core.Enums.AnchorPosition.UpperLeft;
			AttachCaptureMediaReport = false;
			FlattenInk				= true;
			FlattenBBImage			= true;
			FlattenCircle			= true; 
			FlattenFileAttachment	= false;
			FlattenFlag				= false;
			FlattenFreeText			= true;
			FlattenLine				= true; 
			FlattenMeasureArea		= true; 
			FlattenPolyLine			= true; 
			FlattenPolygon			= true; 
			FlattenCloud9			= true;				
			FlattenSquare			= true; 
			FlattenTextNote			= false; 
			FlattenGroups			= true; 
			FlattenRedact			= false; 
			FlattenTextStamp		= true; 
			FlattenSnapshot			= true; 
			FlattenTextMarkup		= true; 
			FlattenFormFields		= false; 
			FlattenSignatures		= false; 
			Flatten3D				= false; 
			FlattenEverythingElse	= false; 		
		}

		/// <summary>
		/// Creates a new <see cref="MeltMarkupOptions"/>.
		/// </summary>
		/// <param name="pDocuments">A reference to all Documents</param>
		/// <param name="pMakeRecoverable">A boolean indicating if the melted markups should be recoverable.</param>
		/// <param name="pDefaultValue">A boolean for the default property</param>
		public MeltMarkupOptions( Documents pDocuments, bool pMakeRecoverable, bool pDefaultValue )
		{
			MarkupAppendType		= AppendType.Append;
			MakeRecoverable			= pMakeRecoverable;
			MarkupSet				= MarkupSetEnum.All;
			OverlayLayerText		= false;
			LeaveMarkupsOnLayer		= false;
			SelectedLayerOnly		= false;
			OverlayFont				= Factory.Worker.GetFontCache().Helvetica;
			OverlayFontSize			= 12f;
			OverlayFontColor		= BBColor.Black;
			OverlayUnderline		= false;
			OverlayX				= 0;
			OverlayY				= 0;
			OverlayOrigin			= Mirilix.Types.Core.Enums.AnchorPosition.UpperLeft;
			AttachCaptureMediaReport= false;
			// Every kind follows pDefaultValue except redactions and signatures, which stay off
			// even when the default is true.
			FlattenInk				= pDefaultValue;
			FlattenBBImage			= pDefaultValue;
			FlattenCircle			= pDefaultValue; 
			FlattenFileAttachment	= pDefaultValue;
			FlattenFlag				= pDefaultValue;
			FlattenFreeText			= pDefaultValue;
			FlattenLine				= pDefaultValue; 
			FlattenMeasureArea		= pDefaultValue; 
			FlattenPolyLine			= pDefaultValue; 
			FlattenPolygon			= pDefaultValue;  
			FlattenCloud9			= pDefaultValue; 
			FlattenSquare			= pDefaultValue; 
			FlattenTextNote			= pDefaultValue; 
			FlattenGroups			= pDefaultValue; 
			FlattenRedact			= false; 
			FlattenTextStamp		= pDefaultValue; 
			FlattenSnapshot			= pDefaultValue; 
			FlattenTextMarkup		= pDefaultValue; 
			FlattenFormFields		= pDefaultValue; 
			FlattenSignatures		= false; 
			Flatten3D				= pDefaultValue; 
			FlattenEverythingElse	= pDefaultValue; 		
		}
		#endregion


		#region Public Methods

		/// <summary>
		/// Checks an annotation to determine whether the annotation should be process or not.
		/// </summary>
		/// <param name="pAnnotation"><see cref="Annotation"/> object to process.</param>
		/// <param name="pLayerName">Layer name as string of the annotation being checked.</param>
		/// <returns>True if annotation should be proccessed, false if it shouldn't.</returns>
		public bool CheckAnnotation(Annotation pAnnotation, String pLayerName)
		{
			//If we have a standalone child reply note then flatten its parent instead since they are a package deal.
			var oChildAnnot = pAnnotation as AnnotationText;
			// A reply note is judged by the note it answers, so the pair is flattened or kept
			// together; the recursion walks up the reply chain.
			if ( oChildAnnot != null && oChildAnnot.InReplyTo != null && !oChildAnnot.IsGroupedChild )
				return CheckAnnotation( oChildAnnot.InReplyTo, pLayerName );

			//Check for a sequence
			if ( Sequences != null )
			{
				// A listed sequence forces flattening ahead of every set, layer and kind rule
				// below.
				var oAnnot = pAnnotation as AnnotationMarkup;

				//We want to absorb the grouped children into their parents
				if ( oAnnot != null && oAnnot.IsGroupedChild )
					oAnnot = oAnnot.GroupParent as AnnotationMarkup;

				//If the annotation belongs to a listed sequence, flatten it!
				if ( oAnnot != null )
				{
					// A grouped child is checked through its group parent's sequence, so the whole
					// group follows its parent.
					BSISequenceItem seq = oAnnot.Sequence;
					if ( seq != null && Sequences.Contains( seq.InstanceID ) )
						return true;
				}
			}

			switch ( MarkupSet )
			{
				// Filtered and Selected only exclude; a markup that passes still goes through the
				// layer and per-kind checks below.
				case MarkupSetEnum.Filtered:
					//If the cell markup is being filtered out then do not flatten it
					if ( pAnnotation.Filtered )
						return false;

					break;
				case MarkupSetEnum.Selected:
					//If the cell markup isn't currently selected then do not flatten it
					if ( SelectedAnnots == null )
						return false;
					else if ( !SelectedAnnots.Contains( pAnnotation ) ) //check to see if current annotation is in the selected list, if not return false
						return false;

					break;
				// PDFA and PDFAPrepend always return from their case, so the layer and per-kind
				// checks never apply in those modes.
				case MarkupSetEnum.PDFA:

						if ( pAnnotation is AnnotationRedact )
						{
							// In PDF/A modes a redaction follows only FlattenRedact, ahead of any
							// group test.
							return FlattenRedact;
						}
						else
						{
							if ( pAnnotation is AnnotationMarkup )
							{
								//if it is grouped, check it's parent annotaiton and determine if the environment qualifies it as a non-PDF/A markup
								var oMarkup = pAnnotation as AnnotationMarkup;
								if ( oMarkup.IsGrouped )
								{
									Annotation oParent = oMarkup.GroupParent;
									// A grouped markup with no parent is checked as its own
									// parent.
									if ( oParent == null )
										oParent = oMarkup; // we didnt find a standard parent so assume a  bend markup (which are PDF markups in their own write)

									//if our immediate parent is a non-conforming markup, then immediately mark the whole group for flattening
									if ( oParent is Annotation3D ||
										oParent is AnnotationCaret ||
										oParent is AnnotationMeasureCount ||
										oParent is AnnotationMeasureDiameter ||
										oParent is AnnotationMeasureRadius ||
										oParent is AnnotationPolyBase )
									{
										return true;
									}
									else
									{
										//if we find non conforming markups within the group, then mark it for flattening too
										AnnotationMarkup oParentMarkup = oParent as AnnotationMarkup;
										if ( oParentMarkup != null )
										{
											foreach ( var oChild in oParentMarkup.GetGroupChildren() )
											{
												if ( oChild is Annotation3D ||
													oChild is AnnotationCaret ||
													oChild is AnnotationMeasureCount ||
													oChild is AnnotationMeasureDiameter ||
													oChild is AnnotationMeasureRadius ||
													oChild is AnnotationPolyBase )
												{
													return true;
												}
											}
										}
									}
								}
							}

							// An ungrouped markup, or a group with no listed kind in it, is
							// flattened only if it is itself one of these kinds.
							return (	pAnnotation is Annotation3D ||
										pAnnotation is AnnotationCaret ||
										pAnnotation is AnnotationMeasureCount ||
										pAnnotation is AnnotationMeasureDiameter ||
										pAnnotation is AnnotationMeasureRadius ||
										pAnnotation is AnnotationPolyBase  );
						}
				
				// PDFAPrepend tests blend modes instead of annotation kinds: shape, ink or line
				// markups with a blend mode other than Null are flattened.
				case MarkupSetEnum.PDFAPrepend:

						if ( pAnnotation is AnnotationRedact )
						{
							return FlattenRedact;
						}
						else
						{
							if ( pAnnotation is AnnotationMarkup )
							{
								//if it is grouped, check it's parent annotaiton and determine if the environment qualifies it as a non-PDF/A markup
								var oMarkup = pAnnotation as AnnotationMarkup;
								if ( oMarkup.IsGrouped )
								{
									Annotation oParent = oMarkup.GroupParent;
									if ( oParent == null )
										oParent = oMarkup; // we didnt find a standard parent so assume a  bend markup (which are PDF markups in their own write)

									//Get the color space and blend mode off of the annotation so we can evaluate transparency group support
									if(	(oParent is AnnotationShapeBase && (oParent as AnnotationShapeBase).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
										(oParent is AnnotationInk && (oParent as AnnotationInk).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
										(oParent is AnnotationLine && (oParent as AnnotationLine).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) )
									{
										return true;
									}
									else
									{
										//if we find non conforming markups within the group, then mark it for flattening too
										AnnotationMarkup oParentMarkup = oParent as AnnotationMarkup;
										if ( oParentMarkup != null )
										{
											foreach ( var oChild in oParentMarkup.GetGroupChildren() )
											{
												//Get the color space and blend mode off of the annotation so we can evaluate transparency group support
												if ((oChild is AnnotationShapeBase && (oChild as AnnotationShapeBase).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
													(oChild is AnnotationInk && (oChild as AnnotationInk).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
													(oChild is AnnotationLine && (oChild as AnnotationLine).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal))
												{
													return true;
												}
											}
										}
									}
								}
							}

							//Get the color space and blend mode off of the annotation so we can evaluate transparency group support
							return ((pAnnotation is AnnotationShapeBase && (pAnnotation as AnnotationShapeBase).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) ||
									(pAnnotation is AnnotationInk && (pAnnotation as AnnotationInk).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal) || 
									(pAnnotation is AnnotationLine && (pAnnotation as AnnotationLine).BlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal));
						}
			}

			// Check the layer this annotation is sitting on; this will return null for a group-parent if
			// all the children are on unset or identical layers, but that's OK because if the markup was
			// a root parent it would've never made it to this point anyway, so we know they're all on the
			// same layer, so we can just get the first child layer if the parent is null
			if ( SelectedLayerOnly )
			{
				// With no layer selected (empty pLayerName), markups on no layer pass; otherwise
				// the layer's text must equal pLayerName exactly.
				var oLayer = pAnnotation.GetOptionalContentGroup();
				if ( oLayer == null && !string.IsNullOrEmpty( pLayerName ) )
					return false;
				else if ( oLayer != null && pLayerName != oLayer.ToString() )
					return false;
			}

			if ( pAnnotation is AnnotationMarkup ) //if the annotation is a markup, then check against the preferences
			{
				// Redactions are tested before the group check so a grouped redaction follows
				// FlattenRedact, not FlattenGroups.
				if ( pAnnotation is AnnotationRedact )
				{
					//Include all redactions when they are grouped because otherwise the group will be broken
					return FlattenRedact;
				}

				var oMarkup = pAnnotation as AnnotationMarkup;

				//If it is a 3D model
				if ( oMarkup.Annotation3D != null) //does this annotation have an attached 3D model?
				{
					//if the 3D flattening is turned off, or if the 3D view of the markup isn't viewing 3D, return false
					if ( !Flatten3D || !oMarkup.InAnnotation3DView( oMarkup.Annotation3D ) )
						return false;
				}

				//Check cloud polygon annotation
				if(	(pAnnotation is AnnotationPolygon) && 
                    ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9) )
                    return FlattenCloud9;

                //Check cloud free text annotation
                if ( (pAnnotation is AnnotationFreeText) &&
                    ((pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9) )
                    return FlattenCloud9;

				//if the markup is grouped, it overrides all individual flattening settings because they cannot be flattened individually
				if ( oMarkup.IsGrouped )
					return FlattenGroups;

                //Check Mirilix Image Markup
                if (pAnnotation is AnnotationBBImage)
                    return FlattenBBImage;

                // Flag-type free text is checked before the general free-text setting, since both
                // are the same class.
                if ( pAnnotation is AnnotationFreeText )
                {
                    if ( (pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag )
                        return FlattenFlag;
                    else
                        return FlattenFreeText;
                }

				// Order matters in this chain: a subclass must be tested before any base it
				// shares, or it takes the base's setting.
				if ( pAnnotation is AnnotationFileAttachment )
					return FlattenFileAttachment;
				else if ( pAnnotation is AnnotationInk || pAnnotation is AnnotationHighlight ) //'squiggly' is the ink backed pencil tool
					return FlattenInk;
				else if ( pAnnotation is AnnotationLine ) //arrows and straight lines
					return FlattenLine;
				else if ( pAnnotation is AnnotationMeasureArea ) //area measurement annotations
					return FlattenMeasureArea;
				else if ( pAnnotation is AnnotationPolyline ) //polyline measurement annotations
					return FlattenPolyLine;
				else if ( pAnnotation is AnnotationPolygon ) //polygon/rubber cloud annotations
					return FlattenPolygon;
				else if ( pAnnotation is AnnotationText ) //callout annotations, uses the notes environment wording sorry!
					return FlattenTextNote;
				else if ( pAnnotation is AnnotationCircle ) //ellipse shaped annotations
					return FlattenCircle;
				else if ( pAnnotation is AnnotationSquare ) //rectangular shaped annotations
					return FlattenSquare;
				else if ( pAnnotation is AnnotationBRXStamp ) //stamp annotations ... there are two different classes of these
				{
					if ( ((AnnotationBRXStamp)pAnnotation).Snapshot )
						return FlattenSnapshot;
					else
						return FlattenTextStamp;
				}
				else if ( oMarkup.IsTextMarkup && !(pAnnotation is AnnotationHighlight) )
					return FlattenTextMarkup;
			}
			else
			{
				if ( pAnnotation is Annotation3D )
					return Flatten3D;
				else if ( pAnnotation is AnnotationWidget )
				{
					// Signature widgets need both FlattenFormFields and FlattenSignatures.
					if ( FlattenFormFields )
					{
						AnnotationWidget oWidget = (pAnnotation as AnnotationWidget);

						if ( oWidget.FormField is Forms.AcroFormFieldSignature && !FlattenSignatures )
							return false;

						return true;
					}
					else
						return false;
				}
			}

			// Markups that match no kind above also end up here, so FlattenEverythingElse decides
			// them too.
			return FlattenEverythingElse;
		}
		#endregion
	}
}
