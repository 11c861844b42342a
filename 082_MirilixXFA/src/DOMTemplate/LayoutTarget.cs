/*
 * Sorts a layout target string into one of three forms and extracts the part for each. A target
 * starting with "#" is an XML ID, one starting with "som(" is an explicit address, and anything
 * else is a SOM expression. Each accessor throws InvalidOperationException when the target is not
 * of its form.
 */
namespace Mirilix.XFA.DOMTemplate
{
    using System;
    using Common;

    internal class LayoutTarget
    {
        private const string somIndicator = "som(";
        private string target;

        public LayoutTarget(CData target)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            // The CData is converted to a string once, here, and every property below works on
            // that string.
            this.target = target.ToString();
        }

        public bool IsXMLID { get { return target.StartsWith("#"); } }

        /// <summary>
        /// The SOM form is the fallback: any target that matches neither prefix counts as a SOM
        /// expression.
        /// </summary>
        public bool IsSOMExpression { get { return !IsXMLID && !IsExplicitAddressing; } }

        public bool IsExplicitAddressing { get { return target.StartsWith(somIndicator); } }

        public string Target { get { return target; } }

        public string XMLID
        {
            get
            {
                // Drops only the leading "#". For example, "#field1" yields "field1".
                if (IsXMLID)
                    return Target.ToString().Remove(0, 1);

                throw new InvalidOperationException();
            }
        }

        public string SOMExpressionPart
        {
            get
            {
                if (IsSOMExpression)
                    return target;

                throw new InvalidOperationException();
            }
        }

        public string ExplicitAddress
        {
            get
            {
                // Example: "som(#pageArea)" yields "#pageArea". Only the single closing ')' is
                // removed.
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
