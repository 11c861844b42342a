#region Using directives
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Legend;
using DradeZa.Security;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Framework.View.Input.Select;
using SMath = System.Math;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
#endregion

namespace Mirilix.Windows.View.Input.Edit.FormatPainter
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Format Painter interaction mode.
	/// </summary>
	public class FormatPainter
		: SelectRectangle
	{
		#region Properties
		#region InteractionMode
		/// <summary>
		/// Gets the interaction mode cursor.
		/// </summary>
		/// <value>The cursor.</value>
		public override System.Windows.Forms.Cursor Cursor
		{
			get { return CursorManager.CrossHair; }
		}

		#endregion

		#region AllowAnnotationSelection

		/// <summary>
		/// Gets whether the interaction mode allows annotation selection.
		/// </summary>
		/// <returns>False.</returns>
		public override bool AllowAnnotationSelection
		{
			get { return false; }
		}

		#endregion
		#endregion


		#region SecurityValidation support

		/// <summary>
		/// Validates the document security.
		/// </summary>
		/// <param name="pDocSecurityFlags">The ref doc security flags.</param>
		/// <returns>True if the document security allows commenting, false otherwise.</returns>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			return pDocSecurityFlags.CanComment;
		}
		#endregion SecurityValidation support

		#region Fields
		List<AnnotationMarkup> m_oMarkupSources;
		private readonly IShowMessage _messageManager;
		#endregion

		#region InputModeManager support

		/// <summary>
		/// Called when a new interaction mode is going to be assigned.
		/// </summary>
		/// <param name="pNewMode">The new mode to be activated.</param>
		/// <param name="pPush">if set to true, the mode is being pushed onto the stack.</param>
		public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
		{
			if (pNewMode == this)
			{
				Init();
			}
		}

		#endregion
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FormatPainter" /> class.
		/// </summary>
		/// <param name="pInputManager">The input manager.</param>
		/// <param name="pUnitsManager">The units manager.</param>
		/// <param name="pBatchAnnotationManager">The batch annotation manager.</param>
		/// <param name="pKey">The key.</param>
		/// <param name="messageManager">The message manager.</param>
		public FormatPainter(InputManager pInputManager, UnitsManager pUnitsManager,
			BatchAnnotationManager pBatchAnnotationManager, string pKey, IShowMessage messageManager)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, false)
		{
			m_oMarkupSources = null;
			_messageManager = messageManager;

			base.OnSelectRectangle +=
				FormatPainter_OnSelectRectangle;
		}
		#endregion

		#region Init
		/// <summary>
		/// Inits this instance.
		/// </summary>
		public override void Init()
		{
			base.Init();
			m_oMarkupSources = null;

			// case: Tool Chest set
			if (Redline.Core.DockTabs.IsLoaded("Tool Chest"))
			{
				Tabs.DockTabToolChest toolChest = Redline.Core.DockTabs["Tool Chest"] as Tabs.DockTabToolChest;

				if (toolChest.SelectedItem != null)
				{
					ClearMarkupSources();
					// get the source markups
					foreach (var ann in toolChest.SelectedItem.Annotations)
					{
						// Annotations in the item that are not markups are skipped.
						var sourceMarkup = ann as AnnotationMarkup;
						if (sourceMarkup != null)
							m_oMarkupSources.Add(sourceMarkup);
					}
					return;
				}
			}

			// no source markups using markup selection
			AnnotationMarkup markup = null;
			var document = Redline.Core.ActiveDocumentContext;
			if (document != null)
			{
				markup = document.ActiveAnnotation as AnnotationMarkup;
			}

			// case: markup is selected
			if (markup != null)
			{
				// if markup is a group child set the markup to the parent markup
				if (markup.IsGroupedChild)
				{
					markup = markup.GroupParent as AnnotationMarkup;
				}

				ClearMarkupSources();
				AddMarkupSource(markup);

				foreach (var child in 
					markup.GetGroupChildren())
				{
					AddMarkupSource(child);
				}
			}
		}
		#endregion Init

		#region Source Properties
		/// <summary>
		/// Clears the markup sources.
		/// </summary>
		private void ClearMarkupSources()
		{
			m_oMarkupSources = new List<AnnotationMarkup>();
		}
		/// <summary>
		/// Adds the markup source.
		/// </summary>
		/// <param name="markup">The markup.</param>
		private void AddMarkupSource(AnnotationMarkup markup)
		{
			m_oMarkupSources.Add(markup);
		}
		#endregion Source Properties

		#region Event Handling
		/// <summary>
		/// Mouse moved.
		/// </summary>
		/// <param name="pDocumentCanvas">The document canvas.</param>
		/// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
		/// <param name="pAnnotation">The annotation.</param>
		public override void MouseMove(DocumentCanvas pDocumentCanvas, System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			BBPointF pPDFPoint = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());
			var markup = FindMarkup(pDocumentCanvas, pPDFPoint);

			// The paint cursor appears only over a markup that is not itself a source. With no
			// sources at all, the cursor stays a crosshair.
			if (markup != null && m_oMarkupSources != null && 
				!m_oMarkupSources.Contains(markup))
			{
				InputManager.SetDocumentViewCursor(CursorManager.FormatPainter);
			}
			else
			{
				InputManager.SetDocumentViewCursor(CursorManager.CrossHair);
			}
		}
		#endregion Event Handling

		#region Rectangle Select
		/// <summary>
		/// Paints all Selected markups in the doc.
		/// </summary>
		public void PaintSelected()
		{
			DocumentCanvas pDocumentCanvas = this.ActiveDocumentCanvas;
			var context = pDocumentCanvas.DocumentContext;
			if (context != null)
			{
				var targetMarkups = new List<AnnotationMarkup>();

				foreach (var pAnnotation in context.ActiveAnnotations)
				{
					var markup = pAnnotation as AnnotationMarkup;

					// back out if we have selected other types than markups
					if (markup == null)
					{
						// If any selected annotation is not a paintable markup (wrong type, locked
						// or read-only), the whole paint is cancelled and nothing is changed.
						return;
					}
					if (markup.Locked || markup.ReadOnly)
					{
						return;
					}
					// Group children are skipped because painting their parent already reaches
					// them through GetGroupMarkups.
					if (!markup.IsGroupedChild)
					{
						if (m_oMarkupSources == null ||
							m_oMarkupSources.Count < 1 ||
							markup != m_oMarkupSources[0])
						{
							targetMarkups.Add(markup);
						}
					}
				}
				if (targetMarkups.Count > 0)
				{
					// Begin and End bracket all paints into one batch, so the command is recorded
					// as a single step. End runs in finally so the batch is closed even if a paint
					// throws.
					try
					{
						BatchAnnotationManager.Begin(context.Document, CoreLoc.Translated.StrFeatureFormatPainter,
							pDocumentCanvas.DocumentContext.GetPagePosition());

						foreach (AnnotationMarkup markup in targetMarkups)
						{
							PaintFormat(markup);
						}
					}
					finally
					{
						BatchAnnotationManager.End(context.Document);
					}
					((IRefreshView)Redline.Core).DoViewRefresh(context.Document, GraphicsUtil.RefreshFlags.PageContent);
				}
			}
		}

		/// <summary>
		/// Called when this Rectangle is selected.
		/// Paints the markups on the active page that intersect the rectangle.
		/// </summary>
		/// <param name="pRectangle">The rectangle to use.</param>
		/// <param name="pRightToLeft">(true) if the selection was made right to left, (false) if not.</param>
		private void FormatPainter_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
		{
			// only paint if have have sources
			if (m_oMarkupSources == null || m_oMarkupSources.Count == 0)
			{
				return;
			}
			
			DocumentCanvas pDocumentCanvas = this.ActiveDocumentCanvas;
			var document = pDocumentCanvas.DocumentContext;
			if (document != null)
			{
				Page page = document.ActivePage;
				if (page != null)
				{
					List<AnnotationMarkup> targetMarkups = new List<AnnotationMarkup>();
					BBRectangleF pPdfRectangle = pDocumentCanvas.ScreenToPDF(pRectangle);
					float dim = APreferences.Keg.MarkupDimFraction;

					foreach (Annotation markup in page.Annotations)
					{
						AnnotationMarkup target = markup as AnnotationMarkup;
						// Only the first source, which is the group parent or the first Tool Chest
						// item, is excluded as a target. Other sources could still be painted.
						if (target != null && !target.IsGroupedChild && target != m_oMarkupSources[0] &&
							!target.Locked && !target.ReadOnly && markup is AnnotationMarkup && 
							!markup.Hidden && !markup.NoView)
						{
							// if annotation is filtered and dim preference is 0, then that annotation is not visible
							if (!markup.Filtered || dim > 0.0f)
							{
								BBPointF[] pPath = document.GetAnnotationDisplayPath(target);

								using (System.Drawing.Drawing2D.GraphicsPath registerPath = new System.Drawing.Drawing2D.GraphicsPath())
								{
									registerPath.AddLines(pPath.ToGDI());
									using (System.Drawing.Region registerRegion = new System.Drawing.Region(registerPath))
									{
										// A markup is hit when its display outline and the dragged
										// rectangle overlap. Full containment is not required.
										if (registerRegion.IsVisible(pPdfRectangle.ToGDI()))
										{
											targetMarkups.Add(target);
										}
									}
								}
							}
						}
					}

					if (targetMarkups.Count > 0)
					{
						try
						{
							BatchAnnotationManager.Begin(page.Document, CoreLoc.Translated.StrFeatureFormatPainter,
								pDocumentCanvas.DocumentContext.GetPagePosition());

							foreach (var markup in targetMarkups)
							{
								PaintFormat(markup);
							}
						}
						finally
						{
							BatchAnnotationManager.End(page.Document);
						}
						((IRefreshView)Redline.Core).DoViewRefresh(page.Document, GraphicsUtil.RefreshFlags.PageContent);
					}
				}
			}
		}
		#endregion Rectangle Select

		#region Single Click
		/// <summary>
		/// Singles the click.
		/// </summary>
		/// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
		public override bool SingleClick(System.Windows.Forms.MouseEventArgs e)
		{
			// only paint if have have sources
			if (m_oMarkupSources == null || m_oMarkupSources.Count == 0)
			{
				return true;
			}

			DocumentCanvas pDocumentCanvas = this.ActiveDocumentCanvas;
			BBPointF pPDFPoint = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());

			AnnotationMarkup markup = FindMarkup(pDocumentCanvas, pPDFPoint);
			if (markup != null && markup != m_oMarkupSources[0])
			{
				try
				{
					BatchAnnotationManager.Begin(markup.Document, CoreLoc.Translated.StrFeatureFormatPainter,
						pDocumentCanvas.DocumentContext.GetPagePosition());

					PaintFormat(markup);
				}
				finally
				{
					BatchAnnotationManager.End(markup.Document);
				}
				((IRefreshView)Redline.Core).DoViewRefresh(markup.Document, GraphicsUtil.RefreshFlags.PageContent);
			}
			return true;
		}
		#endregion Single Click

		#region Paint

		/// <summary>
		/// Paints the format.
		/// </summary>
		private void PaintFormat(AnnotationMarkup pTarget)
		{
			// ensure we have sources to copy from
			if (m_oMarkupSources == null || m_oMarkupSources.Count == 0)
			{
				return;
			}

			// The target group includes the target itself together with any group children. Each
			// member is marked edited before its properties change and rebuilt afterwards.
			var samples = pTarget.GetGroupMarkups();

			// mark targets as edited
			foreach (AnnotationMarkup markup in samples)
			{
				markup.Edit();
			}

			// Cloud9 polygons and Cloud9 text boxes are painted in separate passes.
			bool sourcesHaveCloud9 = m_oMarkupSources.Any(m => (m is AnnotationPolygon && (((AnnotationPolygon) m).Cloud9Friend != null)) || (m is AnnotationFreeText && (((AnnotationFreeText)m).Cloud9Friend != null)));
			bool targetsHaveCloud9 = samples.Any(m => m is AnnotationPolygon && ((AnnotationPolygon)m).Cloud9Friend != null || (m is AnnotationFreeText && (((AnnotationFreeText)m).Cloud9Friend != null)));
			if (sourcesHaveCloud9 | targetsHaveCloud9)
			{
				var sources = m_oMarkupSources.Where(m => !(m is AnnotationPolygon)).Select(GetPainter).ToList();

				var targets = samples.Where(m => !(m is AnnotationPolygon)).Select(GetPainter).ToList();

				ApplyProperties(sources, targets);

				// The second pass runs only when the first left out a source or target polygon.
				if (sources.Count != m_oMarkupSources.Count || targets.Count != samples.Count)
				{
					sources = m_oMarkupSources.Where(m => !(m is AnnotationFreeText)).Select(GetPainter).ToList();

					targets = samples.Where(m => !(m is AnnotationFreeText)).Select(GetPainter).ToList();

					ApplyProperties(sources, targets);
				}
			}
			else
			{
				// convert markups to painters and apply properties
				ApplyProperties(
					m_oMarkupSources.Select(GetPainter).ToList(),
					samples.Select(GetPainter).ToList());
			}

			// rebuild markups and stamps
			foreach (var markup in samples)
			{
				// Legend stamps are rebuilt around their centre, so that a change in scale or
				// table style grows the stamp evenly instead of moving it.
				if (MarkupLegend.IsMarkupLegend(markup))
				{
					MarkupLegend legend = MarkupLegend.GetAsMarkupLegend(markup);
					if (legend != null)
						legend.RebuildStamp(AnnotationBRXStamp.PreservePositionAnchor.Center);
				}

				markup.Rebuild();
			}
		}

		/// <summary>
		/// Converts the <see cref="AnnotationMarkup"/> to the appropriate 
		/// painter type.
		/// </summary>
		/// <param name="markup">The markup.</param>
		/// <returns>The painter</returns>
		private static IPainter GetPainter(AnnotationMarkup markup)
		{
			if (MarkupLegend.IsMarkupLegend(markup))
			{
				MarkupLegend legend = MarkupLegend.GetAsMarkupLegend(markup);
				if (legend == null)
					legend = new MarkupLegend(markup as AnnotationBRXStamp, Redline.Core.ActivePage);
				return new LegendPainter(legend);
			}

			return new MarkupPainter(markup);
		}
		/// <summary>
		/// Applies the properties.
		/// </summary>
		/// <param name="pSources">The markup source.</param>
		/// <param name="pTargets">The markup targets.</param>
		private void ApplyProperties(List<IPainter> pSources, List<IPainter> pTargets)
		{
			BBColor? hatchColor;
			ApplyColor(pSources, pTargets, out hatchColor);
			ApplyLineWidth(pSources, pTargets);
			ApplyOpacity(pSources, pTargets);
			ApplyLineStyle(pSources, pTargets);
			ApplyHatchPattern(pSources, pTargets, hatchColor);
			ApplyLineStart(pSources, pTargets);
			ApplyLineEnd(pSources, pTargets);
			ApplyFont(pSources, pTargets);
			ApplyBlendMode(pSources, pTargets);
			ApplyMeasurement(pSources, pTargets);
			ApplyTextShape(pSources, pTargets);
			ApplyLegendProperties(pSources, pTargets);
		}
		/// <summary>
		/// Determines whether the samples and targets are similar.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		/// <returns>
		/// <c>true</c> if similar; otherwise, <c>false</c>.
		/// </returns>
		private bool IsSimilar(List<IPainter> pSources, List<IPainter> pTargets)
		{
			// Similarity is judged only for a one-to-one paint. When several sources or several
			// targets are involved, every attribute is treated as not similar, which makes
			// ApplyLineWidth ignore zero widths and lets ApplyOpacity merge line and fill opacity.
			if (pSources.Count != 1 || pTargets.Count != 1) return false;
			return IsSimilar(pSources[0], pTargets[0]);
		}
		/// <summary>
		/// Determines whether the samples and targets are similar.
		/// </summary>
		/// <param name="source">The sample.</param>
		/// <param name="target">The target.</param>
		/// <returns>
		/// <c>true</c> if similar; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsSimilar(IPainter source, IPainter target)
		{
			if (source is LegendPainter && target is LegendPainter)
			{
				return true;
			}

			// The markup-to-legend case is symmetric, so a legend source is swapped with its
			// markup target. That way a single branch handles both orders.
			if (source is LegendPainter && target is MarkupPainter)
			{
				// swap and try again
				IPainter tmp = source;
				source = target;
				target = tmp;
			}

			if (source is MarkupPainter && target is LegendPainter)
			{
				var markup = ((MarkupPainter)source).Markup;
				if (markup is AnnotationShapeBase) return true;
				if (markup is AnnotationFreeText) return true;
				return false;
			}

			if (!(source is MarkupPainter)) return false;
			if (!(target is MarkupPainter)) return false;

			var lhs = ((MarkupPainter)source).Markup;
			var rhs = ((MarkupPainter)target).Markup;

			// Identical types count as similar. Besides that, any shape pairs with any shape or
			// with free text, and lines pair with polylines. Every other mix is treated as
			// dissimilar.
			if (lhs.TYPE == rhs.TYPE) return true;
			if (lhs is AnnotationShapeBase && rhs is AnnotationShapeBase) return true;
			if (lhs is AnnotationShapeBase && rhs is AnnotationFreeText) return true;
			if (lhs is AnnotationFreeText && rhs is AnnotationShapeBase) return true;
			if (lhs is AnnotationLine && rhs is AnnotationPolyline) return true;
			if (lhs is AnnotationPolyline && rhs is AnnotationLine) return true;

			return false;
		}
		/// <summary>
		/// Applies the color.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		/// <param name="pHatchColor">Color of the new hatch pattern.</param>
		private void ApplyColor(List<IPainter> pSources, List<IPainter> pTargets, out BBColor? pHatchColor)
		{
			ColorCaches c = new ColorCaches();
			bool similar = this.IsSimilar(pSources, pTargets);

			foreach (IPainter source in pSources)
			{
				source.AddToColorCaches(c, similar);
			}

			PrimaryColors sampleColors = new PrimaryColors(c);
			pHatchColor = sampleColors.Hatch;

			foreach (IPainter target in pTargets)
			{
				target.ApplyColor(sampleColors, similar);
			}

			// Colors are still applied to the other targets. The message only reports that some of
			// them kept their colour because of a custom session status.
			if (pTargets.Any(a => a.HasSessionStateHistoryColor))
			{
				_messageManager.DoErrorMessage(CoreLoc.Translated.CantChangeAnnotationColorWhenItHasACustomStatusInASession);
			}
		}
		/// <summary>
		/// Applies the width of the line.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		private void ApplyLineWidth(List<IPainter> pSources, List<IPainter> pTargets)
		{
			bool similar = this.IsSimilar(pSources, pTargets);

			float? sampleLineWidth = null;
			foreach (IPainter source in pSources)
			{
				var sampleWidth = source.LineWidth;
				if (sampleWidth.HasValue)
				{
					float value = sampleWidth.Value;
					// A zero width is copied only between similar markups. For example, from
					// sources with widths 0 and 2 into an unlike target, the 0 is skipped and the
					// width 2 is applied. If the widths disagree, as with 1 and 2, nothing is
					// applied.
					if (value > 0 || similar)
					{
						if (sampleLineWidth == null) sampleLineWidth = value;
						else if (!BBMath.Equals(sampleLineWidth.Value, value))
						{
							sampleLineWidth = null;
							break;
						}
					}
				}
			}

			if (sampleLineWidth.HasValue)
			{
				foreach (IPainter target in pTargets)
				{
					target.SetLineWidth(sampleLineWidth.Value, similar);
				}
			}
		}
		/// <summary>
		/// Applies the opacity.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		private void ApplyOpacity(List<IPainter> pSources, List<IPainter> pTargets)
		{
			bool similar = this.IsSimilar(pSources, pTargets);

			float? dynopacity = null;
			float? lineOpacity = null;
			{
				// Sources are visited only until one reports ok, so the first conclusive source
				// decides the line opacity.
				foreach (IPainter source in pSources)
				{
					bool ok;
					source.GetOpacity(ref lineOpacity, out ok);
					if (ok) break;
				}
			}

			float? fillOpacity = null;
			bool hasFillOpacity = false;
			foreach (IPainter source in pSources)
			{
				float? sampleFillOpacity = source.GetFillOpacity();
				if (sampleFillOpacity.HasValue)
				{
					float value = sampleFillOpacity.Value;
					hasFillOpacity = true;
					if (fillOpacity == null) fillOpacity = value;
					else if (!BBMath.Equals(fillOpacity.Value, value))
					{
						fillOpacity = null;
						break;
					}
				}
			}

			// For unlike markups, one dynamic opacity is used when line and fill agree, or when
			// there is a line opacity but no source has any fill. For example, line 0.5 with fill
			// 0.5 gives a dynamic opacity of 0.5. Otherwise the line and fill opacities are set
			// separately, and either one may be null.
			if (!similar)
			{
				if (lineOpacity != null && fillOpacity != null &&
					BBMath.Equals(lineOpacity.Value, fillOpacity.Value))
				{
					dynopacity = lineOpacity.Value;
				}
				else if (lineOpacity != null && !hasFillOpacity)
				{
					dynopacity = lineOpacity.Value;
				}
			}

			if (dynopacity.HasValue)
			{
				foreach (IPainter target in pTargets)
				{
					target.SetDynamicOpacity(dynopacity.Value);
				}
			}
			else
			{
				foreach (IPainter target in pTargets)
				{
					target.SetOpacity(lineOpacity, fillOpacity);
				}
			}
		}
		/// <summary>
		/// Applies the line style.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		private void ApplyLineStyle(List<IPainter> pSources, List<IPainter> pTargets)
		{
			LineStyleItem2 style = null;
			foreach (IPainter source in pSources)
			{
				var value = source.GetLineStyle();
				if (style == null) style = value;
				else if (!ReferenceEquals(style, value))
				{
					style = null;
					break;
				}
			}

			if (style != null)
			{
				foreach (IPainter target in pTargets)
				{
					target.SetLineStyle(style);
				}
			}
		}
		/// <summary>
		/// Applies the hatch pattern.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		/// <param name="pHatchColor">Color of the new hatch pattern.</param>
		private void ApplyHatchPattern(List<IPainter> pSources, List<IPainter> pTargets, BBColor? pHatchColor)
		{
			HatchPattern style = null;
			float? density = null;
			bool densityVaries = false;

			bool similar = this.IsSimilar(pSources, pTargets);

			foreach (IPainter source in pSources)
			{
				bool exists;
				float? currentDensity;
				HatchPattern value = source.GetHatchPattern(out exists, out currentDensity);
				if (exists)
				{
					// Once the densities have differed, density stays null and densityVaries stays
					// true for the rest of the loop. A source with a null density never clears a
					// density that is already known.
					if (!densityVaries)
					{
						if (density == null)
						{
							density = currentDensity;
						}
						else if (currentDensity != null)
						{
							if (!BBMath.Equals(density.Value, currentDensity.Value))
							{
								densityVaries = true;
								density = null;
							}
						}
					}
					if (style == null) style = value;
					else if (style != value)
					{
						// Conflicting hatch patterns also clear similar. That prevents the apply
						// step below from pushing a null style onto the targets.
						similar = false;
						style = null;
						break;
					}
				}
			}

			// When the sources are similar, the apply step runs even if no source had a hatch
			// (style is null). This lets a one-to-one paint remove the target's hatch.
			if (style != null || similar)
			{
				foreach (IPainter target in pTargets)
				{
					target.SetHatchPattern(style, density, densityVaries, pHatchColor);
				}
			}
		}
		/// <summary>
		/// Applies the line start.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		private void ApplyLineStart(List<IPainter> pSources, List<IPainter> pTargets)
		{
			LineEndEnum? endType = null;
			float? tightness = null;
			bool varies = false;

			foreach (IPainter source in pSources)
			{
				LineEndEnum endtype;
				float? sampleTightness;
				if (source.GetLineStart(out endtype, out sampleTightness))
				{
					// Tightness is merged the same way as hatch density: the first non-null value
					// is kept, and a later value that differs sets varies and clears the
					// tightness. The end type itself must match across all sources, or nothing is
					// applied.
					if (!varies)
					{
						if (tightness == null)
						{
							tightness = sampleTightness;
						}
						else if (sampleTightness != null)
						{
							if (!BBMath.Equals(tightness.Value, sampleTightness.Value))
							{
								varies = true;
								tightness = null;
							}
						}
					}
					if (endType == null) endType = endtype;
					else if (endType != endtype)
					{
						endType = null;
						break;
					}
				}
			}

			if (endType.HasValue)
			{
				foreach (IPainter target in pTargets)
				{
					target.SetLineStart(endType, tightness, varies);
				}
			}
		}
		/// <summary>
		/// Applies the line end.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		private void ApplyLineEnd(List<IPainter> pSources, List<IPainter> pTargets)
		{
			LineEndEnum? endType = null;
			float? tightness = null;
			bool varies = false;
			foreach (IPainter source in pSources)
			{
				LineEndEnum endtype;
				float? sampleTightness;
				if (source.GetLineEnd(out endtype, out sampleTightness))
				{
					if (!varies)
					{
						if (tightness == null)
						{
							tightness = sampleTightness;
						}
						else if (sampleTightness != null)
						{
							if (!BBMath.Equals(tightness.Value, sampleTightness.Value))
							{
								varies = true;
								tightness = null;
							}
						}
					}
					if (endType == null) endType = endtype;
					else if (endType != endtype)
					{
						endType = null;
						break;
					}
				}
			}

			if (endType.HasValue)
			{
				foreach (IPainter target in pTargets)
				{
					target.SetLineEnd(endType, tightness, varies);
				}
			}
		}
		/// <summary>
		/// Applies the font.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		private void ApplyFont(List<IPainter> pSources, List<IPainter> pTargets)
		{
			FontProperties sampleProperties = new FontProperties();
			foreach (IPainter source in pSources)
			{
				source.PopulateFontProperties(sampleProperties);
			}

			Dictionary<Standard14.FontStyleEnu, AFontItem> items = new Dictionary<Standard14.FontStyleEnu, AFontItem>();
			if (sampleProperties.FamilyItem.HasValue)
			{
				var item = sampleProperties.FamilyItem.Value;
				// Regular, italic, bold and bold-italic variants are all resolved from the sampled
				// family up front, so each target can pick the one that matches its own style.
				const Standard14.FontStyleEnu
					regular = Standard14.FontStyleEnu.None,
					italic = Standard14.FontStyleEnu.Italic,
					bold = Standard14.FontStyleEnu.Bold,
					bolditalic = Standard14.FontStyleEnu.Bold | Standard14.FontStyleEnu.Italic;

				items.Add(regular, item.Lookup(false, false));
				items.Add(italic, item.Lookup(true, false));
				items.Add(bold, item.Lookup(false, true));
				items.Add(bolditalic, item.Lookup(true, true));
			}

			foreach (var target in pTargets)
			{
				target.SetFontProperties(sampleProperties, items);
			}
		}
		/// <summary>
		/// Applies the blend mode.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		private void ApplyBlendMode(List<IPainter> pSources, List<IPainter> pTargets)
		{
			bool? highlight = null;
			foreach (IPainter source in pSources)
			{
				bool? sampleHighlight = source.GetHighlight();
				if (sampleHighlight.HasValue)
				{
					bool sample = sampleHighlight.Value;
					if (highlight == null) highlight = sample;
					else if (highlight.Value != sample)
					{
						highlight = null;
						break;
					}
				}
			}

			if (highlight.HasValue)
			{
				foreach (IPainter target in pTargets)
				{
					target.SetHighlight(highlight.Value);
				}
			}
		}
		/// <summary>
		/// Applies the measurement.
		/// </summary>
		/// <param name="pSources">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		private void ApplyMeasurement(List<IPainter> pSources, List<IPainter> pTargets)
		{
			MeasurementProperties sampleProperties = new MeasurementProperties();

			foreach (IPainter source in pSources)
			{
				source.PopulateMeasurementProperties(sampleProperties);
			}

			foreach (IPainter target in pTargets)
			{
				target.SetMeasurementProperties(sampleProperties);
			}
		}
		/// <summary>
		/// Applies the text shape.
		/// </summary>
		/// <param name="pSamples">The samples.</param>
		/// <param name="pTargets">The targets.</param>
		private void ApplyTextShape(List<IPainter> pSamples, List<IPainter> pTargets)
		{
			FreeTextShapeEnu? shape = null;

			foreach (IPainter source in pSamples)
			{
				FreeTextShapeEnu? sampleShape;
				if (source.GetTextShape(out sampleShape))
				{
					if (shape == null) shape = sampleShape.Value;
					else if (shape.Value != sampleShape.Value)
					{
						shape = null;
						break;
					}
				}
			}

			if (shape.HasValue)
			{
				foreach (var target in pTargets)
				{
					target.SetTextShape(shape.Value);
				}
			}
		}

		/// <summary>
		/// Applies legend-specific properties from the sources
		/// to the targets.  Painters that are not legends are ignored.
		/// </summary>
		/// <param name="pSources">The sources.</param>
		/// <param name="pTargets">The targets.</param>
		private void ApplyLegendProperties(List<IPainter> pSources, List<IPainter> pTargets)
		{
			bool? showTitle = null;
			bool? showHeader = null;
			LegendTableStyle? tableStyle = null;
			float? scale = null;

			bool showTitleFound = false;
			bool showHeaderFound = false;
			bool tableStyleFound = false;
			bool scaleFound = false;

			foreach (var source in pSources.OfType<LegendPainter>())
			{
				MarkupLegend legend = source.Legend;

				// The first legend source seeds each value. A later disagreement nulls the value,
				// and that property is then left unchanged on the targets. A null value can be
				// overwritten again by a later legend that differs from null, so the result
				// depends on source order.
				if (!showTitleFound)
				{
					showTitle = legend.ShowTitle;
					showTitleFound = true;
				}
				else if (showTitle != legend.ShowTitle)
					showTitle = null;

				if (!showHeaderFound)
				{
					showHeader = legend.ShowColumnHeaders;
					showHeaderFound = true;
				}
				else if (showHeader != legend.ShowColumnHeaders)
					showHeader = null;

				if (!tableStyleFound)
				{
					tableStyle = legend.TableStyle;
					tableStyleFound = true;
				}
				else if (tableStyle != legend.TableStyle)
					tableStyle = null;

				if (!scaleFound)
				{
					scale = legend.SymbolScale;
					scaleFound = true;
				}
				else if (scale != legend.SymbolScale)
					scale = null;
			}

			// Only legend targets are changed. Non-legend painters on either side are skipped by
			// OfType.
			if ((showTitle != null) || (showHeader != null) || (tableStyle != null) || (scale != null))
			{
				foreach (var target in pTargets.OfType<LegendPainter>())
				{
					MarkupLegend legend = target.Legend;

					if (showTitle != null)
						legend.ShowTitle = showTitle.Value;
					if (showHeader != null)
						legend.ShowColumnHeaders = showHeader.Value;
					if (tableStyle != null)
						legend.TableStyle = tableStyle.Value;
					if (scale != null)
						legend.SymbolScale = scale.Value;
				}
			}
		}

		#endregion Apply

		
		/// <summary>
		/// Finds the touching markup on the screen.
		/// </summary>
		/// <param name="pDocumentCanvas">The document canvas.</param>
		/// <param name="pPDFPoint">The screen point.</param>
		/// <returns></returns>
		private AnnotationMarkup FindMarkup(DocumentCanvas pDocumentCanvas, BBPointF pPDFPoint)
		{
			DocumentContext pContext = pDocumentCanvas.DocumentContext;
			Page pCurrentPage = pContext.ActivePage;

			if (pCurrentPage != null)
			{
				// The loop walks the annotations backwards so the topmost markup wins when markups
				// overlap. The cheap bounding-box test runs before the exact hit test.
				for (int i = pCurrentPage.Annotations.Count - 1; i >= 0; i--)
				{
					AnnotationMarkup pAnnotationMarkup = pCurrentPage.Annotations[i] as AnnotationMarkup;
					if (pAnnotationMarkup != null && !pAnnotationMarkup.Locked && !pAnnotationMarkup.ReadOnly && !pAnnotationMarkup.Hidden && !pAnnotationMarkup.NoView)
					{
						// if annotation is filtered and dim preference is 0, then that annotation is not visible
						if (!pAnnotationMarkup.Filtered || APreferences.Keg.MarkupDimFraction > 0.0f)
						{
							BBRectangleF rect = pAnnotationMarkup.GetRect(pContext.Rotation, pContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX);
							if (rect.Contains(pPDFPoint))
							{
								if (pAnnotationMarkup.GetHitTester(pContext.Rotation, pContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX).HitTest(pPDFPoint))
								{
									if (pAnnotationMarkup.IsGroupedChild)
									{
										// Hits on a group child resolve to the parent, which
										// matches how sources and targets are handled elsewhere.
										pAnnotationMarkup = pAnnotationMarkup.GroupParent as AnnotationMarkup;
									}
									return pAnnotationMarkup;
								}
							}
						}
					}
				}
			}
			return null;
		}
	}
}
