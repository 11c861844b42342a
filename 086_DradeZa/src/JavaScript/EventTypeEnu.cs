/*
 * Lists script event contexts grouped by source, such as app, batch, document, field, page and
 * screen, each named Source_Action, with XFA standing alone.
 */
namespace DradeZa.JavaScript
{
    /// <summary>
    /// The type of event a script is executed for.
    /// </summary>
    public enum EventTypeEnu
    {
        /// <summary>
        /// Only App_Init has an explicit value. The rest count up by one in declaration order, so
        /// inserting or reordering members changes the value of every later member.
        /// </summary>
        App_Init = 0,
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
        XFA
    }
}
