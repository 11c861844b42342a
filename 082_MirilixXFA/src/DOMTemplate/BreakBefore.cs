/*
 * Template element for "breakBefore", marked with both layout exclusion attributes. It fills
 * BreakBase's overridable members from its leader, startNew, target, targetType and trailer
 * attributes and an optional script child. The target is wrapped lazily in a cached LayoutTarget.
 * IBreakBefore exposes all six values, converting CData-backed ones to strings.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.XMLSchema;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("breakBefore")]
    [ExcludeFromLayoutForeground]
    [ExcludeFromLayoutBackground]
    class BreakBefore : BreakBase, IBreakBefore
    {
        [XFAXMLProperty("leader")]
        CData leader = null;
        public override CData Leader { get { return leader; } }

        /// <summary>
        /// Defaults to StartNew._0, and targetType below defaults to auto.
        /// </summary>
        [XFAXMLProperty("startNew")]
        StartNew startNew = StartNew._0;
        public override StartNew StartNew { get { return startNew; } }

        [XFAXMLProperty("target")]
        CData target = null;
        /// <summary>
        /// Holds the LayoutTarget built from target on its first non-null read.
        /// </summary>
        private LayoutTarget layoutTarget = null;
        public override LayoutTarget Target
        {
            // A LayoutTarget is created only when target is set. A null target returns null
            // without caching, and a cached wrapper is not rebuilt if target changes afterwards.
            get
            {
                if( layoutTarget != null )
                {
                    return layoutTarget;
                }
                if( target == null )
                {
                    return null;
                }
                layoutTarget = new LayoutTarget( target );

                return layoutTarget;
            }
        }

        [XFAXMLProperty("targetType")]
        BreakPlacement targetType = BreakPlacement.auto;
        public override BreakPlacement TargetType { get { return targetType; } }

        [XFAXMLProperty("trailer")]
        CData trailer = null;
        public override CData Trailer { get { return trailer; } }

        [XFAXMLElement("script")]
        Script script = null;
        public override Script Script { get { return script; } }

        public BreakBefore( TemplateElement parent ) : base( parent )
        {
        }

        public BreakBefore() : base( null )
        {
        }

        #region IBreakBefore
        string IBreakBefore.Leader
        {
            get
            {
                return Leader;
            }
        }

        IScript IBreakBefore.Script
        {
            get
            {
                return Script;
            }
        }

        StartNew IBreakBefore.StartNew
        {
            get
            {
                return StartNew;
            }
        }

        /// <summary>
        /// Taken from the LayoutTarget produced by the Target property, not from the raw CData.
        /// </summary>
        string IBreakBefore.Target
        {
            get
            {
                return Target.Target;
            }
        }

        BreakPlacement IBreakBefore.TargetType
        {
            get
            {
                return TargetType;
            }
        }

        string IBreakBefore.Trailer
        {
            get
            {
                return Trailer;
            }
        }
        #endregion
    }
}
