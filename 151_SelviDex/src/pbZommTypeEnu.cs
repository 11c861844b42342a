namespace SelviDex
{
    // Zoom of a page setup: fit to the page or a given zoom, numbered as the host's print settings number it.
    public enum pbZommTypeEnu
    {
        pbZoomTypeFitToPage = 0,
        pbZoomTypeVariable
    }
}
