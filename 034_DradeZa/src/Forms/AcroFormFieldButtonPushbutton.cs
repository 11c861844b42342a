/*
 * Implements the push-button form field: space bar or Enter runs the widget's click action unless
 * the field is read-only, and the rest of the class produces how the button looks.
 * BuildApperanceStream writes a content stream for the normal, down or rollover state, laying out
 * the caption and icon that state selects with fallbacks to the normal caption. Draw paints the
 * caption straight onto the graphics when the form's NeedAppearances flag is set, and overlays an
 * invert or outline highlight while the button is down. MoveFieldToGroup rewires the field tree so
 * the button becomes a kid of a same-named group field, and RemoveFromParent prunes parents left
 * with no kids.
 */
using System;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;

using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.FDF;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

#pragma warning disable CS1591

namespace DradeZa.Forms
{
	public class AcroFormFieldButtonPushbutton : AcroFormFieldButton
	{
		
		internal AcroFormFieldButtonPushbutton(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent,
			AcroFormField.FormFieldFlagsEnum pFlags) :
			base(pDoc, pAcroForm, pDict, pParent, pFlags)
		{
			// Marks the field as a button and starts the kid list empty rather than null.
			m_sFT = FIELD_BTN;
			m_oKids = new System.Collections.Generic.List<AcroFormField>();
		}
		
		
		/// <summary>
		/// Space bar and Enter both route to Push, so they behave the same.
		/// </summary>
		public override void OnSpaceBarKey()
		{
			Push();
		}
		
		
		public override void OnEnterKey()
		{
			Push();
		}
		
		
		private void Push()
		{
			// Read-only buttons ignore the key; otherwise the click action runs with no JavaScript
			// event object.
			if(ReadOnly) return;
			m_oDoc.Documents.DoAction(m_oWidget.ActionClick, (JavaScriptEvent)null);
		}
		
		
		protected override void Parse()
		{
			base.Parse();
		}

		// ---------------------------------------------------------
		// Drawing

		internal override bool RequireAppearanceStream
		{
			// A push button always needs a normal appearance stream, whatever its caption or icon.
			get { return true; }
		}
		
		internal override bool RequireAppearanceStreamDown
		{
			get
			{
				// A down stream is needed for its own caption or icon, and also in Push mode
				// because BuildApperanceStream then shifts the content to look pressed.
				return  !string.IsNullOrEmpty(m_oWidget.CaptionDown) ||
					m_oWidget.IconDown != null ||
					m_oWidget.HightlightMode == AnnotationWidget.HighlightingModeEnu.Push;
			}
		}
		
		internal override bool RequireAppearanceStreamRollover
		{
			// Without a rollover caption or icon no rollover stream is requested, so the normal
			// one serves.
			get { return !string.IsNullOrEmpty(m_oWidget.CaptionRollover) || m_oWidget.IconRollover != null; }
		}
		
		internal override bool ForceNewAppearanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, string pKey, string pASKey)
		{
			// Picks the icon for the requested state; it stays null for any other state, which
			// leaves the decision to the base class.
			FormObject o = null;
			switch(pAppearance)
			{
				case AnnotationWidget.AppearanceStreamEnu.Normal:
					o = m_oWidget.IconNormal;
					break;
				case AnnotationWidget.AppearanceStreamEnu.Down:
					o = m_oWidget.IconDown;
					break;
				case AnnotationWidget.AppearanceStreamEnu.Rollover:
					o = m_oWidget.IconRollover;
					break;
			}

			if(o != null)
			{
				bool dummy;
				var w = m_oWidget.GetAppearanceStream(out dummy, pKey, pASKey, true);
				var cfo = w?.FormObject;
				// If the current appearance stream's form object is the icon object itself (same
				// xref), a new stream is forced so the appearance is separate from the icon it
				// draws with Do.
				if(cfo != null && cfo.PDFXRefPtr.Equals(o.PDFXRefPtr))
					return true;
			}
			
			return base.ForceNewAppearanceStream(pAppearance, pKey, pASKey);
		}

		internal override bool IsHighlight(APDFGraphics pGraphics)
		{
			// Push buttons never report a highlight; the down-state look is painted by Draw
			// instead.
			return false;
		}

