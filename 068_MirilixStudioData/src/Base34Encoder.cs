namespace Mirilix.Studio.Data
{
    using HashidsNet;

    public class Base34Encoder
    {
        private static readonly Hashids HashIdEncoder = new Hashids(
            "MirilixRevuStudioShare", 4, "23456789bcdfghjkmnpqrstvwxyz", "aeiou");

        public static string Encode(int number)
        {
            return HashIdEncoder.Encode(number);
        }

        public static int Decode(string value)
        {
            return HashIdEncoder.Decode(value)[0];
        }
    }
}
