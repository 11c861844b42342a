/*
 * Lists form object kinds, with None fixed at 0 and the rest counting up in declaration order; for
 * example, Subform is 17.
 */
namespace Mirilix.XFA
{
	public enum FieldType
	{
        None = 0,
        Pushbutton,
        Checkbox,
        Radiobutton,
        ExclusionGroup,
        Text,
        Numeric,
        Listbox,
        Combobox,
        Signature,
        DateTimeEdit,
        ImageEdit,
        Arc,
        Line,
        FreeText,
        Rectangle,
        Image,
        Subform
	}
}
