namespace SelviDex
{
    /// Called when a batch job is done plotting a file
    public delegate void OnBatchEndDelegate();
}
