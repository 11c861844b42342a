/*
 * Defines the fixed value sets for template attributes, tagging each member with XFAXMLEnum and
 * the exact XML token it stands for. Tokens with dots, hyphens, slashes, leading digits or
 * keywords cannot be C# identifiers, so the member names respell them while the attribute keeps
 * the real text. Every enum uses the default int backing, numbered from zero in declaration order.
 * Member order therefore fixes both the numeric values and the value an unset field holds.
 * EmbedPDF and Override carry no access modifier and so are internal to the assembly.
 */
using System;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Member order fixes the numbers: longEdge is 0 and is also what default(DuplexImposition)
    /// yields, while shortEdge is 1.
    /// </summary>
    public enum DuplexImposition
    {
        [XFAXMLEnum("longEdge")]
        longEdge,
        [XFAXMLEnum("shortEdge")]
        shortEdge,
    }

    /// <summary>
    /// Without an access modifier this top-level enum is internal. Zero is 0 and One is 1, so each
    /// integer value equals its token digit.
    /// </summary>
    enum EmbedPDF
    {
        [XFAXMLEnum("0")]
        Zero,
        [XFAXMLEnum("1")]
        One,
    }

    /// <summary>
    /// Dots cannot appear in identifiers, so the names use underscores where the tokens use dots,
    /// and the attribute keeps the dotted spelling.
    /// </summary>
    public enum EncodingContent
    {
        [XFAXMLEnum("adbe.x509.rsa_sha1")]
        adbe_x509_rsa_sha1,
        [XFAXMLEnum("adbe.pkcs7.detached")]
        adbe_pkcs7_detached,
        [XFAXMLEnum("adbe.pkcs7.sha1")]
        adbe_pkcs7_sha1,
    }

    /// <summary>
    /// Hyphens become underscores in the names. The numbers follow declaration order, not key size:
    /// AES256_CBC is 0, TRIPLEDES_CBC 1, AES128_CBC 2 and AES192_CBC 3, so an unset field reads as
    /// AES256_CBC.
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
        AES192_CBC,
    }

    public enum ExecuteType
    {
        [XFAXMLEnum("import")]
        Import,
        [XFAXMLEnum("remerge")]
        Remerge,
    }

    /// <summary>
    /// The three tokens also appear in NullTest and ScriptTest, but the order differs. Here Warning
    /// is 0, while ScriptTest puts disabled at 0, so converting between these enums by integer
    /// value changes the meaning.
    /// </summary>
    public enum FormatTest
    {
        [XFAXMLEnum("warning")]
        Warning,
        [XFAXMLEnum("disabled")]
        Disabled,
        [XFAXMLEnum("error")]
        Error,
    }

    /// <summary>
    /// The token "left" also belongs to Hand, Placement and TraverseOperation, so a token names a
    /// member only once the target enum type is known.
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
        right,
    }

    public enum Hand
    {
        [XFAXMLEnum("even")]
        Even,
        [XFAXMLEnum("left")]
        Left,
        [XFAXMLEnum("right")]
        Right,
    }

    public enum Highlight
    {
        [XFAXMLEnum("inverted")]
        Inverted,
        [XFAXMLEnum("none")]
        None,
        [XFAXMLEnum("outline")]
        Outline,
        [XFAXMLEnum("push")]
        Push,
    }

    public enum ImageEditData
    {
        [XFAXMLEnum("link")]
        Link,
        [XFAXMLEnum("embed")]
        Embed,
    }

    public enum Inverted
    {
        [XFAXMLEnum("0")]
        Zero,
        [XFAXMLEnum("1")]
        One,
    }

    public enum Join
    {
        [XFAXMLEnum("square")]
        Square,
        [XFAXMLEnum("round")]
        Round,
    }

    public enum KerningMode
    {
        [XFAXMLEnum("none")]
        None,
        [XFAXMLEnum("pair")]
        Pair,
    }

    /// <summary>
    /// Hyphenated tokens such as "lr-tb" become lr_tb in the names. Because position is declared
    /// first, it is value 0 and the default.
    /// </summary>
    public enum Layout
    {
        [XFAXMLEnum("position")]
        position,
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
    }

    /// <summary>
    /// Members count up from zero, so each integer value equals its token digit; for example, Two
    /// is 2 and reads "2".
    /// </summary>
    public enum LineThrough
    {
        [XFAXMLEnum("0")]
        Zero,
        [XFAXMLEnum("1")]
        One,
        [XFAXMLEnum("2")]
        Two,
    }

    public enum LineThroughPeriod
    {
        [XFAXMLEnum("all")]
        All,
        [XFAXMLEnum("word")]
        Word,
    }

    public enum LinearElementType
    {
        [XFAXMLEnum("toRight")]
        ToRight,
        [XFAXMLEnum("toBottom")]
        ToBottom,
        [XFAXMLEnum("toLeft")]
        ToLeft,
        [XFAXMLEnum("toTop")]
        ToTop,
    }

    public enum Listen
    {
        [XFAXMLEnum("refOnly")]
        refOnly,
        [XFAXMLEnum("refAndDescendents")]
        refAndDescendents,
    }

    /// <summary>
    /// "default" is a C# keyword, so the first member is named _default while its token stays
    /// "default". Because it is first, it is also the enum's default value.
    /// </summary>
    public enum Mark
    {
        [XFAXMLEnum("default")]
        _default,
        [XFAXMLEnum("check")]
        check,
        [XFAXMLEnum("circle")]
        circle,
        [XFAXMLEnum("cross")]
        cross,
        /// <summary>
        /// The blank line below does not detach the attribute, which still applies to diamond as
        /// the next declaration.
        /// </summary>
        [XFAXMLEnum("diamond")]

        diamond,
        [XFAXMLEnum("square")]
        square,
        [XFAXMLEnum("star")]
        star,
    }

    /// <summary>
    /// Numbering starts at zero while the tokens start at one: One is 0, Two is 1 and Three is 2.
    /// Each integer value is therefore one less than its token digit.
    /// </summary>
    public enum MdpPermissions
    {
        [XFAXMLEnum("1")]
        One,
        [XFAXMLEnum("2")]
        Two,
        [XFAXMLEnum("3")]
        Three,
    }

    /// <summary>
    /// Unlike the enums around it, no member carries an XFAXMLEnum attribute. Because inch is
    /// declared first, it is value 0 and the default.
    /// </summary>
    public enum MeasurementUnits
    {
        inch,
        cm,
        mm,
        pt,
        em,
        percent,
    }

    public enum MergeMode
    {
        [XFAXMLEnum("consumeData")]
        consumeData,
        [XFAXMLEnum("matchTemplate")]
        matchTemplate,
    }

    /// <summary>
    /// This uses the same order as FormatTest, so warning is 0 here just as Warning is 0 there,
    /// while ScriptTest orders the same tokens differently.
    /// </summary>
    public enum NullTest
    {
        [XFAXMLEnum("warning")]
        warning,
        [XFAXMLEnum("disabled")]
        disabled,
        [XFAXMLEnum("error")]
        error,
    }

    public enum OddOrEven
    {
        [XFAXMLEnum("any")]
        any,
        [XFAXMLEnum("even")]
        even,
        [XFAXMLEnum("odd")]
        odd,
    }

    public enum Open
    {
        [XFAXMLEnum("userControl")]
        userControl,
        [XFAXMLEnum("always")]
        always,
        [XFAXMLEnum("multiSelect")]
        multiSelect,
        [XFAXMLEnum("onEntry")]
        onEntry,
    }

    public enum Operation
    {
        [XFAXMLEnum("encrypt")]
        encrypt,
        [XFAXMLEnum("decrypt")]
        decrypt,
    }

    public enum OptionlRequired
    {
        [XFAXMLEnum("optional")]
        optional,
        [XFAXMLEnum("required")]
        required,
    }

    public enum Orientation
    {
        [XFAXMLEnum("portrait")]
        Portrait,
        [XFAXMLEnum("landscape")]
        Landscape,
    }

    /// <summary>
    /// With no access modifier this enum is internal. Its members run in alphabetical token order,
    /// with disabled as 0 and the default.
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
        warning,
    }

    public enum OverrideValue
    {
        [XFAXMLEnum("0")]
        Zero,
        [XFAXMLEnum("1")]
        One,
    }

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
        rest,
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
        vertical,
    }

    public enum Picker
    {
        [XFAXMLEnum("host")]
        Host,
        [XFAXMLEnum("none")]
        None,
    }

    public enum Placement
    {
        [XFAXMLEnum("left")]
        Left,
        [XFAXMLEnum("bottom")]
        Bottom,
        [XFAXMLEnum("inline")]
        Inline,
        [XFAXMLEnum("right")]
        Right,
        [XFAXMLEnum("top")]
        Top,
    }

    public enum Posture
    {
        [XFAXMLEnum("normal")]
        normal,
        [XFAXMLEnum("italic")]
        italic,
    }

    public enum Presence
    {
        [XFAXMLEnum("visible")]
        visible,
        [XFAXMLEnum("hidden")]
        hidden,
        [XFAXMLEnum("inactive")]
        inactive,
        [XFAXMLEnum("invisible")]
        invisible,
    }

    public enum Priority
    {
        [XFAXMLEnum("custom")]
        custom,
        [XFAXMLEnum("caption")]
        caption,
        [XFAXMLEnum("name")]
        name,
        [XFAXMLEnum("toolTip")]
        toolTip,
    }

    public enum RadialElementType
    {
        [XFAXMLEnum("toEdge")]
        toEdge,
        [XFAXMLEnum("toCenter")]
        toCenter,
    }

    public enum Relation
    {
        [XFAXMLEnum("orderedOccurrence")]
        orderedOccurrence,
        [XFAXMLEnum("duplexPaginated")]
        duplexPaginated,
        [XFAXMLEnum("simplexPaginated")]
        simplexPaginated,
    }

    public enum RestoreState
    {
        [XFAXMLEnum("manual")]
        manual,
        [XFAXMLEnum("auto")]
        auto,
    }

    public enum Runat
    {
        [XFAXMLEnum("client")]
        client,
        [XFAXMLEnum("both")]
        both,
        [XFAXMLEnum("server")]
        server,
    }

    public enum Save
    {
        [XFAXMLEnum("0")]
        Zero,
        [XFAXMLEnum("1")]
        One,
    }

    public enum Scope
    {
        [XFAXMLEnum("name")]
        name,
        [XFAXMLEnum("none")]
        none,
    }


    /// <summary>
    /// The javascript member's name and its token "application/x-javascript" share no spelling, so
    /// only the attribute gives the token text.
    /// </summary>
    public enum ScriptContentType
    {
        [XFAXMLEnum("formcalc")]
        formcalc,
        [XFAXMLEnum("application/x-javascript")]
        javascript,
    }

    /// <summary>
    /// The order is disabled, error, warning, so disabled is 0 and the default, unlike FormatTest
    /// and NullTest, where the warning member is 0.
    /// </summary>
    public enum ScriptTest
    {
        [XFAXMLEnum("disabled")]
        disabled,
        [XFAXMLEnum("error")]
        error,
        [XFAXMLEnum("warning")]
        warning,
    }

    public enum ScrollPolicy
    {
        [XFAXMLEnum("auto")]
        Auto,
        [XFAXMLEnum("off")]
        Off,
        [XFAXMLEnum("on")]
        On,
    }

    public enum Shape
    {
        [XFAXMLEnum("square")]
        square,
        [XFAXMLEnum("round")]
        round,
    }

    public enum SignDataOperation
    {
        [XFAXMLEnum("sign")]
        Sign,
        [XFAXMLEnum("clear")]
        Clear,
        [XFAXMLEnum("verify")]
        Verify,
    }

    /// <summary>
    /// Dots in the tokens "PDF1.3" and "PDF1.6" are not allowed in identifiers, so the names use
    /// underscores instead.
    /// </summary>
    public enum SignatureSignatureType
    {
        [XFAXMLEnum("PDF1.3")]
        PDF1_3,
        [XFAXMLEnum("PDF1.6")]
        PDF1_6,
    }

    public enum SignatureType
    {
        [XFAXMLEnum("filler")]
        Filler,
        [XFAXMLEnum("author")]
        Author,
    }

    /// <summary>
    /// Verbatim strings keep the backslash literal, so Negative's token is a single backslash and
    /// Positive's token is a single forward slash.
    /// </summary>
    public enum Slope 
    {
        [XFAXMLEnum(@"\")]
        Negative,
        [XFAXMLEnum(@"/")]
        Positive,
    }

    public enum StartNew
    {
        [XFAXMLEnum("0")]
        Zero,
        [XFAXMLEnum("1")]
        One,
    }

    public enum Stroke
    {
        [XFAXMLEnum("solid")]
        solid,
        [XFAXMLEnum("dashDot")]
        dashDot,
        [XFAXMLEnum("dashDotDot")]
        dashDotDot,
        [XFAXMLEnum("dashed")]
        dashed,
        [XFAXMLEnum("dotted")]
        dotted,
        [XFAXMLEnum("embossed")]
        embossed,
        [XFAXMLEnum("etched")]
        etched,
        [XFAXMLEnum("lowered")]
        lowered,
        [XFAXMLEnum("raised")]
        raised,
        underlined,
    }

    public enum SubFormSetRelation
    {
        [XFAXMLEnum("ordered")]
        ordered,
        [XFAXMLEnum("choice")]
        choice,
        [XFAXMLEnum("unordered")]
        unordered,
    }


    public enum SubmitFormat
    {
        [XFAXMLEnum("xdp")]
        xdp,
        [XFAXMLEnum("formdata")]
        formdata,
        [XFAXMLEnum("pdf")]
        pdf,
        [XFAXMLEnum("urlencoded")]
        urlencoded,
        [XFAXMLEnum("xfd")]
        xfd,
        [XFAXMLEnum("xml")]
        xml,
    }

    public enum TextLocation
    {
        [XFAXMLEnum("below")]
        Below,
        [XFAXMLEnum("above")]
        Above,
        [XFAXMLEnum("aboveEmbedded")]
        AboveEmbedded,
        [XFAXMLEnum("belowEmbedded")]
        BelowEmbedded,
        [XFAXMLEnum("none")]
        None,
    }

    public enum TransferEncoding
    {
        [XFAXMLEnum("base64")]
        Base64,
        [XFAXMLEnum("none")]
        None,
        [XFAXMLEnum("package")]
        Package,
    }

    public enum TraverseOperation
    {
        [XFAXMLEnum("next")]
        next,
        [XFAXMLEnum("back")]
        back,
        [XFAXMLEnum("down")]
        down,
        [XFAXMLEnum("first")]
        first,
        [XFAXMLEnum("left")]
        left,
        [XFAXMLEnum("right")]
        right,
        [XFAXMLEnum("up")]
        up,
    }

    public enum TrayIn
    {
        [XFAXMLEnum("auto")]
        Auto,
        [XFAXMLEnum("delegate")]
        Delegate,
        [XFAXMLEnum("pageFront")]
        PageFront,
    }

    public enum TrayOut
    {
        [XFAXMLEnum("auto")]
        Auto,
        [XFAXMLEnum("delegate")]
        Delegate,
    }

    public enum UpsMode
    {
        [XFAXMLEnum("usCarrier")]
        usCarrier,
        [XFAXMLEnum("internationalCarrier")]
        internationalCarrier,
        [XFAXMLEnum("secureSymbol")]
        secureSymbol,
        [XFAXMLEnum("standardSymbol")]
        standardSymbol,
    }

    public enum Usage
    {
        [XFAXMLEnum("exportAndImport")]
        ExportAndImport,
        [XFAXMLEnum("exportOnly")]
        ExportOnly,
        [XFAXMLEnum("importOnly")]
        ImportOnly,
    }

    public enum VAlign
    {
        [XFAXMLEnum("top")]
        top,
        [XFAXMLEnum("middle")]
        middle,
        [XFAXMLEnum("bottom")]
        bottom,
    }

    public enum Weight
    {
        [XFAXMLEnum("normal")]
        normal,
        [XFAXMLEnum("bold")]
        bold,
    }
}
