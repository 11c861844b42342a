/*
 * Describes an image edit user-interface element whose only own value is its data setting, typed
 * ImageEditData and starting unset; borders, margins and the rest come from UserInterfaceElement.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;
    using Mirilix.XFA.DOMLayout;
    using Mirilix.XFA.Interfaces;

    [DOMXFAName("imageEdit")]
    internal class ImageEdit : UserInterfaceElement, ILayoutDisplayable
    {
        [XFAXMLProperty("data")]
        private ImageEditData data;

        public ImageEdit(TemplateElement parent)
            : base(parent)
        {
        }

        public ImageEdit()
            : this(null)
        {
        }

        public ImageEditData Data
        {
            get { return this.data; }
        }
    }
}
