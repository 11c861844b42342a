/*
 * Names JavaScript event triggers as Category_Action pairs such as Doc_Open or Field_Keystroke,
 * plus a lone XFA member. Values count up from 0 in declaration order, so inserting a member
 * shifts the numbers of all the members after it.
 */
namespace DradeZa.JavaScript
{
	public enum EventTypeEnu : int
	{
		App_Init,
		Batch_Exec,
		Bookmark_MouseUp,
		Console_Exec,
		Doc_DidPrint,
		Doc_DidSave,
		Doc_Exec,
		Doc_Open,
		Doc_WillClose,
		Doc_WillPrint,
		Doc_WillSave,
		External_Exec,
		Field_Blur,
		Field_Calculate,
		Field_Focus,
		Field_Format,
		Field_Keystroke,
		Field_MouseDown,
		Field_MouseEnter,
		Field_MouseExit,
		Field_MouseUp,
		Field_Validate,
		Link_MouseUp,
		Menu_Exec,
		Page_Open,
		Page_Close,
		Screen_Blur,
		Screen_Close,
		Screen_Focus,
		Screen_InView,
		Screen_MouseDown,
		Screen_MouseEnter,
		Screen_MouseExit,
		Screen_MouseUp,
		Screen_Open,
		Screen_OutView,
		XFA,
	}
}
