/*
 * Builds a preview bitmap for the layers dialog by drawing a target page and stacking further
 * layer pages on it, each with its own blend mode, opacity, tint, clip region and background
 * colour. RefreshPreview stores the requested size, cancels any pending render and starts a new
 * one. RenderPreview waits briefly so that quick successive calls collapse into one render, then
 * gives the view model the bitmap from RenderBasic. BuildDrawParams supplies the per-layer draw
 * settings that the target and layer paths share, and DrawPoints can mark numbered manual
 * alignment points on top.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using DrawParams = DradeZa.PDFGraphics.DrawParams;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.Dialogs.Layers
{
	public class LayersPreviewRenderService
	{
		#region private fields

		/// <summary>
		/// Supplies layer pages by index, with index 0 as the target, and receives the finished
		/// PreviewImage.
		/// </summary>
		private readonly LayersAddViewModel _layersAddVM;
		/// <summary>
		/// Source for the most recent render only; each RefreshPreview cancels the previous one
		/// before replacing it.
		/// </summary>
		private System.Threading.CancellationTokenSource _previewTokenSource;
		/// <summary>
		/// Read again after the debounce delay, so the size from the latest RefreshPreview call
		/// wins over the one a render started with.
		/// </summary>
		private BBSizeF _renderSize;

		#endregion

		#region public

		public LayersPreviewRenderService(LayersAddViewModel pLayersAddView)
		{
			_layersAddVM = pLayersAddView;
			_previewTokenSource = null;
		}

		public void RefreshPreview(double pWidth, double pHeight)
		{
			_renderSize = new BBSizeF((float)pWidth, (float)pHeight);

			// Cancelling comes before the size check, so an older pending render cannot later
			// overwrite the null image set for an empty size.
			_previewTokenSource?.Cancel();

			if (_renderSize.Width > 0 && _renderSize.Height > 0)
			{
				_previewTokenSource = new System.Threading.CancellationTokenSource();
				// Not awaited: the task runs up to its first await and control returns to the
				// caller at once.
				RenderPreview(_previewTokenSource.Token);
			}
			else
			{
				_layersAddVM.PreviewImage = null;
			}
		}

		#endregion

		#region private methods

		private async Task RenderPreview(CancellationToken pCancelToken)
		{
			// Debounce: a RefreshPreview within these 50 ms cancels this token, so only the last
			// of a burst of calls renders.
			await Task.Delay(50);
			if (pCancelToken.IsCancellationRequested)
			{
				return;
			}

			if (_layersAddVM.GetLayerPage(0)?.PreviewPage != null)
			{
				// Rechecked because _renderSize may have changed during the delay.
				if (_renderSize.Width > 0 && _renderSize.Height > 0)
				{
					_layersAddVM.PreviewImage = RenderBasic(pCancelToken);
					return;
				}
			}
			_layersAddVM.PreviewImage = null;
		}

		private DrawParams BuildDrawParams(APDFGraphics pGraphics, LayerModel pLayerModel, bool pIsTarget,
			bool pSetBackgroundsTransparent)
		{
			var sDraw = new DrawParams();

			// A non-transparent layer colour tints the page at Dim50 in that colour; the tint is a
			// fixed colour unless the advanced colour shading preference is on.
			if (!pLayerModel.LayerColor.IsTransparent())
			{
				sDraw.DimParams.DimType = DimType.Dim50;
				sDraw.DimParams.Color = pLayerModel.LayerColor;
				sDraw.DimParams.FixedColor = !APreferences.Keg.OverlayPagesAdvancedColorShading;
			}
			sDraw.DimParams.Value = 255;
			sDraw.DrawAnnotations = false;
			// May be null when the layer has no region; callers test for null before filling it.
			sDraw.ClipPath = pLayerModel.GetRegionPath(pGraphics);
			sDraw.SkipInitPageGraphics = !pIsTarget;
			if (pSetBackgroundsTransparent)
			{
				sDraw.DrawPageBackgroundsTransparent = true;
				sDraw.RemoveTransparentBackground = false;
			}

			// filter out flattenable content if not including flattenables
			bool sIncludeFlattenables = false;
			// TargetDoc leaves the flag false, overlay and merge documents follow one preference,
			// layer types follow another, and any other type stays false.
			switch (pLayerModel.GetDLIType())
			{
				case DocumentLayerItem.DLIType.TargetDoc:
					break;
				case DocumentLayerItem.DLIType.OverlayDoc:
				case DocumentLayerItem.DLIType.MergeDoc:
					sIncludeFlattenables = APreferences.Keg.OverlayPagesIncludeFlattenedMarkups;
					break;
				case DocumentLayerItem.DLIType.Layer:
				case DocumentLayerItem.DLIType.AddLayer:
					sIncludeFlattenables = APreferences.Keg.LayerAddPagesIncludeFlattenedMarkups;
					break;
			}
			if (!sIncludeFlattenables)
			{
				var sPreviewPage = pLayerModel.PreviewPage;
				var sFilterSet = sPreviewPage?.GetUnFlattenableContent();
				if (sFilterSet?.Count > 0)
				{
					// Installed only for a non-empty set; the lambda reports true just for
					// PDFContent whose stream's cross-reference pointer is in that set, and false
					// for every other object.
					sDraw.ContentFilter = (obj) =>
					{
						if (obj is PDFContent sPDFContent)
						{
							return sFilterSet.Contains(sPDFContent.BaseStream.DocObject.PDFXRefPtr);
						}
						return false;
					};
				}
			}

			return sDraw;
		}

		/// <summary>
		/// Draws the target page straight onto pGraphics at pScale, optionally first painting its
		/// background colour inside its region.
		/// </summary>
		private void RenderTargetLayer(APDFGraphics pGraphics, LayerModel pTargetLayer, float pScale, bool pFirstLayer, bool pSetBackgroundsTransparent, CancellationToken pCancelToken)
		{
			var sSParams = BuildDrawParams(pGraphics, pTargetLayer, pFirstLayer, pSetBackgroundsTransparent);
			var sTargetPage = pTargetLayer?.PreviewPage;

			if (!pTargetLayer.BackgroundColor.IsTransparent())
			{
				sSParams.CanPaintBackground = false;
				using (var sBrush = pGraphics.CreateBrush(pTargetLayer.BackgroundColor))
				{
					if (sSParams.ClipPath != null)
					{
						// With a region, the page area is painted white under the layer transform
						// times the preview scale, then the region is filled with the background
						// colour; the transform is reset afterwards so the render request starts
						// from identity.
						var sMat = pTargetLayer.BuildTransform(pTargetLayer, pTargetLayer.Document,
							sTargetPage.Index, sTargetPage.Index, false, true);
						pGraphics.Transform = sMat *
											  BBMatrix.Scaling(pScale);
						using (var sWhiteBrush = pGraphics.CreateBrush(BBColor.White))
						{
							pGraphics.FillRectangle(sWhiteBrush, new BBRectangleF(
								sTargetPage.PageOffset.X,
								sTargetPage.PageOffset.Y,
								sTargetPage.Width,
								sTargetPage.Height));
						}

						pGraphics.FillPath(sBrush, sSParams.ClipPath);
						pGraphics.ResetTransform();
					}
					else
					{
						pGraphics.FillRectangle(sBrush,
							new BBRectangleF(
								sTargetPage.PageOffset.X,
								sTargetPage.PageOffset.Y,
								sTargetPage.Width,
								sTargetPage.Height));
					}
				}
				// Once the colour is painted, page backgrounds are drawn transparent so that
				// colour shows through.
				sSParams.CanPaintBackground = false;
				sSParams.DrawPageBackgroundsTransparent = true;
				sSParams.RemoveTransparentBackground = false;
			}

			// The scale goes into the request here, unlike layer requests, whose scale is already
			// in the graphics transform; merging the token lets a newer refresh stop this render.
			var sREq = new RenderServiceRequest(sTargetPage)
			{
				Graphics = pGraphics, Scale = pScale, BaseScale = 1, ClipRect = pTargetLayer.GetRegionRect(),
				DrawParams = sSParams
			};
			sREq.MergeCancellationToken(pCancelToken);
			Revu.Application.RenderService.ProcessRenderRequest(sREq);
		}

		/// <summary>
		/// Marks each alignment point with an X on a translucent white square and a 1-based number
		/// beside it.
		/// </summary>
		private void DrawPoints(APDFGraphics pGraphics, LayerModel pTarget, float pScale, BBColor pColor)
		{
			if (pTarget == null) return;
			pGraphics.StrokeOpacity = 255;
			pGraphics.FillOpacity = 255;
			pGraphics.BlendMode = GraphicsUtil.BlendModeEnum.Normal;

			var pen = pGraphics.CreatePen(pColor, 4);
			var brush = pGraphics.CreateBrush(pColor);

			var sTargetPage = pTarget.PreviewPage;
			var scaleMatrix = BBMatrix.Scaling(pScale);
			// Negates y and shifts by page height to turn bottom-up page coordinates into top-down
			// ones; a point at y = 0 maps to y = Height.
			var flipMatrix = new BBMatrix(1, 0, 0, -1, 0, sTargetPage.Height);
			var translateTransform = BBMatrix.Identity;
			var rotateTransform = BBMatrix.Identity;

			//moves back down/left (undoes things like mirrored page) 
			//which could mess up the flipping done above
			if (!pTarget.IsTarget)
			{
			   // Normalises rotation into 0..359, so -90 becomes 270; non-target layers only get a
			   // translation by the page offset, with signs chosen by rotation.
			   var sRotVal = (sTargetPage.Rotate + 360) % 360;
				switch (sRotVal)
				{
					case 0: //0 Degrees
						translateTransform = new BBMatrix(1, 0, 0, 1, -sTargetPage.PageOffset.X, -sTargetPage.PageOffset.Y);
						break;
					case 90: //90 Degrees
						translateTransform = new BBMatrix(1, 0, 0, 1, -sTargetPage.PageOffset.X, sTargetPage.PageOffset.Y);
						break;
					case 180: //180 Degrees
						translateTransform = new BBMatrix(1, 0, 0, 1, sTargetPage.PageOffset.X, sTargetPage.PageOffset.Y);
						break;
					case 270: //270 Degrees
						translateTransform = new BBMatrix(1, 0, 0, 1, sTargetPage.PageOffset.X, -sTargetPage.PageOffset.Y);
						break;
					default:
						translateTransform = new BBMatrix(1, 0, 0, 1, -sTargetPage.PageOffset.X, -sTargetPage.PageOffset.Y);
						break;
				}
			}
			else
			{
				// For the target, the translation depends on the raw rotation, and the rotation
				// itself is then applied by Rotate below.
				var sRotVal = sTargetPage.Rotate;
				switch (sRotVal)
				{
					case 90: //90
						rotateTransform.Translate(sTargetPage.Height - sTargetPage.PageOffset.X, -sTargetPage.PageOffset.Y);
						break;
					case 180: //180
						rotateTransform.Translate(sTargetPage.Width + sTargetPage.PageOffset.X,
							sTargetPage.Height - sTargetPage.PageOffset.Y);
						break;
					case 270: //270
						rotateTransform.Translate(sTargetPage.Width - sTargetPage.Height + sTargetPage.PageOffset.X,
							sTargetPage.Height + sTargetPage.PageOffset.Y);
						break;
					default: //0
						translateTransform = new BBMatrix(1, 0, 0, 1, -sTargetPage.PageOffset.X, -sTargetPage.PageOffset.Y);
						break;
				}
				rotateTransform.Rotate(sTargetPage.Rotate);
			}

			// One combined matrix maps page coordinates to bitmap pixels for all points at once.
			var overallTrans = translateTransform * flipMatrix * rotateTransform * scaleMatrix;

			// Marker sizes go through UI scaling rather than page scale, so markers keep the same
			// on-screen size at any zoom.
			float crossSize = FormsUtil.ScaleUIHiRes(5f);
			// Transforms a copy so the model's AlignPoints stay in page coordinates.
			var sPoints = new BBPointF[pTarget.AlignPoints.Length];
			Array.Copy(pTarget.AlignPoints, sPoints, pTarget.AlignPoints.Length);
			overallTrans.TransformPoints(sPoints);

			var helveticaFont = DradeZa.Dependencies.PDFFactory.Worker.GetFontCache().Helvetica.Font;
			var fontSize = FormsUtil.ScaleUIHiRes(16);
			var xNudge = FormsUtil.ScaleUIHiRes(10f);
			var rectSize = FormsUtil.ScaleUIHiRes(20f);
			
			for (int i = 0; i < sPoints.Length; i++)
			{
				var pt = sPoints[i];
				using (var rectBrush = pGraphics.CreateBrush(BBColor.FromArgb(176, BBColor.White)))
				{
					// With crossSize 5 and rectSize 20, the square starts 7.5 up and left of the
					// point and is 27.5 wide, covering the cross (±5) and the label area.
					var rect = new BBRectangleF(pt.X - crossSize * 1.5f, pt.Y - crossSize * 1.5f, rectSize + crossSize * 1.5f, rectSize + crossSize * 1.5f);
					pGraphics.FillRectangle(rectBrush, rect);
				}
				
				pGraphics.DrawLine(pen, pt.X + -crossSize, pt.Y + -crossSize, pt.X + crossSize, pt.Y + crossSize);
				pGraphics.DrawLine(pen, pt.X + crossSize, pt.Y + -crossSize, pt.X + -crossSize, pt.Y + crossSize);

				var x = pt.X + xNudge;
				var y = pt.Y + rectSize;
				// Saved and restored so each label's translate and scale do not accumulate across
				// points.
				var savedTransform = pGraphics.Transform;
				pGraphics.TranslateTransform(x, y);
				pGraphics.ScaleTransform(fontSize, fontSize);
				DradeZa.PDFGraphics.Rendering.FontRenderer.DrawString(pGraphics, helveticaFont, brush, $"{i + 1}", fontSize);
				pGraphics.Transform = savedTransform;
			}

			pen.Dispose();
			brush.Dispose();
		}


		/// <summary>
		/// Renders the target page plus every further layer page into one bitmap sized to fit the
		/// requested preview area while keeping the target page's aspect ratio. Returns null when
		/// cancelled before drawing starts, when there is no target page, or when the preview is
		/// under one pixel wide or high.
		/// </summary>
		private Bitmap RenderBasic(CancellationToken pCancelToken)
        {
	        if (pCancelToken.IsCancellationRequested)
		        return null;
	        var aFactory = PDFFactory.Worker.GetActiveGraphicsFactory();
	        if (pCancelToken.IsCancellationRequested)
		        return null;

	        var targetLayer = _layersAddVM.GetLayerPage(0);
	        var targetPage = targetLayer?.PreviewPage;

	        float scale = 1;
	        if (targetPage != null && _renderSize.Width > 0 && _renderSize.Height > 0)
	        {
		        // Fits inside both dimensions by taking the smaller ratio; a 400×300 area and a
		        // 612×792 page give 0.654 and 0.379, so scale 0.379 and a bitmap of about 231×300.
		        float wd = _renderSize.Width / targetPage.Width;
		        float hd = _renderSize.Height / targetPage.Height;
		        scale = (float)(wd < hd ? wd : hd);
	        }
	        else
	        {
		        return null;
	        }
	        var previewBounds = new BBRectangleF(0f, 0f, targetPage.Width * scale, targetPage.Height * scale);

            // The size is truncated to whole pixels, so a scaled width or height below one pixel
            // leaves nothing to draw and no bitmap is made.
            if ((int)previewBounds.Width < 1 || (int)previewBounds.Height < 1)
	            return null;
            // ARGB keeps areas that no page paints transparent.
            var sBlankImage = new Bitmap((int)previewBounds.Width, (int)previewBounds.Height, PixelFormat.Format32bppArgb);
            sBlankImage.AsPDFGraphics(aFactory,  (g =>
            {             
				// Normally the target is drawn first with opaque backgrounds; with ToBackground
				// only a white page goes down now and the target is drawn after the layers.
				if (!_layersAddVM.ToBackground)
				{
					RenderTargetLayer(g, targetLayer, scale, true, false, pCancelToken);
				}
				else
				{
					using (var sWhiteBrush = g.CreateBrush(BBColor.White))
					{
						g.FillRectangle(sWhiteBrush, new BBRectangleF(
							targetPage.PageOffset.X,
							targetPage.PageOffset.Y,
							targetPage.Width,
							targetPage.Height));
					}
				}

				LayerModel sLayerModel = null;
				int sLayerIndex = 1;
				// Reads indices 1, 2, … until GetLayerPage returns null; a layer without a preview
				// page is skipped and the loop continues.
				while ((sLayerModel = _layersAddVM.GetLayerPage(sLayerIndex++)) != null)
				{
					var sLayerPage = sLayerModel?.PreviewPage;
					if (sLayerPage != null)
					{
						// Each layer renders into its own preview-sized graphics layer, which
						// FlattenLayer then composites onto g using the blend mode and opacity set
						// on g.
						var sCurrentLayerG = g.NewGraphicsLayer(previewBounds, false);
						if (sCurrentLayerG != null)
						{
							g.BlendMode = sLayerModel.BlendMode;
							// Opacity 0..1 maps to a byte, and the cast truncates: 0.5 gives 127.
							g.FillOpacity = (byte)(255f * sLayerModel.Opacity);
							g.StrokeOpacity = (byte)(255f * sLayerModel.Opacity);
							if (sLayerModel.BlendMode != GraphicsUtil.BlendModeEnum.Normal ||
							    sLayerModel.Opacity < 1)
							{
								// Blending is enabled only when it would change the result: a
								// non-normal mode or opacity below 1.
								g.EnableBlendMode();
							}

							var mat = sLayerModel.BuildTransform(targetLayer, sLayerModel.Document,
								targetPage.Index, sLayerPage.Index, false, true);
							// The layer transform places this layer page relative to the target
							// page, and the preview scale is folded in, so the request below uses
							// Scale 1.
							sCurrentLayerG.Transform = mat * BBMatrix.Scaling(scale);
							// Not the target, and with transparent page backgrounds, so lower
							// layers show through.
							var sParams = BuildDrawParams(sCurrentLayerG, sLayerModel, false, true);
							if (!sLayerModel.BackgroundColor.IsTransparent())
							{
								sParams.CanPaintBackground = false;
								using (var sBrush = sCurrentLayerG.CreateBrush(sLayerModel.BackgroundColor))
								{
									if (sParams.ClipPath != null)
									{
										sCurrentLayerG.FillPath(sBrush, sParams.ClipPath);
									}
									else
									{
										sCurrentLayerG.FillRectangle(sBrush, sLayerPage.CropBox);
									}
								}
							}

							var sREq = new RenderServiceRequest(sLayerPage)
							{
								Graphics = sCurrentLayerG, 
								Scale = 1, 
								BaseScale = 1,
								ClipRect = sLayerModel.GetRegionRect(),
								DrawParams = sParams
							};
							sREq.MergeCancellationToken(pCancelToken);
							Revu.Application.RenderService.ProcessRenderRequest(sREq);
							g.FlattenLayer(sCurrentLayerG, previewBounds);
							// Reset so the next layer's opacity and blend setup start from an
							// identity transform on g.
							g.ResetTransform();
						}
					}
				}
				if (_layersAddVM.ToBackground)
				{
					// Here the target goes on top of all layers, with its page backgrounds
					// transparent so the layers below stay visible.
					RenderTargetLayer(g, targetLayer, scale, true, true, pCancelToken);
				}
				// Points appear only when the preference is on, alignment is manual and the target
				// has points, and they are drawn last so nothing covers them.
				if (APreferences.Keg.ShowManualAlignPoints)
				{
					if (_layersAddVM.AlignmentType == AlignmentEnum.Manual)
					{
						if (targetLayer?.AlignPoints != null)
						{
							DrawPoints(g, targetLayer, scale, Mirilix.Windows.UI.Themes.BBTheme.Theme.MirilixBlueColor.ToBBColor());
						}
					}
				}
			})
			);
			return sBlankImage;

		}
		#endregion
	}
}
