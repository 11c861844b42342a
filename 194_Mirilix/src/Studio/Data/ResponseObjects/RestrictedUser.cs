namespace Mirilix.Studio.Data.ResponseObjects
{
    /// <summary>
    /// A restricted user's email and name, with an integer status and its message.
    /// </summary>
    public class RestrictedUser
    {
        public string Email { get; set; }
        public int Status { get; set; }
        public string Name { get; set; }
        public string StatusMessage { get; set; }
    }
}
