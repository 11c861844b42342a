/*
 * String checks that scan each character and stop at the first one outside the allowed set.
 */
namespace Mirilix.XFA.Common
{
    static class CommonExtensions
    {
        public static bool IsAllDigits( this string input )
        {
            // Null, empty and whitespace-only input all count as passing, so "" and "  " both
            // return true.
            if( string.IsNullOrWhiteSpace( input ) )
            {
                return true;
            }

            foreach( char c in input )
            {
                // char.IsDigit accepts any Unicode decimal digit, not only 0 to 9.
                if( !char.IsDigit( c ) )
                {
                    return false;
                }
            }

            return true;
        }

        public static bool IsAllDigitsOrDecimalPoint( this string input )
        {
            if( string.IsNullOrWhiteSpace( input ) )
            {
                return true;
            }

            foreach( char c in input )
            {
                if( !char.IsDigit( c ) && c != '.' )
                {
                    return false;
                }
            }

            return true;
        }
    }
}
