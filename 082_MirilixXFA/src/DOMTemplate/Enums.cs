namespace Mirilix.XFA.DOMTemplate
{
    using System;
    using Mirilix.XFA.DOMAbstractFactory;

    /// <summary>
    /// Identifies the reason why the open and save action is being invoked.
    /// </summary>
    public enum Access
    {
        [XFAXMLEnum("open")]
        open,
        [XFAXMLEnum("nonInteractive")]
        nonInteractive,
        /// <summary>
        /// This member carries two spellings, "field_access_protected" and "protected", and both
        /// name the same value.
        /// </summary>
        [XFAXMLEnum("field_access_protected")]
        [XFAXMLEnum("protected")]
        field_access_protected,
        [XFAXMLEnum("readOnly")]
        readOnly
    }

    /// <summary>
    /// The action to take on the data model nodes that match the reference.
    /// </summary>
    public enum Action
    {
        [XFAXMLEnum("include")]
        Include,
        [XFAXMLEnum("all")]
        All,
        [XFAXMLEnum("exclude")]
        Exclude
    }

    /// <summary>
    /// Anchor type un XFA 2.3
    /// </summary>    
    public enum AnchorType
    {
        /// <summary>
        /// The zero value and default is topLeft. The rest are not in grid order.
        /// </summary>
        [XFAXMLEnum("topLeft")]
        topLeft,
        [XFAXMLEnum("bottomCenter")]
        bottomCenter,
        [XFAXMLEnum("bottomLeft")]
        bottomLeft,
        [XFAXMLEnum("bottomRight")]
        bottomRight,
        [XFAXMLEnum("middleCenter")]
        middleCenter,
        [XFAXMLEnum("middleLeft")]
        middleLeft,
        [XFAXMLEnum("middleRight")]
        middleRight,
        [XFAXMLEnum("topCenter")]
        topCenter,
        [XFAXMLEnum("topRight")]
        topRight
    }

    /// <summary>
    /// Angle units enum.
    /// </summary>
    public enum AngleUnits
    {
        /// <summary>
        /// degree has no XFAXMLEnum attribute, so it has no markup spelling attached here.
        /// </summary>
        degree
    }

    /// <summary>
    /// Constraint on the area of a page that each page in the current medium identity can be occupied.
    /// </summary>
    public enum AreaConstraint
    {
        [XFAXMLEnum("none")]
        None,
        [XFAXMLEnum("contentArea")]
        ContentArea,
        [XFAXMLEnum("pageArea")]
        PageArea,
        /// <summary>
        /// Default has no XFAXMLEnum attribute, unlike the other members, so no markup spelling
        /// maps to it.
        /// </summary>
        Default
    }

    /// <summary>
    /// aspect type.
    /// </summary>
    public enum Aspect
    {
        [XFAXMLEnum("fit")]
        Fit,
        [XFAXMLEnum("actual")]
        Actual,
        [XFAXMLEnum("height")]
        Height,
        [XFAXMLEnum("none")]
        None,
        [XFAXMLEnum("width")]
        Width
    }

    /// <summary>
    /// availableMediumArea type.
    /// </summary>
    public enum AvailableMediumArea
    {
        /// <summary>
        /// These members have no XFAXMLEnum attribute.
        /// </summary>
        Full,
        Partial
    }

    /// <summary>
    /// BaseProfil datatype.
    /// </summary>
    public enum BaseProfile
    {
        [XFAXMLEnum("full")]
        full,
        [XFAXMLEnum("interactiveForm")]
        interactiveForm
    }

    /// <summary>
    /// Specifies how bind element if the data node already bound to
    /// another item.
    /// </summary>
    public enum BindMatch
    {
        [XFAXMLEnum("once")]
        once,
        [XFAXMLEnum("dataRef")]
        dataRef,
        [XFAXMLEnum("global")]
        global,
        [XFAXMLEnum("none")]
        none
    }

    /// <summary>
    /// BlankOrNotBlank datatype.
    /// </summary>
    public enum BlankOrNotBlank
    {
        [XFAXMLEnum("any")]
        any,
        [XFAXMLEnum("blank")]
        blank,
        [XFAXMLEnum("notBlank")]
        notBlank
    }

    /// <summary>
    /// breakBeforeAfter type.
    /// </summary>
    public enum BreakPlacement
    {
        [XFAXMLEnum("auto")]
        Auto,
        [XFAXMLEnum("contentArea")]
        ContentArea,
        [XFAXMLEnum("pageArea")]
        PageArea,
        [XFAXMLEnum("pageEven")]
        PageEven,
        [XFAXMLEnum("pageOdd")]
        PageOdd
    }

    /// <summary>
    /// cap type.
    /// </summary>
    public enum Cap
    {
        [XFAXMLEnum("square")]
        Square,
        [XFAXMLEnum("butt")]
        Butt,
        [XFAXMLEnum("round")]
        Round
    }

    /// <summary>
    /// checksum type datatype, extended with "auto".
    /// </summary>
    public enum Checksum
    {
        [XFAXMLEnum("none")]
        None,
        /// <summary>
        /// Identifiers cannot start with a digit, so the member takes a leading underscore, while
        /// the markup spelling begins with the digit.
        /// </summary>
        [XFAXMLEnum("1mod10")]
        _1mod10,
        [XFAXMLEnum("1mod10_1mod11")]
        _1mod10_1mod11,
        [XFAXMLEnum("2mod10")]
        _2mod10,
        [XFAXMLEnum("auto")]
        Auto
    }

    /// <summary>
    /// closeOpenType.
    /// </summary>
    public enum CloseOpen
    {
        [XFAXMLEnum("close")]
        Close,
        [XFAXMLEnum("open")]
        Open
    }


    /// <summary>
    /// A FieldValueType field w enumeration type.
    /// </summary>
    public enum CommitOn
    {
        /// <summary>
        /// The default is Select.
        /// </summary>
        [XFAXMLEnum("select")]
        Select,
        [XFAXMLEnum("exit")]
        Exit,
    }
    
    /// <summary>
    /// CredentialType server policy.
    /// </summary>
    public enum CredentialServerPolicy
    {
        [XFAXMLEnum("optional")]
        Optional,
        [XFAXMLEnum("required")]
        Required
    }

    /// <summary>
    /// Identifies whether data is to be prepared before delivery to the recipient.
    /// </summary>
    public enum DataPrep
    {
        [XFAXMLEnum("none")]
        None,
        [XFAXMLEnum("flateCompress")]
        FlateCompress
    }
}
