namespace SelviDex
{
    // Where the drawing sits on the paper: centred or offset from a corner, numbered as the host's print settings number it.
    public enum pbPaperPlacementEnu
    {
        pbPaperPlacementCenter = 0,
        pbPaperPlacementOffsetFromCorner
    }
}
