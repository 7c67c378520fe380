/*
 * Reads fields of a numeric item ID from its decimal digits. ID12 is the first two digits and ID34
 * the third and fourth; ID1234, ID12345 and ID123456 are the leading four, five and six. Is
 * compares ID12 with emID12. Example: 123456 gives 12, 34, 1234, 12345 and 123456.
 */
using System;
using UnityEngine;

namespace RENNOTIA {
    public class NItem0 {
        public static bool Is(int itemID, int emID12) {
            int ip = ID12(itemID);
            return ip == emID12;
        }

        public static int ID12(int itemID) {
            // Substring throws ArgumentOutOfRangeException when the ID has too few digits.
            return Convert.ToInt32(itemID.ToString().Substring(0, 2));
        }
        public static int ID34(int itemID) {
            return Convert.ToInt32(itemID.ToString().Substring(2, 2));
        }
        public static int ID1234(int itemID) {
            return Convert.ToInt32(itemID.ToString().Substring(0, 4));
        }
        public static int ID12345(int itemID) {
            return Convert.ToInt32(itemID.ToString().Substring(0, 5));
        }

        internal static object ID123456(int itemID) {
            return Convert.ToInt32(itemID.ToString().Substring(0, 6));
        }
    }
}
