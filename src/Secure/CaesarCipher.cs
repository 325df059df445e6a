/*
 * Shifts letters through the alphabet by a key and leaves other characters unchanged. Decipher
 * reverses a shift by applying the complementary shift 26 - key.
 */
namespace HYDRO.Core.Secure
{
    public class CaesarCipher
    {
        public static string Encipher(string input, int key = 3)
        {
            var output = string.Empty;

            foreach (var ch in input)
            {
                output += Cipher(ch, key).ToString();
            }

            return output;
        }

        public static string Decipher(string input, int key = 3)
        {
            return Encipher(input, 26 - key);
        }

        public static char Cipher(char ch, int key)
        {
            if (!char.IsLetter(ch))
            {
                return ch;
            }

            var d = char.IsUpper(ch) ? 'A' : 'a';
            // The offset from 'A' or 'a' wraps modulo 26, so with key 3 'y' becomes 'b' and 'Z'
            // becomes 'C'.
            return (char)((ch + key - d) % 26 + d);
        }
    }
}
