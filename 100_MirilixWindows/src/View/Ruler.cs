/*
 * Draws a ruler's numeric labels and tick marks in three patterns: binary eighths, twelfths and
 * decimal tenths. Each painter takes its pens, offset and height from the shared Ruler.
 * GetStepSize picks how many units lie between two labelled marks so that the on-screen gap lands
 * near a scaled target width. DoPaint walks from pLow to pHigh in that step, placing each mark at
 * MyOffset + value * pUnitLength and filling the gap with shorter ticks. The metric painter also
 * remembers which kind of step it last chose, so its DoPaint depends on GetStepSize having been
 * called first.
 */
using System.Drawing;
using System.Globalization;
using Mirilix.Core.Utilities.UI.Support;
namespace Mirilix.Windows.View
{
    internal class ImperialPainter : IRulerPainter
    {
        /// <summary>
        /// Target gap in pixels between labelled marks, scaled for the display. GetStepSize keeps
        /// step times unit length between this value and twice it.
        /// </summary>
        private readonly float _range;
        private readonly Ruler _ruler;

        public ImperialPainter(Ruler pRuler)
        {
            _range = FormsUtil.ScaleUIHiRes(75);
            _ruler = pRuler;
        }


        /// <summary>
        /// Returns a power of two in units. Doubling stops at the first step whose gap reaches
        /// _range, and halving runs only while the gap exceeds 2 * _range. With _range 75, unit
        /// length 20 gives 20, 40, 80, so the step is 4 (80 px). Unit length 400 gives 400, 200,
        /// 100, so the step is 0.25.
        /// </summary>
        public float GetStepSize(float pUnitLength)
        {
            float stepSize = 1;
            while (pUnitLength * stepSize < _range)
            {
                stepSize *= 2;
            }
            while (pUnitLength * stepSize > _range * 2)
            {
                stepSize /= 2;
            }
            return stepSize;
        }

