namespace SelviDex
{
    // How hidden-line views are printed: as vectors or as a raster, numbered as the host's print settings number them.
    public enum pbHiddenLineViewEnu
    {
        pbHiddenLineViewVector = 0,
        pbHiddenLineViewRaster
    }
}
