using Mirilix.Core.Graphics;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.SOM;
using DradeZa.Annotations;
using DradeZa.Forms.XFA.Primitives;

namespace DradeZa.Forms.XFA
{
    /// <summary>
    /// Ties an XFA field definition to the AcroForm widget that shows it. Call Initialize after
    /// construction and before relying on the other members. Value may later differ from what was
    /// injected, through SetValue or script.
    /// </summary>
    public interface IPDFXFAFormField
    {
        /// <summary>
        /// reference to the Annotation Widget based on the field matching to an AcroForm backed with XFA
        /// </summary>
        AnnotationWidget Widget { get; }

        /// <summary>
        /// Additional initialization post construction.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Link to the XFA content that this field uses for it's base definition.  this is where to get items like Name, Descriptions, Label, etc as well as event definitions
        /// </summary>
        IXFAContent XFAContent { get; }

        /// <summary>
        /// Value for the field as set on injection, may be overridden after initial load via JS
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Sets the new value to the  field.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetValue(string value);

        /// <summary>
        /// Caption for this field.
        /// This is the rich text to display in the field's place.
        /// </summary>
        PDFXFAPrimitiveText PrimitiveCaption { get; set; }

        /// <summary>
        /// Name of the field for lookup - in printing, SOM paths, activities
        /// </summary>
        string FieldName { get; }

        /// <summary>
        /// SOM path reference for this field
        /// </summary>
        ISOMExpression SOMExpression { get; }

        /// <summary>
        /// special cases where we need to trigger the form fields event definition activities (event entered on this field by the user, not some other action)
        /// </summary>
        /// <param name="EventActivity">the activity</param>
        void TriggerFormFieldEvent(EventActivity EventActivity);

        /// <summary>
        /// Border for this field.
        /// </summary>
        PDFXFAPrimitiveRectangle PrimitiveBorder { get; set; }

        /// <summary>
        /// Read-only here; no member of this interface sets it, while Value can still change
        /// through SetValue.
        /// </summary>
        bool IsSigned { get; }
    }
}
