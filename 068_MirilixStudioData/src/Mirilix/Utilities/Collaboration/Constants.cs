namespace Mirilix.Utilities.Collaboration
{
    // Values used by CEmailer: the security header put on every mail, and the public mail
    // domains that get no invitations.
    public static class Constants
    {
        public const string BB_EMAIL_HEADER_TOKEN = "X-Studio-Token";
        public const string BB_EMAIL_HEADER_PREFIX = "STUDIO[";
        public const string BB_EMAIL_HEADER_SECURITY_TOKEN_SEPARATOR = ":";
        public const string BB_EMAIL_HEADER_PREFIX_END = "]";

        public const string EMAIL_DOMAIN_HOTMAIL = "@hotmail.com";
        public const string EMAIL_DOMAIN_GMAIL = "@gmail.com";
        public const string EMAIL_DOMAIN_YAHOO = "@yahoo.com";
    }
}
