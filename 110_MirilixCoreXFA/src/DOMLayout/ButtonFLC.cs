/*
 * Exposes a push-button field for layout: the highlight comes from the field's Button UI child,
 * image storage is reported as link, and both minimum sizes are zero, so layout sets no size floor
 * for the button.
 */
namespace Mirilix.Core.XFA.DOMLayout
{
    using Mirilix.Core.XFA.DOMHierarchy;

    internal class ButtonFLC : FieldLayoutContent, Interfaces.IXFAPushButtonField
    {
        protected readonly Button _buttonFDE;
        private object eventLock = new object();
        public ButtonFLC(Field pField) : base(pField)
        {
            _buttonFDE = pField.Ui.OneOfChild as Button;
        }

        #region Interfaces.IXFAPushButtonFieldUi

        public Highlight Highlight => _buttonFDE.highlight;

        #endregion Interfaces.IXFAPushButtonFieldUi
        #region Interfaces.IXFAPushButtonFieldImage

        /// <summary>
        /// Always reports link storage, whatever the button's UI data holds.
        /// </summary>
        public ImageEditData DataStorage => ImageEditData.link;

        #endregion Interfaces.IXFAPushButtonFieldImage

        protected override float FIELD_MIN_HEIGHT_PTS => 0f;

        protected override float FIELD_MIN_WIDTH_PTS => 0f;
    }
}
