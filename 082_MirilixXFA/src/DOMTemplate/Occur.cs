/*
 * Models the XFA occur element, which holds initial, max and min integer attributes plus an extras
 * child. Reading Min or Max first checks the min/max pair, so an invalid template throws
 * InvalidOperationException whenever either is read, while Initial is returned without checks. Max
 * maps the value -1, meaning unbounded, to int.MaxValue. The IOccur members unwrap these values to
 * plain ints.
 */
using System;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMTemplate
{
    [ExcludeFromLayoutBackground]
    [DOMXFAName("occur")]
    class Occur : TemplateElement, IOccur
    {

        [XFAXMLProperty("initial")]
        Integer initial;
        public Integer Initial
        {
            get { return initial; }
        }

        [XFAXMLProperty("max")]
        Integer max;
        public Integer Max
        {
            get
            {
                // The check runs on every read, not once when the element is created.
                ValidateTemplate();

                if( max == null )
                {
                    return null;
                }

                // -1 = unbounded
                if( max.Value == -1 )
                {
                    // A new Integer is built on every read of an unbounded max.
                    return new Integer( int.MaxValue );
                }
                return max;
            }
        }

        [XFAXMLProperty( "min" )]
        Integer min;
        public Integer Min
        {
            get
            {
                ValidateTemplate();
                return min;
            }
        }

        /// <summary>
        /// Runs only when min is present. Min 2 with max 1 throws, min 2 with max -1 passes, and a
        /// max without a min is never checked.
        /// </summary>
        private void ValidateTemplate()
        {
            // Validating against spec.  
            // min !>= 0, 
            // max < min
            // min not specified, max specified
            // min specified < max specified
            if( min != null )
            {
                if( min.Value < 0 )
                {
                    throw new System.InvalidOperationException( "Invalid template, min < 0" );
                }
                else if( max != null && max.Value != -1 && max.Value < min.Value )
                {
                    throw new System.InvalidOperationException( "Invalid template, min > max" );
                }
            }
        }

        [XFAXMLElement("extras")]
        Extras extras;
        public Extras Extras
        {
            get { return extras; }
        }

        public Occur() : 
            base( null )
        {
        }

        #region IOccur explicit implementations

        IExtras IOccur.Extras
        {
            get { return this.Extras; }
        }

        /// <summary>
        /// These getters read .Value on the property, so a null Integer throws
        /// NullReferenceException, and Max and Min also run ValidateTemplate first.
        /// </summary>
        int IOccur.Initial
        {
            get { return this.Initial.Value; }
        }

        int IOccur.Max
        {
            get { return this.Max.Value; }
        }

        int IOccur.Min
        {
            get { return this.Min.Value; }
        }
        #endregion
    }// end class Occur
}// end namespace
