/*
 * Keeps a block of encoded bytes, decodes it in place once in the static constructor, and serves
 * fixed slices of the result as strings. Each getter checks its own slot in CachedStrings and,
 * when the slot is empty, calls ReadString to decode its byte range as UTF-8 and store the result.
 * Later calls then return the cached instance. Decoding has to finish before any getter reads the
 * table, and the static constructor makes sure it does.
 */
using System.Text;

namespace Resources
{
    internal class WebViewStrings
    {
        /// <summary>
        /// Holds the encoded table until the constructor rewrites it; after that it holds the
        /// decoded bytes that every getter slices.
        /// </summary>
        internal static byte[] StringBytes;
        internal static string[] CachedStrings;

        static WebViewStrings()
        {
            // Eight slots, indexed by the first ReadString argument; slot 6 is not used by any
            // getter here.
            CachedStrings = new string[8];
            StringBytes = new byte[]
            {
                128, 216, 205, 202, 131, 204, 196, 128, 215, 194, 141, 204, 201, 197, 205, 201, 223, 132, 137, 202,
                219, 220, 145, 222, 218, 158, 197, 208, 155, 199, 216, 212, 254, 237, 231, 251, 227, 173, 205, 227,
                230, 241, 239, 232, 226, 165, 241, 246, 255, 233, 181, 248, 249, 250, 242, 233, 189, 222, 241, 250,
                247, 237, 241, 224, 196, 188, 141, 139, 184, 134, 137, 154, 204, 175, 129, 137, 135, 133, 150, 128,
                155, 192, 155, 150, 147, 143, 147, 147, 151, 157, 132, 222, 154, 150, 156, 148, 168, 185, 173, 168,
                187, 188, 169, 191, 161, 172, 174, 181, 180, 168, 168, 235, 162, 186, 181, 181, 147, 176, 166, 180,
                190, 191, 177, 254, 227, 249, 228, 245, 2, 103, 65, 71, 91, 87, 23, 13, 119, 24, 0, 96,
                72, 67, 86, 74, 83, 95, 24, 8, 15, 4, 28, 71, 90, 30, 83, 95, 13, 23, 121, 7,
                58, 58, 58, 66, 63, 62, 77, 78, 34, 65, 117, 104, 106, 99, 43, 87, 81, 74, 41, 55,
                44, 47, 44, 37, 32, 37, 62, 33, 38, 37, 61, 53, 43, 27, 24, 5, 11, 56, 9, 15,
                41, 10, 20, 78, 83, 84, 83, 75, 73, 77, 88, 81, 53, 55, 40, 48, 62, 95, 80, 29,
                31, 28, 17, 85, 13, 46, 43, 34, 33, 102, 108, 27, 39, 49, 51, 40, 41, 41, 107, 113,
                116, 107, 120, 26, 54, 45, 51, 48, 55, 124, 104, 104, 120, 103, 122, 97, 153, 147, 145, 135,
                159, 158, 154, 141, 239, 204, 194, 200, 202, 194, 132, 246, 219, 221, 217, 203, 215, 144, 137, 142,
                133, 157, 131, 135, 150, 239, 221, 212, 229, 198, 225, 166, 195, 230, 249, 228, 192, 241, 239, 246,
                245, 226, 246, 170, 171, 174, 182, 173, 176, 174, 174
            };
            for (int i = 0; i < StringBytes.Length; i++)
            {
                // Each byte is XORed with its own index and with 170, and running the same pass
                // again would restore the encoded table. Once i passes 255, only its low byte
                // survives the cast, so i = 260 acts like 4.
                StringBytes[i] = (byte)(StringBytes[i] ^ i ^ 170);
            }
        }

        /// <summary>
        /// Offset and length count bytes, not characters; the ranges run 0+1, 1+16, 17+2, 19+18,
        /// 37+9 and 46+10, and the agent starts at 116 and takes 195 bytes, ending on the last
        /// byte, 310.
        /// </summary>
        private static string ReadString(int index, int offset, int length)
        {
            string value = Encoding.UTF8.GetString(StringBytes, offset, length);
            // Storing the value makes the ?? in each getter skip decoding on later calls.
            CachedStrings[index] = value;
            return value;
        }

        public static string GetResourceFilter() => CachedStrings[0] ?? ReadString(0, 0, 1);

        public static string GetRequestedWithHeaderName() => CachedStrings[1] ?? ReadString(1, 1, 16);

        public static string GetRequestedWithHeaderValue() => CachedStrings[2] ?? ReadString(2, 17, 2);

        public static string GetSecondHeaderName() => CachedStrings[3] ?? ReadString(3, 19, 18);

        public static string GetSecondHeaderValue() => CachedStrings[4] ?? ReadString(4, 37, 9);

        public static string GetUserAgentHeaderName() => CachedStrings[5] ?? ReadString(5, 46, 10);

        public static string GetUserAgentString() => CachedStrings[7] ?? ReadString(7, 116, 195);
    }
}
