/*
 * Drives a radial wheel for a dial controller that edits the colour, fill colour, line width and
 * opacity of the currently selected markup annotations. The wheel has two modes: in Select,
 * rotation steps between property items and a click enters Use for an enabled item; in Use,
 * rotation steps through a fixed palette or value table and applies the new value to the
 * annotations at once. RefreshDisplay reads the selection back, deciding which items are enabled
 * and which table entry matches all selected annotations. ProcessPaint draws the wheel on one
 * target canvas, and Invalidate repaints only the wheel's area. Edits made in quick succession are
 * grouped into one annotation batch, which a short timer closes.
 */
using DradeZa;
using DradeZa.Util;
using DradeZa.Security;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.Fonts;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.View;
using Mirilix.Windows.Wheel.Properties;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Utilities.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Windows.UI.Input;
using static Mirilix.Windows.Properties.Resources;

namespace Mirilix.Windows.Wheel
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// The class passes itself to the annotation property manager as the provider of the chosen
	/// values, so the interface getters at the end must reflect the current table indices.
	/// </summary>
	class PropertiesWheelFunction : AWheelFunction, IAnnotationPropertyProvider
	{
		/// <summary>
		/// Select means rotation moves between property items, and Use means rotation changes the
		/// value of the item at _active.
		/// </summary>
		private enum PropertyMode
		{
			Select,
			Use
		}

		/// <summary>
		/// The four editable properties; each one picks its own value table and its own drawing
		/// branch in ProcessPaint.
		/// </summary>
		private enum PropertyType
		{
			Color,
			ColorFill,
			LineWidth,
			Opacity
		}

		/// <summary>
		/// One sector of the Select wheel: the property it edits, the caption and icon drawn for
		/// it, and whether it can be chosen, as recomputed by RefreshDisplay.
		/// </summary>
		private class PropertyItem
		{
			public PropertyType Type { get; set; }
			public String Text { get; set; }
			public Bitmap Icon { get; set; }
			public Boolean Enabled { get; set; }

			public PropertyItem() { }
		}

		/// <summary>
		/// The last entry is Transparent. Line colour only uses the entries before it, while fill
		/// colour also reaches it, and DrawColorPanel draws a checkerboard for it.
		/// </summary>
		private static BBColor[] COLORS =
		{
			BBColor.FromArgb(0, 0, 0),			//Black
			BBColor.FromArgb(128, 0, 0),		//Maroon
			BBColor.FromArgb(255, 0, 0),		//Red
			BBColor.FromArgb(255, 0, 255),		//Magenta

			BBColor.FromArgb(255, 153, 204),	//Pink

			BBColor.FromArgb(153, 51, 0),		//Brown
			BBColor.FromArgb(255, 102, 0),		//Orange
			BBColor.FromArgb(255, 153, 0),		//Dark Yellow
			BBColor.FromArgb(255, 204, 0),		//Gold

			BBColor.FromArgb(255, 204, 153),	//Tan

			BBColor.FromArgb( 51,  51, 0),		//Olive
			BBColor.FromArgb(128, 128, 0),		//Mustard
			BBColor.FromArgb(153, 204, 0),		//Chartreuse
			BBColor.FromArgb(255, 255, 0),		//Yellow
			BBColor.FromArgb(255, 255, 153),	//Light Yellow

			BBColor.FromArgb( 0,  51,  0),		//Dark Green
			BBColor.FromArgb( 0, 128,  0),		//Green
			BBColor.FromArgb( 51, 153, 102),	//Jade
			BBColor.FromArgb( 0, 255,  0),		//Lime
			BBColor.FromArgb(204, 255, 204),	//Mint

			BBColor.FromArgb( 0,  51, 102),		//Cerulean
			BBColor.FromArgb( 0, 128, 128),		//Teal
			BBColor.FromArgb(51,  204,204),		//Turquoise
			BBColor.FromArgb( 0, 255, 255),		//Cyan
			BBColor.FromArgb(204, 255, 255),	//Ice Blue

			BBColor.FromArgb( 0,   0, 128),		//Dark Blue
			BBColor.FromArgb( 0,   0, 255),		//Blue
			BBColor.FromArgb( 51, 102, 255),	//Periwinkle
			BBColor.FromArgb( 0,  204, 255),	//Blue Sky
			BBColor.FromArgb(153, 204, 255),	//Pale Blue

			BBColor.FromArgb( 51,  51, 153),	//Indigo
			BBColor.FromArgb(102, 102, 153),	//Slate
			BBColor.FromArgb(128,   0, 128),	//Purple
			BBColor.FromArgb(153,  51, 102),	//Plum
			BBColor.FromArgb(204, 153, 255),	//Lavender

			BBColor.FromArgb( 51,  51,  51),		//Charcoal
			BBColor.FromArgb(128, 128, 128),		//Gray
			BBColor.FromArgb(153, 153, 153),	//Steel
			BBColor.FromArgb(192, 192, 192),		//Silver
			BBColor.FromArgb(255, 255, 255),		//White

			BBColor.Transparent						//Transparent
		};

		/// <summary>
		/// Line widths offered in Use mode. FormatWidth shows the first three as fractions, and
		/// each one also sets the pen width of its spoke on the wheel.
		/// </summary>
		private static Single[] WIDTHS =
		{
			0.25f, 0.5f, 0.75f,
			1f, 2f, 3f, 4f, 5f, 6f, 8f, 10f, 12f
		};

		/// <summary>
		/// Opacity steps from opaque down to 10 percent. The opacity sector for each step is filled
		/// with black at that alpha, for example 0.5 gives alpha 127.
		/// </summary>
		private static Single[] OPACITIES =
		{
			1f, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f, 0.4f, 0.3f, 0.2f, 0.1f
		};

		/// <summary>
		/// Index into _items of the highlighted item. It is valid from construction on, because the
		/// wrap logic in RotationChanged keeps it within 0 to _items.Count - 1.
		/// </summary>
		private Int32 _active;
		private PropertyMode _mode;
		/// <summary>
		/// The four indices below select entries in COLORS, COLORS, WIDTHS and OPACITIES.
		/// RefreshDisplay sets them to -1 when the selection holds mixed values or a value not in
		/// the table.
		/// </summary>
		private Int32 _colorActive;
		private Int32 _fillActive;
		private Int32 _widthActive;
		private Int32 _opacityActive;
		private RadialController _controller;
		private List<PropertyItem> _items = new List<PropertyItem>();
		/// <summary>
		/// True while a batch opened by UpdateAnnotations is still waiting for _batchTimer to close
		/// it.
		/// </summary>
		private Boolean _inBatch;
		private Timer _batchTimer = new Timer();
		/// <summary>
		/// Context whose document the open batch was begun on, kept so the timer can end the batch
		/// on that same document even if the active context has changed.
		/// </summary>
		private DocumentContext _batchDC;
		/// <summary>
		/// Set by Exit so that ProcessPaint stops drawing the wheel.
		/// </summary>
		private Boolean _released;

		public PropertiesWheelFunction(RadialController controller, Boolean onScreen, BBPointF screenPos, BBRectangleF screenBounds, Double defaultResolution)
			: base(controller, onScreen, screenPos, screenBounds, defaultResolution)
		{
			_controller = controller;
			// Select mode uses 15-degree rotation steps; ButtonClicked swaps in _defaultResolution
			// for Use mode and back again.
			controller.UseAutomaticHapticFeedback = true;
			controller.RotationResolutionInDegrees = 15;
			// The order of these Add calls sets the order of the sectors around the wheel. Every
			// item starts disabled until RefreshDisplay below evaluates the current selection.
			_items.Add(new PropertyItem() { Type = PropertyType.Opacity,		Text = StrOpacity,		Icon = Resources.opacity_40x40,		Enabled = false });
			_items.Add(new PropertyItem() { Type = PropertyType.ColorFill,		Text = StrFillColor,	Icon = Resources.color_fill_40x40,	Enabled = false });
			_items.Add(new PropertyItem() { Type = PropertyType.Color,			Text = StrColor,		Icon = Resources.color_line_40x40,	Enabled = false });
			_items.Add(new PropertyItem() { Type = PropertyType.LineWidth,		Text = StrWidth,		Icon = Resources.line_width_40x40,	Enabled = false });
			_batchTimer.Tick += _batchTimer_Tick;
			// Subscribed so the wheel drawn on a canvas can be erased when the document context
			// changes; Exit removes the handler.
			Redline.Core.OnBeforeDocumentContextSwitch += Core_OnBeforeDocumentContextSwitch;

			RefreshDisplay();
		}
		
		public override void Exit()
		{
			base.Exit();
			// The handler is removed before the final Invalidate, and _released makes that repaint
			// clear the wheel instead of drawing it again.
			Redline.Core.OnBeforeDocumentContextSwitch -= Core_OnBeforeDocumentContextSwitch;
			_released = true;
			Invalidate();
		}

		/// <summary>
		/// ProcessPaint only draws on the target canvas, so the old context's canvas is invalidated
		/// here to repaint away any wheel left on it. The old context is null when there was no
		/// previous document.
		/// </summary>
		private void Core_OnBeforeDocumentContextSwitch(IDocumentContextCore pOldDocumentContext, IDocumentContextCore pNewDocumentContext)
		{
			if (pOldDocumentContext == null)
			{
				return;
			}
			(pOldDocumentContext.DocumentCanvas as DocumentCanvas).Invalidate();
		}

		public override void ScreenContactStarted(RadialController sender, RadialControllerScreenContactStartedEventArgs args, Point screenPoint)
		{
			// Invalidating both before and after the base call repaints the wheel's area as it was
			// and as it is afterwards, so any change the base call makes to position or control
			// state leaves no trace on screen.
			Invalidate();
			base.ScreenContactStarted(sender, args, screenPoint);
			Invalidate();
		}

		public override void ScreenContactContinued(RadialController sender, RadialControllerScreenContactContinuedEventArgs args)
		{
			Invalidate();
			base.ScreenContactContinued(sender, args);
			Invalidate();
		}
		
		public override void ScreenContactEnded(RadialController sender, Object args)
		{
			Invalidate();
			base.ScreenContactEnded(sender, args);
			Invalidate();
		}
		
		public override void ControlLost(RadialController sender, object args)
		{
			Invalidate();
			base.ControlLost(sender, args);
			Invalidate();
		}

		public override void ControlAcquired(RadialController sender, RadialControllerControlAcquiredEventArgs args)
		{
			Invalidate();
			base.ControlAcquired(sender, args);
			Invalidate();
		}
		
		/// <summary>
		/// A click on an enabled item enters Use mode with the finer default resolution. In Use
		/// mode a click always returns to Select, whatever the item's state. A click on a disabled
		/// item does nothing.
		/// </summary>
		public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
		{
			if (_mode == PropertyMode.Select)
			{
				if (_items[_active].Enabled)
				{
					_mode = PropertyMode.Use;
					_controller.RotationResolutionInDegrees = _defaultResolution;
				}
			}
			else
			{
				_mode = PropertyMode.Select;
				_controller.RotationResolutionInDegrees = 15;
			}
			Invalidate();
		}

		public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
		{
			switch (_mode)
			{
			case PropertyMode.Select:
				// The item index wraps in both directions. For example, with 4 items a positive
				// step from 3 gives 0, and a negative step from 0 gives 3.
				if (args.RotationDeltaInDegrees > 0)
				{
					_active++;
					if (_active >= _items.Count)
					{
						_active = 0;
					}
				}
				else
				{
					_active--;
					if (_active < 0)
					{
						_active = _items.Count - 1;
					}
				}
				break;
			case PropertyMode.Use:
				switch (_items[_active].Type)
				{
				case PropertyType.Color:
					if (args.RotationDeltaInDegrees > 0)
					{
						_colorActive++;
						// Line colour wraps over COLORS without its last Transparent entry, so the
						// highest index it reaches is COLORS.Length - 2. From -1 (mixed or unknown
						// colour), a positive step gives 0 and a negative step gives COLORS.Length
						// - 2.
						if (_colorActive >= COLORS.Length - 1)
						{
							_colorActive = 0;
						}
					}
					else
					{
						_colorActive--;
						if (_colorActive < 0)
						{
							_colorActive = COLORS.Length - 2;
						}
					}
					UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.Color, StrEditMarkups);
					break;
				case PropertyType.ColorFill:
					if (args.RotationDeltaInDegrees > 0)
					{
						_fillActive++;
						// Fill colour wraps over the whole palette, Transparent included. From -1,
						// a negative step gives the Transparent entry.
						if (_fillActive >= COLORS.Length)
						{
							_fillActive = 0;
						}
					}
					else
					{
						_fillActive--;
						if (_fillActive < 0)
						{
							_fillActive = COLORS.Length - 1;
						}
					}
					UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.ColorFill, StrEditMarkups);
					break;
				case PropertyType.LineWidth:
					if (args.RotationDeltaInDegrees > 0)
					{
						_widthActive++;
						if (_widthActive >= WIDTHS.Length)
						{
							_widthActive = 0;
						}
					}
					else
					{
						_widthActive--;
						if (_widthActive < 0)
						{
							_widthActive = WIDTHS.Length - 1;
						}
					}
					UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.LineWidth, StrEditMarkups);
					break;
				case PropertyType.Opacity:
					if (args.RotationDeltaInDegrees > 0)
					{
						_opacityActive++;
						if (_opacityActive >= OPACITIES.Length)
						{
							_opacityActive = 0;
						}
					}
					else
					{
						_opacityActive--;
						if (_opacityActive < 0)
						{
							_opacityActive = OPACITIES.Length - 1;
						}
					}
					// Opacity is applied through the OpacityDynamic property, and the
					// OpacityDynamic getter at the end returns OPACITIES[_opacityActive].
					UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.OpacityDynamic, StrEditMarkups);
					break;
				}
				break;
			}
			Invalidate();
		}

		/// <summary>
		/// Applies one property to the active annotations, groups rapid changes into one batch and
		/// repaints the union of the annotations' extents before and after the change. Nothing
		/// happens when there is no active canvas or no active annotation.
		/// </summary>
		private void UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu pProperty, String pText)
		{
			DocumentCanvas view = Redline.Core.ActiveDocumentCanvas;
			if (view != null)
			{
				DocumentContext context = view.DocumentContext;
				List<Annotation> ans = Revu.Application.AnnotationPropertyManager.ActiveAnnotations;
				if (ans.Count > 0)
				{
					// Temporary documents skip batching entirely, but they still get the update
					// and the repaint below.
					if (!ans[0].Document.IsTemp)
					{
						// A new change during an open batch only restarts the 200 ms timer, so a
						// run of rotations becomes one batch that closes 200 ms after the last
						// change.
						if (_inBatch)
						{
							_batchTimer.Stop();
						}
						else
						{
							Redline.Core.BatchAnnotationManager.Begin(context.Document, pText, context.GetPagePosition());
							_batchDC = context;
							_inBatch = true;
							_batchTimer.Interval = 200;
						}
						_batchTimer.Start();
					}
					// Points are gathered both before and after the update, so the repaint
					// rectangle covers an annotation that shrank as well as one that grew, for
					// example a line that became thinner.
					List<BBPointF> points = new List<BBPointF>();
					AppendBoundingPoints(context, ans, points);
					Revu.Application.AnnotationPropertyManager.UpdateAnnotations(pProperty, this);
					AppendBoundingPoints(context, ans, points);
					BBRectangleF bounds = GraphicUtil.FindBoundingBoxPoints(points);
					BBRectangleF rect = view.PDFToScreen(bounds);
					// Inflating by 2 pixels covers antialiased edges that fall just outside the
					// rounded bounds.
					rect.Inflate(2, 2);
					view.Invalidate(BBRectangle.Round(rect).ToGDI());
				}
			}
		}

		/// <summary>
		/// Markups contribute their display path and other annotations contribute the four corners
		/// of their rectangle. Grouped child markups are skipped, so they add no points of their
		/// own.
		/// </summary>
		private void AppendBoundingPoints(DocumentContext pContext, List<Annotation> pAnnotations, List<BBPointF> pPoints)
		{
			foreach (var an in pAnnotations)
			{
				AnnotationMarkup markup = an as AnnotationMarkup;
				if (markup != null)
				{
					if (!markup.IsGroupedChild)
					{
						pPoints.AddRange(pContext.GetAnnotationDisplayPath(markup, 0));
					}
				}
				else
				{
					var rect = pContext.GetAnnotationRect(an);
					pPoints.AddRange(GraphicUtil.RectangleFToPointFArray(rect));
				}
			}
		}

		/// <summary>
		/// Closes the batch opened in UpdateAnnotations on the document recorded when the batch
		/// began, then clears the batch state so the next change starts a new batch.
		/// </summary>
		private void _batchTimer_Tick(object sender, EventArgs e)
		{
			_batchTimer.Stop();
			_inBatch = false;
			Redline.Core.BatchAnnotationManager.End(_batchDC.Document);
			_batchDC = null;
			Redline.Core.DoViewRefresh();
		}
		
		/// <summary>
		/// Repaints only the wheel's outer disc on the target canvas, grown by 2 pixels to include
		/// the antialiased rim.
		/// </summary>
		private void Invalidate()
		{
			DocumentCanvas view = GetTargetCanvas();
			if (view != null)
			{
				BBRectangleF innerRect;
				BBRectangleF outerRect;
				Boolean showOnScreen;
				GetRectangles(view, out innerRect, out outerRect, out showOnScreen);
				outerRect.Inflate(2, 2);
				view.Invalidate(BBRectangle.Round(outerRect).ToGDI());
			}
		}

		/// <summary>
		/// Chooses the canvas under the on-screen wheel position, but only when the wheel's screen
		/// bounds lie fully inside that canvas's client area. Otherwise it falls back to the active
		/// canvas, where GetRectangles places the wheel at a fixed corner.
		/// </summary>
		private DocumentCanvas GetTargetCanvas()
		{
			if (_onScreen)
			{
				Point p = new Point((Int32)_screenPos.X, (Int32)_screenPos.Y);
				p = _form.PointToScreen(p);
				DocumentCanvas view = Revu.Application.GetDocumentCanvasFromPoint(p);
				if (view != null)
				{
					Rectangle s = _form.RectangleToScreen(System.Drawing.Rectangle.Round(_screenBounds.ToGDI()));
					BBRectangle c = view.RectangleToClient(s).ToBB();
					BBRectangleF cr = new BBRectangleF(0, 0, view.Width, view.Height);
					if (cr.Contains(c))
					{
						return view;
					}
				}
			}
			return Redline.Core.ActiveDocumentCanvas;
		}

		/// <summary>
		/// Computes the wheel's inner and outer discs in canvas client coordinates. pShowOnScreen
		/// is true only when the on-screen bounds fit inside the canvas. Otherwise a fixed layout
		/// centred at (80, 80) × sf is used: with sf = 1 the inner disc is (48, 48, 64, 64) and the
		/// outer disc is (16, 16, 128, 128).
		/// </summary>
		private void GetRectangles(DocumentCanvas pDocumentCanvas, out BBRectangleF pInnerRect, out BBRectangleF pOuterRect, out Boolean pShowOnScreen)
		{
			Single sf = FormsUtil.ScaleFactorHiRes;
			pShowOnScreen = false;
			if (_onScreen)
			{
				Point p = new Point((Int32)_screenPos.X, (Int32)_screenPos.Y);
				p = _form.PointToScreen(p);
				Rectangle s = _form.RectangleToScreen(System.Drawing.Rectangle.Round(_screenBounds.ToGDI()));
				BBRectangle c = pDocumentCanvas.RectangleToClient(s).ToBB();
				pInnerRect = c;
				pOuterRect = pInnerRect;
				// The outer ring is 32 × sf wider than the contact area on every side; the ring
				// holds the item icons or value sectors.
				pOuterRect.Inflate(32 * sf, 32 * sf);
				BBRectangleF cr = new BBRectangleF(0, 0, pDocumentCanvas.Width, pDocumentCanvas.Height);
				if (cr.Contains(pInnerRect))
				{
					pShowOnScreen = true;
					return;
				}
			}
			Single inner = 64 * sf;
			Single outer = inner + (32 * 2) * sf;
			Single sx = 80 * sf;
			Single sy = 80 * sf;
			pOuterRect = new BBRectangleF(sx - outer / 2, sy - outer / 2, outer, outer);
			pInnerRect = new BBRectangleF(sx - inner / 2, sy - inner / 2, inner, inner);
		}
		
		/// <summary>
		/// Recomputes from the current selection which items are enabled and which table entry each
		/// property matches. It leaves Use mode if the item being edited is no longer enabled, then
		/// repaints.
		/// </summary>
		public override void RefreshDisplay()
		{
			base.RefreshDisplay();
			
			DocumentContext context = Redline.Core.ActiveDocumentContext;
			Document doc = context?.Document;
			List<Annotation> ans = Revu.Application.AnnotationPropertyManager.ActiveAnnotations;
			DocSecurityFlags flags = DocSecurityFlags.SECURITY_FLAGS_NONE;
			if (doc != null)
			{
				flags = doc.DocSecurityFlags;
			}
			// Editing needs comment permission on the document. When annotations are selected, it
			// also needs the first annotation to be editable and every annotation to be neither
			// locked nor read-only. With no document, the flags stay at SECURITY_FLAGS_NONE.
			Boolean enabled = flags.CanComment;
			if (ans != null && ans.Count > 0)
			{
				enabled &= ans[0].Editable;
				foreach (var an in ans)
				{
					enabled &= !an.Locked && !an.ReadOnly;
				}
			}
			// An item is enabled only when the combined supported properties of the selection
			// include its flag.
			AnnotationPropertyEnu supported = Revu.Application.AnnotationPropertyManager.AllSupportedProperties(ans);
			for (Int32 i = 0; i < _items.Count; i++)
			{
				switch (_items[i].Type)
				{
				case PropertyType.Color:
					{
						_items[i].Enabled = enabled && (supported & AnnotationPropertyEnu.Color) == AnnotationPropertyEnu.Color;
						// Despite its name, diff records that a first value has been seen. A later
						// annotation with a different value clears col and stops the scan, so a
						// mixed selection shows no active colour.
						Boolean diff = false;
						BBColor? col = default(BBColor?);
						if (_items[i].Enabled)
						{
							foreach (var a in ans)
							{
								if ((a.SupportedProperties & AnnotationPropertyEnu.Color) == AnnotationPropertyEnu.Color)
								{
									BBColor c = a.Color;
									// For free text, the line colour stands for the Color property
									// instead of the main colour.
									if (a is AnnotationFreeText)
									{
										c = (a as AnnotationFreeText).LineColor;
									}
									if (!diff)
									{
										col = c;
										diff = true;
									}
									else if (c != col)
									{
										col = null;
										break;
									}
								}
							}
						}
						_colorActive = -1;
						if (col != null)
						{
							// The search skips the last palette entry, so a transparent line
							// colour leaves _colorActive at -1.
							for (Int32 j = 0; j < COLORS.Length - 1; j++)
							{
								if (COLORS[j] == col.Value)
								{
									_colorActive = j;
									break;
								}
							}
						}
					}
					break;
				case PropertyType.ColorFill:
					{
						_items[i].Enabled = enabled && (supported & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill;
						Boolean diff = false;
						BBColor? col = default(BBColor?);
						if (_items[i].Enabled)
						{
							foreach (var a in ans)
							{
								if ((a.SupportedProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill)
								{
									BBColor c = a.InteriorColor;
									if (!diff)
									{
										col = c;
										diff = true;
									}
									else if (c != col)
									{
										col = null;
										break;
									}
								}
							}
						}
						_fillActive = -1;
						if (col != null)
						{
							for (Int32 j = 0; j < COLORS.Length; j++)
							{
								if (COLORS[j] == col.Value)
								{
									_fillActive = j;
									break;
								}
							}
						}
					}
					break;
				case PropertyType.LineWidth:
					{
						_items[i].Enabled = enabled && (supported & AnnotationPropertyEnu.LineWidth) == AnnotationPropertyEnu.LineWidth;
						Boolean diff = false;
						Single w = -1;
						if (_items[i].Enabled)
						{
							foreach (var a in ans)
							{
								if ((a.SupportedProperties & AnnotationPropertyEnu.LineWidth) == AnnotationPropertyEnu.LineWidth)
								{
									Single ww = a.BorderWidth;
									if (!diff)
									{
										w = ww;
										diff = true;
									}
									else if (ww != w)
									{
										w = -1;
										break;
									}
								}
							}
						}
						_widthActive = -1;
						// Here w stays -1 both when the widths differ and when no annotation
						// reported a width, and in both cases no entry is selected. BBMath.Compare
						// is used so a stored width such as 0.2500001 still matches 0.25.
						if (w >= 0)
						{
							for (Int32 j = 0; j < WIDTHS.Length; j++)
							{
								if (BBMath.Compare(w, WIDTHS[j]) == 0)
								{
									_widthActive = j;
									break;
								}
							}
						}
					}
					break;
				case PropertyType.Opacity:
					{
						_items[i].Enabled = enabled && (supported & AnnotationPropertyEnu.Opacity) == AnnotationPropertyEnu.Opacity;
						Boolean diff = false;
						Single o = -1;
						if (_items[i].Enabled)
						{
							foreach (var a in ans)
							{
								if ((a.SupportedProperties & AnnotationPropertyEnu.Opacity) == AnnotationPropertyEnu.Opacity)
								{
									AnnotationMarkup markup = a as AnnotationMarkup;
									if (markup != null)
									{
										Single oa = 0;
										// For markups with a separate fill opacity, the displayed
										// value is the stroke opacity when the fill colour is
										// transparent and not hatched, and the fill opacity
										// otherwise. A transparent, unhatched rectangle therefore
										// reports its line opacity.
										if ((a.SupportedProperties & AnnotationPropertyEnu.OpacityFill) == AnnotationPropertyEnu.OpacityFill)
										{
											BBColor transparentFillColor = markup.InteriorColor;
											Boolean hatched = false;
											Single style = markup.Opacity;
											Single oFill = o;
											if (markup is AnnotationShapeBase)
											{
												AnnotationShapeBase shape = markup as AnnotationShapeBase;
												oFill = shape.OpacityFill;
												hatched = shape.HasHatchPattern;
											}
											else if (markup is AnnotationFreeText)
											{
												oFill = (markup as AnnotationFreeText).OpacityFill;
											}
											oa = Annotation.IsColorTransparent(transparentFillColor) && !hatched ? style : oFill;
										}
										else
										{
											oa = markup.Opacity;
										}
										if (!diff)
										{
											o = oa;
											diff = true;
										}
										else if (oa != o)
										{
											o = -1;
											break;
										}
									}
								}
							}
						}
						_opacityActive = -1;
						// This check uses diff rather than o >= 0. A mixed selection sets o to -1,
						// and -1 matches no entry in OPACITIES.
						if (diff)
						{
							for (Int32 j = 0; j < OPACITIES.Length; j++)
							{
								if (BBMath.Compare(o, OPACITIES[j]) == 0)
								{
									_opacityActive = j;
									break;
								}
							}
						}
					}
					break;
				}
			}
			// _active still indexes the same item, but RefreshDisplay may have just disabled it.
			// Returning to Select also restores the 15-degree steps.
			if (_mode == PropertyMode.Use)
			{
				if (!_items[_active].Enabled)
				{
					_mode = PropertyMode.Select;
					_controller.RotationResolutionInDegrees = 15;
				}
			}
			Invalidate();
		}

		/// <summary>
		/// Splits the wheel into equal sectors. Off screen the sectors span the full 360 degrees;
		/// on screen they span a half circle chosen by the system's popup alignment. The -90 offset
		/// moves angle 0 to the top. For example, 4 items off screen give a delta of 90; 4 items on
		/// screen give a delta of 45, starting at 180 for right alignment.
		/// </summary>
		private void GetAngles(Int32 pItemCount, Boolean pShowOnScreen, out Single pMin, out Single pMax, out Single pOffset, out Single pDelta)
		{
			pOffset = -90;
			if (pShowOnScreen)
			{
				if (SystemInformation.PopupMenuAlignment == LeftRightAlignment.Right)
				{
					pMin = 180;
					pMax = 360;
				}
				else
				{
					pMin = 0;
					pMax = 180;
				}
			}
			else
			{
				pMin = 0;
				pMax = 360;
			}
			pDelta = (pMax - pMin) / pItemCount;
		}

		/// <summary>
		/// Draws the wheel only while the controller has control, the wheel has not been released
		/// and the canvas being painted is the target canvas. Every mode starts from a black outer
		/// disc and draws its sectors, icons or values on top.
		/// </summary>
		public override void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			base.ProcessPaint(pDocumentCanvas, pGraphics);

			if (_released)
			{
				return;
			}

			if (!_hasControl)
			{
				return;
			}
			DocumentCanvas view = GetTargetCanvas();
			if (pDocumentCanvas != view)
			{
				return;
			}
			pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
			BBRectangleF outerRect;
			BBRectangleF innerRect;
			Boolean showOnScreen;
			GetRectangles(pDocumentCanvas, out innerRect, out outerRect, out showOnScreen);
			Single sf = FormsUtil.ScaleFactorHiRes;
			Single innerDiameter = innerRect.Width;
			Single outerDiameter = outerRect.Width;
			Single cx = innerRect.X + innerRect.Width / 2;
			Single cy = innerRect.Y + innerRect.Height / 2;
			using (IPDFBrush b = pGraphics.CreateBrush(BBColor.Black))
			{
				pGraphics.FillEllipse(b, outerRect);
			}
			Single min, max, offset, delta;
			switch (_mode)
			{
			case PropertyMode.Select:
				GetAngles(_items.Count, showOnScreen, out min, out max, out offset, out delta);
				for (Int32 i = 0; i < _items.Count; i++)
				{
					if (i == _active)
					{
						using (IPDFBrush b = pGraphics.CreateBrush(BBColor.FromArgb(25, 25, 25)))
						{
							using (IPDFGraphicsPath p = pGraphics.CreateGraphicsPath())
							{
								// The arc plus a line back to the centre, closed, forms a pie
								// slice that highlights the active sector.
								p.AddArc(outerRect, min + (delta * i) + offset, delta);
								p.AddLine(p.PathPoints[p.PointCount - 1], outerRect.CenterPoint);
								p.CloseFigure();
								pGraphics.FillPath(b, p);
							}
						}
						using (IPDFPen p = pGraphics.CreatePen(BBColor.BB_BLUE10, (Single)(2.5 * sf + 1)))
						{
							BBRectangleF r = outerRect;
							r.Inflate(-1 * sf, -1 * sf);
							pGraphics.DrawArc(p, r, min + (delta * i) + offset, delta);
						}
					}
					// The angle at the middle of sector i, converted from degrees to radians.
					// Icons sit 16 × sf inside the outer edge and are drawn as 20 × sf squares
					// centred on that point.
					Single a = ((min + (i * delta) + (delta / 2) + offset) * 0.017453292f);
					Single xI = cx + ((outerDiameter / 2) - (16 * sf)) * (Single)Math.Cos(a);
					Single yI = cy + ((outerDiameter / 2) - (16 * sf)) * (Single)Math.Sin(a);
					BBRectangle rI = new BBRectangle(Convert.ToInt32(xI - (10 * sf)), Convert.ToInt32(yI - (10 * sf)), Convert.ToInt32(20 * sf), Convert.ToInt32(20 * sf));
					// Disabled items pass 100 as the bitmap's extra argument, while enabled ones
					// pass null.
					pGraphics.DrawBitmap(_items[i].Icon, rI, _items[i].Enabled ? default(Int32?) : 100);
				}
				using (IPDFBrush b = pGraphics.CreateBrush(BBColor.FromArgb(30, 30, 30)))
				{
					pGraphics.FillEllipse(b, innerRect);
				}
				String text = _items[_active].Text;
				// The caption of the highlighted item is drawn in the centre of the wheel, greyed
				// when the item is disabled.
				BBColor color = _items[_active].Enabled ? BBColor.White : SystemColors.GrayText.ToBBColor();
				using (IPDFBrush b = pGraphics.CreateBrush(color))
				{
					using (IBBFont f = pGraphics.PDFGraphicsFactory.CreateFont(pDocumentCanvas.Font.FontFamily.Name, pDocumentCanvas.Font.Size))
					{
						pGraphics.DrawString(text, f, b, BBRectangle.Round(outerRect), BBTextFormatFlags.HorizontalCenter | BBTextFormatFlags.VerticalCenter);
					}
				}
				break;
			case PropertyMode.Use:
				switch (_items[_active].Type)
				{
				case PropertyType.Color:
					// Line colour leaves out the Transparent entry and marks its choice as a
					// coloured ring; fill includes it and fills the centre with the choice.
					DrawColorPanel(pGraphics, outerRect, innerRect, showOnScreen, false, false, _colorActive);
					break;
				case PropertyType.ColorFill:
					DrawColorPanel(pGraphics, outerRect, innerRect, showOnScreen, true, true, _fillActive);
					break;
				case PropertyType.LineWidth:
					GetAngles(WIDTHS.Length, showOnScreen, out min, out max, out offset, out delta);
					for (Int32 i = 0; i < WIDTHS.Length; i++)
					{
						if (i == _widthActive)
						{
							using (IPDFBrush b = pGraphics.CreateBrush(BBColor.FromArgb(25, 25, 25)))
							{
								using (IPDFGraphicsPath p = pGraphics.CreateGraphicsPath())
								{
									p.AddArc(outerRect, min + (delta * i) + offset, delta);
									p.AddLine(p.PathPoints[p.PointCount - 1], outerRect.CenterPoint);
									p.CloseFigure();
									pGraphics.FillPath(b, p);
								}
							}
							using (IPDFPen p = pGraphics.CreatePen(BBColor.BB_BLUE10, (Single)(2.5 * sf + 1)))
							{
								BBRectangleF r = outerRect;
								r.Inflate(-1 * sf, -1 * sf);
								pGraphics.DrawArc(p, r, min + (delta * i) + offset, delta);
							}
						}
						// Each spoke runs from 2 × sf outside the inner disc to 2 × sf inside the
						// outer edge, drawn with a pen as wide as the width it stands for, so the
						// spokes preview their widths.
						using (IPDFPen p = pGraphics.CreatePen(BBColor.White, WIDTHS[i] * sf))
						{
							Single a = ((min + (i * delta) + (delta / 2) + offset) * 0.017453292f);
							Single xO = cx + ((innerDiameter / 2) + (2 * sf)) * (Single)Math.Cos(a);
							Single yO = cy + ((innerDiameter / 2) + (2 * sf)) * (Single)Math.Sin(a);
							Single xI = cx + ((outerDiameter / 2) - (2 * sf)) * (Single)Math.Cos(a);
							Single yI = cy + ((outerDiameter / 2) - (2 * sf)) * (Single)Math.Sin(a);
							pGraphics.DrawLine(p, new BBPointF(xO, yO), new BBPointF(xI, yI));
						}
					}
					using (IPDFBrush b = pGraphics.CreateBrush(BBColor.FromArgb(30, 30, 30)))
					{
						pGraphics.FillEllipse(b, innerRect);
					}
					// The value label appears only when the selection has a single width found in
					// WIDTHS.
					if (_widthActive >= 0)
					{
						String t = FormatWidth(WIDTHS[_widthActive]);
						using (IBBFont f = pGraphics.PDFGraphicsFactory.CreateFont(pDocumentCanvas.Font.FontFamily.Name, pDocumentCanvas.Font.Size))
						{
							using (IPDFBrush b = pGraphics.CreateBrush(BBColor.White))
							{
								pGraphics.DrawString(t, f, b, BBRectangle.Round(outerRect), BBTextFormatFlags.HorizontalCenter | BBTextFormatFlags.VerticalCenter);
							}
						}
					}
					break;
				case PropertyType.Opacity:
					GetAngles(OPACITIES.Length, showOnScreen, out min, out max, out offset, out delta);
					using (IPDFGraphicsPath p = pGraphics.CreateGraphicsPath())
					{
						BBRectangleF oRect = outerRect;
						oRect.Inflate(-1 * sf, -1 * sf);
						// The checkerboard is clipped to the disc inside a pushed graphics state,
						// so popping the state removes the clip before the sectors are drawn.
						pGraphics.PushGS(GSCloneEnum.Full);
						p.AddEllipse(oRect);
						pGraphics.IntersectClip(p);
						DrawGrid(pGraphics, outerRect);
						pGraphics.PopGS();
						// In the half-circle layout, the span the sectors don't use is painted
						// black, so the checkerboard shows only behind the opacity sectors.
						if ((max - min) < 360)
						{
							if (min > 0)
							{
								using (IPDFBrush b = pGraphics.CreateBrush(BBColor.Black))
								{
									using (IPDFGraphicsPath p2 = pGraphics.CreateGraphicsPath())
									{
										p2.AddArc(oRect, offset, min);
										p2.AddLine(p2.PathPoints[p2.PointCount - 1], oRect.CenterPoint);
										p2.CloseFigure();
										pGraphics.FillPath(b, p2);
									}
								}
							}
							if (max < 360)
							{
								using (IPDFBrush b = pGraphics.CreateBrush(BBColor.Black))
								{
									using (IPDFGraphicsPath p2 = pGraphics.CreateGraphicsPath())
									{
										p2.AddArc(oRect, (max + offset), 360 - max);
										p2.AddLine(p2.PathPoints[p2.PointCount - 1], oRect.CenterPoint);
										p2.CloseFigure();
										pGraphics.FillPath(b, p2);
									}
								}
							}
						}
						for (Int32 i = 0; i < OPACITIES.Length; i++)
						{
							// Each sector lays black at the step's alpha over the checkerboard, so
							// lower opacities let more of the pattern through.
							using (IPDFBrush b = pGraphics.CreateBrush(BBColor.FromArgb((Int32)(OPACITIES[i] * 255), BBColor.Black)))
							{
								using (IPDFGraphicsPath p2 = pGraphics.CreateGraphicsPath())
								{
									p2.AddArc(oRect, min + (delta * i) + offset, delta);
									p2.AddLine(p2.PathPoints[p2.PointCount - 1], oRect.CenterPoint);
									p2.CloseFigure();
									pGraphics.FillPath(b, p2);
								}
							}
						}
						using (IPDFPen pen = pGraphics.CreatePen(BBColor.Black, 2 * sf))
						{
							pGraphics.DrawEllipse(pen, oRect);
						}
						if (_opacityActive >= 0)
						{
							using (IPDFBrush b = pGraphics.CreateBrush(BBColor.FromArgb(30, 30, 30)))
							{
								pGraphics.FillEllipse(b, innerRect);
							}
							// The opacity is shown as a whole percentage, for example 0.3 becomes
							// "30%".
							String t = (Int32)Math.Round(OPACITIES[_opacityActive] * 100) + "%";
							using (IBBFont f = pGraphics.PDFGraphicsFactory.CreateFont(pDocumentCanvas.Font.FontFamily.Name, pDocumentCanvas.Font.Size))
							{
								using (IPDFBrush b = pGraphics.CreateBrush(BBColor.White))
								{
									pGraphics.DrawString(t, f, b, BBRectangle.Round(outerRect), BBTextFormatFlags.HorizontalCenter | BBTextFormatFlags.VerticalCenter);
								}
							}
							using (IPDFPen p2 = pGraphics.CreatePen(BBColor.BB_BLUE10, (Single)(2.5 * sf + 1)))
							{
								pGraphics.DrawArc(p2, oRect, min + (delta * _opacityActive) + offset, delta);
							}
						}
						else
						{
							using (IPDFBrush b = pGraphics.CreateBrush(BBColor.FromArgb(30, 30, 30)))
							{
								pGraphics.FillEllipse(b, innerRect);
							}
						}
					}
					break;
				}
				break;
			}
		}

		/// <summary>
		/// Fills the rectangle with a 24 × 24 checkerboard. Cells where i + j is odd are dark grey
		/// and the others grey, so the cell at (0, 0) is grey.
		/// </summary>
		private void DrawGrid(APDFGraphics pGraphics, BBRectangleF pRect)
		{
			Single wu = pRect.Width / 24;
			Single hu = pRect.Height / 24;
			for (Int32 i = 0; i < 24; i++)
			{
				for (Int32 j = 0; j < 24; j++)
				{
					BBRectangleF r = new BBRectangleF(pRect.X + (wu * i), pRect.Y + (hu * j), wu, hu);
					if ((i + j) % 2 == 1)
					{
						using (IPDFBrush b = pGraphics.CreateBrush(BBColor.DarkGray))
						{
							pGraphics.FillRectangle(b, r);
						}
					}
					else
					{
						using (IPDFBrush b = pGraphics.CreateBrush(BBColor.Gray))
						{
							pGraphics.FillRectangle(b, r);
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws one pie sector per palette colour, an optional checkerboard behind the Transparent
		/// sector, a black inner disc and then a preview of the chosen colour. A negative
		/// pActiveIndex draws no selection.
		/// </summary>
		private void DrawColorPanel(APDFGraphics pGraphics, BBRectangleF pOuterRect, BBRectangleF pInnerRect, Boolean pShowOnScreen, Boolean pIncludeTransparent, Boolean pFill, Int32 pActiveIndex)
		{
			Single sf = FormsUtil.ScaleFactorHiRes;
			// Leaving out the last palette entry drops Transparent, so line colour has one sector
			// fewer than fill.
			Int32 itemCount = pIncludeTransparent ? COLORS.Length : COLORS.Length - 1;

			Single min, max, offset, delta;
			GetAngles(itemCount, pShowOnScreen, out min, out max, out offset, out delta);
			
			BBRectangleF r = pOuterRect;
			r.Inflate(-2 * sf, -2 * sf);

			// The checkerboard is drawn only behind the colour sectors' disc. Since all but the
			// Transparent sector are filled with opaque colours, the pattern shows through only in
			// the Transparent sector.
			if (pIncludeTransparent)
			{
				BBRectangleF oRect = pOuterRect;
				oRect.Inflate(-1 * sf, -1 * sf);
				using (IPDFGraphicsPath p = pGraphics.CreateGraphicsPath())
				{
					BBRectangleF rt = pOuterRect;
					rt.Inflate(-2 * sf, -2 * sf);
					pGraphics.PushGS(GSCloneEnum.Full);
					p.AddEllipse(rt);
					pGraphics.IntersectClip(p);
					DrawGrid(pGraphics, pOuterRect);
					pGraphics.PopGS();
				}
				using (IPDFPen p = pGraphics.CreatePen(BBColor.Black, 2 * sf))
				{
					pGraphics.DrawEllipse(p, oRect);
				}
				if ((max - min) < 360)
				{
					if (min > 0)
					{
						using (IPDFBrush p = pGraphics.CreateBrush(BBColor.Black))
						{
							using (IPDFGraphicsPath pp = pGraphics.CreateGraphicsPath())
							{
								pp.AddArc(r, offset, min);
								pp.AddLine(pp.PathPoints[pp.PointCount - 1], r.CenterPoint);
								pp.CloseFigure();
								pGraphics.FillPath(p, pp);
							}
						}
					}
					if (max < 360)
					{
						using (IPDFBrush p = pGraphics.CreateBrush(BBColor.Black))
						{
							using (IPDFGraphicsPath pp = pGraphics.CreateGraphicsPath())
							{
								pp.AddArc(r, (max + offset), 360 - max);
								pp.AddLine(pp.PathPoints[pp.PointCount - 1], r.CenterPoint);
								pp.CloseFigure();
								pGraphics.FillPath(p, pp);
							}
						}
					}
				}
			}
			for (Int32 i = 0; i < itemCount; i++)
			{
				using (IPDFBrush p = pGraphics.CreateBrush(COLORS[i]))
				{
					using (IPDFGraphicsPath pp = pGraphics.CreateGraphicsPath())
					{
						pp.AddArc(r, min + (delta * i) + offset, delta);
						pp.AddLine(pp.PathPoints[pp.PointCount - 1], r.CenterPoint);
						pp.CloseFigure();
						pGraphics.FillPath(p, pp);
					}
				}
			}
			BBRectangleF ri = pInnerRect;
			// The black disc is 2 × sf larger than the inner rect and leaves a thin black border
			// between the colour ring and the centre preview.
			ri.Inflate(2 * sf, 2 * sf);
			using (IPDFBrush p = pGraphics.CreateBrush(BBColor.Black))
			{
				pGraphics.FillEllipse(p, ri);
			}
			if (pActiveIndex >= 0)
			{
				BBRectangleF r2 = pOuterRect;
				r2.Inflate(-1 * sf, -1 * sf);
				using (IPDFPen p = pGraphics.CreatePen(BBColor.BB_BLUE10, (Single)(2.5 * sf + 1)))
				{
					pGraphics.DrawArc(p, r2, min + (delta * pActiveIndex) + offset, delta);
				}
				// When the fill is Transparent, the centre shows the checkerboard with a black
				// outline instead of a fill that would be invisible.
				if (pFill && pActiveIndex == COLORS.Length - 1)
				{
					using (IPDFGraphicsPath p = pGraphics.CreateGraphicsPath())
					{
						BBRectangleF rt = pInnerRect;
						pGraphics.PushGS(GSCloneEnum.Full);
						p.AddEllipse(rt);
						pGraphics.IntersectClip(p);
						DrawGrid(pGraphics, pOuterRect);
						pGraphics.PopGS();
					}
					BBRectangleF rOutline = pInnerRect;
					rOutline.Inflate(1 * sf, 1 * sf);
					using (IPDFPen p = pGraphics.CreatePen(BBColor.Black, 2 * sf))
					{
						pGraphics.DrawEllipse(p, rOutline);
					}
				}
				else if (pFill)
				{
					using (IPDFBrush p = pGraphics.CreateBrush(COLORS[pActiveIndex]))
					{
						pGraphics.FillEllipse(p, pInnerRect);
					}
				}
				else
				{
					using (IPDFBrush p = pGraphics.CreateBrush(BBColor.FromArgb(30, 30, 30)))
					{
						pGraphics.FillEllipse(p, pInnerRect);
					}
					// For line colour, the centre shows a ring 4 × sf wide, inset by 8 × sf, in
					// the chosen colour, as a preview of a coloured outline.
					BBRectangleF rr = pInnerRect;
					rr.Inflate(-8 * sf, -8 * sf);
					using (IPDFPen p = pGraphics.CreatePen(COLORS[pActiveIndex], 4 * sf))
					{
						pGraphics.DrawEllipse(p, rr);
					}
				}
			}
		}
		
		/// <summary>
		/// Quarter, half and three-quarter widths are shown as fraction characters. Any other width
		/// uses Single.ToString, so 2f is shown as "2".
		/// </summary>
		private String FormatWidth(Single pWidth)
		{
			if (BBMath.Equals(pWidth, 0.25f))
			{
				return "¼";
			}
			if (BBMath.Equals(pWidth, 0.5f))
			{
				return "½";
			}
			if (BBMath.Equals(pWidth, 0.75f))
			{
				return "¾";
			}
			return pWidth.ToString();
		}

		#region IAnnotationPropertyProvider Members

		/// <summary>
		/// Reads the palette entry at _colorActive; this getter, ColorFill, OpacityDynamic and
		/// LineWidth are the members in this region that return values.
		/// </summary>
		public Color Color
		{
			get { return COLORS[_colorActive].ToGDIColor(); }
		}

		public Color ColorFill
		{
			get { return COLORS[_fillActive].ToGDIColor(); }
		}
		
		/// <summary>
		/// This getter and the other members of this region apart from Color, ColorFill,
		/// OpacityDynamic and LineWidth throw NotImplementedException when read.
		/// </summary>
		public Color ColorMask
		{
			get { throw new NotImplementedException(); }
		}
		
		public Single ColorMaskTolerance
		{
			get { throw new NotImplementedException(); }
		}

		public Color ColorFont
		{
			get { throw new NotImplementedException(); }
		}

		public Single Opacity
		{
			get { throw new NotImplementedException(); }
		}

		public Single OpacityFill
		{
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Returns the opacity at _opacityActive, the value RotationChanged applies through
		/// OpacityDynamic.
		/// </summary>
		public Single OpacityDynamic
		{
			get { return OPACITIES[_opacityActive]; }
		}

		/// <summary>
		/// Returns the width at _widthActive, the value RotationChanged applies through the
		/// LineWidth property.
		/// </summary>
		public Single LineWidth
		{
			get { return WIDTHS[_widthActive]; }
		}

		public LineStyleItem2 LineStyle2
		{
			get { throw new NotImplementedException(); }
		}

		public LineEndEnum LineStart
		{
			get { throw new NotImplementedException(); }
		}

		public LineEndEnum LineEnd
		{
			get { throw new NotImplementedException(); }
		}

		public Single LineStartScale
		{
			get { throw new NotImplementedException(); }
		}

		public Single LineEndScale
		{
			get { throw new NotImplementedException(); }
		}

		public AFontItem FontItem
		{
			get { throw new NotImplementedException(); }
		}

		public Standard14.FontStyleEnu FontStyle
		{
			get { throw new NotImplementedException(); }
		}

		public Single FontSize
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean FontSizeAuto
		{
			get { throw new NotImplementedException(); }
		}

		public HorizontalAlignmentEnum FontAlignment
		{
			get { throw new NotImplementedException(); }
		}

		public VerticalAlignmentEnum FontVAlignment
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean FontUnderline
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean FontStrikeThrough
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean FontSubscript
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean FontSuperscript
		{
			get { throw new NotImplementedException(); }
		}

		public Single Rotation
		{
			get { throw new NotImplementedException(); }
		}

		public String Author
		{
			get { throw new NotImplementedException(); }
		}

		public String Subject
		{
			get { throw new NotImplementedException(); }
		}

		public PDFRichText Comments
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean Lock
		{
			get { throw new NotImplementedException(); }
		}

		public Single LayoutLocationX
		{
			get { throw new NotImplementedException(); }
		}

		public Single LayoutLocationY
		{
			get { throw new NotImplementedException(); }
		}

		public Single LayoutSizeWidth
		{
			get { throw new NotImplementedException(); }
		}

		public Single LayoutSizeHeight
		{
			get { throw new NotImplementedException(); }
		}
		
		public Mirilix.Types.Core.Enums.MeasureCountStyleEnum CountStyle
		{
			get { throw new NotImplementedException(); }
		}

		public Single CountScale
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean ShowLabel
		{
			get { throw new NotImplementedException(); }
		}

		public String Label
		{
			get { throw new NotImplementedException(); }
		}

		public HatchPattern HatchPattern
		{
			get { throw new NotImplementedException(); }
		}

		public Color HatchColor
		{
			get { throw new NotImplementedException(); }
		}
		
		public Single HatchScale
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean ShowCaption
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean ShowAllMeasurements
		{
			get { throw new NotImplementedException(); }
		}
		
		public UInt32 MeasurementTypes
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean ShowSegmentValues
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean AlignOnSegment
		{
			get { throw new NotImplementedException(); }
		}

		public Boolean BlendMode
		{
			get { throw new NotImplementedException(); }
		}

		#endregion
	}
}
