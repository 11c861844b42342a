/*
 * Template element for "breakAfter" that supplies BreakBase's overridable members from its own
 * attribute fields: leader, startNew, target, targetType and trailer, plus an optional script
 * child. The target reference is wrapped in a LayoutTarget on first use and then cached.
 * IBreakAfter re-exposes leader, script, target and trailer, taking the target from the cached
 * LayoutTarget.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.Interfaces;
using Mirilix.XFA.XMLSchema;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("breakAfter")]
    class BreakAfter : BreakBase, IBreakAfter
    {
        #region Properties
        [XFAXMLProperty("leader")]
        public CData leader = null;
        public override CData Leader { get { return leader; } }

        [XFAXMLProperty("startNew")]
        StartNew startNew = StartNew._0;
        public override StartNew StartNew { get { return startNew; } }

        [XFAXMLProperty("target")]
        public CData target = null;
        /// <summary>
        /// Cache for Target, filled on the first read that finds a target value.
        /// </summary>
        private LayoutTarget layoutTarget = null;
        public override LayoutTarget Target
        {
            // Once built, the cached LayoutTarget is returned even if the target field changes
            // later. While target is null, nothing is cached, so a target assigned later is still
            // picked up.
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
        public CData trailer = null;
        public override CData Trailer { get { return trailer; } }

        [XFAXMLElement("script")]
        Script script = null;
        public override Script Script { get { return script; } }
        #endregion

        #region Constructors

        public BreakAfter( TemplateElement parent ) : base( parent )
        {
        }

        public BreakAfter() : base( null )
        {
        }

        #endregion

        #region IBreakAfter Implementation
        string IBreakAfter.Leader
        {
            get
            {
                return Leader;
            }
        }

        Interfaces.IScript IBreakAfter.Script
        {
            get
            {
                return Script;
            }
        }

        /// <summary>
        /// Reads the Target member of the LayoutTarget returned by the Target property.
        /// </summary>
        string IBreakAfter.Target
        {
            get
            {
                return Target.Target;
            }
        }

        string IBreakAfter.Trailer
        {
            get
            {
                return Trailer;
            }
        }
        #endregion

    }
}
