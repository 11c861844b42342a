
/*
 * Plain holder of six session flags. Unlike ProjectPrivileges, FullControl here implies nothing
 * about the other flags.
 */
namespace Mirilix.Studio.Client
{
    public class SessionPrivilegesDTO
    {
        public bool SaveAs { get; set; }
        public bool Markup { get; set; }
        public bool MarkupAlert { get; set; }
        public bool Print { get; set; }
        public bool AddDocuments { get; set; }
        public bool FullControl { get; set; }
    }
}
