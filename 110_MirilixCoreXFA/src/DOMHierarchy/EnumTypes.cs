/*
 * Defines the fixed value sets for XFA form DOM properties, plus one class of element-name
 * constants. Each enum member carries, through the XFAXMLEnum attribute, the exact text it is
 * paired with. Each member name is that text made into a legal C# identifier. No enum here sets
 * explicit values, so each member's number is its position counting from zero, and the first
 * member is the enum's default. Inserting or reordering members therefore changes both the numbers
 * and the defaults.
 */
using Mirilix.Core.XFA.DOMAbstractFactory;



namespace Mirilix.Core.XFA.DOMHierarchy
{
    /// <summary>
    /// once is listed first, so default(BindMatch) and (BindMatch)0 are both once, while none is 3.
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
    /// auto is the default (0), and leader, being sixth, is 5.
    /// </summary>
    public enum BreakPlacement
    {
        [XFAXMLEnum("auto")]
        auto,

        [XFAXMLEnum("contentArea")]
        contentArea,

        [XFAXMLEnum("pageArea")]
        pageArea,
        [XFAXMLEnum("pageEven")]
        pageEven,

        [XFAXMLEnum("pageOdd")]
        pageOdd,

        // Leader: LayoutProcessor resolves a break target of this type as an inline leader (nothing sets it yet)
        [XFAXMLEnum("leader")]
        leader
    }


    /// <summary>
    /// square is listed before butt, so an unset Cap field reads as square with value 0.
    /// </summary>
    public enum Cap
    {

        [XFAXMLEnum("square")]
        square,

        [XFAXMLEnum("butt")]
        butt,

        [XFAXMLEnum("round")]
        round
    }


    /// <summary>
    /// Every member name starts with an underscore, even _none and _auto, whose text alone would be
    /// a legal identifier; _1mod10 needs it because a C# identifier can't begin with a digit.
    /// </summary>
    public enum Checksum
    {

        [XFAXMLEnum("none")]
        _none,

        [XFAXMLEnum("1mod10")]
        _1mod10,

        /// <summary>
        /// The attribute text already contains an underscore, so the name is the text with only a
        /// leading underscore added.
        /// </summary>
        [XFAXMLEnum("1mod10_1mod11")]
        _1mod10_1mod11,

        [XFAXMLEnum("2mod10")]
        _2mod10,

        [XFAXMLEnum("auto")]
        _auto
    }


    public enum CloseOpen
    {

        [XFAXMLEnum("close")]
        close,
        [XFAXMLEnum("open")]
        open
    }


    public enum CommitOn
    {

        [XFAXMLEnum("select")]
        select,
        [XFAXMLEnum("exit")]
        exit
    }


    public enum CredentialServerPolicy
    {

        [XFAXMLEnum("optional")]
        optional,

        [XFAXMLEnum("required")]
        required
    }


    public enum DataPrep
    {

        [XFAXMLEnum("none")]
        none,

        [XFAXMLEnum("flateCompress")]
        flateCompress
    }


    public enum DuplexImposition
    {

        [XFAXMLEnum("longEdge")]
        longEdge,

        [XFAXMLEnum("shortEdge")]
        shortEdge
    }


    /// <summary>
    /// No access modifier is given, so this enum is internal to its assembly, while most enums in
    /// this file are public.
    /// </summary>
    enum EmbedPDF
    {
        /// <summary>
        /// A digit can't start an identifier, so the text "0" is held by _0, which as the first
        /// member is also the default.
        /// </summary>
        [XFAXMLEnum("0")]
        _0,

        [XFAXMLEnum("1")]
        _1
    }


    /// <summary>
    /// adbe_x509_rsa_sha1 has an underscore in its own text, so the member name alone can't show
    /// which underscores were dots; only the attribute string keeps the exact form.
    /// </summary>
    public enum EncodingContent
    {

        [XFAXMLEnum("adbe.x509.rsa_sha1")]
        adbe_x509_rsa_sha1,

        [XFAXMLEnum("adbe.pkcs7.detached")]
        adbe_pkcs7_detached,

        [XFAXMLEnum("adbe.pkcs7.sha1")]
        adbe_pkcs7_sha1
    }


    /// <summary>
    /// Hyphens in the text become underscores. AES256_CBC is listed first and is the default, not
    /// the lowest key size.
    /// </summary>
    public enum EncryptionMethodContent
    {

