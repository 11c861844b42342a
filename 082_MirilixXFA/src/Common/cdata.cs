/*
 * Wraps one string so that XML text and XName values can move through the XFA model as a single
 * type that compares by value. Implicit conversions go both ways between CData, string and XName.
 * Each conversion turns null into null. Equals, ==, != and GetHashCode all work on the wrapped
 * string, so two separate instances holding the same text are equal.
 */
using System;
using System.Xml.Linq;

namespace Mirilix.XFA.Common
{
    public class CData
    {
        private string value;

        public CData(string value)
        {
            this.value = value;
        }

        /// <summary>
        /// An XName is stored as its ToString text, which is the expanded {namespace}local form
        /// when a namespace is set; the XName conversion below parses that text back.
        /// </summary>
        public CData(XName value)
        {
            if (value == null)
            {
                this.value = null;
            }
            else
            {
                this.value = value.ToString();
            }
        }

        public static implicit operator CData(string value)
        {
            return new CData(value);
        }

        public static implicit operator string(CData cData)
        {
            if (cData == null)
            {
                return null;
            }
            return cData.value;
        }

        public static implicit operator CData(XName value)
        {
            return new CData(value);
        }

        public static implicit operator XName(CData cData)
        {
            if (cData == null)
            {
                return null;
            }
            return cData.value;
        }

        public override string ToString()
        {
            return value;
        }

        public bool Equals(CData cdata)
        {
            if (cdata == null)
            {
                return false;
            }
            return this.value == cdata.value;
        }
        public override bool Equals(object obj)
        {
            if (!(obj is CData))
            {
                return false;
            }
            return Equals((CData)obj);
        }
        public override int GetHashCode()
        {
            // Null, empty and whitespace-only values share one hash code. This still agrees with
            // Equals, because equal strings always hash equally.
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty.GetHashCode();
            }
            return value.GetHashCode();
        }

        public static bool operator ==(CData a, CData b)
        {
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // ReferenceEquals above already returns true when both are null. The object casts keep
            // this null test from calling the overloaded == again.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return  a.value == b.value;
        }

        public static bool operator !=(CData a, CData b)
        {
            return !(a == b);
        }

        public bool StartsWith(String pref)
        {
            return this.ToString().StartsWith(pref);
        }

    }
}
