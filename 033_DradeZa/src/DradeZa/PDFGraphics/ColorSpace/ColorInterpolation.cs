/*
 * Maps each colour channel linearly between two colours. The constructor stores the start colour's
 * channels as fractions of 1 and a step per input level towards the end colour. The Interpolate
 * overloads place each input channel byte on that ramp. The overloads with a gray flag first
 * replace all three channels with one luminance value.
 */
using System.Drawing;

namespace DradeZa.PDFGraphics.ColorSpace
{
	public class ColorInterpolation
	{
		private int startColor;

		private int endColor;

		/// <summary>
		/// Index 0 holds blue, 1 green and 2 red, each in 0..1, matching the byte order ToArgb
		/// packs into the int.
		/// </summary>
		private float[] startComponents;

		/// <summary>
		/// Change per input level is one 255th of the end-minus-start difference, so an input of
		/// 255 reaches the end colour.
		/// </summary>
		private float[] componentSteps;

		public int StartColor
		{
			get
			{
				return this.startColor;
			}
		}

		public int EndColor
		{
			get
			{
				return this.endColor;
			}
		}

		public ColorInterpolation(Color pStart, Color pEnd)
		{
			this.startColor = pStart.ToArgb();
			this.endColor = pEnd.ToArgb();

			this.startComponents = new float[3];
			float[] array = new float[3];
			this.startComponents[0] = (float)((byte)this.startColor) / 255f;
			array[0] = (float)((byte)this.endColor) / 255f;
			this.startComponents[1] = (float)((byte)(this.startColor >> 8)) / 255f;
			array[1] = (float)((byte)(this.endColor >> 8)) / 255f;
			this.startComponents[2] = (float)((byte)(this.startColor >> 16)) / 255f;
			array[2] = (float)((byte)(this.endColor >> 16)) / 255f;

			this.componentSteps = new float[3];
			for (int num = 0; num < 3; num++)
			{
				this.componentSteps[num] = (array[num] - this.startComponents[num]) / 255f;
			}
		}

		internal bool IsBlackToWhite()
		{
			return this.startColor == -16777216 && this.endColor == -1;
		}

		/// <summary>
		/// Each output channel uses only its matching input byte. On a black-to-white ramp, pBlue
		/// 128 gives a blue result of (0 + 128/255) * 255 = 128.
		/// </summary>
		public int Interpolate(byte pRed, byte pGreen, byte pBlue)
		{
			float num = (this.startComponents[0] + (float)pBlue * this.componentSteps[0]) * 255f;
			if (num > 255f)
			{
				num = 255f;
			}
			else if (num < 0f)
			{
				num = 0f;
			}
			float num2 = (this.startComponents[1] + (float)pGreen * this.componentSteps[1]) * 255f;
			if (num2 > 255f)
			{
				num2 = 255f;
			}
			else if (num2 < 0f)
			{
				num2 = 0f;
			}
			float num3 = (this.startComponents[2] + (float)pRed * this.componentSteps[2]) * 255f;
			if (num2 > 255f)
			{
				num2 = 255f;
			}
			else if (num2 < 0f)
			{
				num2 = 0f;
			}
			return -16777216 + (((int)((byte)num3) << 8) + (int)((byte)num2) << 8) + (int)((byte)num);
		}

		public int Interpolate(byte pRed, byte pGreen, byte pBlue, bool pConvertToGray)
		{
			if (pConvertToGray)
			{
				// The weights sum to 256, so the shift by 8 divides by 256 and the added 128
				// rounds. White gives (255*256+128)>>8 = 255.
				int num = System.Math.Min((int)pRed * 77 + (int)pGreen * 151 + (int)pBlue * 28 + 128 >> 8, 255);
				pBlue = (pRed = (pGreen = (byte)num));
			}
			return this.Interpolate(pRed, pGreen, pBlue);
		}

		public Color Interpolate(Color pColor, bool pConvertToGray)
		{
			int num = pColor.ToArgb();
			// The low byte is blue, the next is green, then red. The alpha byte is dropped.
			byte b = (byte)num;
			num >>= 8;
			byte b2 = (byte)num;
			num >>= 8;
			byte b3 = (byte)num;
			if (pConvertToGray)
			{
				num = System.Math.Min((int)b3 * 77 + (int)b2 * 151 + (int)b * 28 + 128 >> 8, 255);
				b = (b3 = (b2 = (byte)num));
			}
			return Color.FromArgb(this.Interpolate(b3, b2, b));
		}
	}
}
