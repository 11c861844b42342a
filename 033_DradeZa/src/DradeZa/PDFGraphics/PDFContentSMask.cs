/*
 * Turns a soft-mask dictionary into one mask byte per pixel. The constructor reads the subtype
 * from S and parses the G stream as a form into a PDFContent. GetLuminosity draws that content
 * onto a new buffered layer, composites it into a transparent bitmap sized to the target's
 * background rectangle, and reads alpha or backdrop-adjusted gray from each pixel. The result is
 * optionally remapped through the TR function.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using Mirilix.Utilities.Redline;
using DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.PDFTypes.Functions;
using DradeZa.PDFTypes.Extended;
using DradeZa.Interactivity.SignatureAppearance;
using DradeZa.Interactivity;
using DradeZa.Acroforms;
using DradeZa.Collaboration;
using DradeZa.PDFGraphics.BlendModes;
using DradeZa.PDFGraphics.Fluff;
using DradeZa.Exceptions;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFTypes;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Patterns;
using DradeZa.Text;

namespace DradeZa.PDFGraphics
{
	internal class PDFContentSMask
	{
		internal enum SmaskSubtypeEnum
		{
			alpha,
			luminosity
		}
		private Document doc;
		private PDFDictionary dict;
		private SmaskSubtypeEnum subtype;
		private PDFContent content;

		/// <summary>
		/// Starts as luminosity with no content; Initialize then replaces the subtype and, when G
		/// resolves to a stream, builds and parses the content.
		/// </summary>
		internal PDFContentSMask(Document pDoc, DocObject pParent, float[] pCtm, PDFDictionary pDict, bool pReleaseStream)
		{
			doc = pDoc;
			dict = pDict;
			subtype = SmaskSubtypeEnum.luminosity;
			content = null;
			Initialize(pParent, pCtm, pReleaseStream);
		}

		private void Initialize(DocObject pParent, float[] pCtm, bool pReleaseStream)
		{
			PDFName subtypeName = doc.GetResolvedObject(dict["S"]) as PDFName;
			// Only the exact name Luminosity selects luminosity; a missing S or any other name
			// falls back to alpha.
			subtype = (subtypeName != null && subtypeName.Value == "Luminosity") ? SmaskSubtypeEnum.luminosity : SmaskSubtypeEnum.alpha;

			PDFStream groupStream = doc.GetResolvedObject(dict["G"]) as PDFStream;
			if (groupStream != null)
			{
				groupStream.TrimToLength(doc, false);

				FormObject mask = new FormObject(doc, pParent, groupStream);
				// The form's own matrix goes to PDFContent and parsing uses the caller's CTM;
				// content stays null when G is absent or not a stream.
				content = new PDFContent(doc, mask, mask.Matrix, RectangleF.Empty, false, true, pReleaseStream);

				content.Parse(mask, pCtm);
			}
		}

		public PDFContent PDFContent
		{
			get
			{
				return content;
			}
		}

		/// <summary>
		/// Returns false with r2 null when pGraphics is not a PDFGraphicsGDIBuffered or no layer is
		/// made; otherwise r2 holds width times height bytes of the background rectangle, row y
		/// starting at y times width.
		/// </summary>
		internal unsafe bool GetLuminosity(APDFGraphics pGraphics, Page pRedlinePage, out byte[] r2)
		{
			r2 = null;
			{
				if (!(pGraphics is PDFGraphicsGDIBuffered))
				{
					return false;
				}

				PDFGraphicsGDIBuffered layer = pGraphics.NewGraphicsLayer(PDFContent.ClipRect, pRedlinePage, true) as PDFGraphicsGDIBuffered;

				if (layer != null)
				{
					// Render the group to the layer buffer
					byte red = 0, green = 0, blue = 0;

					AFunction transferFunction = null;
					// A TR of Identity, or no TR at all, leaves transferFunction null, so the mask
					// bytes are kept as computed.
					if (dict.ContainsKey("TR"))
					{
						PDFObject tr = doc.GetResolvedObject(dict["TR"]);
						if (tr is PDFName && ((PDFName)tr as PDFName).Value == "Identity")
						{
							transferFunction = null;
						}
						else
						{
							transferFunction = AFunction.FromPDFObject(doc, tr);
						}
					}
					//from group
					layer.SetTransparencyState(BlendModeEnum.Normal, 255, 255);

					// The static flag is cleared before drawing and read right after, so isCMYK
					// holds whatever drawing this group left in it.
					DeviceCMYK.USES_CMYK = false;

					DrawParams dp = new DrawParams(true);
					PDFContent.Draw(layer, RectangleF.Empty, -1, dp);
					bool isCMYK = DeviceCMYK.USES_CMYK;

					RectangleF adjustedRect = pGraphics.ReClip(PDFContent.ClipRect);

					// Four BC entries are read as CMYK; a single 0 becomes CMYK black only when
					// the group used CMYK. Any other case leaves elementColor 0, so the backdrop
					// is black and luminosity subtracts nothing.
					PDFArray background = doc.GetResolvedObject(dict["BC"]) as PDFArray;
					if (background != null)
					{
						AColorSpace colorSpace = null;
						int elementColor = 0;
						switch (background.Length)
						{
							case 1:
								if (isCMYK && ((PDFNumber)background[0] as PDFNumber).ValueInt == 0)
								{
									PDFUtil.Report.MsgSilent("SMask BC", "Grayscale");
									colorSpace = new DeviceCMYK();
									elementColor = colorSpace.ParseColor(new float[] { 0, 0, 0, 1 }).ToArgb();
								}
								break;
							case 4:
								colorSpace = new DeviceCMYK();
								Color c = colorSpace.ParseColor(new float[] { ((PDFNumber)background[0] as PDFNumber).ValueFloat, ((PDFNumber)background[1] as PDFNumber).ValueFloat, ((PDFNumber)background[2] as PDFNumber).ValueFloat, ((PDFNumber)background[3] as PDFNumber).ValueFloat });
								elementColor = c.ToArgb();
								break;

						}
						red = (byte)(elementColor >> 16);
						green = (byte)(elementColor >> 8);
						blue = (byte)(elementColor);
					}

					if (pGraphics != null)
					{
						// Draw the blended group into the new bitmap.
						PointF[] destRects =
						{
							new PointF(adjustedRect.X, adjustedRect.Y),
							new PointF(adjustedRect.X+adjustedRect.Width, adjustedRect.Y),
							new PointF(adjustedRect.X, adjustedRect.Y+adjustedRect.Height),
						};

						Bitmap graphicsBitmap = ((PDFGraphicsGDIBuffered)pGraphics).GetBitmap();

						// The layer is drawn through three corners of adjustedRect (upper-left,
						// upper-right, lower-left) using the target's transform, clip and quality
						// settings.
						Rectangle bgRect = pGraphics.BackgroundRectangle;
						int width = bgRect.Width;
						int height = pGraphics.BackgroundRectangle.Height;

						// Smallest possible area that covers entire render area -> to reduce memory usage.
						Bitmap compositedBitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
						if (graphicsBitmap != null)
							compositedBitmap.SetResolution(graphicsBitmap.HorizontalResolution, graphicsBitmap.VerticalResolution);

						// Pixels the layer leaves uncovered stay fully transparent after the clear
						// below, so both subtypes give them mask 0.
						APDFGraphics g = APDFGraphics.FromImage(compositedBitmap, APDFGraphicsType.Normal);

						//Blackout transparent areas
						g.Clear(Color.FromArgb(0, 0, 0, 0));
						g.Transform = pGraphics.Transform;
						g.ClipPath = pGraphics.ClipPath;
						g.InterpolationMode = pGraphics.InterpolationMode;
						g.PixelOffsetMode = pGraphics.PixelOffsetMode;
						g.SmoothingMode = pGraphics.SmoothingMode;

						g.DrawImage(layer.GetBitmap(), destRects);
						g.Dispose();
						layer.Dispose(true);

						// Obtain the Luminosity/Alpha mask in grayscale.
						r2 = new byte[height * width];

						BitmapData data = null;
						try
						{
							// Lock the data to get it from unmanaged to memory
							data = compositedBitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

							// We can now perform raw operations on the bitmap throught the data variable
							int* pixel = (int*)(void*)data.Scan0;
							// Stride is in bytes; dividing by 4 makes it a step in 32-bit pixels
							// for the int pointer.
							int stride = data.Stride / 4;

							switch (subtype)
							{
								case SmaskSubtypeEnum.alpha:
									for (int y_2 = height - 1; y_2 >= 0; y_2--)
									{
										// Row offsets
										int rowTransparent_1 = y_2 * stride;
										int newRow_1 = y_2 * width;

										for (int x_3 = 0; x_3 < width; x_3++)
										{
											int argb = pixel[rowTransparent_1 + x_3];
											// Alpha subtype: the mask byte is the pixel's alpha,
											// bits 24 to 31.
											r2[newRow_1 + x_3] = (byte)((argb >> 24) & 0xFF);
										}
									}
									break;
								case SmaskSubtypeEnum.luminosity:
									for (int y_1 = height - 1; y_1 >= 0; y_1--)
									{
										// Row offsets
										int rowTransparent = y_1 * stride;
										int newRow = y_1 * width;

										for (int x_1 = 0; x_1 < width; x_1++)
										{
											int argb = pixel[rowTransparent + x_1];
											if ((argb & 0xFF000000) == 0)
											{
												r2[newRow + x_1] = 0;
												continue;
											}

											// Each channel has its backdrop component subtracted
											// and is clamped at 0, so a pixel equal to the
											// backdrop adds no brightness.
											byte blue_1 = (byte)Math.Max((byte)argb - blue, 0); argb >>= 8;
											byte green_1 = (byte)Math.Max((byte)argb - green, 0); argb >>= 8;
											byte red_1 = (byte)Math.Max((byte)argb - red, 0); argb >>= 8;
											byte alpha = (byte)argb;

											//adjusted_luminosity = (255 / (255 - BC)) * (rgLum - BC)
											//Cs = (Alpha * adjusted_luminosity) + (1.0 - Alpha) * BC

											switch (alpha)
											{
												case 0x00: //0
													r2[newRow + x_1] = 0; //no group
													continue;
												case 0xFF:
													// Weights 77, 151 and 28 sum to 256, so the shift by
													// 8 stays in 0..255; all channels 200 give
													// 200*256>>8 = 200.
													r2[newRow + x_1] = (byte)Math.Min((red_1 * 77 + green_1 * 151 + blue_1 * 28) >> 8, 255);
													continue;
											}

											// full white background
											uint _argb = (byte)Math.Min((red_1 * 77 + green_1 * 151 + blue_1 * 28) >> 8, 255);
											r2[newRow + x_1] = (byte)((_argb * alpha) >> 8);
										}
									}
									break;

							}

							// Each byte enters TR as a value in 0..1; results below 0 or above 1
							// clamp to 0 or 255, others are scaled by 255 and truncated, so 0.5
							// gives 127.
							if (transferFunction != null)
							{
								for (int y = height - 1; y >= 0; y--)
								{
									int newRow = y * width;

									for (int x = 0; x < width; x++)
									{
										double res = transferFunction.Calculate(new float[] { r2[newRow + x] / 255f })[0];
										if (res < 0)
										{
											r2[newRow + x] = 0;
										}
										else if (res > 1)
										{
											r2[newRow + x] = 255;
										}
										else
										{
											r2[newRow + x] = (byte)(res * 255);
										}
									}
								}
							}
						}
						finally
						{
							// Unlocking in finally releases the bits even if the loops or the
							// transfer function throw.
							if (data != null)
							{
								compositedBitmap.UnlockBits(data);
							}
							data = null;
						}

						compositedBitmap.Dispose();
						return true;
					}
				}
				return false;
			}
		}
	}
}
