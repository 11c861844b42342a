/*
 * Wraps a layout target string and sorts it into one of three kinds by prefix: "#" marks an XML
 * ID, "som(" an explicit address, and anything else a SOM expression. Each accessor for a part
 * throws InvalidOperationException when the target is of another kind.
 */
using System;

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class LayoutTarget
    {
        private string target;
        private const string somIndicator = "som(";
        /// <summary>
        /// Rejects null. An empty string is accepted and counts as a SOM expression because it has
        /// neither prefix.
        /// </summary>
        public LayoutTarget(string target)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));

            this.target = target.ToString();
        }
        public bool IsXMLID => target.StartsWith("#");
        public bool IsSOMExpression => !IsXMLID && !IsExplicitAddressing;
        public bool IsExplicitAddressing => target.StartsWith(somIndicator);
        public string Target => target;
        public string XMLID
        {
            get {
                // Drops the leading "#", so "#abc" gives "abc".
                if (IsXMLID) return Target.ToString().Remove(0, 1);
                throw new InvalidOperationException();
            }
        }
        public string SOMExpressionPart
        {
            get {
                if (IsSOMExpression) return target;
                throw new InvalidOperationException();
            }
        }
        public string ExplicitAddress
        {
            get {
                // "som(a.b)" gives "a.b". Only the closing ')' is removed, so "som(f(x))" gives
                // "f(x)".
                if (IsExplicitAddressing)
                {
                    string address = Target.Remove(0, somIndicator.Length);
                    return address.EndsWith(")") ? address.Remove(address.Length - 1) : address;
                }
                throw new InvalidOperationException();
            }
        }
    }
}
