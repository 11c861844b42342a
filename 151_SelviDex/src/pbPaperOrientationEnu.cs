namespace SelviDex
{
    // Paper orientation of a page setup, numbered as the host's print settings number it.
    public enum pbPaperOrientationEnu
    {
        pbPaperOrientationLandscape = 0,
        pbPaperOrientationPortrait
    }
}
