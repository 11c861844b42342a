/*
 * Applies one clip path to the Direct2D device context of a PDFGraphicsDX: a rectangle becomes an
 * axis-aligned clip, and any other shape becomes a layer masked by the path's geometry. Update
 * pops whatever this instance pushed before it pushes the new clip, and Clear pops it. Each
 * instance therefore holds at most one entry on the context's clip stack.
 */
using DradeZa.PDFGraphics.PathBuilder;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
	internal class ClipDX
	{
		enum ClipState
		{
			None,
			Layer,
			Axis
		}
		
		private PDFGraphicsDX _pPDFGraphicsDX;
		private SharpDX.Direct2D1.LayerParameters _layerParameters;
		/// <summary>
		/// Records which kind of push is active, so that Clear calls the matching pop
		/// (PopAxisAlignedClip or PopLayer).
		/// </summary>
		private ClipState _pClipState;

		public ClipDX(PDFGraphicsDX pPDFGraphicsDX, PDFClipPathDX pClipPath)
		{
			_pPDFGraphicsDX = pPDFGraphicsDX;

			_pClipState = ClipState.None;
			_layerParameters = new SharpDX.Direct2D1.LayerParameters();
			_layerParameters.LayerOptions = SharpDX.Direct2D1.LayerOptions.None;
			_layerParameters.MaskAntialiasMode = SharpDX.Direct2D1.AntialiasMode.PerPrimitive;
			_layerParameters.MaskTransform = SharpDX.Matrix3x2.Identity;
			_layerParameters.Opacity = 1.0f;

			Update(pClipPath);
		}

		public void Update(PDFClipPathDX pClipPath)
		{
			Clear();

			if (pClipPath == null)
			{
				_pClipState = ClipState.None;
				return;
			}

			if (pClipPath.IsRectangle)
			{
				_pClipState = ClipState.Axis;
				pClipPath.Preprocess();
				_pPDFGraphicsDX.DeviceContext2D.PushAxisAlignedClip(pClipPath.GetBoundsDX(), SharpDX.Direct2D1.AntialiasMode.PerPrimitive);
			}
			else
			{
				_pClipState = ClipState.Layer;
				pClipPath.Preprocess();
				_layerParameters.ContentBounds = pClipPath.GetBoundsDX();
				_layerParameters.GeometricMask = pClipPath.Path;

				_pPDFGraphicsDX.DeviceContext2D.PushLayer(ref _layerParameters, null);
			}
		}

		public void Clear()
		{
			switch (_pClipState)
			{
				case ClipState.Axis:
					_pPDFGraphicsDX.DeviceContext2D.PopAxisAlignedClip();
					_pClipState = ClipState.None;
					break;

				case ClipState.Layer:
					_pPDFGraphicsDX.DeviceContext2D.PopLayer();
					_pClipState = ClipState.None;
					break;
			}
		}
	}
}
