/*
 * Declares the enumerations that config settings take, and pairs every member with a string
 * through the XFAXMLEnum attribute from DOMAbstractFactory. The identifier and its string usually
 * match. They differ where the string cannot be a C# identifier, such as "*", "0" or "1.7", or
 * where it is a C# keyword. No member has an explicit number, so each one takes its zero-based
 * position in declaration order, and default(T) is the enum's first member. In most of these enums
 * that first member is unknown, so a field that is never set reads as unknown. Inserting or
 * reordering members shifts every later number, and can change the default.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.DOMAbstractFactory;

    /// <summary>
    /// Identifies scripts not to run. Enumeration layout otherContentType is identical to appContentType but with additional value "unknown". 
    /// </summary>
    public enum ExcludeContent
    {
        /// <summary>
        /// unknown takes value 0; calculate through validate take 1 to 7 in the order listed. The
        /// enum has no [Flags] attribute, so a value holds one member and the members cannot be
        /// combined as bits.
        /// </summary>
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("calculate")]
        calculate,
        [XFAXMLEnum("close")]
        close,
        [XFAXMLEnum("enter")]
        enter,
        [XFAXMLEnum("exit")]
        exit,
        [XFAXMLEnum("initialize")]
        initialize,
        [XFAXMLEnum("ready")]
        ready,
        [XFAXMLEnum("validate")]
        validate
    }

    /// <summary>
    /// flipLabelContentType enumeration.
    /// </summary>
    public enum FlipLableContent
    {
        /// <summary>
        /// usePrinterSetting is 1, on is 2 and off is 3, so the default 0 is unknown rather than
        /// any printer choice.
        /// </summary>
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("usePrinterSetting")]
        usePrinterSetting,
        [XFAXMLEnum("on")]
        on,
        [XFAXMLEnum("off")]
        off
    }

    /// <summary>
    /// ifEmptyContentType enumeration.
    /// </summary>
    public enum IfEmptyContent
    {
        /// <summary>
        /// dataValue through remove take values 1 to 4, after unknown at 0.
        /// </summary>
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("dataValue")]
        dataValue,
        [XFAXMLEnum("dataGroup")]
        dataGroup,
        [XFAXMLEnum("ignore")]
        ignore,
        [XFAXMLEnum("remove")]
        remove
    }

    /// <summary>
    /// IncrementalLoadState datatype.
    /// </summary>
    public enum IncrementalLoadContent
    {
        /// <summary>
        /// Only forwardOnly (2) names an actual mode besides none (1); an unset value is unknown
        /// (0).
        /// </summary>
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("none")]
        none,
        [XFAXMLEnum("forwardOnly")]
        forwardOnly
    }

    /// <summary>
    /// jogContentType.
    /// </summary>
    public enum JogContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("usePrinterSetting")]
        usePrinterSetting,
        [XFAXMLEnum("none")]
        none,
        [XFAXMLEnum("pageSet")]
        pageSet
    }

    /// <summary>
    /// layoutContentType enumeration.
    /// </summary>
    public enum LayoutContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("paginate")]
        paginate,
        [XFAXMLEnum("panel")]
        panel
    }

    /// <summary>
    /// lockDocument enumeration.
    /// </summary>
    public enum Lock
    {
        /// <summary>
        /// C# identifiers cannot start with a digit, so Zero and One stand for the strings "0" and
        /// "1". Zero, with value 0, is also the default.
        /// </summary>
        [XFAXMLEnum("0")]
        Zero,
        [XFAXMLEnum("1")]
        One
    }

    /// <summary>
    /// modeContentType enumeration.
    /// </summary>
    public enum ModeContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("append")]
        append,
        [XFAXMLEnum("overwrite")]
        overwrite
    }

    /// <summary>
    /// overprintContentType.
    /// </summary>
    public enum OverprintContent
    {
        /// <summary>
        /// There is no unknown member here, so an unset value reads as none (0).
        /// </summary>
        [XFAXMLEnum("none")]
        none,
        [XFAXMLEnum("both")]
        both,
        [XFAXMLEnum("draw")]
        draw,
        [XFAXMLEnum("field")]
        field
    }

    /// <summary>
    /// PacketListContentType.
    /// </summary>
    public enum PacketsContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        /// <summary>
        /// "*" cannot be an identifier, so the member is named star. It takes value 1, after
        /// unknown.
        /// </summary>
        [XFAXMLEnum("*")]
        star,
        [XFAXMLEnum("config")]
        config,
        [XFAXMLEnum("datasets")]
        datasets,
        [XFAXMLEnum("template")]
        template,
        [XFAXMLEnum("xfdf")]
        xfdf,
        [XFAXMLEnum("xslt")]
        xslt
    }

    /// <summary>
    /// paginationContentType.
    /// </summary>
    public enum PaginationContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("simplex")]
        simplex,
        [XFAXMLEnum("duplexShortEdge")]
        duplexShortEdge,
        [XFAXMLEnum("duplexLongEdge")]
        duplexLongEdge
    }

    /// <summary>
    /// paginationOverrideContentType.
    /// </summary>
    public enum PaginationOverrideContent
    {
        /// <summary>
        /// none is first, so an unset override reads as none (0); forceDuplex through forceSimplex
        /// take 1 to 4.
        /// </summary>
        [XFAXMLEnum("none")]
        none,
        [XFAXMLEnum("forceDuplex")]
        forceDuplex,
        [XFAXMLEnum("forceDuplexLongEdge")]
        forceDuplexLongEdge,
        [XFAXMLEnum("forceDuplexShortEdge")]
        forceDuplexShortEdge,
        [XFAXMLEnum("forceSimplex")]
        forceSimplex
    }

    /// <summary>
    /// PresenceContentType.
    /// </summary>
    public enum PresenceContent
    {
        /// <summary>
        /// preserve through remove take 1 to 5, so ignore is 4 and remove is 5.
        /// </summary>
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("preserve")]
        preserve,
        [XFAXMLEnum("dissolve")]
        dissolve,
        [XFAXMLEnum("dissolveStructure")]
        dissolveStructure,
        [XFAXMLEnum("ignore")]
        ignore,
        [XFAXMLEnum("remove")]
        remove
    }

    /// <summary>
    /// printScalingType.
    /// </summary>
    public enum PrintScalingContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("appdefault")]
        appdefault,
        [XFAXMLEnum("noScaling")]
        noScaling
    }

    /// <summary>
    /// RenderContentType enumerated datatype.
    /// </summary>
    public enum RenderContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("server")]
        server,
        [XFAXMLEnum("client")]
        client
    }

    /// <summary>
    /// runScriptsContentType.
    /// </summary>
    public enum RunScriptsContent
    {
        /// <summary>
        /// both is first, so an unset value means both (0) rather than none, which is 2.
        /// </summary>
        [XFAXMLEnum("both")]
        both,
        [XFAXMLEnum("client")]
        client,
        [XFAXMLEnum("none")]
        none,
        [XFAXMLEnum("server")]
        server
    }

    /// <summary>
    /// scopeContentType.
    /// </summary>
    public enum Scope
    {
        /// <summary>
        /// imageOnly is first, so it is the default (0) and document is 1.
        /// </summary>
        [XFAXMLEnum("imageOnly")]
        imageOnly,
        [XFAXMLEnum("document")]
        document
    }

    /// <summary>
    /// ScriptModelContentType.
    /// </summary>
    public enum ScriptModelContent
    {
        /// <summary>
        /// XFA is first, so an unset script model reads as XFA (0), not none (1).
        /// </summary>
        [XFAXMLEnum("XFA")]
        XFA,
        [XFAXMLEnum("none")]
        none
    }

    /// <summary>
    /// SeverityContentType enumeration.
    /// </summary>
    public enum SeverityContent
    {
        /// <summary>
        /// Values do not follow severity: ignore 1, error 2, information 3, trace 4, warning 5.
        /// Comparing them with &lt; or &gt; therefore does not rank seriousness.
        /// </summary>
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("ignore")]
        ignore,
        [XFAXMLEnum("error")]
        error,
        [XFAXMLEnum("information")]
        information,
        [XFAXMLEnum("trace")]
        trace,
        [XFAXMLEnum("warning")]
        warning
    }

    /// <summary>
    /// StapleMode enumeration.
    /// </summary>
    public enum StapleMode
    {
        /// <summary>
        /// There is no unknown member, so the default (0) is usePrinterSetting.
        /// </summary>
        [XFAXMLEnum("usePrinterSetting")]
        usePrinterSetting,
        [XFAXMLEnum("off")]
        off,
        [XFAXMLEnum("on")]
        on
    }

    /// <summary>
    /// submitFormatContentType.
    /// </summary>
    public enum SubmitFormatContent
    {
        [XFAXMLEnum("html")]
        html,
        /// <summary>
        /// delegate is a C# keyword, so the member is named _delegate while its string stays
        /// "delegate". html is first and so is the default (0).
        /// </summary>
        [XFAXMLEnum("delegate")]
        _delegate,
        [XFAXMLEnum("fdf")]
        fdf,
        [XFAXMLEnum("xml")]
        xml,
        [XFAXMLEnum("pdf")]
        pdf
    }

    /// <summary>
    /// thresholdContentType enumeration.
    /// </summary>
    public enum ThresholdContent
    {
        /// <summary>
        /// These values rise with seriousness: trace 1, information 2, warning 3, error 4. The same
        /// names carry other numbers in SeverityContent, so an integer cast from this enum to that
        /// one turns error (4) into trace.
        /// </summary>
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("trace")]
        trace,
        [XFAXMLEnum("information")]
        information,
        [XFAXMLEnum("warning")]
        warning,
        [XFAXMLEnum("error")]
        error
    }

    /// <summary>
    /// Identifies the output destinations.
    /// </summary>
    public enum ToContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        /// <summary>
        /// null is a C# keyword, so the member is named ToContent_null, and its paired string is
        /// that same identifier.
        /// </summary>
        [XFAXMLEnum("ToContent_null")]
        ToContent_null,
        [XFAXMLEnum("memory")]
        memory,
        [XFAXMLEnum("stderr")]
        stderr,
        [XFAXMLEnum("stdout")]
        stdout,
        [XFAXMLEnum("system")]
        system,
        [XFAXMLEnum("uri")]
        uri
    }

    /// <summary>
    /// typeContentType.
    /// </summary>
    public enum TypeContent
    {
        /// <summary>
        /// none is first and so is the default (0); the values run up to mergedXDP at 9.
        /// </summary>
        [XFAXMLEnum("none")]
        none,
        [XFAXMLEnum("ascii85")]
        ascii85,
        [XFAXMLEnum("asciiHex")]
        asciiHex,
        [XFAXMLEnum("ccittfax")]
        ccittfax,
        [XFAXMLEnum("flate")]
        flate,
        [XFAXMLEnum("lzw")]
        lzw,
        [XFAXMLEnum("runLength")]
        runLength,
        [XFAXMLEnum("native")]
        native,
        [XFAXMLEnum("xdp")]
        xdp,
        [XFAXMLEnum("mergedXDP")]
        mergedXDP
    }

    /// <summary>
    /// validateApprovalSignaturesContentType.
    /// </summary>
    public enum ValidateApprovalSignaturesContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("docReady")]
        docReady,
        [XFAXMLEnum("postSign")]
        postSign
    }

    /// <summary>
    /// validateContentType.
    /// </summary>
    public enum ValidateContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("preSubmit")]
        preSubmit,
        [XFAXMLEnum("prePrint")]
        prePrint,
        [XFAXMLEnum("preExecute")]
        preExecute,
        [XFAXMLEnum("preSave")]
        preSave
    }

    /// <summary>
    /// validationMessagingContentType.
    /// </summary>
    public enum ValidationMessagingContent
    {
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("allMessagesIndividually")]
        allMessagesIndividually,
        [XFAXMLEnum("allMessagesTogether")]
        allMessagesTogether,
        [XFAXMLEnum("firstMessageOnly")]
        firstMessageOnly,
        [XFAXMLEnum("noMessages")]
        noMessages
    }

    /// <summary>
    /// versionContentType.
    /// </summary>
    public enum VersionContent
    {
        /// <summary>
        /// Versions are listed newest first, so Version_1_7 is 0 and the default, and VErsion_1_2
        /// is 5. A larger integer means an older version: for example, 1.5 (2) is greater than 1.7
        /// (0).
        /// </summary>
        [XFAXMLEnum("1.7")]
        Version_1_7,
        [XFAXMLEnum("1.6")]
        Version_1_6,
        [XFAXMLEnum("1.5")]
        Version_1_5,
        [XFAXMLEnum("1.4")]
        VErsion_1_4,
        [XFAXMLEnum("1.3")]
        VErsion_1_3,
        [XFAXMLEnum("1.2")]
        VErsion_1_2
    }

    /// <summary>
    /// versionControlOutputBelowType.
    /// </summary>
    public enum VersionControlOutputBelow
    {
        /// <summary>
        /// warn is 1, error 2 and update 3, after unknown at 0.
        /// </summary>
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("warn")]
        warn,
        [XFAXMLEnum("error")]
        error,
        [XFAXMLEnum("update")]
        update
    }

    /// <summary>
    /// versionControlSourceAboveType.
    /// </summary>
    public enum VersionControlSourceAbove
    {
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("warn")]
        warn,
        [XFAXMLEnum("error")]
        error
    }

    /// <summary>
    /// versionControlSourceBelowType.
    /// </summary>
    public enum VersionControlSourceBelow
    {
        /// <summary>
        /// update (1) and maintain (2) are the only choices besides unknown.
        /// </summary>
        [XFAXMLEnum("unknown")]
        unknown,
        [XFAXMLEnum("update")]
        update,
        [XFAXMLEnum("maintain")]
        maintain
    }

    /// <summary>
    /// whitespaceContentType.
    /// </summary>
    public enum WhitespaceContent
    {
        /// <summary>
        /// unknown comes last here, at value 5, so an unset value reads as preserve (0), unlike
        /// most enums in this namespace.
        /// </summary>
        [XFAXMLEnum("preserve")]
        preserve,
        [XFAXMLEnum("ltrim")]
        ltrim,
        [XFAXMLEnum("normalize")]
        normalize,
        [XFAXMLEnum("rtrim")]
        rtrim,
        [XFAXMLEnum("trim")]
        trim,
        [XFAXMLEnum("unknown")]
        unknown
    }
}
