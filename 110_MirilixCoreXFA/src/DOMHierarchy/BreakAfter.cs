/*
 * Represents an XFA breakAfter element. Its constructor reads the leader, startNew, target,
 * targetType and trailer attributes into backing fields, scripts reach them through the BreakBase
 * accessors, and SerializeRecur writes them back out. A LayoutTarget is built lazily from target
 * and cached until target changes. Clone goes through the copy constructor, and serialization
 * leaves out attributes whose value matches the node referenced by TemplateRef.
 */
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class BreakAfter : BreakBase
    {
        #region Data Members

        #region Construction

        /// <summary>
        /// Maps the one child element this node accepts, script, to its node type; the key is the
        /// same string the Script property passes to GetNode.
        /// </summary>
        private static IReadOnlyDictionary<string, Type> _childPropertyClassKeys = new Dictionary<string, Type>
        {
            { "script", typeof(Script) }
        };

        #endregion


        private string _leader;
        private StartNew _startNew;
        private string _target;
        public BreakPlacement _targetType;
        public string _trailer;

        /// <summary>
        /// Cache for LayoutTarget; null means it has not been built yet or was dropped by a change
        /// of target.
        /// </summary>
        private LayoutTarget layoutTarget;

        #endregion

        #region Properties

        #region XFANode

        public override string className { get { return "breakAfter"; } }

        #endregion


        public override string leader
        {
            get { return _leader; }
            set
            {
                _leader = value;
            }
        }

        public override StartNew startNew
        {
            get { return _startNew; }
            set
            {
                _startNew = value;
            }
        }

        public override string target
        {
            get { return _target; }
            set
            {
                // Only a real change drops the cache, so assigning the same string keeps the
                // existing LayoutTarget.
                if (_target != value)
                    layoutTarget = null;
                _target = value;
            }
        }

        public override BreakPlacement targetType
        {
            get { return _targetType; }
            set
            {
                _targetType = value;
            }
        }

        public override string trailer
        {
            get { return _trailer; }
            set
            {
                _trailer = value;
            }
        }

        #endregion


        #region Construction

        public BreakAfter()
        {
        }

        /// <summary>
        /// The base constructor runs first, then the attributes are read; attributes missing from
        /// the element leave the field defaults in place.
        /// </summary>
        public BreakAfter(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// The copy goes through the setters; its cache is still null, so the copy builds its own
        /// LayoutTarget on first access.
        /// </summary>
        public BreakAfter(BreakAfter pBreakAfter) :
            base(pBreakAfter)
        {
            leader = pBreakAfter.leader;
            startNew = pBreakAfter.startNew;
            target = pBreakAfter.TargetCData;
            targetType = pBreakAfter.targetType;
            trailer = pBreakAfter.trailer;
        }


        #endregion


        public override IReadOnlyDictionary<string, Type> ChildPropertyClassTypes { get { return _childPropertyClassKeys; } }

        public override Script Script { get { return (Script) GetNode("script"); } }


        #region XFANode

        public override LayoutTarget LayoutTarget
        {
            get
            {
                if (layoutTarget != null)
                    return layoutTarget;

                // A null target yields null without caching anything, so a target assigned later
                // is picked up on the next read.
                if (target == null)
                    return null;

                layoutTarget = new LayoutTarget(target);
                return layoutTarget;
            }
        }

        #endregion

        public string TargetCData => target;

        public override XFANode Clone()
        {
            var clone = new BreakAfter(this);
            return clone;
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr;

            // StartNew members carry a leading underscore, so attribute text x is parsed as _x; on
            // a failed parse TryParse writes the enum default into the field.
            if ((attr = pElem.Attribute("startNew")) != null)
                Enum.TryParse("_" + attr.Value, out _startNew);

            if ((attr = pElem.Attribute("targetType")) != null)
                Enum.TryParse(attr.Value, out _targetType);

            if ((attr = pElem.Attribute("leader")) != null)
                _leader = attr.Value;

            // Uses the setter rather than the field so that a changed target clears the cached
            // LayoutTarget.
            if ((attr = pElem.Attribute("target")) != null)
                target = attr.Value;

            if ((attr = pElem.Attribute("trailer")) != null)
                _trailer = attr.Value;
        }

        public override XElement SerializeRecur()
        {
            var serializedXElement = new XElement("breakAfter");
            // A string attribute is written only when it is set and differs from the template; if
            // TemplateRef is not a BreakAfter, the null-conditional yields null, the comparison is
            // true, and the attribute is written.
            if (leader != null && (TemplateRef == null || _leader != (TemplateRef as BreakAfter)?._leader))
                serializedXElement.Add(new XAttribute("leader", _leader));

            // Enum attributes have no null state, so without a template they are always written,
            // defaults included.
            if (TemplateRef == null || _startNew != (TemplateRef as BreakAfter)?._startNew)
                serializedXElement.Add(new XAttribute("startNew", EnumHelpers.GetStringValue(_startNew)));

            if (_target != null && (TemplateRef == null || _target != (TemplateRef as BreakAfter)?._target))
                serializedXElement.Add(new XAttribute("target", _target));

            if (TemplateRef == null || _targetType != (TemplateRef as BreakAfter)?._targetType)
                serializedXElement.Add(new XAttribute("targetType", EnumHelpers.GetStringValue(_targetType)));

            if (_trailer != null && (TemplateRef == null || _trailer != (TemplateRef as BreakAfter)?._trailer))
                serializedXElement.Add(new XAttribute("trailer", _trailer));

            // Hands the element with its attributes to the base overload to finish serialization.
            return SerializeRecur(serializedXElement);
        }
    }
}
