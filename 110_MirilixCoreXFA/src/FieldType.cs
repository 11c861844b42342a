namespace Mirilix.Core.XFA
{
    /// <summary>
    /// Kinds of form field and layout object; members keep their declared order, starting with None
    /// at 0.
    /// </summary>
    public enum FieldType
    {
        None,         //XFA_FORMFIELDTYPE_None               0x000000

        //Form Fields
        Pushbutton,     //XFA_FORMFIELDTYPE_Pushbutton	   0x0000001
        Checkbox,         //XFA_FORMFIELDTYPE_Checkbox      0x0000002
        Radiobutton,               //XFA_FORMFIELDTYPE_RadioButton   0x0000003
        ExclusionGroup,       //XFA_FORMFIELDTYPE_ExclusionGroup	   0x0000004
        Text,     //XFA_FORMFIELDTYPE_Text			   0x0000005
        Numeric,           //XFA_FORMFIELDTYPE_Numeric           0x0000006
        Listbox,     //XFA_FORMFIELDTYPE_ListBox		   0x0000007
        Combobox,        //XFA_FORMFIELDTYPE_ComboBox          0x0000008
        Signature,     //XFA_FORMFIELDTYPE_Signature		   0x0000009
        DateTimeEdit,      //XFA_FORMFIELDTYPE_DateTimeEdit      0x000000A
        ImageEdit, //XFA_FORMFIELDTYPE_ImageEdit		   0x000000B

        //Layout Objects
        Arc,    //XFA_FORMFIELDTYPE_Arc					   0x000000C
        Line,  //XFA_FORMFIELDTYPE_Line				   0x000000D
        PrimitiveText,  //XFA_FORMFIELDTYPE_Text				   0x000000E
        Rectangle,      //XFA_FORMFIELDTYPE_Rectangle		   0x000000F
        Image,    //XFA_FORMFIELDTYPE_Image				   0x0000010

        Subform,          //XFA_FORMFIELDTYPE_Subform           0x0000011
        Password          //XFA_FORMFIELDTYPE_Password          0x0000012
    }
}
