/*
 * Models an XFA overflow element whose leader, target and trailer attributes name layout targets.
 * The three strings are read from XML, copied on Clone and written back only where they differ
 * from a template. Layout reads them as LayoutTarget objects. The target is built once and cached,
 * while leader and trailer are split into queues that layout consumes one entry at a time through
 * LayoutLeader with RemoveLayoutLeader and LayoutTrailer with RemoveLayoutTrailer. ResetOverflow
 * empties those queues, so the next read parses the strings again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    class Overflow : XFANode
    {
        /// <summary>
        /// Raw space-separated attribute text; null means the attribute was absent.
        /// </summary>
        public string leader;
        public string target;
        public string trailer;

        public override string className
        {
            get
            {
                return "overflow";
            }
        }

        /// <summary>
        /// Cached LayoutTarget for target; it is cleared only when a script sets a different
        /// target.
        /// </summary>
        LayoutTarget _layoutTarget = null;
        /// <summary>
        /// Queues of parsed leader and trailer entries. Index 0 is what the matching property
        /// returns and what the Remove methods drop.
        /// </summary>
        List<LayoutTarget> _layoutLeader = new List<LayoutTarget>();
        List<LayoutTarget> _layoutTrailer = new List<LayoutTarget>();
        /// <summary>
        /// Set once a string has been parsed, so an emptied queue returns null instead of being
        /// refilled. Only ResetOverflow clears these flags.
        /// </summary>
        bool isLeaderSetup = false;
        bool isTrailerSetup = false;

        public Overflow()
        {
        }
        public Overflow(XElement pElem) : base(pElem)
        {
            ApplyXAttributes(pElem);
        }

        public Overflow(Overflow pTemplate) :base(pTemplate)
        {
            this.leader = pTemplate.leader;
            this.target = pTemplate.target;
            this.trailer = pTemplate.trailer;
        }

        public override XFANode Clone()
        {
            return new Overflow(this);
        }

        public override void ApplyXAttributes(XElement pElem)
        {
            XAttribute attr = null;

            if ((attr = pElem.Attribute("leader")) != null)
            {
                this.leader = attr.Value;
            }

            if ((attr = pElem.Attribute("target")) != null)
            {
                this.target = attr.Value;
            }

            if ((attr = pElem.Attribute("trailer")) != null)
            {
                this.trailer = attr.Value;
            }
        }

        /// <summary>
        /// Clears the parsed queues and their flags so the next LayoutLeader or LayoutTrailer read
        /// splits the current strings again. _layoutTarget is not touched, so the target cache
        /// survives a reset.
        /// </summary>
        public override void ResetOverflow()
        {
            isLeaderSetup = false;
            isTrailerSetup = false;
            _layoutTrailer = new List<LayoutTarget>();
            _layoutLeader = new List<LayoutTarget>();
            base.ResetOverflow();
        }

        public LayoutTarget LayoutTarget
        {
            get
            {
                // The target is resolved once and cached; setting target from a script clears
                // this cached LayoutTarget so it is resolved again.
                if (_layoutTarget != null)
                {
                    return _layoutTarget;
                }

                if (target == null)
                {
                    return null;
                }

                _layoutTarget = new LayoutTarget(this.target);
                return _layoutTarget;
            }
        }


        /// <summary>
        /// Returns the head of the leader queue and parses leader on the first read after
        /// construction or ResetOverflow. Example: leader "a b" gives a queue of two targets. Reads
        /// return a until RemoveLayoutLeader is called, then b. After a second removal the set flag
        /// makes the property return null.
        /// </summary>
        public LayoutTarget LayoutLeader
        {
            get
            {
                if (_layoutLeader.Count > 0)
                {
                    return _layoutLeader.First();
                }

                if (isLeaderSetup)
                {
                    return null;
                }

                // The flag is set before the null check so an absent leader is not examined again
                // on later reads.
                isLeaderSetup = true;

                if (leader == null)
                {
                    return null;
                }

                // Splits on single spaces; each piece becomes one LayoutTarget, in the order it
                // appears in the string.
                var targets = this.leader.ToString().Split(' ');

                foreach(string target in targets)
                {
                    _layoutLeader.Add(new LayoutTarget(target));
                }

                if (_layoutLeader.Count > 0)
                {
                    return _layoutLeader.First();
                }

                return null;

            }
        }

        /// <summary>
        /// Drops the current head so the next LayoutLeader read returns the following entry; does
        /// nothing when the queue is empty.
        /// </summary>
        public void RemoveLayoutLeader()
        {
            if (_layoutLeader.Count > 0)
            {
                _layoutLeader.RemoveAt(0);
            }
        }

        /// <summary>
        /// Uses the same lazy parse-and-consume scheme as LayoutLeader, applied to trailer with its
        /// own queue and flag.
        /// </summary>
        public LayoutTarget LayoutTrailer
        {
            get
            {
                if (_layoutTrailer.Count > 0)
                {
                    return _layoutTrailer.First();
                }

                if (isTrailerSetup)
                {
                    return null;
                }

                isTrailerSetup = true;

                if (trailer == null)
                {
                    return null;
                }

                var targets = this.trailer.ToString().Split(' ');

                foreach (string target in targets)
                {
                    _layoutTrailer.Add(new LayoutTarget(target));
                }

                if (_layoutTrailer.Count > 0)
                {
                    return _layoutTrailer.First();
                }

                return null;
            }
        }

        /// <summary>
        /// Drops the head of the trailer queue; does nothing when the queue is empty.
        /// </summary>
        public void RemoveLayoutTrailer()
        {
            if (_layoutTrailer.Count > 0)
            {
                _layoutTrailer.RemoveAt(0);
            }
        }

        /// <summary>
        /// Each attribute is written only when it is non-null and either there is no template or
        /// the value differs from the template's. If TemplateRef is not an Overflow, the
        /// null-conditional gives null, so any non-null value is written.
        /// </summary>
        public override XElement SerializeRecur()
        {
            XElement retElem = new XElement("overflow");

            if (leader != null)
            {
                if (TemplateRef == null || leader != (TemplateRef as Overflow)?.leader)
                {
                    retElem.Add(new XAttribute("leader", this.leader));
                }

            }

            if (target != null)
            {
                if (TemplateRef == null || target != (TemplateRef as Overflow)?.target)
                {
                    retElem.Add(new XAttribute("target", this.target));
                }

            }

            if (trailer != null)
            {
                if (TemplateRef == null || trailer != (TemplateRef as Overflow)?.trailer)
                {
                    retElem.Add(new XAttribute("trailer", this.trailer));
                }

            }

            return SerializeRecur(retElem);
        }

        private static List<string> _properties = new List<string> { "leader", "target", "trailer" };

        public override List<string> GetProperties()
        {
            List<string> properties = new List<string>();
            properties.AddRange(_properties);
            properties.AddRange(base.GetProperties());
            return properties;
        }

        /// <summary>
        /// Only a changed target clears the cache and asks the form to run layout again. New leader
        /// or trailer text is stored, but LayoutLeader and LayoutTrailer pick it up only after
        /// ResetOverflow, because their parsed queues are kept.
        /// </summary>
        public override bool SetXFAProperty(string pPropertyName, JSXFAVal pValue)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "leader":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            if (leader != JSArgConvert.ToStr(pValue.JSValue))
                            {
                                this.leader = JSArgConvert.ToStr(pValue.JSValue);
                            }

                        }
                        return true;
                    case "target":
                        {
                            if (target != JSArgConvert.ToStr(pValue.JSValue))
                            {
                                this.target = JSArgConvert.ToStr(pValue.JSValue);
                                _layoutTarget = null;
                                XFARoot.Form.SetTriggerLayout(this);
                            }
                        }
                        return true;
                    case "trailer":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Set not implemented");
                            if (trailer != JSArgConvert.ToStr(pValue.JSValue))
                            {
                                this.trailer = JSArgConvert.ToStr(pValue.JSValue);
                            }
                        }
                        return true;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " set Exception thrown");
                // An exception thrown while handling one of these cases returns false; names this
                // class does not handle go to the base class.
                return false;
            }

            return base.SetXFAProperty(pPropertyName, pValue);
        }
        public override bool IsXFAProperty(string pPropertyName)
        {
            if (_properties.Contains(pPropertyName))
            {
                return true;
            }
            return base.IsXFAProperty(pPropertyName);
        }
        public override JSXFAVal GetXFAProperty(string pPropertyName)
        {
            try
            {
                switch (pPropertyName)
                {
                    case "leader":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            // Returns the stored strings as they are, null included, not the
                            // parsed LayoutTarget values.
                            return new JSXFAVal(jsXFAType.JSString, leader);
                        }
                    case "target":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSString, target);
                        }
                    case "trailer":
                        {
                            LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " Get not implemented");
                            return new JSXFAVal(jsXFAType.JSString, trailer);
                        }
                    default:
                        break;
                }
                return base.GetXFAProperty(pPropertyName);
            }
            catch (Exception)
            {
                LOG_DEBUG_SCRIPTING_MSG(pPropertyName + " get Exception thrown");
                return new JSXFAVal(jsXFAType.JSVoid, null);
            }
        }

    }
}
