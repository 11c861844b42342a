namespace SelviDex
{
    /// Called when a batch is beginning to plot a file
    public delegate void OnBatchBeginDelegate();
}
