/*
 * Integer content element. Value prefers a value given to the constructor, returns 0 for blank
 * content, and otherwise parses the content with XFAUtil.NFI and caches the result.
 */
using System;
using Mirilix.XFA.Common;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("integer")]
    class Integer : Content, IInteger
    {
        int? value;

        public Integer()
            : base()
        {
        }
        public Integer(int value)
            : base()
        {
            this.value = value;
        }

        public int Value
        {
            get 
            {
                if (value.HasValue)
                {
                    return value.Value;
                }
                if (string.IsNullOrWhiteSpace(this.content))
                {
                    return 0;
                }

                // Int32.Parse throws on non-numeric or out-of-range text. Once cached, later
                // content is not read again.
                this.value = Int32.Parse(this.content,XFAUtil.NFI);
                return this.value.Value;
            }
        }
    }
}