        [XFAXMLEnum("AES256-CBC")]
        AES256_CBC,

        [XFAXMLEnum("TRIPLEDES-CBC")]
        TRIPLEDES_CBC,

        [XFAXMLEnum("AES128-CBC")]
        AES128_CBC,

        [XFAXMLEnum("AES192-CBC")]
        AES192_CBC
    }


    public enum ExecuteType
    {

        [XFAXMLEnum("import")]
        import,

        [XFAXMLEnum("remerge")]
        remerge
    }

    /// <summary>
    /// Static and internal, it holds element names as const strings. Const values are copied into
    /// each use at compile time, so changing one requires rebuilding whatever uses it. Each
    /// constant name is upper case, while its value keeps the mixed casing, as KEY_CHECKBUTTON
    /// holds "checkButton".
    /// </summary>
    static class FormCommonKeys
    {
        public const string KEY_APPEARANCEFILTER = "appearanceFilter";
        public const string KEY_ARC = "arc";
        public const string KEY_AREA = "area";
        public const string KEY_ASSIST = "assist";
        public const string KEY_BARCODE = "barcode";
        public const string KEY_BIND = "bind";
        public const string KEY_BINDITEMS = "bindItems";
        public const string KEY_BOOKEND = "bookend";
        public const string KEY_BOOLEAN = "boolean";
        public const string KEY_BORDER = "border";
        public const string KEY_BREAK = "break";
        public const string KEY_BREAKAFTER = "breakAfter";
        public const string KEY_BREAKBEFORE = "breakBefore";
        public const string KEY_BUTTON = "button";
        public const string KEY_CALCULATE = "calculate";
        public const string KEY_CAPTION = "caption";
        public const string KEY_CERTIFICATE = "certificate";
        public const string KEY_CERTIFICATES = "certificates";
        public const string KEY_CHECKBUTTON = "checkButton";
        public const string KEY_CHOICELIST = "choiceList";
        public const string KEY_COLOR = "color";
        public const string KEY_COMB = "comb";
        public const string KEY_CONNECT = "connect";
        public const string KEY_CONTENTAREA = "contentArea";
        public const string KEY_CORNER = "corner";
        public const string KEY_DATE = "date";
        public const string KEY_DATETIME = "dateTime";
        public const string KEY_DATETIMEEDIT = "dateTimeEdit";
        public const string KEY_DECIMAL = "decimal";
        public const string KEY_DEFAULTUI = "defaultUi";
        public const string KEY_DESC = "desc";
        public const string KEY_DIGESTMETHOD = "digestMethod";
        public const string KEY_DIGESTMETHODS = "digestMethods";
        public const string KEY_DRAW = "draw";
        public const string KEY_EDGE = "edge";
        public const string KEY_ENCODING = "encoding";
        public const string KEY_ENCODINGS = "encodings";
        public const string KEY_ENCRYPT = "encrypt";
        public const string KEY_ENCRYPTDATA = "encryptData";
        public const string KEY_ENCRYPTION = "encryption";
        public const string KEY_ENCRYPTIONMETHOD = "encryptionMethod";
        public const string KEY_ENCRYPTIONMETHODS = "encryptionMethods";
        public const string KEY_EVENT = "event";
        public const string KEY_EXDATA = "exData";
        public const string KEY_EXOBJECT = "exObject";
        public const string KEY_EXCLGROUP = "exclGroup";
        public const string KEY_EXECUTE = "execute";
        public const string KEY_EXTRAS = "extras";
        public const string KEY_FIELD = "field";
        public const string KEY_FILL = "fill";
        public const string KEY_FILTER = "filter";
        public const string KEY_FLOAT = "float";
        public const string KEY_FONT = "font";
        public const string KEY_FORMAT = "format";
        public const string KEY_HANDLER = "handler";
        public const string KEY_HYPHENATION = "hyphenation";
        public const string KEY_IMAGE = "image";
        public const string KEY_IMAGEEDIT = "imageEdit";
        public const string KEY_INSTANCEMANAGER = "instanceManager";
        public const string KEY_INTEGER = "integer";
        public const string KEY_ISSUERS = "issuers";
        public const string KEY_ITEMS = "items";
        public const string KEY_KEEP = "keep";
        public const string KEY_KEYUSAGE = "keyUsage";
        public const string KEY_LINE = "line";
        public const string KEY_LINEAR = "linear";
        public const string KEY_LOCKDOCUMENT = "lockDocument";
        public const string KEY_MANIFEST = "manifest";
        public const string KEY_MARGIN = "margin";
        public const string KEY_MDP = "mdp";
        public const string KEY_MEDIUM = "medium";
        public const string KEY_MESSAGE = "message";
        public const string KEY_NUMERICEDIT = "numericEdit";
        public const string KEY_OCCUR = "occur";
        public const string KEY_OID = "oid";
        public const string KEY_OIDS = "oids";
        public const string KEY_OVERFLOW = "overflow";
        public const string KEY_PAGEAREA = "pageArea";
        public const string KEY_PAGESET = "pageSet";
        public const string KEY_PARA = "para";
        public const string KEY_PASSWORDEDIT = "passwordEdit";
        public const string KEY_PATTERN = "pattern";
        public const string KEY_PICTURE = "picture";
        public const string KEY_PROTO = "proto";
        public const string KEY_RADIAL = "radial";
        public const string KEY_REASON = "reason";
        public const string KEY_REASONS = "reasons";
        public const string KEY_RECTANGLE = "rectangle";
        public const string KEY_REF = "ref";
        public const string KEY_SCRIPT = "script";
        public const string KEY_SETPROPERTY = "setProperty";
        public const string KEY_SIGNDATA = "signData";
        public const string KEY_SIGNATURE = "signature";
        public const string KEY_SIGNING = "signing";
        public const string KEY_SOLID = "solid";
        public const string KEY_SPEAK = "speak";
        public const string KEY_STIPPLE = "stipple";
        public const string KEY_SUBFORM = "subform";
        public const string KEY_SUBFORMSET = "subformSet";
        public const string KEY_SUBJECTDN = "subjectDN";
        public const string KEY_SUBJECTDNS = "subjectDNs";
        public const string KEY_SUBMIT = "submit";
        public const string KEY_TEMPLATE = "template";
        public const string KEY_TEXT = "text";
        public const string KEY_TEXTEDIT = "textEdit";
        public const string KEY_TIME = "time";
        public const string KEY_TIMESTAMP = "timeStamp";
        public const string KEY_TOOLTIP = "toolTip";
        public const string KEY_TRAVERSAL = "traversal";
        public const string KEY_TRAVERSE = "traverse";
        public const string KEY_UI = "ui";
        public const string KEY_VALIDATE = "validate";
        public const string KEY_VALUE = "value";
        public const string KEY_VARIABLES = "variables";

