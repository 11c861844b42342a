using System;
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    /// <summary>
    /// The date on the batch-sign preview: today's date in the chosen format, font, size and
    /// colour; its size follows the text.
    /// </summary>
    public class BatchSignPreviewControlDate : BatchSignPreviewControl
    {
        private string _format = string.Empty;
        private string _fontFamily = FontFamily.GenericSansSerif.Name;
        private BBColor _color = BBColor.Black;
        private float _fontSize = 12;

        public BatchSignPreviewControlDate(BatchSignDocumentPreviewViewModel pViewModel)
            : base(pViewModel)
        {
        }

        protected override bool CanResize => false;

        public string DateText => DateTime.Now.ToString(_format);

        public void SetDate(string pFormat, string pFontFamily, BBColor pColor, float pFontSize)
        {
            _format = pFormat ?? string.Empty;
            _fontFamily = pFontFamily ?? _fontFamily;
            _color = pColor;
            _fontSize = pFontSize;
            UpdateSize();
        }

        /// <summary>
        /// Takes one setting by its type: a format, a font, a font size or a colour.
        /// </summary>
        public void SetValue(object pData)
        {
            switch (pData)
            {
                case string format:
                    _format = format;
                    break;
                case DradeZa.Fonts.Cache.FontItem.AFontItem font:
                    _fontFamily = font.FamilyName;
                    break;
                case int size:
                    _fontSize = size;
                    break;
                case float size:
                    _fontSize = size;
                    break;
                case BBColor color:
                    _color = color;
                    break;
                default:
                    return;
            }
            UpdateSize();
        }

        /// <summary>
        /// The size in page units is the text's size in points.
        /// </summary>
        private void UpdateSize()
        {
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(_fontFamily, Math.Max(1f, _fontSize), GraphicsUnit.Point))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                SizeF size = graphics.MeasureString(DateText, font);
                SetPageSize(new BBSizeF(size.Width, size.Height));
            }
        }

        protected override bool DrawContent(APDFGraphics pGraphics)
        {
            float scale = ViewModel.Data.ScaleY;
            using (var font = pGraphics.PDFGraphicsFactory.CreateFont(_fontFamily, Math.Max(1f, _fontSize * scale)))
            using (var brush = pGraphics.CreateBrush(_color))
            {
                pGraphics.DrawString(DateText, font, brush, new BBRectangle(0, 0, Width, Height), true, true);
            }
            return true;
        }
    }
}
