/*
 * Holds the background of a 3D annotation as a color plus an extended-area flag, read from and
 * written to a PDF dictionary. The internal constructor sets defaults and then loads the given
 * dictionary, while Save rebuilds a fresh dictionary from the current fields. Both need the
 * annotation's Document; without one, loading changes nothing and saving returns null.
 */
using System.Collections.Generic;
using System.Drawing;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics3D
{
	public class Background3D
	{
		private Annotation3D annotation;
		private PDFDictionary dictionary;
		private Color color;
		private bool extendedArea;

		public Background3D(Annotation3D pAnnotation3D)
		{
			this.annotation = pAnnotation3D;
			this.Color = Color.White;
			this.extendedArea = false;
		}

		internal Background3D(Annotation3D pAnnotation3D, PDFDictionary pDict) : this(pAnnotation3D)
		{
			this.dictionary = pDict;
			Load(pDict);
		}

		internal Background3D Clone(Annotation3D target)
		{
			Background3D copy = new Background3D(target);
			copy.color = this.color;
			copy.extendedArea = this.extendedArea;
			// The same owner keeps the same dictionary object, while another owner gets its own
			// clone so the two never share one.
			if (this.annotation == target)
			{
				copy.dictionary = this.dictionary;
			}
			else
			{
				if (this.dictionary != null)
				{
					copy.dictionary = this.dictionary.Clone() as PDFDictionary;
				}
			}
			return copy;
		}

		private void Load(PDFDictionary dict)
		{
			if ((dict != null) && (this.annotation != null))
			{
				Document document = this.annotation.Document;
				if (document == null)
				{
					return;
				}
				PDFName subtype;
				subtype = document.ovo(dict["Subtype"]) as PDFName;
				// A missing subtype counts as "SC"; any other subtype leaves the color at its
				// white default.
				if ((subtype == null) || (subtype.Value == "SC"))
				{
					PDFName colorSpaceName = document.ovo(dict["CS"]) as PDFName;
					if (colorSpaceName == null)
					{
						colorSpaceName = new PDFName("DeviceRGB", false);
					}
					AColorSpace colorSpace = AColorSpace.FromPDFName(document, null, colorSpaceName);
					PDFArray components;
					components = document.ovo(dict["C"]) as PDFArray;
					if (components != null)
					{
						List<float> values = new List<float>();
						// Each element is cast to PDFNumber, so a non-number component throws
						// InvalidCastException.
						foreach (PDFNumber number in components)
						{
							values.Add(number.ValueFloat);
						}
						this.color = colorSpace.ParseColor(values.ToArray());
					}
				}
				PDFBool extended;
				extended = document.ovo(dict["EA"]) as PDFBool;
				if (extended != null)
				{
					this.extendedArea = extended.Value;
				}
			}
		}

		internal PDFDictionary Save()
		{
			// The old dictionary is dropped first, so any early exit returns null.
			this.dictionary = null;
			if (this.annotation != null)
			{
				Document document = this.annotation.Document;
				if (document == null)
				{
					return null;
				}
				this.dictionary = new PDFDictionary();
				this.dictionary["Subtype"] = new PDFName("SC", false);
				PDFArray components = new PDFArray();
				// Writes RGB scaled to 0..1, so 255 gives 1.0 and 128 about 0.502; alpha is
				// dropped and no CS is written, so Load falls back to DeviceRGB.
				components.Add((float)this.color.R / 255f);
				components.Add((float)this.color.G / 255f);
				components.Add((float)this.color.B / 255f);
				this.dictionary["C"] = components;
				// EA is written only when true, since Load keeps false when it is absent.
				if (this.extendedArea == true)
				{
					this.dictionary["EA"] = new PDFBool(true);
				}
			}
			return this.dictionary;
		}

		public Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				this.color = value;
			}
		}

		/// <summary>
		/// Read-only, so only Load and Clone set it.
		/// </summary>
		public bool ExtendedArea
		{
			get
			{
				return this.extendedArea;
			}
		}
	}
}
