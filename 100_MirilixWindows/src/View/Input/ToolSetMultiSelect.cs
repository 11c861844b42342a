/*
 * Adds no input handling of its own to PanZoomInteraction: it supplies a translated multi-select
 * tool set message, reports support for temporary annotations, and passes every constructor
 * argument to the base.
 */
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.View.Input
{
    class ToolSetMultiSelect : PanZoomInteraction
    {
        public ToolSetMultiSelect(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
        }

        #region Implementation

        public override string Message { get { return CoreLoc.Translated.StrMultiSelectToolSetItemMsg; } }

        public override bool SupportsTempAnnotations => true;

        #endregion Implementation
    }
}
