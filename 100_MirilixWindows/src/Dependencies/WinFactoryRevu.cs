/*
 * Supplies a factory override that builds hatch pattern renderers for this Windows layer: each
 * call wraps the given pattern in a new HatchPatternRenderer.
 */
using Mirilix.Framework.Dependencies;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;

namespace Mirilix.Windows.Dependencies
{
    public class WinFactoryRevu : WinFactory
    {
        public override IHatchPatternRenderer CreateHatchPatternRenderer(HatchPattern pHatchPattern)
        {
            return new HatchPatternRenderer(pHatchPattern);
        }
    }
}
