using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Utilities.Redline;

namespace DradeZa.Forms
{
	/// <summary>
	/// The button form field
	/// </summary>
	public class AcroFormFieldButtonPushbutton : AcroFormFieldButton
	{
		#region Various Enums
		enum ButtonTextJustificationEnu
		{
			Left, Top, Right, Bottom, Center
		}
		#endregion

		#region Constructor/Destructor
		internal AcroFormFieldButtonPushbutton(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
			: base(pDoc, pAcroForm, pDict, pParent, pFlags)
		{
			m_sFT = FIELD_BTN;
			// A button cannot have kids!
			m_oKids = new List<AcroFormField>();
		}

		#endregion

		#region Keyboard

		#region OnSpaceBarKey
		/// <summary>
		/// Called when the user has pressed the spacebar
		/// </summary>
		public override void OnSpaceBarKey()
		{
			TriggerClickAction();
		}
		#endregion

		#region OnEnterKey
		/// <summary>
		/// Called when the user has pressed the ENTER key
		/// </summary>
		public override void OnEnterKey()
		{
			TriggerClickAction();
		}
		#endregion

		#region TriggerClickAction
		/// <summary>
		/// Triggers the Up (Mouse Release) action associated with the button field.
		/// </summary>
		private void TriggerClickAction()
		{
			if (ReadOnly)
				return;

			m_oDoc.Documents.OnAnnotationAction(m_oWidget.ActionClick, null);
		}
		#endregion

		#endregion

		#region Parsing
		/// <summary>
		/// Parses the form field from the dictionary
		/// </summary>
		protected override void Parse()
		{
			base.Parse();
		}
		#endregion

		#region AppearanceStreams

		#region RequireAppearanceStream
		/// <summary>
		/// Returns whether this field requires NORMAL appearance streams
		/// </summary>
		internal override bool RequireAppearanceStream
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region RequireAppearanceStreamDown
		/// <summary>
		/// Returns whether this field requires DOWN appearance streams
		/// </summary>
		internal override bool RequireAppearanceStreamDown
		{
			get
			{
				// Push highlighting needs a Down appearance even when no Down caption or icon is
				// set, because the pressed look is built by offsetting the normal content.
				return !string.IsNullOrEmpty(m_oWidget.CaptionDown) || m_oWidget.IconDown != null ||
					   m_oWidget.HightlightMode == AnnotationWidget.HighlightingModeEnu.Push;
			}
		}
		#endregion

		#region RequireAppearanceStreamRollover
		/// <summary>
		/// Returns whether this field requires ROLLOVER appearance streams
		/// </summary>
		internal override bool RequireAppearanceStreamRollover
		{
			get
			{
				return !string.IsNullOrEmpty(m_oWidget.CaptionRollover) || m_oWidget.IconRollover != null;
			}
		}
		#endregion

		#region ForceNewAppearanceStream
		/// <summary>
		/// Forces a new appearance stream to be requested.
		/// See EditBegin for more information.
		/// </summary>
		/// <param name="pAppearance">The requested appearance stream</param>
		/// <param name="pKey">See EditBegin for more information</param>
		/// <param name="pASKey">See EditBegin for more information</param>
		/// <returns>true if a new appearance stream should be forced, otherwise false</returns>
		internal override bool ForceNewAppearanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, string pKey, string pASKey)
		{
			// Sometimes when the AP is parsed, it will copy the AP from the associated icon.  If this is the case
			// then we need to confirm we're actually working with the AP that belongs to the widget.
			FormObject apToCheck = null;
			switch (pAppearance)
			{
				case AnnotationWidget.AppearanceStreamEnu.Normal:
					apToCheck = m_oWidget.IconNormal;
					break;
				case AnnotationWidget.AppearanceStreamEnu.Down:
					apToCheck = m_oWidget.IconDown;
					break;
				case AnnotationWidget.AppearanceStreamEnu.Rollover:
					apToCheck = m_oWidget.IconRollover;
					break;
			}

			if (apToCheck != null)
			{
				bool bReadOnly;
				// If the current appearance stream is the same object as the icon's form, drawing
				// into it would overwrite the icon. A fresh stream is forced instead.
				FormObject oApperanceStream = m_oWidget.ApperanceStreamAcquire(out bReadOnly, pKey, pASKey, true);
				if (oApperanceStream != null && oApperanceStream.ID.Equals(apToCheck.ID))
					return true;
			}

			return base.ForceNewAppearanceStream(pAppearance, pKey, pASKey);
		}
		#endregion

		#endregion

		#region Highlighting
		/// <summary>
		/// This is so that we don't draw the normal border around the button.
		/// Defer to APDF for drawing the special highlighting mode
		/// </summary>
		/// <param name="pGraphics"></param>
		/// <returns></returns>
		internal override bool IsHighlight(APDFGraphics pGraphics)
		{
			// Returning false stops the generic border highlight. The pressed and hover effects
			// are drawn in Draw instead.
			return false;
		}
		#endregion

