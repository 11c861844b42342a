/*
 * Holds one extracted region text and whether OCR produced it.
 */
using DradeZa.Tags;

namespace Mirilix.Windows.AutoMark
{
	public class AutomarkOutput
	{
		public string Text;

		public bool IsFromOCR;

		public AutomarkOutput(string txt, bool ocr)
		{
			Text = txt;
			IsFromOCR = ocr;
		}
	}
}
