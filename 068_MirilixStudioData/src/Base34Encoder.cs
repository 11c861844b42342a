/*
 * Turns integer IDs into short share codes and back through one shared Hashids instance.
 */
namespace Mirilix.Studio.Data
{
    using HashidsNet;

    public class Base34Encoder
    {
        /// <summary>
        /// The salt, minimum length of 4 and alphabet must stay fixed, or codes already issued
        /// would decode differently or not at all.
        /// </summary>
        private static readonly Hashids HashIdEncoder = new Hashids(
            "MirilixRevuStudioShare", 4, "23456789bcdfghjkmnpqrstvwxyz", "aeiou");

        public static string Encode(int number)
        {
            return HashIdEncoder.Encode(number);
        }

        public static int Decode(string value)
        {
            var numbers = HashIdEncoder.Decode(value);
            // Hashids gives an empty array for a code it can't decode, and only the first number
            // is used.
            if (numbers.Length == 0)
            {
                throw new System.ArgumentException("Invalid share code.", nameof(value));
            }

            return numbers[0];
        }
    }
}