		#region Groups

		/// <summary>
		/// Removes a field from the parent and the widget from the parent if required
		/// </summary>
		/// <param name="field"></param>
		/// <param name="acroform"></param>
		/// <returns></returns>
		protected bool RemoveFromParent(AcroFormField field, AcroForm acroform)
		{
			bool bFieldRemoved = false;
			// A field with no parent is left untouched and reported as not removed.
			if (field.Parent == null)
				return false;
			// Locate the correct field to remove but we don't need to call AcroForm.RemoveField
			// because the parent field will be removed in the cases where there will be no children for them.
			for (int i = 0, count = field.Parent.Kids.Count; i < count; ++i)
			{
				if (field.Parent.Kids[i] == field)
				{
					bFieldRemoved = true;
					field.Parent.RemoveFromKidsList(field);
					// Stop once the field is found, because removing it changes the Kids list
					// under the loop's fixed count.
					break; // Condition to avoid an exception above.
				}
			}

			// Make sure there's no more kids and call AddField to let AcroForm remove it from
			// the cached arrays.
			if (field.Parent.Kids == null || field.Parent.Kids.Count == 0)
			{
				// Removing the widget finally.
				if (field.Parent.Parent == null)
				{
					acroform.DeleteField(field.Parent);
				}
				else
				{
					RemoveFromParent(field.Parent, acroform);
				}
			}

			// The link is cleared only after the parent walk above, because that walk still reads
			// field.Parent.
			if (bFieldRemoved)
				field.Parent = null;
			return bFieldRemoved;
		}

		/// <summary>
		/// Sets the radio button group that this field belongs to
		/// </summary>
		/// <param name="pGroupName"></param>
		public override bool MoveFieldToGroup(AcroForm acroform, string groupName, out int widgetRebuildCount)
		{
			widgetRebuildCount = 0;

			if (acroform == null)
				return false;

			bool bChanged = false;
			AcroFormField parentGroupField = null;

			// NOTE:
			// First step is to validate the groupName exists.  If so then grab the associated
			// field and see where it merges with this field.

			// First step is to determine if the group exists and grab the associated kid widget.
			parentGroupField = GetGroupField(acroform.Fields, groupName);

			// The field must the correct type to be in the same group.
			// There is an infinite loop that can happen here if the type doesn't
			// match OR if the field is already part of the group so that we go
			// through the final else segment of the next logic segment.  Make sure
			// to return in that case.
			if (parentGroupField != null && GetType() != parentGroupField.GetType())
			{
				return false;
			}

			// The same fieldname entered so no reason to do anything.
			if (this == parentGroupField)
				return false;

			try
			{
				// Move this widget to an existing group OR create a new group and move it there.
				if (parentGroupField == null)
				{
					// Radio buttons behave differently, so we need to convert the widget into a parent.
					// Also need to clean up the current radio button if it's converted too.
					if (Parent != null && GetType() != Parent.GetType())
					{
						RemoveFromParent(this, acroform);
						// AcroForm.AddField required after removing it.
						acroform.AddField(this);

						// Modify the name.
						NameFull = groupName;
						NamePartial = groupName;

						// Need to rebuild because this is the only button field at the moment.
						// Editing will not trigger this now.
						Rebuild();
						return true;
					}

					// No parent for this widget.
					if (Parent == null)
					{
						NameFull = groupName;
						NamePartial = groupName;

						// Need to rebuild because this is the only button field at the moment.
						// Editing will not trigger this now.
						Rebuild();
						return true;
					}

					// Already has a parent but we need to check how many kids are in the
					// AcroFormFieldParent.
					if (Parent.Kids.Count == 1)
					{
						// Nothing else in the aroform field parent so just change the
						// names so that the widget is still the only child there.
						Parent.NameFull = groupName;
						Parent.NamePartial = groupName;
						NameFull = groupName;
						NamePartial = null;

						// Need to rebuild because this is the only button field at the moment.
						// Editing will not trigger this now.
						Parent.Rebuild();
						return true;
					}

					// Need to remove ourselves from the parent first and then add a new parent.
					RemoveFromParent(this, acroform);

					// Creating the new parent to split from the existing group.
					parentGroupField = acroform.AddPushButtonGroupField(Widget.Page, groupName, 65536);

					// Adding the existing widget to the new parent.
					parentGroupField.AddChild(this);
					m_oDoc.SetModified(EDSNameWork.ObjectRef);
					EDSNameWork["Parent"] = parentGroupField.PDFDictionary.ObjectRef;
					// The kid's own Ff and FT are removed so they are inherited from the new
					// parent and cannot override it.
					EDSNameWork.Remove("Ff");
					// Remove the FT so that the field will inherit it from the parent
					EDSNameWork.Remove("FT");
					Parent = parentGroupField;
					// Need to call rebuild here just to set the reference correctly.
					parentGroupField.Rebuild();

					// Cleararing the format so that the preview of this widget does
					// not remain as this type of widget.
					ActionFieldFormat = null;
					NameFull = groupName;
					Rebuild();
					Widget.Edit();
					Widget.Rebuild();
					++widgetRebuildCount;
					return true;
				}

				// Adding to existing group.
				RemoveFromParent(this, acroform);

				AcroFormField newRadioButtonGroupParent;

				// Change the Widget's parent if necessary based on the parentGroupField's parent situation.
				if (parentGroupField.Widget != null)
				{
					// Need to remove and recreate the AcroFormField's parent.  The widget will
					// be the only thing that is moved since this is a radio button.
					RemoveFromParent(parentGroupField, acroform);

					// AcroForm.AddField required after removing it.
					// The parent will have no kids here so just try to delete it and create a new parent
					// with the found parent's properties.
					acroform.DeleteField(parentGroupField);

					// Creating the new parent to split from the existing group.
					newRadioButtonGroupParent = acroform.AddPushButtonGroupField(Widget.Page, groupName, (int)parentGroupField.Flags);

					// Adding the existing widget to the new parent.
					newRadioButtonGroupParent.AddChild(parentGroupField);
					newRadioButtonGroupParent.NameAlternate = parentGroupField.NameAlternate;
					m_oDoc.SetModified(parentGroupField.PDFDictionary.ObjectRef);
					parentGroupField.PDFDictionary["Parent"] = newRadioButtonGroupParent.PDFDictionary.ObjectRef;
					parentGroupField.PDFDictionary.Remove("Ff");
					parentGroupField.Flags = newRadioButtonGroupParent.Flags;

					// Remove the FT so that the field will inherit it from the parent
					parentGroupField.PDFDictionary.Remove("FT");
					m_oDoc.SetModified(newRadioButtonGroupParent.PDFDictionary.ObjectRef);
					parentGroupField.NamePartial = null;
					parentGroupField.Parent = newRadioButtonGroupParent;
					parentGroupField.Rebuild();

					parentGroupField = newRadioButtonGroupParent;
				}

				// Adding the existing widget to the new parent.
				parentGroupField.AddChild(this);
				// AcroForm.AddField required after removing it.
				// The parent will have no kids here so just try to delete it and create a new parent
				// with the found parent's properties.
				acroform.DeleteField(this);

				// Setting this radio button's Parent to the new parent.
				m_oDoc.SetModified(EDSNameWork.ObjectRef);
				EDSNameWork["Parent"] = parentGroupField.PDFDictionary.ObjectRef;
				EDSNameWork.Remove("Ff");
				// The flags are copied from the group so this field matches its new parent.
				Flags = parentGroupField.Flags;
				// Remove the FT so that the field will inherit it from the parent
				EDSNameWork.Remove("FT");
				NamePartial = null;
				NameFull = parentGroupField.NameFull;
				NameAlternate = parentGroupField.NameAlternate;
				Parent = parentGroupField;
				parentGroupField.Rebuild();
				// Every kid is rebuilt so each one picks up the shared name and parent references.
				foreach (AcroFormField field in parentGroupField.Kids)
				{
					field.Rebuild();
				}
			}
			finally
			{
				// This reports a change whenever the block above is entered, even if that block
				// throws.
				bChanged = true;
			}

			return bChanged;
		}
		#endregion

