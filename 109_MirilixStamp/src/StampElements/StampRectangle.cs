/*
 * A rectangle stamp element with no state or drawing of its own; it relies on StampElementData and
 * on a default style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Stamp.StampElements
{
    public class StampRectangle : StampElementData
    {
        #region Constructor &  Init

        static StampRectangle()
        {
            // Makes WPF look up a style keyed to StampRectangle instead of the base type's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StampRectangle), new FrameworkPropertyMetadata(typeof(StampRectangle)));
		}
        /// <summary>
        /// Default constructor
        /// </summary>
        public StampRectangle()
            : base()
        {;}
	
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tm">a ref to the transaction manager</param>
        public StampRectangle( TransactionManager tm ) : base( tm )
        {;}
        #endregion

        #region Methods that fail when you try to cast

        public override StampElementData CreateNewInstance()
        {
            // Uses the parameterless constructor, so the copy gets no transaction manager.
            return( new StampRectangle() );
        }
        #endregion
    }
}
