/*
 * Holds three int icon indexes: small, open small and large; a default value has all three at 0.
 */
namespace Mirilix.Core.Utilities
{
    public struct IconIndex 
    {
        public int SmallIcon;
        public int OpenSmallIcon;
        public int LargeIcon; 
    }    
}
