/*
 * Nine form field kinds, numbered 0 (Pushbutton) to 8 (Image) by declaration order.
 */
namespace DradeZa.Forms
{
	public enum FormFieldTypeEnu : int
	{
		Pushbutton,
		Checkbox,
		Radiobutton,
		Text,
		TextPassword,
		Listbox,
		Combobox,
		Signature,
		Image
	}
}