        /// <summary>
        /// Unlike the alphabetical run above, this group and the one after it are not sorted; for
        /// example, KEY_USER comes before KEY_UPDATE.
        /// </summary>
        public const string KEY_COMMAND = "command";
        public const string KEY_CONNECTSTRING = "connectString";
        public const string KEY_DELETE = "delete";
        public const string KEY_INSERT = "insert";
        public const string KEY_MAP = "map";
        public const string KEY_PASSWORD = "password";
        public const string KEY_USER = "user";
        public const string KEY_UPDATE = "update";

        public const string KEY_SOURCE = "source";
        public const string KEY_SELECT = "select";
        public const string KEY_RECORDSET = "recordSet";
        public const string KEY_QUERY = "query";
    }

    /// <summary>
    /// NullTest has the same three strings in the same order, but ScriptTest puts disabled first. A
    /// cast by number from FormatTest.warning (0) to ScriptTest therefore gives disabled.
    /// </summary>
    public enum FormatTest
    {

        [XFAXMLEnum("warning")]
        warning,

        [XFAXMLEnum("disabled")]
        disabled,

        [XFAXMLEnum("error")]
        error
    }


    /// <summary>
    /// left is the default (0), and right is last at 5, after justifyAll and radix.
    /// </summary>
    public enum HAlign
    {
        [XFAXMLEnum("left")]
        left,

        [XFAXMLEnum("center")]
        center,

        [XFAXMLEnum("justify")]
        justify,

        [XFAXMLEnum("justifyAll")]
        justifyAll,

        [XFAXMLEnum("radix")]
        radix,

        [XFAXMLEnum("right")]
        right
    }


    /// <summary>
    /// even is listed first, so default(Hand) is even rather than left.
    /// </summary>
    public enum Hand
    {

        [XFAXMLEnum("even")]
        even,

        [XFAXMLEnum("left")]
        left,

        [XFAXMLEnum("right")]
        right
    }


