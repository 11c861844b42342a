/*
 * Declares source-set enumerations and pairs each member with a string through XFAXMLEnum. The
 * identifiers are capitalized while the strings keep lower camel case, for example StayBOF for
 * "stayBOF". With no explicit numbers, each member takes its position in declaration order, and
 * the first member is the default.
 */
namespace Mirilix.XFA.DOMSourceSet
{
    using Mirilix.XFA.DOMAbstractFactory;

    /// <summary>
    /// Beginning-of-file action.
    /// </summary>
    public enum BofAction
    {
        [XFAXMLEnum("moveFirst")]
        MoveFirst,
        [XFAXMLEnum("stayBOF")]
        StayBOF
    }

    /// <summary>
    /// CommandIntType Interface enumeration.
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// Unknown is first, so an unset CommandType reads as Unknown (0).
        /// </summary>
        [XFAXMLEnum("unknown")]
        Unknown,
        [XFAXMLEnum("storedProc")]
        StoredProc,
        [XFAXMLEnum("table")]
        Table,
        [XFAXMLEnum("text")]
        Text
    }

    /// <summary>
    /// CursorLocationType Interface enumeration.
    /// </summary>
    public enum CursorLocation
    {
        /// <summary>
        /// Client is first and therefore the default.
        /// </summary>
        [XFAXMLEnum("client")]
        Client,
        [XFAXMLEnum("server")]
        Server
    }

    /// <summary>
    /// CursorType Interface enumeration.
    /// </summary>
    public enum CursorType
    {
        [XFAXMLEnum("forwardOnly")]
        ForwardOnly,
        [XFAXMLEnum("dynamic")]
        Dynamic,
        [XFAXMLEnum("keyset")]
        Keyset,
        [XFAXMLEnum("static")]
        Static,
        /// <summary>
        /// Unspecified comes last, at value 4, so an unset CursorType reads as ForwardOnly (0), not
        /// Unspecified.
        /// </summary>
        [XFAXMLEnum("unspecified")]
        Unspecified
    }

    /// <summary>
    /// End-of-file action.
    /// </summary>
    public enum EofAction
    {
        /// <summary>
        /// MoveLast is first and so is the default; StayEOF is 2.
        /// </summary>
        [XFAXMLEnum("moveLast")]
        MoveLast,
        [XFAXMLEnum("addNew")]
        AddNew,
        [XFAXMLEnum("stayEOF")]
        StayEOF
    }

    /// <summary>
    /// LogTypeType Interface enumartion.
    /// </summary>
    public enum LockType
    {
        [XFAXMLEnum("readOnly")]
        ReadOnly,
        [XFAXMLEnum("batchOptimistic")]
        BatchOptimistic,
        [XFAXMLEnum("optimistic")]
        Optimistic,
        [XFAXMLEnum("pessimistic")]
        Pessimistic,
        /// <summary>
        /// As in CursorType, Unspecified is last (4), so an unset LockType reads as ReadOnly (0).
        /// </summary>
        [XFAXMLEnum("unspecified")]
        Unspecified
    }
}