		#region Draw
		internal override bool Draw(APDFGraphics g, RectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
		{
			bool bDrawn = base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);

			// Only draw on top of it if we're drawing the annotation.
			if (bDrawn)
			{
				// Get the Rollover caption if we're in Rollover.    
				string strCaption = null;
				// The down state need some widget-specific processing.
				bool bDown = false;
				switch (m_oWidget.ActionState)
				{
					case Annotation.AnnotationStateEnu.Rollover:
						strCaption = m_oWidget.CaptionRollover;
						break;

					case Annotation.AnnotationStateEnu.Down:
						bDown = true;
						strCaption = m_oWidget.CaptionDown;
						break;
				}

				if (string.IsNullOrEmpty(strCaption))
					strCaption = m_oWidget.CaptionNormal;

				if (!string.IsNullOrEmpty(strCaption) && m_oDoc.DocCatalog.AcroForm.NeedAppearances)
				{
					int rotation = m_oWidget.Orientation + SupplementatRotation;
					Matrix origMatrix = g.Transform;
					RectangleF rectOld = m_oWidget.Rect;
					// Need to find the center so that we can use it for rotating the entire drawing space.
					PointF origin = GraphicUtil.FindCenter(m_oWidget.Rect);
					// Find an unrotated rectangle with width and height reversed when necessary.
					float width = rectOld.Width;
					float height = rectOld.Height;
					// Checks if it's 90 or 270 degrees currently.
					int orientationMod = rotation % 360;
					if (orientationMod == 90 || orientationMod == 270)
					{
						float swap = width;
						width = height;
						height = swap;
					}
					// This box has the same center as the widget rectangle with its sides matched
					// to the rotation. For example, a 100x20 rect at 90 degrees becomes a 20x100
					// box about the same center.
					RectangleF rectUnrotated = new RectangleF(origin.X - width / 2f, origin.Y - height / 2f, width, height);
					Matrix matrix = new Matrix();
					matrix.RotateAt(rotation, origin);
					// Flip Y about the rectangle's center (y' = 2*origin.Y - y) so text drawn in
					// PDF's upward Y space lands the right way up on screen, then rotate about the
					// same center. Multiply prepends, so the flip is applied before the rotation.
					matrix.Multiply(new Matrix(1, 0, 0, -1, 0f, 2 * origin.Y));
					g.MultiplyTransform(matrix);

					matrix.Dispose();
					// I dunno, CW gives Borders All a border that aren't known to this product.
					float borderWidth = Math.Max(m_oWidget.BorderWidth * 2f, 2f);
					FontItem.AFontItem fi = m_oWidget.FontItem;
					if (fi == null)
					{
						fi = m_oDoc.Documents.FontCache.DocumentFont(m_oWidget.TextTypeFace);
					}
					// Font bounding box height in glyph units (1/1000 em). Dividing by 1000 gives
					// the line height per 1 point of font size.
					float maxHeight = fi.BBoxUpperRightY - fi.BBoxLowerLeftY;
					float maxHeightInTextSpace = maxHeight / 1000f;
					// This on-screen path divides the descent by 1000, as the stored appearance
					// does, so the two baseline offsets match.
					float textSpaceToPdfSpaceY = -fi.Descent / 1000f;
					float tetraLength = 0f;
					foreach (char c in strCaption)
					{
						// Caption width per point of font size, summed per character. An empty
						// caption never reaches this line because of the null-or-empty check
						// above.
						tetraLength += fi.Font.GetWidthFromWindows(c);
					}

					float fontSize = m_oWidget.FontSizeRaw;
					// A font size of zero means auto-size. The caption gets the largest size that
					// fits both across and down inside the borders, so a 100-wide box with border
					// 2 and caption width 0.5 is limited to (100-4)/0.5 = 192 horizontally.
					if (PDFUtil.CompareFloat(fontSize, 0f))
					{
						fontSize = Math.Min((rectUnrotated.Width - borderWidth * 2f) / tetraLength,
											(rectUnrotated.Height - borderWidth * 2f) / maxHeightInTextSpace);
					}
					float textBorderlessAutoWidth = (rectUnrotated.Width - borderWidth * 2f - (tetraLength * fontSize)) / 2f;
					float textBorderlessAutoHeight = (rectUnrotated.Height - borderWidth * 2f - (maxHeightInTextSpace * fontSize)) / 2f + (textSpaceToPdfSpaceY * fontSize);
					float textOffsetX = rectUnrotated.X + textBorderlessAutoWidth + borderWidth;
					float textOffsetY = rectUnrotated.Y + rectUnrotated.Height - (textBorderlessAutoHeight + borderWidth);
					// Translate first and then scale, so the offsets stay in page units and only
					// the glyphs are scaled.
					g.TranslateTransform(textOffsetX, textOffsetY);
					g.ScaleTransform(fontSize, fontSize);
					using (PDFGraphicsTypes.IPDFBrush brush = g.CreateBrush(m_oWidget.TextColor))
					{
						FontRenderer.DrawString(g, fi.Font, brush, strCaption, (int)fontSize);
					}

					// Revert transform since there's no need to keep this for the reset.
					g.Transform = origMatrix;
				}

				// Down color processing.
				// The down highlighting mode's color is unique per widget field appearance.
				if (bDown)
				{
					switch (m_oWidget.HightlightMode)
					{
						case AnnotationWidget.HighlightingModeEnu.Invert:
							{
								g.EnableBlendMode();
								BlendModeEnum origBlend = g.BlendMode;
								// Inverting colors.
								if (AColorSpace.CloseTo(m_oWidget.BackgroundColor, Color.White, 32))
								{
									// HACK: To match CW because it doesn't invert white.
									using (PDFGraphicsTypes.IPDFBrush brush = g.CreateBrush(Color.FromArgb(128, Color.Gray)))
									{
										g.FillRectangle(brush, m_oWidget.Rect);
									}
								}
								else
								{
									g.BlendMode = BlendModeEnum.Difference;
									using (PDFGraphicsTypes.IPDFBrush brush = g.CreateBrush(PDFColors.White))
									{
										g.FillRectangle(brush, m_oWidget.Rect);
									}
								}
								// The blend mode is restored on every branch so later drawing is
								// unaffected.
								g.BlendMode = origBlend;
								break;
							}
						case AnnotationWidget.HighlightingModeEnu.Outline:
							{
								g.EnableBlendMode();
								BlendModeEnum origBlend = g.BlendMode;
								// Adding an outline to the button field.
								PDFGraphicsTypes.IPDFPen p = null;
								if (AColorSpace.CloseTo(m_oWidget.BackgroundColor, Color.White, 32))
								{
									// HACK: To match CW because it doesn't invert white.
									p = g.CreatePen(Color.FromArgb(128, Color.Gray), 2f);
								}
								else
								{
									g.BlendMode = BlendModeEnum.Difference;
									p = g.CreatePen(Color.White, 2f);
								}
								{
									// Inflate the rectangle so that the line appears within the border area.
									RectangleF rect = m_oWidget.Rect;
									// Shrinking by 1 on each side keeps a 2-wide pen's stroke
									// fully inside the rectangle.
									rect.Inflate(-1, -1);
									g.DrawRectangle(p, rect);
								}
								p.Dispose();
								g.BlendMode = origBlend;
								break;
							}
					}
				}
			}

			return bDrawn;
		}
		#endregion