    /// <summary>
    /// inverted, not none, has value 0, so an unset Highlight reads as inverted.
    /// </summary>
    public enum Highlight
    {
        [XFAXMLEnum("inverted")]
        inverted,

        [XFAXMLEnum("none")]
        none,

        [XFAXMLEnum("outline")]
        outline,

        [XFAXMLEnum("push")]
        push
    }


    public enum ImageEditData
    {

        [XFAXMLEnum("link")]
        link,

        [XFAXMLEnum("embed")]
        embed
    }


    /// <summary>
    /// Only two strings are paired, but a cast such as (Inverted)2 still compiles and yields a
    /// value with no XFAXMLEnum string.
    /// </summary>
    public enum Inverted
    {

        [XFAXMLEnum("0")]
        _0,

        [XFAXMLEnum("1")]
        _1
    }


    public enum Join
    {
        [XFAXMLEnum("square")]
        square,

        [XFAXMLEnum("round")]
        round
    }


    public enum KerningMode
    {

        [XFAXMLEnum("none")]
        none,

        [XFAXMLEnum("pair")]
        pair
    }


    /// <summary>
    /// position is the default (0), and the seven paired layouts take 0 to 6.
    /// </summary>
    public enum Layout
    {

        [XFAXMLEnum("position")]
        position,

        /// <summary>
        /// The text "lr-tb" has a hyphen, which identifiers don't allow, so the member is lr_tb;
        /// the rl_ members follow the same rule.
        /// </summary>
        [XFAXMLEnum("lr-tb")]
        lr_tb,

        [XFAXMLEnum("rl-row")]
        rl_row,

        [XFAXMLEnum("rl-tb")]
        rl_tb,

        [XFAXMLEnum("row")]
        row,

        [XFAXMLEnum("table")]
        table,

        [XFAXMLEnum("tb")]
        tb,

        /// <summary>
        /// No XFAXMLEnum string is attached. Being last, invalid is 7, so inserting a new paired
        /// layout before it shifts its number.
        /// </summary>
        invalid
    }


    /// <summary>
    /// Here each member's number matches the digit in its text: _0 is 0, _1 is 1 and _2 is 2.
    /// </summary>
    public enum LineThrough
    {

        [XFAXMLEnum("0")]
        _0,

        [XFAXMLEnum("1")]
        _1,

        [XFAXMLEnum("2")]
        _2
    }


    public enum LineThroughPeriod
    {

        [XFAXMLEnum("all")]
        all,

        [XFAXMLEnum("word")]
        word
    }


    public enum LinearElementType
    {

        [XFAXMLEnum("toRight")]
        toRight,

        [XFAXMLEnum("toBottom")]
        toBottom,

        [XFAXMLEnum("toLeft")]
        toLeft,

        [XFAXMLEnum("toTop")]
        toTop
    }


    public enum Listen
    {

        [XFAXMLEnum("refOnly")]
        refOnly,

        [XFAXMLEnum("refAndDescendents")]
        refAndDescendents
    }


    /// <summary>
    /// _default needs its underscore because default is a C# keyword, and the other paired members
    /// follow the same pattern.
    /// </summary>
    public enum Mark
    {
        [XFAXMLEnum("default")]
        _default,

        [XFAXMLEnum("check")]
        _check,

        [XFAXMLEnum("circle")]
        _circle,

        [XFAXMLEnum("cross")]
        _cross,

        [XFAXMLEnum("diamond")]
        _diamond,

        [XFAXMLEnum("square")]
        _square,

        [XFAXMLEnum("star")]
        _star,
        /// <summary>
        /// CrossDiagonal has no attribute string and no leading underscore. Being eighth, it is 7.
        /// </summary>
        CrossDiagonal
    }


    /// <summary>
    /// The number is one less than the digit in the text: _1 is 0 and is the default, and _3 is 2.
    /// </summary>
    public enum MdpPermissions
    {

        [XFAXMLEnum("1")]
        _1,

        [XFAXMLEnum("2")]
        _2,

        [XFAXMLEnum("3")]
        _3
    }


    /// <summary>
    /// No member has an XFAXMLEnum string. inch is 0 and the default, and percent is 5.
    /// </summary>
    public enum MeasurementUnits
    {
        inch,
        cm,
        mm,
        pt,
        em,
        percent
    }

    public enum MergeMode
    {

        [XFAXMLEnum("consumeData")]
        consumeData,

