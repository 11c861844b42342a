/*
 * Represents an XFA breakBefore element, mirroring breakAfter. The attributes are read from XML on
 * construction, scripts reach them through the BreakBase accessors, and SerializeRecur writes them
 * back, skipping values that equal those of the TemplateRef node. A LayoutTarget built from target
 * is cached and dropped whenever target changes, and Clone goes through the copy constructor.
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
    internal class BreakBefore : BreakBase
    {
        #region Data Members

        #region Construction

        /// <summary>
        /// Maps the script child element to its node type; the key is the string the Script
        /// property passes to GetNode.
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
        /// Lazily built LayoutTarget; null until first read or after target changes.
        /// </summary>
        private LayoutTarget layoutTarget;

        #endregion

        #region Properties

        #region XFANode

        public override string className { get { return "breakBefore"; } }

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
                // Invalidates the cache only when the string really differs.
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

        public BreakBefore()
        {
        }

        /// <summary>
        /// Reads attributes after the base constructor; absent ones keep the field defaults.
        /// </summary>
        public BreakBefore(XElement pElem)
            : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        /// <summary>
        /// Copies through the setters, so the new node starts with an empty cache and builds its
        /// own LayoutTarget when first asked.
        /// </summary>
        public BreakBefore(BreakBefore pBreakBefore) :
            base(pBreakBefore)
        {
            leader = pBreakBefore.leader;
            startNew = pBreakBefore.startNew;
            target = pBreakBefore.TargetCData;
            targetType = pBreakBefore.targetType;
            trailer = pBreakBefore.trailer;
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

                // A null target gives null and caches nothing, so a later target is still
                // honoured.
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
            var clone = new BreakBefore(this);
            return clone;
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr;

            // Prefixes the text with an underscore to match the StartNew member names; if parsing
            // fails, the field is set to the enum default.
            if ((attr = pElem.Attribute("startNew")) != null)
                Enum.TryParse("_" + attr.Value, out _startNew);

            if ((attr = pElem.Attribute("targetType")) != null)
                Enum.TryParse(attr.Value, out _targetType);

            if ((attr = pElem.Attribute("leader")) != null)
                _leader = attr.Value;

            // Uses the setter so that the cached LayoutTarget is cleared when the target differs.
            if ((attr = pElem.Attribute("target")) != null)
                target = attr.Value;

            if ((attr = pElem.Attribute("trailer")) != null)
                _trailer = attr.Value;
        }

        public override XElement SerializeRecur()
        {
            var serializedXElement = new XElement("breakBefore");
            // Written only if non-null and different from the template's value; a TemplateRef of
            // another type makes the null-conditional yield null, so the attribute is written.
            if (_leader != null && (TemplateRef == null || _leader != (TemplateRef as BreakBefore)?._leader))
                serializedXElement.Add(new XAttribute("leader", _leader));

            // With no template, startNew is always emitted, even at its default value.
            if (TemplateRef == null || _startNew != (TemplateRef as BreakBefore)?._startNew)
                serializedXElement.Add(new XAttribute("startNew", EnumHelpers.GetStringValue(_startNew)));

            if (_target != null && (TemplateRef == null || _target != (TemplateRef as BreakBefore)?._target))
                serializedXElement.Add(new XAttribute("target", _target));

            if (TemplateRef == null || _targetType != (TemplateRef as BreakBefore)?._targetType)
                serializedXElement.Add(new XAttribute("targetType", EnumHelpers.GetStringValue(_targetType)));

            if (_trailer != null && (TemplateRef == null || _trailer != (TemplateRef as BreakBefore)?._trailer))
                serializedXElement.Add(new XAttribute("trailer", _trailer));

            // The base overload completes serialization of this element.
            return SerializeRecur(serializedXElement);
        }
    }
}
