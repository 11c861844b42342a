/*
 * Template element for "break" holding before and after placements, their targets, bookend and
 * overflow leader and trailer references, a startNew value and an optional extras child. Each XML
 * attribute maps to a private field with a default and a read-only property. IBreak exposes the
 * same values, with CData-backed properties handed out as strings.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.XMLSchema;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("break")]
    class Break : TemplateElement, IBreak
    {
        /// <summary>
        /// Both placements default to BreakPlacement.auto when their attribute is absent.
        /// </summary>
        [XFAXMLProperty("after")]
        BreakPlacement after = BreakPlacement.auto;
        public BreakPlacement After { get { return after; } }

        /// <summary>
        /// Target, leader and trailer fields stay null when their attribute is absent.
        /// </summary>
        [XFAXMLProperty("afterTarget")]
        CData afterTarget = null;
        public CData AfterTarget { get { return afterTarget; } }

        [XFAXMLProperty("before")]
        BreakPlacement before = BreakPlacement.auto;
        public BreakPlacement Before { get { return before; } }

        [XFAXMLProperty("beforeTarget")]
        CData beforeTarget = null;
        public CData BeforeTarget { get { return beforeTarget; } }

        [XFAXMLProperty("bookendLeader")]
        CData bookendLeader = null;
        public CData BookendLeader { get { return bookendLeader; } }

        [XFAXMLProperty("bookendTrailer")]
        CData bookendTrailer = null;
        public CData BookendTrailer { get { return bookendTrailer; } }

        [XFAXMLProperty("overflowLeader")]
        CData overflowLeader = null;
        public CData OverflowLeader { get { return overflowLeader; } }

        [XFAXMLProperty("overflowTarget")]
        CData overflowTarget = null;
        public CData OverflowTarget { get { return overflowTarget; } }

        [XFAXMLProperty("overflowTrailer")]
        CData overflowTrailer = null;
        public CData OverflowTrailer { get { return overflowTrailer; } }

        /// <summary>
        /// Defaults to the StartNew._0 member.
        /// </summary>
        [XFAXMLProperty("startNew")]
        StartNew startNew = StartNew._0;
        public StartNew StartNew { get { return startNew; } }

        [XFAXMLElement("extras")]
        Extras extras = null;
        public Extras Extras { get { return extras; } }

        /// <summary>
        /// The parent goes to the base; the parameterless constructor below supplies null.
        /// </summary>
        public Break( TemplateElement parent ) : base( parent )
        {
        }

        public Break() : this( null )
        {
        }

        #region IBreak Implementation
        /// <summary>
        /// Enum-typed members pass through unchanged; only the CData-backed ones are converted.
        /// </summary>
        BreakPlacement IBreak.After
        {
            get
            {
                return After;
            }
        }

        /// <summary>
        /// String members return the CData through its string conversion, so interface callers
        /// never see the CData type.
        /// </summary>
        string IBreak.AfterTarget
        {
            get
            {
                return AfterTarget;
            }
        }

        BreakPlacement IBreak.Before
        {
            get
            {
                return Before;
            }
        }

        string IBreak.BeforeTarget
        {
            get
            {
                return BeforeTarget;
            }
        }

        string IBreak.BookendLeader
        {
            get
            {
                return BookendLeader;
            }
        }

        string IBreak.BookendTrailer
        {
            get
            {
                return BookendTrailer;
            }
        }

        /// <summary>
        /// Returned as IExtras; null when no extras child exists.
        /// </summary>
        IExtras IBreak.Extras
        {
            get
            {
                return Extras;
            }
        }

        /// <summary>
        /// Overflow leader, target and trailer are converted the same way as the before and after
        /// targets.
        /// </summary>
        string IBreak.OverflowLeader
        {
            get
            {
                return OverflowLeader;
            }
        }

        string IBreak.OverflowTarget
        {
            get
            {
                return OverflowTarget;
            }
        }

        string IBreak.OverflowTrailer
        {
            get
            {
                return OverflowTrailer;
            }
        }

        StartNew IBreak.StartNew
        {
            get
            {
                return StartNew;
            }
        }
        #endregion
    }
}