        [XFAXMLEnum("matchTemplate")]
        matchTemplate
    }


    /// <summary>
    /// The order is warning, disabled, error, matching FormatTest, so the two enums share numbers
    /// for the same text.
    /// </summary>
    public enum NullTest
    {

        [XFAXMLEnum("warning")]
        warning,

        [XFAXMLEnum("disabled")]
        disabled,

        [XFAXMLEnum("error")]
        error
    }


    /// <summary>
    /// any is first, so an unset OddOrEven reads as any (0), with even as 1 and odd as 2.
    /// </summary>
    public enum OddOrEven
    {

        [XFAXMLEnum("any")]
        any,

        [XFAXMLEnum("even")]
        even,

        [XFAXMLEnum("odd")]
        odd
    }


    /// <summary>
    /// userControl is the default (0), and onEntry is 3.
    /// </summary>
    public enum Open
    {

        [XFAXMLEnum("userControl")]
        userControl,

        [XFAXMLEnum("always")]
        always,

        [XFAXMLEnum("multiSelect")]
        multiSelect,

        [XFAXMLEnum("onEntry")]
        onEntry
    }


    public enum Operation
    {

        [XFAXMLEnum("encrypt")]
        encrypt,

        [XFAXMLEnum("decrypt")]
        decrypt
    }


    /// <summary>
    /// Same two strings in the same order as CredentialServerPolicy, so optional is 0 in both.
    /// </summary>
    public enum OptionalRequired
    {

        [XFAXMLEnum("optional")]
        optional,

        [XFAXMLEnum("required")]
        required
    }


    public enum Orientation
    {

        [XFAXMLEnum("portrait")]
        portrait,

        [XFAXMLEnum("landscape")]
        landscape
    }

    /// <summary>
    /// Internal by omission, like EmbedPDF. Its four strings are in alphabetical order, so warning
    /// is 3 here, while it is 0 in FormatTest and 2 in ScriptTest.
    /// </summary>
    enum Override
    {

        [XFAXMLEnum("disabled")]
        disabled,

        [XFAXMLEnum("error")]
        error,

        [XFAXMLEnum("ignore")]
        ignore,

        [XFAXMLEnum("warning")]
        warning
    }


    /// <summary>
    /// Public, while Override is internal. _0 is 0 and _1 is 1, matching their text.
    /// </summary>
    public enum OverrideValue
    {

        [XFAXMLEnum("0")]
        _0,

        [XFAXMLEnum("1")]
        _1
    }


    /// <summary>
    /// any is the default (0), and rest is 4.
    /// </summary>
    public enum PagePosition
    {

        [XFAXMLEnum("any")]
        any,

        [XFAXMLEnum("first")]
        first,

        [XFAXMLEnum("last")]
        last,

        [XFAXMLEnum("only")]
        only,

        [XFAXMLEnum("rest")]
        rest
    }


    public enum PatternElementType
    {

        [XFAXMLEnum("crossHatch")]
        crossHatch,

        [XFAXMLEnum("crossDiagonal")]
        crossDiagonal,

        [XFAXMLEnum("diagonalLeft")]
        diagonalLeft,

        [XFAXMLEnum("diagonalRight")]
        diagonalRight,

        [XFAXMLEnum("horizontal")]
        horizontal,

        [XFAXMLEnum("vertical")]
        vertical
    }

    public enum Picker
    {

        [XFAXMLEnum("host")]
        host,
        [XFAXMLEnum("none")]
        none
    }


    /// <summary>
    /// leftTop has no attribute string. As the sixth member it is 5, after the five paired
    /// placements.
    /// </summary>
    public enum Placement
    {

        [XFAXMLEnum("left")]
        left,

        [XFAXMLEnum("bottom")]
        bottom,

        [XFAXMLEnum("inline")]
        inline,

        [XFAXMLEnum("right")]
        right,

        [XFAXMLEnum("top")]
        top,
        /// <summary>
        /// Unlike the paired members above, this one has no XML text attached.
        /// </summary>
        leftTop
    }


    public enum Posture
    {

        [XFAXMLEnum("normal")]
        normal,

        [XFAXMLEnum("italic")]
        italic
    }


    /// <summary>
    /// visible is 0, so a Presence that is never set reads as visible.
    /// </summary>
    public enum Presence
    {

        [XFAXMLEnum("visible")]
        visible,

        [XFAXMLEnum("hidden")]
        hidden,

