using System;
using Mirilix.Core.Localization;
using DradeZa.PDFGraphics.Line;

using ILineStyle = Mirilix.Types.Core.Interfaces.ILineStyle;

namespace Mirilix.Windows.Tabs.PropertyPanels.Line
{
    /// <summary>
    /// The built-in line style set the pickers list before the custom sets: it has no file and is
    /// never hidden. It holds only the solid line (no dash pattern, no cloud effect), its default.
    /// </summary>
    public class LineSetStandard : ALineSet
    {
        private readonly ILineStyle m_oDefault;

        public LineSetStandard() : base(LineSetTypeEnum.Standard)
        {
            m_oDefault = new LineStyleBuiltIn(LineStyleBuiltIn.KEY_SOLID, CoreLoc.Translated.StrLineStyleSolid, null, -1f);
            m_oStyles.Add(m_oDefault);
        }

        public override String Title
        {
            get
            {
                return CoreLoc.Translated.StrBuiltIn;
            }
        }

        public override String Location
        {
            get
            {
                return String.Empty;
            }
        }

        public ILineStyle Default
        {
            get
            {
                return m_oDefault;
            }
        }

        public override Boolean Load()
        {
            return true;
        }
    }
}
