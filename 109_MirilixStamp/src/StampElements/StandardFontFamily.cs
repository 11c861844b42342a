using Mirilix.Stamp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace Mirilix.Stamp.StampElements
{
    /// <summary>
    /// The standard 14 font families
    /// </summary>
    public enum Standard14FamilyEnu
    {
        Courier,
        Helvetica,
        Times,
        Symbol,
        ZapfDingBats
    }

    /// <summary>
    /// When exporting a stamp as a pdf, this allows to to write out a text object as a standard one, which allows it to have the same size and properties of the text and to not look blurry
    /// </summary>
	public class StandardFontFamily : FontFamily
    {
        /// <summary>
        /// List of standard 14 font types
        /// </summary>
        private Standard14FamilyEnu m_eStandard;

        /// <summary>
        /// List of standard font types, generates a new object of type StandardFontFamily, which is used during pdf write out
        /// </summary>
        public static StandardFontFamily FromStandard( Standard14FamilyEnu pStandard )
        {
            switch( pStandard )
            {
                case Standard14FamilyEnu.Courier:
                    return( new StandardFontFamily( pStandard, "Courier New" ) );
                case Standard14FamilyEnu.Helvetica:
                    return( new StandardFontFamily( pStandard, "Arial" ) );
                case Standard14FamilyEnu.Times:
                    return( new StandardFontFamily( pStandard, "Times New Roman" ) );
                case Standard14FamilyEnu.Symbol:
                    return( new StandardFontFamily( pStandard, "Symbol" ) );
                case Standard14FamilyEnu.ZapfDingBats:
                    // ZapfDingBats is shown on screen with Wingdings 3.
                    return( new StandardFontFamily( pStandard, "Wingdings 3" ) );
            }
            // An out-of-range enum value keeps that value in Standard but displays as Arial and
            // writes out as Helvetica.
            return( new StandardFontFamily( pStandard, "Arial" ) );
        }

        /// <summary>
        /// Converts a font name into a stardard font, used when converting a text object into a path.
        /// </summary>
        public static StandardFontFamily FromFontName( String pName )
        {
            // Matching is exact and case-sensitive, so "arial" falls through to the default. For
            // the five listed names this inverts FromStandard.
            switch( pName )
            {
                case "Courier New":
                    return( new StandardFontFamily( Standard14FamilyEnu.Courier, pName ) );
                case "Arial":
                    return( new StandardFontFamily( Standard14FamilyEnu.Helvetica, pName ) );
                case "Times New Roman":
                    return( new StandardFontFamily( Standard14FamilyEnu.Times, pName ) );
                case "Symbol":
                    return( new StandardFontFamily( Standard14FamilyEnu.Symbol, pName ) );
                case "Wingdings 3":
                    return( new StandardFontFamily( Standard14FamilyEnu.ZapfDingBats, pName ) );
            }
            // Any other name is tagged Helvetica but keeps its own name for display. For example,
            // "Verdana" renders as Verdana yet writes out as Helvetica.
            return( new StandardFontFamily( Standard14FamilyEnu.Helvetica, pName ) );
        }

        /// <summary>
        /// These are the plain text names to be written out into the pdf, not used for any conversion onto the mac or other environment
        /// </summary>
        private StandardFontFamily(Standard14FamilyEnu pStandard, String pFamilyName)  : base(pFamilyName)
        {
            m_eStandard = pStandard;
        }

        /// <summary>
        /// Returns the standard 14 family enum, if applicable
        /// </summary>
        public Standard14FamilyEnu Standard
        {
            get { return (m_eStandard); }
        }

        /// <summary>
        /// This is the mirilix C# name of the standard 14 font - different from the standard name that mirilix derived from windows and the standard name acrobat turns it into. 
        /// </summary>
        public override String ToString()
        {
            // Replaces FontFamily.ToString, which would give the family source, so callers get the
            // PDF name. Note "Times-Roman" has a hyphen.
            switch( m_eStandard )
            {
                case Standard14FamilyEnu.Courier:
                    return( "Courier" );
                case Standard14FamilyEnu.Helvetica:
                    return( "Helvetica" );
                case Standard14FamilyEnu.Times:
                    return( "Times-Roman" );
                case Standard14FamilyEnu.Symbol:
                    return( "Symbol" );
                case Standard14FamilyEnu.ZapfDingBats:
                    return( "ZapfDingBats" );
            }
            return ("Helvetica");
        }

        /// <summary>
		/// Returns standard name for Acrobat that this font corresponds too
		/// </summary>
        public String StandardName
        {
            get
            {
                // Always equal to ToString.
                return (ToString());
            }
        }
    }
}