        [XFAXMLEnum("inactive")]
        inactive,

        [XFAXMLEnum("invisible")]
        invisible
    }


    /// <summary>
    /// custom is first and is the default (0), and toolTip is 3.
    /// </summary>
    public enum Priority
    {

        [XFAXMLEnum("custom")]
        custom,

        [XFAXMLEnum("caption")]
        caption,

        [XFAXMLEnum("name")]
        name,

        [XFAXMLEnum("toolTip")]
        toolTip
    }


    public enum RadialElementType
    {

        [XFAXMLEnum("toEdge")]
        toEdge,

        [XFAXMLEnum("toCenter")]
        toCenter
    }


    /// <summary>
    /// orderedOccurrence is the default (0), and simplexPaginated is 2.
    /// </summary>
    public enum Relation
    {

        [XFAXMLEnum("orderedOccurrence")]
        orderedOccurrence,

        [XFAXMLEnum("duplexPaginated")]
        duplexPaginated,

        [XFAXMLEnum("simplexPaginated")]
        simplexPaginated
    }


    public enum RestoreState
    {

        [XFAXMLEnum("manual")]
        manual,

        [XFAXMLEnum("auto")]
        auto
    }


    /// <summary>
    /// The numbers are positions, not degrees: _90 is 1, _180 is 2 and _270 is 3. The degree
    /// figures appear only in the attribute text and the names.
    /// </summary>
    public enum RotateAngle
    {

        [XFAXMLEnum("0")]
        _0,

        [XFAXMLEnum("90")]
        _90,

        [XFAXMLEnum("180")]
        _180,

        [XFAXMLEnum("270")]
        _270
    }


    /// <summary>
    /// client is 0 and the default, both is 1 and server is 2, so the list is not in alphabetical
    /// order.
    /// </summary>
    public enum Runat
    {

        [XFAXMLEnum("client")]
        client,

        [XFAXMLEnum("both")]
        both,

        [XFAXMLEnum("server")]
        server
    }


    public enum Save
    {

        [XFAXMLEnum("0")]
        _0,

        [XFAXMLEnum("1")]
        _1
    }


    public enum Scope
    {

        [XFAXMLEnum("name")]
        name,

        [XFAXMLEnum("none")]
        none
    }


    /// <summary>
    /// disabled comes first here, so its number is 0, while in FormatTest and NullTest it is 1.
    /// </summary>
    public enum ScriptTest
    {

        [XFAXMLEnum("disabled")]
        disabled,

        [XFAXMLEnum("error")]
        error,

        [XFAXMLEnum("warning")]
        warning
    }


    /// <summary>
    /// auto is the default (0), off is 1 and on is 2.
    /// </summary>
    public enum ScrollPolicy
    {

        [XFAXMLEnum("auto")]
        auto,

        [XFAXMLEnum("off")]
        off,

        [XFAXMLEnum("on")]
        on
    }


    public enum Shape
    {

        [XFAXMLEnum("square")]
        square,

        [XFAXMLEnum("round")]
        round
    }


    public enum SignDataOperation
    {

        [XFAXMLEnum("sign")]
        sign,

        [XFAXMLEnum("clear")]
        clear,

        [XFAXMLEnum("verify")]
        verify
    }


    /// <summary>
    /// Dots in "PDF1.3" and "PDF1.6" become underscores, giving PDF1_3 (0) and PDF1_6 (1).
    /// </summary>
    public enum SignatureSignatureType
    {

        [XFAXMLEnum("PDF1.3")]
        PDF1_3,

        [XFAXMLEnum("PDF1.6")]
        PDF1_6
    }


    public enum SignatureType
    {

        [XFAXMLEnum("filler")]
        filler,

        [XFAXMLEnum("author")]
        author
    }


    /// <summary>
    /// The verbatim literal @"\" is one backslash; as a regular literal, "\" would escape the
    /// closing quote and not compile. negative is paired with the backslash and positive with the
    /// slash.
    /// </summary>
    public enum Slope
    {

        [XFAXMLEnum(@"\")]
        negative,

        [XFAXMLEnum("/")]
        positive
    }


    /// <summary>
    /// As in Save and OverrideValue, _0 is 0 and _1 is 1, so each number matches its text.
    /// </summary>
    public enum StartNew
    {

        [XFAXMLEnum("0")]
        _0,

        [XFAXMLEnum("1")]
        _1
    }
}