        public void DoPaint(Graphics g, int pFontHeight, float pUnitLength, double pStep, double pLow, double pHigh)
        {
            // Each step is split into eighths. The tallest tick at 4/8 marks the half, medium
            // ticks at 2/8 and 6/8 mark the quarters, and short ticks mark the eighths.
            var delta = ((float)pStep * pUnitLength) / 8f;
            var lineBottom = _ruler.RulerHeight - 1;
            var lineBig = lineBottom * .6f;
            var lineMedium = lineBottom * .4f;
            var lineSmall = lineBottom * .25f;

            for (var x = pLow; x < pHigh; x += pStep)
            {
                // Repeatedly adding pStep can leave a tiny residue instead of zero. Snapping it
                // makes the zero label and mark land exactly at MyOffset.
                if (System.Math.Abs(x) < .0000001)
                {
                    x = 0;
                }

                var lineLeft = (float)(_ruler.MyOffset + (x * pUnitLength));
                _ruler.DrawString(g, _ruler.TextBrush, x.ToString("0.####", CultureInfo.CurrentCulture), lineLeft);
                _ruler.DrawLine(g, _ruler.LinePen, lineLeft, lineBottom - pFontHeight - 1);
                _ruler.DrawLine(g, _ruler.LinePen, lineLeft + delta, lineSmall);
                _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (2 * delta), lineMedium);
                _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (3 * delta), lineSmall);
                _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (4 * delta), lineBig);
                _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (5 * delta), lineSmall);
                _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (6 * delta), lineMedium);
                _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (7 * delta), lineSmall);
            }
        }
    }

    internal class PrintPainter : IRulerPainter
    {
        private readonly float _range;
        private readonly Ruler _ruler;

        public PrintPainter(Ruler pRuler)
        {
            _range = FormsUtil.ScaleUIHiRes(75);
            _ruler = pRuler;
        }

        /// <summary>
        /// Grows the step by 2, 3, 2, 2, 3, ... giving 1, 2, 6, 12, 24, 72, ... until the gap
        /// reaches _range. With _range 75 and unit length 10, the gaps are 20, 60, 120, so the step
        /// is 12.
        /// </summary>
        public float GetStepSize(float pUnitLength)
        {
            float stepSize = 1;
            var scaleIndex = 0;
            while (pUnitLength * stepSize < _range)
            {
                stepSize *= scaleIndex++ % 3 == 1 ? 3 : 2;
            }
            // Shrinking can happen only when growing did not, and then at most once. The step
            // halves to 0.5 if the gap exceeds 2 * _range, after which scaleIndex is 1 and the
            // loop ends. With _range 75, unit length 400 gives step 0.5 (200 px).
            while (scaleIndex < 1 && pUnitLength * stepSize > _range * (scaleIndex % 3 == 1 ? 3 : 2))
            {
                stepSize /= scaleIndex++ % 3 == 1 ? 3 : 2;
            }
            return stepSize;
        }

        public void DoPaint(Graphics g, int pFontHeight, float pUnitLength, double pStep, double pLow, double pHigh)
        {
            // Each step is split into twelve; the tick at 6/12 is tall and the rest are short.
            var delta = (float)pStep * pUnitLength / 12;
            var lineBottom = _ruler.RulerHeight - 1;
            var bigHeight = lineBottom * .6f;
            var smallHeight = lineBottom * .3f;

            for (var number = pLow; number < pHigh; number += pStep)
            {
                // Values within 0.00001 of a whole number are snapped to it so that the equality
                // test below holds exactly. Only whole values get a label, so with step 0.5 the
                // half positions get an unlabelled mark drawn with lineBottom * 0.8 instead.
                var interval = System.Math.Round(number);
                if (System.Math.Abs(number - interval) < 0.00001)
                    number = interval;
                var left = (float)(_ruler.MyOffset + (number * pUnitLength));
                if (interval == number)
                {
                    _ruler.DrawString(g, _ruler.TextBrush, number.ToString("0.#####", CultureInfo.CurrentCulture), left);
                    _ruler.DrawLine(g, _ruler.LinePen, left, lineBottom - pFontHeight - 1);
                }
                else
                {
                    _ruler.DrawLine(g, _ruler.LinePen, left, lineBottom * .8f);

                }


                _ruler.DrawLine(g, _ruler.LinePen, left + delta, smallHeight);
                _ruler.DrawLine(g, _ruler.LinePen, left + (2 * delta), smallHeight);

                _ruler.DrawLine(g, _ruler.LinePen, left + (3 * delta), smallHeight);
                _ruler.DrawLine(g, _ruler.LinePen, left + (4 * delta), smallHeight);
                _ruler.DrawLine(g, _ruler.LinePen, left + (5 * delta), smallHeight);

                _ruler.DrawLine(g, _ruler.LinePen, left + (6 * delta), bigHeight);

                _ruler.DrawLine(g, _ruler.LinePen, left + (7 * delta), smallHeight);
                _ruler.DrawLine(g, _ruler.LinePen, left + (8 * delta), smallHeight);

                _ruler.DrawLine(g, _ruler.LinePen, left + (9 * delta), smallHeight);
                _ruler.DrawLine(g, _ruler.LinePen, left + (10 * delta), smallHeight);
                _ruler.DrawLine(g, _ruler.LinePen, left + (11 * delta), smallHeight);
            }
        }
    }

    internal class MetricPainter : IRulerPainter
    {
        private readonly float _range;
        private readonly Ruler _ruler;
        /// <summary>
        /// Counts the multiply and divide steps in the last GetStepSize call. Its parity tells
        /// DoPaint whether the step is a power of ten (even count) or five times one (odd count).
        /// </summary>
        private int _switcher;
        public MetricPainter(Ruler pRuler)
        {
            _range = FormsUtil.ScaleUIHiRes(50);
            _ruler = pRuler;
        }

        /// <summary>
        /// Growth alternates times 5 and times 2 (1, 5, 10, 50, 100, ...), and shrinking alternates
        /// divide by 2 and divide by 5 (0.5, 0.1, 0.05, ...). _switcher is reset on each call, so
        /// its parity describes this step. With _range 50, unit length 3 gives gaps 15, 30, 150, so
        /// the step is 50 with _switcher 3.
        /// </summary>
        public float GetStepSize(float pUnitLength)
        {
            float stepSize = 1;
            _switcher = 0;
            while (pUnitLength * stepSize < _range)
            {
                stepSize *= _switcher++ % 2 == 0 ? 5 : 2;
            }
            // Shrinking runs only if growing did not. After growth, the gap is already below the
            // bound checked here (5 * _range at odd counts, 2 * _range at even counts), because
            // the previous, smaller step was below _range. For example, unit length 200 gives 200
            // > 100, which halves the step to 0.5; then 100 is not above 250, so the step stays
            // 0.5.
            while (pUnitLength * stepSize > _range * ((_switcher % 2 == 1) ? 5 : 2))
            {
                stepSize /= _switcher++ % 2 == 0 ? 2 : 5;
            }
            return stepSize;
        }
        public void DoPaint(Graphics g, int pFontHeight, float pUnitLength, double pStep, double pLow, double pHigh)
        {
            var delta = (float)pStep * pUnitLength / 10;
            var lineBottom = _ruler.RulerHeight - 1;
            float lineBig;
            float lineSmall;

            // Even count: the step is a power of ten, split into tenths with a tall tick at the
            // half.
            if (_switcher % 2 == 0)
            {
                lineBig = lineBottom * .6f;
                lineSmall = lineBottom * .3f;
                for (var x = pLow; x < pHigh; x += pStep)
                {
                    if (System.Math.Abs(x) < .0000001)
                        x = 0;
                    var lineLeft = (float)(_ruler.MyOffset + (x * pUnitLength));
                    _ruler.DrawString(g, _ruler.TextBrush, x.ToString("0.#####", CultureInfo.CurrentCulture), lineLeft);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft, lineBottom - pFontHeight - 1);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + delta, lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (2 * delta), lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (3 * delta), lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (4 * delta), lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (5 * delta), lineBig);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (6 * delta), lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (7 * delta), lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (8 * delta), lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (9 * delta), lineSmall);
                }
            }
            else
            {
                // Odd count: the step is five times a power of ten, so its tenths are half units.
                // The taller ticks at even tenths fall on each fifth of the step, for example 1,
                // 2, 3 and 4 within a step of 5.
                lineBig = lineBottom * .4f;
                lineSmall = lineBottom * .25f;
                for (var x = pLow; x < pHigh; x += pStep)
                {
                    if (System.Math.Abs(x) < .0000001)
                        x = 0;
                    var lineLeft = (float)(_ruler.MyOffset + (x * pUnitLength));
                    _ruler.DrawString(g, _ruler.TextBrush, x.ToString("0.#####", CultureInfo.CurrentCulture), lineLeft);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft, lineBottom - pFontHeight - 1);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + delta, lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (2 * delta), lineBig);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (3 * delta), lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (4 * delta), lineBig);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (5 * delta), lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (6 * delta), lineBig);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (7 * delta), lineSmall);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (8 * delta), lineBig);
                    _ruler.DrawLine(g, _ruler.LinePen, lineLeft + (9 * delta), lineSmall);
                }
            }
        }
    }
}