		#region Widget Appearance Stream
		internal override RectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, bool pOff, FormObject pFormObject, PDFContentBuilder pPCB)
		{
			RectangleF croppedBox = base.BuildApperanceStream(pAppearance, pOff, pFormObject, pPCB);

			// In buttonsview.cpp, gets the text depending on the appearance type and if it's empty,
			// uses the normal text.
			string strText = null;
			FormObject pIcon = null;
			switch (pAppearance)
			{
				case AnnotationWidget.AppearanceStreamEnu.Normal:
					{
						strText = m_oWidget.CaptionNormal;
						pIcon = m_oWidget.IconNormal;
						break;
					}
				case AnnotationWidget.AppearanceStreamEnu.Down:
					{
						strText = m_oWidget.CaptionDown;
						// Product specific caption fallback.  Not part of the spec.
						if (string.IsNullOrEmpty(strText))
							strText = m_oWidget.CaptionNormal;

						pIcon = m_oWidget.IconDown;
						// Product specific icon estimation if text wasn't supplied and the widget had
						// the standard TextHighlight.Push setting only.
						if (pIcon == null && strText == m_oWidget.CaptionNormal &&
							m_oWidget.HightlightMode == AnnotationWidget.HighlightingModeEnu.Push)
						{
							pIcon = m_oWidget.IconNormal;
						}
						break;
					}
				case AnnotationWidget.AppearanceStreamEnu.Rollover:
					{
						strText = m_oWidget.CaptionRollover;
						if (string.IsNullOrEmpty(strText))
							strText = m_oWidget.CaptionNormal;
						pIcon = m_oWidget.IconRollover;
						break;
					}
			}

			// Creating the Character list and the Icon.
			HashSet<char> charList = null;
			// Each character is collected once so the font item can include the glyphs the caption
			// needs.
			if (strText != null)
			{
				charList = new HashSet<char>();
				foreach (char c in strText)
				{
					if (!charList.Contains(c))
						charList.Add(c);
				}
			}

			FontItem.PDFFontItem fontItem = m_oWidget.GetFontItem(pFormObject, Standard14.Standard14Enu.Helvetica, charList);
			string fontName = m_oWidget.TextTypeFace;
			// Without a font name no caption or icon content is written, and the base box is
			// returned unchanged.
			if (!string.IsNullOrEmpty(fontName))
			{
				// HACK!!!!
				// Replacing rect, why?
				if (croppedBox.IsEmpty)
					croppedBox = m_oWidget.RotateRectangle(new RectangleF(0, 0, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height), m_oWidget.Orientation + SupplementatRotation);
				pPCB.BeginMarkedContent(FIELD_TX);
				pFormObject.SetResource("Text");
				RectangleF clippingRect = croppedBox;
				// A visible border is excluded from the clip so content cannot paint over it.
				if (!Annotation.IsColorTransparent(m_oWidget.BorderColor))
					clippingRect.Inflate(-m_oWidget.BorderWidth, -m_oWidget.BorderWidth);

				// Clipping the rectangle to 
				pPCB.Rectangle(clippingRect);
				pPCB.Clip();
				// I added this voodoo noop to stop Acrobat/Reader and Foxit/CW,
				// because the clipping a graphics path seems to continue
				// the clipping area after the draw into procsets is complete.  So we end up
				// with only part of the buttons showing.
				pPCB.Noop();

				// Not sure but instinct says I should offset the button
				// here when it's in the Down mode, and when widget is Beveled, Inset.
				if (pAppearance == AnnotationWidget.AppearanceStreamEnu.Down && m_oWidget.HightlightMode == AnnotationWidget.HighlightingModeEnu.Push && m_oWidget.BorderStyle != AnnotationWidget.BorderStyleEnu.Beveled)
				{
					// Wasn't able to find a ground truth, but offsetting slightly is a nicer effect than offsetting the full amount, plus it makes more sense at low border widths.
					float offset = m_oWidget.BorderWidth;
					// The press offset is at least 1 unit, so buttons with a thin or zero border
					// still visibly move down and right.
					if (offset < 1)
						offset = 1;
					pPCB.TransformMatrix(1, 0, 0, 1, (float)(offset), (float)(-offset));
				}

				// Determine justification
				ButtonTextJustificationEnu justification = ButtonTextJustificationEnu.Center;
				// Compute font size
				float padding = Math.Max(2.0f, m_oWidget.BorderWidth * 2);
				// Unless the icon is set to ignore the borders, both caption and icon are inset by
				// twice the padding. A border of 3 gives padding 6 and an inset of 12.
				float iconPadding = m_oWidget.IconDesregardBorders ? 0 : padding * 2;

				float maxHeight = fontItem.BBoxUpperRightY - fontItem.BBoxLowerLeftY;
				float maxHeightInTextSpace = maxHeight / 1000f;
				// The descent is negative in font metrics, so this raises the baseline above the
				// box bottom by the descent times the font size.
				float textSpaceToPdfSpaceY = -fontItem.Descent / 1000f;

				float fontSize = m_oWidget.FontSizeRaw;

				float tetraLength = 0f;
				if (strText != null)
				{
					for (int i = 0; i < strText.Length; i++)
					{
						char c = strText[i];
						tetraLength += fontItem.Font.GetWidthFromWindows(c);
					}
				}

				// A null caption hides the text, but an empty one still takes the text path with a
				// width of 0.
				bool bShowText = strText != null;

				RectangleF textBox = new RectangleF(croppedBox.X + iconPadding, croppedBox.Y + iconPadding, croppedBox.Width - 2 * iconPadding, croppedBox.Height - 2 * iconPadding);

				RectangleF iconBox = RectangleF.Empty;

				// If an icon was set, position and clip it.
				if (pIcon != null)
				{
					// Add an external XObject for icons.
					string strIconName = pFormObject.Resource("XObject", pIcon.ID);
					// The icon form is registered as an XObject resource named FRM only when it is
					// not already referenced.
					if (string.IsNullOrEmpty(strIconName))
					{
						strIconName = "FRM";
						pFormObject.SetResource("XObject", strIconName, pIcon.ID);
					}

					switch (m_oWidget.PushbuttonLayoutMode)
					{
						case AnnotationWidget.PushbuttonLayoutModeEnu.NoIcon:
							{
								pIcon = null;
								justification = ButtonTextJustificationEnu.Center;
								break;
							}
						case AnnotationWidget.PushbuttonLayoutModeEnu.NoCaption:
							{
								bShowText = false;
								iconBox = textBox;
								break;
							}
						case AnnotationWidget.PushbuttonLayoutModeEnu.CaptionAboveIcon:
							{
								if (bShowText)
								{
									justification = ButtonTextJustificationEnu.Top;

									// if the font size is auto-fit, make sure it won't be too big.
									float height;
									if (PDFUtil.CompareFloat(fontSize, 0))
									{
										// When auto-sizing, the caption takes a third of the
										// height. If that would give a font size below 4, the band
										// grows to fit size 4 and the icon gets the rest.
										height = (croppedBox.Height - iconPadding * 2) / 3f;
										float xFactor = textBox.Width / tetraLength;
										float yFactor = height / maxHeightInTextSpace;
										float resultingFontSize = Math.Min(xFactor, yFactor);
										if (resultingFontSize < 4)
											height = 4 * maxHeightInTextSpace;
									}
									else
									{
										height = maxHeightInTextSpace * fontSize;
									}
									textBox = new RectangleF(textBox.X, textBox.Y + textBox.Height - height, textBox.Width, height);
									iconBox = new RectangleF(textBox.X, croppedBox.Y + iconPadding, textBox.Width, croppedBox.Height - iconPadding * 2 - height);
								}
								else iconBox = textBox;
								break;
							}
						case AnnotationWidget.PushbuttonLayoutModeEnu.CaptionBelowIcon:
							{
								if (bShowText)
								{
									justification = ButtonTextJustificationEnu.Bottom;

									float height;
									if (PDFUtil.CompareFloat(fontSize, 0))
									{
										height = (croppedBox.Height - iconPadding * 2) / 3f;
										float xFactor = textBox.Width / tetraLength;
										float yFactor = height / maxHeightInTextSpace;
										float resultingFontSize = Math.Min(xFactor, yFactor);
										if (resultingFontSize < 4)
											height = 4 * maxHeightInTextSpace;
									}
									else
									{
										height = maxHeightInTextSpace * fontSize;
									}
									textBox = new RectangleF(textBox.X, textBox.Y, textBox.Width, height);
									iconBox = new RectangleF(textBox.X, textBox.Y + height, textBox.Width, croppedBox.Height - iconPadding * 2 - height);
								}
								else iconBox = textBox;
								break;
							}
						case AnnotationWidget.PushbuttonLayoutModeEnu.CaptionLeftOfIcon:
							{
								if (bShowText)
								{
									justification = ButtonTextJustificationEnu.Left;

									float xBorderlessAuto = iconPadding;
									float width;
									if (PDFUtil.CompareFloat(fontSize, 0))
									{
										width = (croppedBox.Width - iconPadding * 2) / 3f;
										float xFactor = width / tetraLength;
										float yFactor = textBox.Height / maxHeightInTextSpace;
										float resultingFontSize = Math.Min(xFactor, yFactor);
										if (resultingFontSize < 4)
											width = 4 * tetraLength;
									}
									else
									{
										width = tetraLength * fontSize;
									}

									// Left placement starts at iconPadding, without croppedBox.X.
									textBox = new RectangleF(xBorderlessAuto, textBox.Y, width, textBox.Height);
									iconBox = new RectangleF(xBorderlessAuto + width, textBox.Y, croppedBox.Width - iconPadding - xBorderlessAuto - width, textBox.Height);
								}
								else iconBox = textBox;

								break;
							}
						case AnnotationWidget.PushbuttonLayoutModeEnu.CaptionRightOfIcon:
							{
								if (bShowText)
								{
									justification = ButtonTextJustificationEnu.Right;

									float xBorderless; // The X location for where the border could go.
									float width;
									if (PDFUtil.CompareFloat(fontSize, 0))
									{
										// The caption starts two thirds of the way across the
										// inner width. If it has to widen to fit size 4, it grows
										// leftward so its right edge stays fixed.
										xBorderless = ((croppedBox.Width - iconPadding * 2) * 0.66666666666f) + iconPadding + croppedBox.X;
										width = (croppedBox.Width - iconPadding * 2) / 3f;
										float xFactor = width / tetraLength;
										float yFactor = textBox.Height / maxHeightInTextSpace;
										float resultingFontSize = Math.Min(xFactor, yFactor);
										if (resultingFontSize < 4)
										{
											float widthByFont = 4 * tetraLength;
											float adjustment = widthByFont - width;
											width = widthByFont;
											xBorderless -= adjustment;
										}
									}
									else
									{
										width = tetraLength * fontSize;
										xBorderless = croppedBox.Right - iconPadding - width;
									}

									textBox = new RectangleF(xBorderless, textBox.Y, width, textBox.Height);
									iconBox = new RectangleF(iconPadding, textBox.Y, xBorderless - iconPadding, textBox.Height);
								}
								else iconBox = textBox;
								break;
							}
						case AnnotationWidget.PushbuttonLayoutModeEnu.CaptionOverlaydOnIcon:
							{
								justification = ButtonTextJustificationEnu.Center;
								iconBox = textBox;
								break;
							}
					}

					// Icons are skipped when the box is practically empty. A width or height of
					// 0.003 or less cannot hold a visible icon.
					if (pIcon != null && iconBox.Width > 0.003f && iconBox.Height > 0.003f)
					{
						pPCB.Push();

						// Clip the icon box.
						pPCB.Rectangle(iconBox);
						pPCB.Clip();
						// I added this voodoo noop to stop Acrobat/Reader and Foxit/CW,
						// because the clipping a graphics path seems to continue
						// the clipping area after the draw into procsets is complete.  So we end up
						// with only part of the buttons showing.
						pPCB.Noop();

						// Work out the icon's properties.
						float iconWidth = pIcon.BBox.Width;
						float iconHeight = pIcon.BBox.Height;
						float rotation;
						if (GraphicUtil.MatrixDecompose(pIcon.Matrix, out rotation))
						{
							// Consider an icon created for all orientations, when the
							// AP's matrixed is rotated, swap height and width.
							if (PDFNumber.FinalCompareFloat(rotation, 90f) == 0 || PDFNumber.FinalCompareFloat(rotation, 270f) == 0)
							{
								float iconSwap = iconWidth;
								iconWidth = iconHeight;
								iconHeight = iconSwap;
							}
						}

						// Determine how to draw the appearance for the icon.
						bool bDraw = true;
						switch (m_oWidget.PushbuttonIconFitMode)
						{
							case AnnotationWidget.PushbuttonIconFitModeEnu.AlwaysScale:
								bDraw = true;
								break;
							case AnnotationWidget.PushbuttonIconFitModeEnu.ScaleWhenIconBigger:
								{
									// Scale when the icon is bigger if either side overflows.
									// Scale when it is smaller only if both sides fit.
									bDraw = iconWidth > iconBox.Width || iconHeight > iconBox.Height;
									break;
								}
							case AnnotationWidget.PushbuttonIconFitModeEnu.ScaleWhenIconSmaller:
								{
									bDraw = iconWidth < iconBox.Width && iconHeight < iconBox.Height;
									break;
								}
							case AnnotationWidget.PushbuttonIconFitModeEnu.NeverScale:
								bDraw = false;
								break;
						}

						float x_scale = 1f;
						float y_scale = 1f;
						float drawingOriginX = iconBox.Width / 2 + iconBox.X;
						float drawingOriginY = iconBox.Height / 2 + iconBox.Y;

						// Determine scaling factors per axis.
						if (bDraw)
						{
							x_scale = iconBox.Width / iconWidth;
							y_scale = iconBox.Height / iconHeight;
							switch (m_oWidget.PushbuttonIconScalingMode)
							{
								case AnnotationWidget.PushbuttonIconScalingModeEnu.Proportional:
									{
										// HACK: Ignoring the Icon border buffer for now.  Need to figure
										// out how this works.
										x_scale = y_scale = Math.Min(x_scale, y_scale);

										// Scaling factors are same now so fractionTranslationX is no longer needed.
										float newIconBoxMinX = x_scale * iconWidth / 2 + iconBox.X;
										float newIconBoxMaxX = iconBox.Width - x_scale * iconWidth / 2 + iconBox.X;
										float newIconBoxMinY = y_scale * iconHeight / 2 + iconBox.Y;
										float newIconBoxMaxY = iconBox.Height - y_scale * iconHeight / 2 + iconBox.Y;

										drawingOriginX = newIconBoxMinX + ((newIconBoxMaxX - newIconBoxMinX) * m_oWidget.IconProportionFractionLeft);
										drawingOriginY = newIconBoxMinY + ((newIconBoxMaxY - newIconBoxMinY) * m_oWidget.IconProportionFractionBottom);
										break;
									}
							}
						}

						// Doing the 'draw' operator now, shifted by the scaled bbox centre as the
						// icon's matrix places it (zero for icons centred on their origin).
						PointF[] iconCentre = { new PointF(pIcon.BBox.X + pIcon.BBox.Width / 2f, pIcon.BBox.Y + pIcon.BBox.Height / 2f) };
						pIcon.Matrix.TransformPoints(iconCentre);
						pPCB.TransformMatrix(x_scale, 0f, 0f, y_scale, drawingOriginX - x_scale * iconCentre[0].X, drawingOriginY - y_scale * iconCentre[0].Y);
						pPCB.Do(strIconName);
						pPCB.Pop();
					}
				}

				// Draw the caption text.
				if (bShowText)
				{
					pPCB.BeginText();

					if (PDFUtil.CompareFloat(fontSize, 0))
					{
						float xFactor = textBox.Width / tetraLength;
						float yFactor = textBox.Height / maxHeightInTextSpace;
						fontSize = Math.Min(xFactor, yFactor);
						// Auto size never goes below 4, even if the text then overflows its box.
						if (fontSize <= 4)
							fontSize = 4;
					}

					float tx, ty;

					switch (justification)
					{
						case ButtonTextJustificationEnu.Left:
							{
								// Left and Center use the same Y value.
								tx = textBox.X;
								ty = ((textBox.Height - maxHeightInTextSpace * fontSize) / 2f) + (textSpaceToPdfSpaceY * fontSize) + textBox.Y;
								break;
							}
						case ButtonTextJustificationEnu.Right:
							{
								tx = textBox.X + textBox.Width - tetraLength * fontSize;
								ty = ((textBox.Height - maxHeightInTextSpace * fontSize) / 2f) + (textSpaceToPdfSpaceY * fontSize) + textBox.Y;
								break;
							}
						case ButtonTextJustificationEnu.Top:
							{
								// Left and Center use the same Y value.
								tx = ((textBox.Width - tetraLength * fontSize) / 2f) + textBox.X;
								ty = textBox.Y + textBox.Height - (maxHeightInTextSpace * fontSize) + (textSpaceToPdfSpaceY * fontSize);
								break;
							}
						case ButtonTextJustificationEnu.Bottom:
							{
								tx = ((textBox.Width - tetraLength * fontSize) / 2f) + textBox.X;
								ty = textBox.Y + (textSpaceToPdfSpaceY * fontSize);
								break;
							}
						case ButtonTextJustificationEnu.Center:
						default:
							{
								// Left and Center use the same Y value.
								tx = ((textBox.Width - tetraLength * fontSize) / 2f) + textBox.X;
								ty = ((textBox.Height - maxHeightInTextSpace * fontSize) / 2f) + (textSpaceToPdfSpaceY * fontSize) + textBox.Y;
								break;
							}
					}
					pPCB.SetTextFont(fontName, fontSize);
					pPCB.SetFillRGB(m_oWidget.TextColor);
					pPCB.TextStartLine(tx, ty);
					// The caption is encoded with the same font item whose glyph set was built
					// from charList above.
					pPCB.TextShow(fontItem.EncodeStringForContentStream(strText));
					pPCB.EndText();
				}

				pPCB.EndMarkedContent();
			}

			return croppedBox;
		}
		#endregion

		#region GetFDFData
		/// <summary>
		/// Get information about this form field needed for an FDF
		/// </summary>
		/// <param name="pFDFDocument"></param>
		/// <param name="pField"></param>
		/// <param name="pAddKids"></param>
		/// <returns></returns>
		internal override bool GetFDFData(FDF.FDFDocument pFDFDocument, PDFDictionary pField, bool pAddKids)
		{
			// Push buttons hold no value, so they add nothing to FDF data.
			return false;
		}
		#endregion
	}
}