		/// <summary>
		/// Detaches field from its parent's kids; returns true only when it was found there, and
		/// only then clears its Parent. A parent left with no kids is removed as well, from the
		/// form if top-level, else recursively. Example: field is the sole kid of B, B the sole kid
		/// of top-level A: field leaves B, B leaves A, and the form deletes A.
		/// </summary>
		protected bool RemoveFromParent(AcroFormField field, AcroForm acroform)
		{
			var ret = false;
			if(field.Parent == null) return false;
			int max = field.Parent.Kids.Count;
			for(int i = 0; i < max; i++)
			{
				if(field.Parent.Kids[i] == field)
				{
					ret = true;
					field.Parent.DeleteChild(field);
					break;
				}
			}

			// This pruning runs even when field was not among the kids.
			if(field.Parent.Kids == null || field.Parent.Kids.Count == 0)
			{
				if(field.Parent.Parent == null)
				{
					acroform.DeleteField(field.Parent);
				}
				else
				{
					RemoveFromParent(field.Parent, acroform);
				}
			}

			if(ret)
			{
				field.Parent = null;
			}

			return ret;
		}

		/// <summary>
		/// Moves this button under a field named groupName. Returns false for a null form, an
		/// existing group of another field type, or when this button is that group.
		/// widgetRebuildCount rises only in the branch that creates a new group for a button that
		/// has siblings.
		/// </summary>
		public override bool MoveFieldToGroup(AcroForm acroform, string groupName, out int widgetRebuildCount)
		{
			widgetRebuildCount = 0;
			if(acroform == null) return false;
			 
			bool ret = false;

			AcroFormField groupField = null;
			groupField = GetGroupField(acroform.Fields, groupName);
			if(groupField != null && this.GetType() != groupField.GetType())
			{
				return false;
			}

			if(this == groupField) return false;

			try
			{
				// No group of that name exists: what happens depends on where this button
				// currently sits.
				if(groupField == null)
				{
					// The parent is a different kind of field, so the button leaves it and becomes
					// a top-level field named groupName.
					if(this.Parent != null && this.GetType() != this.Parent.GetType())
					{
						RemoveFromParent(this, acroform);
						acroform.AddField(this);
						this.NameFull = groupName;
						this.NamePartial = groupName;
						this.Rebuild();
						ret = true;
					}
					else if(this.Parent == null)
					{
						// Already top-level: only the names change.
						NameFull = groupName;
						NamePartial = groupName;
						Rebuild();
						ret = true;
					}
					else if(this.Parent.Kids.Count == 1)
					{
						// Sole kid of a same-type parent: the parent is renamed to the group, and
						// the kid drops its partial name so its full name comes from the parent.
						Parent.NameFull = groupName;
						Parent.NamePartial = groupName;
						NameFull = groupName;
						NamePartial = null;
						Parent.Rebuild();
						ret = true;
					}
					else
					{
						// The button has siblings: it is detached and placed under a newly created
						// push-button group field on its widget's page.
						RemoveFromParent(this, acroform);

						groupField = acroform.AddPushButtonGroupField(this.Widget.Page, groupName, 65536);
						groupField.AddChild(this);

						// Make the widget this is currently on a child so we select it
						m_oDoc.Edit(m_oDict.PDFXRefPtr);
						// The kid points at the group through /Parent and loses its own Ff and FT
						// entries, which a PDF kid inherits from its parent.
						m_oDict["Parent"] = groupField.Dict.PDFXRefPtr;
						m_oDict.Remove("Ff");
						m_oDict.Remove("FT");

						this.Parent = groupField;
						groupField.Rebuild();
						// The format action is cleared, and the widget is edited and rebuilt so
						// the page shows the new arrangement.
						ActionFieldFormat = null;
						NameFull = groupName;
						Rebuild();

						Widget.Edit();
						Widget.Rebuild();
						widgetRebuildCount += 1;
						ret = true;
					}
				}
				else
				{
					// A group exists. If that group has its own widget it is a terminal button, so
					// it is first wrapped in a new group field with the same flags and alternate
					// name.
					RemoveFromParent(this, acroform);
					if(groupField.Widget != null)
					{
						RemoveFromParent(groupField, acroform);
						acroform.DeleteField(groupField);

						var newGroupField = acroform.AddPushButtonGroupField(Widget.Page, groupName, (int)groupField.Flags);
						newGroupField.AddChild(groupField);
						newGroupField.NameAlternate = groupField.NameAlternate;

						// Make the widget this is currently on a child so we select it
						m_oDoc.Edit(groupField.Dict.PDFXRefPtr);
						// The old group becomes a kid of the new one, rewired the same way:
						// /Parent set, Ff and FT removed, flags copied across.
						groupField.Dict["Parent"] = newGroupField.Dict.PDFXRefPtr;
						groupField.Dict.Remove("Ff");
						groupField.Flags = newGroupField.Flags;
						groupField.Dict.Remove("FT");

						// this is the "empty" widget that needs to have proper dictionaries etc
						m_oDoc.Edit(newGroupField.Dict.PDFXRefPtr);
						// With no partial name, the old group's full name comes from the new
						// parent.
						groupField.NamePartial = null;

						groupField.Parent = newGroupField;
						groupField.Rebuild();

						groupField = newGroupField;
					}
					// This button joins the group and is deleted as a top-level field of the form.
					groupField.AddChild(this);
					acroform.DeleteField(this);

					// Make the widget this is currently on a child so we select it
					m_oDoc.Edit(m_oDict.PDFXRefPtr);
					m_oDict["Parent"] = groupField.Dict.PDFXRefPtr;
					m_oDict.Remove("Ff");
					// Flags are copied from the group after Ff is removed, so the field agrees
					// with its new parent.
					this.Flags = groupField.Flags;
					m_oDict.Remove("FT");

					NamePartial = null;
					NameFull = groupField.NameFull;
					NameAlternate = groupField.NameAlternate;

					this.Parent = groupField;
					groupField.Rebuild();

					// Every kid is rebuilt so all siblings reflect the shared parent.
					foreach(var field in groupField.Kids)
					{
						field.Rebuild();
					}
					ret = true;
				}
			}
			finally
			{
				ret = true;
			}
			return ret;
		}

		
		internal override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pDim)
		{
			// Nothing extra is painted unless the base draw succeeded.
			var ret = base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pDim);
			if(ret)
			{
				string caption = null;
				bool down = false;
				switch(m_oWidget.AnnotationState)
				{
					case Annotation.AnnotationStateEnu.Down:
						down = true;
						caption = m_oWidget.CaptionDown;
						break;
					case Annotation.AnnotationStateEnu.Rollover:
						caption = m_oWidget.CaptionRollover;
						break;
				}
				// Down and rollover fall back to the normal caption when their own is null or
				// empty.
				if(string.IsNullOrEmpty(caption))
					caption = m_oWidget.CaptionNormal;

				// The caption is painted here only when the form asks for appearances to be
				// regenerated.
				if(!string.IsNullOrEmpty(caption) &&
					m_oDoc.DocCatalog.AcroForm.NeedAppearances)
				{
					var supplementalRotation = m_oWidget.Orientation + SupplementatRotation;
					var m = g.Transform;

					var rect = m_oWidget.Rect;
					var center = GraphicUtil.FindCenter(m_oWidget.Rect);
					var w = rect.Width;
					var h = rect.Height;
					int rotation = supplementalRotation % 360;
					// At 90 or 270 degrees the layout box swaps width and height: a 100x20 widget
					// rotated 90 is laid out as 20x100.
					if(rotation == 90 || rotation == 270)
					{
						var t = w;
						w = h;
						h = t;
					}

					var rectLocal = new BBRectangleF(center.X - w / 2, center.Y - h / 2, w, h);
					var ml = BBMatrix.Identity;
					ml.RotateAt(supplementalRotation, center);
					// The flip maps y to 2*center.Y - y, mirroring the rotated space about the
					// widget centre.
					ml.MultiplyPrepend(new BBMatrix(1, 0, 0, -1, 0, 2 * center.Y)); // flip about center.Y
					g.MultiplyTransform(ml);

					// The inset is twice the border width and at least 2: width 1 gives 2, width 3
					// gives 6.
					var borderwidth = Math.Max(m_oWidget.BorderWidth * 2, 2);
					var fontItem = m_oWidget.FontItem;
					if(fontItem == null)
						fontItem = PDFFactory.Worker.GetFontCache().GetStandard14FromDeprecatedResourceName(m_oWidget.FontResource);
					// The font bounding-box height is in thousandths of a unit, so dividing by
					// 1000 gives the line height at size 1.
					var upper_to_lower = fontItem.BBoxUpperRightY - fontItem.BBoxLowerLeftY;
					var height = upper_to_lower / 1000.0f;
					// Descent is a fraction of 1000 units, as in BuildApperanceStream, so the two
					// baselines match.
					var descent = -fontItem.Descent / 1000.0f;

					// The summed glyph widths act as the caption width at size 1, since every use
					// multiplies them by fontSizeRaw.
					var fieldWidth = 0.0f;
					foreach(var c in caption)
					{
						fieldWidth += fontItem.Font.GetWidthFromWindows(c);
					}

					var fontSizeRaw = m_oWidget.FontSizeRaw;
					if(BBMath.IsZero(fontSizeRaw))
					{
						// A zero size means auto: the largest size fitting inside the inset box.
						// Example: a 100x20 box, inset 2, width 2.4 and height 1.2 give
						// min(96/2.4, 16/1.2) = about 13.3.
						fontSizeRaw = Math.Min((rectLocal.Width - borderwidth * 2) / fieldWidth, (rectLocal.Height - borderwidth * 2) / height);
					}

					// The padding centres the scaled caption inside the inset box; padding_y also
					// lifts the baseline by the scaled descent.
					var padding_x = (rectLocal.Width - borderwidth * 2 - fieldWidth * fontSizeRaw) / 2 + borderwidth;
					var padding_y = (rectLocal.Height - borderwidth * 2 - height * fontSizeRaw) / 2 + descent * fontSizeRaw + borderwidth;

					// The origin is measured from the box's far Y edge because of the flip above.
					g.TranslateTransform(rectLocal.X + padding_x, rectLocal.Y + rectLocal.Height - padding_y);
					g.ScaleTransform(fontSizeRaw, fontSizeRaw);

					using(var f = g.CreateBrush(m_oWidget.TextColor))
					{
						// The size is scaled by ScaleTransform and passed to the renderer only as
						// a truncated integer.
						FontRenderer.DrawString(g, fontItem.Font, f, caption, (int)fontSizeRaw);
					}

					// Restores the transform captured before the rotation, flip, translate and
					// scale.
					g.Transform = m;
				}

				if(down)
				{
					switch(m_oWidget.HightlightMode)
					{
						case AnnotationWidget.HighlightingModeEnu.Invert:
							g.EnableBlendMode();
							var t = g.BlendMode;
							// Near-white backgrounds (within 32 of white) get a half-transparent
							// gray fill; other colours are inverted by filling white in Difference
							// blend mode.
							if(AColorSpace.CloseTo(m_oWidget.BackgroundColor, BBColor.White, 32))
							{
								using(var p = g.CreateBrush(BBColor.FromArgb(128, BBColor.Gray)))
								{
									g.FillRectangle(p, m_oWidget.Rect);
								}
							}
							else
							{
								g.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Difference;
								using(var p = g.CreateBrush(PDFColors.White))
								{
									g.FillRectangle(p, m_oWidget.Rect);
								}
							}
							// Puts back the blend mode read before the fill.
							g.BlendMode = t;
							break;
						case AnnotationWidget.HighlightingModeEnu.Outline:
							g.EnableBlendMode();
							var t2 = g.BlendMode;
							PDFGraphicsTypes.IPDFPen p2 = null;
							if(AColorSpace.CloseTo(m_oWidget.BackgroundColor, BBColor.White, 32))
							{
								p2 = g.CreatePen(BBColor.FromArgb(128, BBColor.Gray), 2);
							}
							else
							{
								g.BlendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Difference;
								p2 = g.CreatePen(BBColor.White, 2);
							}
							var r = m_oWidget.Rect;
							// Insetting by 1 keeps the 2-wide pen stroke inside the widget
							// rectangle.
							r.Inflate(-1, -1);
							g.DrawRectangle(p2, r);
							// The pen is disposed by hand here rather than with a using block.
							p2.Dispose();
							g.BlendMode = t2;

							break;
					} //end switch
				}
			}
			return ret;
		}
		
		
		internal override BBRectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, 
															bool pOff,
															FormObject pFormObject, 
															PDFContentBuilder pPCB)
		{
			// The base class writes the background and border and returns the rectangle that
			// caption and icon are laid out in.
			var rectNotional = base.BuildApperanceStream(pAppearance, pOff, pFormObject, pPCB);

			string caption = null;
			FormObject icon = null;
			switch(pAppearance)
			{
				case AnnotationWidget.AppearanceStreamEnu.Normal:
				{
					caption = m_oWidget.CaptionNormal;
					icon = m_oWidget.IconNormal;
				}
				break;
				case AnnotationWidget.AppearanceStreamEnu.Down:
				{
					caption = m_oWidget.CaptionDown;
					if(string.IsNullOrEmpty(caption))
					{
						caption = m_oWidget.CaptionNormal;
					}
					// In Push mode the down state borrows the normal icon when it has no icon of
					// its own and shows the normal caption, so the pressed look is the normal
					// content shifted.
					icon = m_oWidget.IconDown;
					if(icon == null && 
						caption == m_oWidget.CaptionNormal && 
						m_oWidget.HightlightMode == AnnotationWidget.HighlightingModeEnu.Push)
					{
						icon = m_oWidget.IconNormal;
					}
				}
				break;
				case AnnotationWidget.AppearanceStreamEnu.Rollover:
				{
					caption = m_oWidget.CaptionRollover;
					if(string.IsNullOrEmpty(caption))
					{
						caption = m_oWidget.CaptionNormal;
					}
					icon = m_oWidget.IconRollover;
				}
				break;
			}

			System.Collections.Generic.HashSet<Char> specialChars = null;
			// The distinct caption characters are passed to the font lookup, which falls back to
			// Helvetica; a null caption passes a null set.
			if(caption != null)
			{
				specialChars = new System.Collections.Generic.HashSet<char>();
				foreach(var c in caption)
				{
					if(!specialChars.Contains(c))
					{
						specialChars.Add(c);
					}
				}
			}
			var fontItem = m_oWidget.GetPDFFontItem(pFormObject, Standard14.Standard14Enu.Helvetica, specialChars);

			var localResourceName = m_oWidget.FontResource;
			// Caption and icon are written only when the widget names a font resource; otherwise
			// only the base content remains.
			if(!string.IsNullOrEmpty(localResourceName))
			{
				// An empty base rectangle is replaced by the widget's size at the origin, rotated
				// by orientation plus the supplemental rotation.
				if(rectNotional.IsEmpty)
				{
					rectNotional = m_oWidget.RotateRectangle(new BBRectangleF(0, 0, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height),
															 m_oWidget.Orientation + SupplementatRotation);
				}
				pPCB.BeginMarkedContent(FIELD_TX);
				pFormObject.AddProcsetItem("Text");

				var rectIcon = rectNotional;
				var borderColor = m_oWidget.BorderColor;
				// Unless the border is transparent, the clip excludes the border so icon and
				// caption can't paint over it.
				if(!Annotation.IsColorTransparent(borderColor))
				{
					rectIcon.Inflate(-m_oWidget.BorderWidth, -m_oWidget.BorderWidth);
				}
				pPCB.Rectangle(rectIcon);
				pPCB.Clip();
				// The no-op ends the clipping path without painting it, as PDF requires after a
				// clip.
				pPCB.Noop();

				var textJustification = ButtonTextJustificationEnu.Center;

				var borderWidth = Math.Max(2, m_oWidget.BorderWidth * 2);
				// Icon padding is twice the border inset unless the icon ignores borders: border
				// width 1 gives an inset of 2 and padding of 4.
				var iconPadding = m_oWidget.IconDesregardBorders ? 0 : borderWidth * 2;

				var height = (fontItem.BBoxUpperRightY - fontItem.BBoxLowerLeftY) / 1000.0f;
				var descent = -fontItem.Descent / 1000.0f;
				var fontSizeRaw = m_oWidget.FontSizeRaw;
				var fieldWidth = 0.0f;
				if(caption != null)
				{
					foreach(var c in caption)
					{
						fieldWidth += fontItem.Font.GetWidthFromWindows(c);
					}
				}
				var fDrawCaption = caption != null;

				var rect = new BBRectangleF(
								rectNotional.X + iconPadding,
								rectNotional.Y + iconPadding,
								rectNotional.Width - 2 * iconPadding,
								rectNotional.Height - 2 * iconPadding);

				var rectIconDraw = BBRectangleF.Empty;

				// In Push mode the down state, unless beveled, is shifted right and down by the
				// border width, at least 1, to look pressed.
				if(pAppearance == AnnotationWidget.AppearanceStreamEnu.Down &&
					m_oWidget.HightlightMode == AnnotationWidget.HighlightingModeEnu.Push &&
					m_oWidget.BorderStyle != Annotation.BorderStyleEnu.Beveled)
				{
					var bw = m_oWidget.BorderWidth;
					if(bw < 1) bw = 1;

					pPCB.TransformMatrix(1, 0, 0, 1, bw, -bw);
				}

				if(icon != null)
				{
					// An icon already in the XObject resources keeps its name; otherwise it is
					// registered under FRM.
					var iconResourceName = pFormObject.FindResourceName("XObject", icon.PDFXRefPtr);
					if(string.IsNullOrEmpty(iconResourceName))
					{
						iconResourceName = "FRM";
						pFormObject.SetResourcePtr("XObject", iconResourceName, icon.PDFXRefPtr);
					}

					switch(m_oWidget.PushbuttonLayoutMode)
					{
						case AnnotationWidget.PushbuttonLayoutModeEnu.NoIcon:
						{
							// All they want is text!
							icon = null;
							textJustification = ButtonTextJustificationEnu.Center;
						}
						break;
						case AnnotationWidget.PushbuttonLayoutModeEnu.NoCaption:
						{
							// An icon buy no text!?  Well, let's give them everything they want...
							fDrawCaption = false;
							rectIconDraw = rect;
						}
						break;
						case AnnotationWidget.PushbuttonLayoutModeEnu.CaptionAboveIcon:
						{
							// Caption above icon: in auto size the caption band is a third of the
							// inner height. If the fitting size is under 4 the band becomes 4 line
							// heights: width 40 with caption width 20 fits only size 2, so with
							// height 1.2 the band becomes 4.8.
							if(fDrawCaption)
							{
								textJustification = ButtonTextJustificationEnu.Top;
								float captionHeight;
								if(BBMath.IsZero(fontSizeRaw))
								{
									captionHeight = (rectNotional.Height - iconPadding * 2) / 3;
									var s_widthfit = rect.Width / fieldWidth;
									var s_heightfit = captionHeight / height;
									var fit = Math.Min(s_widthfit, s_heightfit);
									if(fit < 4) // min text size
									{
										captionHeight = 4 * height;
									}
								}
								else
								{
									captionHeight = height * fontSizeRaw;
								}

								// The caption takes the top band and the icon the rest below it.
								rect = new BBRectangleF(rect.X, rect.Y + rect.Height - captionHeight, rect.Width, captionHeight);
								rectIconDraw = new BBRectangleF(rect.X, rectNotional.Y + iconPadding, rect.Width, rectNotional.Height - iconPadding * 2 - captionHeight);
							}
							else
							{
								rectIconDraw = rect;
							}
						}
						break;
						case AnnotationWidget.PushbuttonLayoutModeEnu.CaptionBelowIcon:
						{
							// Caption below icon mirrors the above case: the band sits at the
							// bottom and the icon above it.
							if(fDrawCaption)
							{
								textJustification = ButtonTextJustificationEnu.Bottom;
								float captionHeight;
								if(BBMath.IsZero(fontSizeRaw))
								{
									captionHeight = (rectNotional.Height - iconPadding * 2) / 3;
									var s_widthfit = rect.Width / fieldWidth;
									var s_heightfit = captionHeight / height;
									var fit = Math.Min(s_widthfit, s_heightfit);
									if(fit < 4) // min text size
									{
										captionHeight = 4 * height;
									}
								}
								else
								{
									captionHeight = height * fontSizeRaw;
								}

								rect = new BBRectangleF(rect.X, rect.Y, rect.Width, captionHeight);
								rectIconDraw = new BBRectangleF(rect.X, rect.Y + captionHeight, rect.Width, rectNotional.Height - iconPadding * 2 - captionHeight);
							}
							else
							{
								rectIconDraw = rect;
							}
						}
						break;
						case AnnotationWidget.PushbuttonLayoutModeEnu.CaptionLeftOfIcon:
						{
							// Caption left of icon: the band is a third of the inner width,
							// widened to 4 times the caption width when the fitting size is under
							// 4; the icon takes the rest on the right.
							if(fDrawCaption)
							{
								textJustification = ButtonTextJustificationEnu.Left;
								var captionLeft = iconPadding;
								float captionWidth;
								if(BBMath.IsZero(fontSizeRaw))
								{
									captionWidth = (rectNotional.Width - iconPadding * 2) / 3;
									var s_widthfit = captionWidth / fieldWidth;
									var s_heightfit = rect.Height / height;
									var fit = Math.Min(s_widthfit, s_heightfit);
									if(fit < 4) // min text size
									{
										captionWidth = 4 * fieldWidth;
									}
								}
								else
								{
									captionWidth = fieldWidth * fontSizeRaw;
								}

								rect = new BBRectangleF(captionLeft, rect.Y, captionWidth, rect.Height);
								rectIconDraw = new BBRectangleF(captionLeft + captionWidth, rect.Y, rectNotional.Width - iconPadding - captionLeft - captionWidth, rect.Height);
							}
							else
							{
								rectIconDraw = rect;
							}
						}
						break;
						case AnnotationWidget.PushbuttonLayoutModeEnu.CaptionRightOfIcon:
						{
							if(fDrawCaption)
							{
								textJustification = ButtonTextJustificationEnu.Right;
								float captionWidth;
								float captionLeft;
								if(BBMath.IsZero(fontSizeRaw))
								{
									// Caption right of icon starts two thirds across. When it must
									// grow to size 4 its left edge moves left by the growth: inner
									// width 90 at X 0 gives left 60 and width 30; caption width 10
									// fits only size 3, so width 40 and left 50.
									captionLeft = (rectNotional.Width - iconPadding * 2) * (2.0f / 3) + iconPadding + rectNotional.X;
									captionWidth = (rectNotional.Width - iconPadding * 2) / 3;
									var s_widthfit = captionWidth / fieldWidth;
									var s_heightfit = rect.Height / height;
									var fit = Math.Min(s_widthfit, s_heightfit);

									if(fit < 4) // min text size
									{
										var ft = 4 * fieldWidth;
										var delta = ft - captionWidth;
										captionWidth = ft;
										captionLeft -= delta;
									}
								}
								else
								{
									captionWidth = fieldWidth * fontSizeRaw;
									captionLeft = rectNotional.Right - iconPadding - captionWidth;
								}

								rect = new BBRectangleF(captionLeft, rect.Y, captionWidth, rect.Height);
								rectIconDraw = new BBRectangleF(iconPadding, rect.Y, captionLeft - iconPadding, rect.Height);
							}
							else
							{
								rectIconDraw = rect;
							}
						}
						break;
						case AnnotationWidget.PushbuttonLayoutModeEnu.CaptionOverlaydOnIcon:
						{
							// Overlay: the icon fills the whole box and the caption is centred
							// over it.
							textJustification = ButtonTextJustificationEnu.Center;
							rectIconDraw = rect;
						}
						break;
					}

					// Icon boxes 0.003 or narrower in either direction are skipped, so nothing is
					// drawn into a degenerate box.
					if(icon != null && rectIconDraw.Width > 0.003f && rectIconDraw.Height > 0.003f)
					{
						pPCB.Push();
						pPCB.Rectangle(rectIconDraw);
						pPCB.Clip();
						pPCB.Noop();

						var iconWidth = icon.BBox.Width;
						var iconHeight = icon.BBox.Height;
						// When the icon's own matrix rotates by 90 or 270 degrees its width and
						// height swap for fitting.
						if(GraphicUtil.MatrixDecompose(icon.Matrix, out var r))
						{
							if(BBMath.Compare(r, 90) == 0 || BBMath.Compare(r, 270) == 0)
							{
								var temp = iconWidth;
								iconWidth = iconHeight;
								iconHeight = temp;
							}
						}

						bool fScaleToFit = true;
						switch(m_oWidget.PushbuttonIconFitMode)
						{
							case AnnotationWidget.PushbuttonIconFitModeEnu.AlwaysScale:
								fScaleToFit = true;
								break;
							case AnnotationWidget.PushbuttonIconFitModeEnu.ScaleWhenIconBigger:
								fScaleToFit = (iconWidth > rectIconDraw.Width || iconHeight > rectIconDraw.Height);
								break;
							case AnnotationWidget.PushbuttonIconFitModeEnu.ScaleWhenIconSmaller:
								fScaleToFit = (iconWidth < rectIconDraw.Width && iconHeight < rectIconDraw.Height);
								break;
							case AnnotationWidget.PushbuttonIconFitModeEnu.NeverScale:
								fScaleToFit = false;
								break;
						}
						float scaleX = 1;
						float scaleY = 1;
						var tx = rectIconDraw.Width / 2.0f + rectIconDraw.X;
						var ty = rectIconDraw.Height / 2.0f + rectIconDraw.Y;
						// Without scaling the icon keeps its size, centred in its box.
						if(fScaleToFit)
						{
							scaleX = rectIconDraw.Width / iconWidth;
							scaleY = rectIconDraw.Height / iconHeight;
							if(m_oWidget.PushbuttonIconScalingMode == AnnotationWidget.PushbuttonIconScalingModeEnu.Proportional)
							{
								// Proportional mode then places the icon in the slack by the
								// fractions: a 100x50 box and a 20x20 icon give scale 2.5, centre
								// range 25 to 75, and fraction 0.5 puts it at x 50.
								scaleY = scaleX = Math.Min(scaleX, scaleY); // scale the same to avoid skewing

								var left = (scaleX * iconWidth) / 2.0f + rectIconDraw.X;
								var right = rectIconDraw.Width - (scaleX * iconWidth) / 2.0f + rectIconDraw.X;
								var bottom = (scaleY * iconHeight) / 2.0f + rectIconDraw.Y;
								var top = rectIconDraw.Height - (scaleY * iconHeight) / 2.0f + rectIconDraw.Y;

								tx = left + (right - left) * m_oWidget.IconProportionFractionLeft;
								ty = bottom + (top - bottom) * m_oWidget.IconProportionFractionBottom;
							}
						}
						// The translation is the icon centre, shifted by the scaled centre of the
						// bbox as the icon's matrix places it (zero for icons centred on their origin).
						var iconCentre = icon.Matrix.TransformPoint(icon.BBox.X + icon.BBox.Width / 2.0f, icon.BBox.Y + icon.BBox.Height / 2.0f);
						// The matrix scales the icon and moves its centre, as its own matrix
						// places it, onto (tx, ty).
						pPCB.TransformMatrix(scaleX, 0, 0, scaleY, tx - scaleX * iconCentre.X, ty - scaleY * iconCentre.Y);

						pPCB.Do(iconResourceName);
						// Pop also drops the icon clip, so the caption is clipped only by the
						// border clip.
						pPCB.Pop();
					} // icon != null
				}
				
				if(fDrawCaption)
				{
					pPCB.BeginText();

					// Auto size fits the caption rectangle, never below 4.
					if(BBMath.IsZero(fontSizeRaw))
					{
						var s_widthfit = rect.Width / fieldWidth;
						var s_heightfit = rect.Height / height;
						fontSizeRaw = Math.Min(s_widthfit, s_heightfit);
						if(fontSizeRaw <= 4)
						{
							fontSizeRaw = 4;
						}
					}
					float x;
					float y;
					// Each justification puts the baseline at the scaled descent above the bottom
					// of the space the text occupies.
					switch(textJustification)
					{
						case ButtonTextJustificationEnu.Left:
							x = rect.X;
							y = (rect.Height - height * fontSizeRaw) / 2 + descent * fontSizeRaw + rect.Y;
							break;
						case ButtonTextJustificationEnu.Right:
							x = rect.X + rect.Width - fieldWidth * fontSizeRaw;
							y = (rect.Height - height * fontSizeRaw) / 2 + descent * fontSizeRaw + rect.Y;
							break;
						case ButtonTextJustificationEnu.Top:
							x = (rect.Width - fieldWidth * fontSizeRaw) / 2 + rect.X;
							y = rect.Y + rect.Height - height * fontSizeRaw + descent * fontSizeRaw;
							break;
						case ButtonTextJustificationEnu.Bottom:
							x = (rect.Width - fieldWidth * fontSizeRaw) / 2 + rect.X;
							y = rect.Y + descent * fontSizeRaw;
							break;
						case ButtonTextJustificationEnu.Center:
						default:
							x = (rect.Width - fieldWidth * fontSizeRaw) / 2 + rect.X;
							y = (rect.Height - height * fontSizeRaw) / 2 + descent * fontSizeRaw + rect.Y;
							break;
					}
					pPCB.SetTextFont(localResourceName, fontSizeRaw);
					pPCB.SetFillRGB(m_oWidget.TextColor);
					pPCB.TextStartLine(x, y);

					// The caption is encoded by the same font item whose widths laid it out.
					pPCB.TextShow(fontItem.EncodeStringForContentStream(caption));
					pPCB.EndText();
				}

				// Closes the marked content opened before the border clip.
				pPCB.EndMarkedContent();
			}
			// Returns the base rectangle, or the widget-sized one if that was empty.
			return rectNotional;
		}

		// -- End Draw -------------------------------------------------------------------
		
		private enum ButtonTextJustificationEnu
		{
			/// <summary>
			/// Where the caption sits in its rectangle; chosen by layout mode, with Center when no
			/// icon applies.
			/// </summary>
			Left,
			Top,
			Right,
			Bottom,
			Center
		}


		internal override bool GetFDFData(FDFDocument pFDFDocument, PDFDictionary pField, bool pAddKids)
		{
			// Push buttons contribute nothing to FDF data: false is returned without touching the
			// field dictionary.
			return false;
		}
	}
}
