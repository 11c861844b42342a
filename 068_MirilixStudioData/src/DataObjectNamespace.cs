namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The data contract namespace that the request objects share with their clients: the empty
    /// namespace, as the HTTP service's requests declare it.
    /// </summary>
    public static class DataObjectNamespace
    {
        public const string Namespace = "";
    }
}
