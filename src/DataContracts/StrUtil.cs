/*
 * Treats upper-case letter strings as numbers in base 26, with 'A' as the zero digit and 'Z' as
 * 25. StrAdd adds an integer to such a string, StrSub gives the distance between two of them, and
 * StrCom orders strings by length first and then by text. GetType tells strings made only of
 * letters from those with no letters, and the administration checks use it before StrCom to accept
 * a component's range. StrAdd and GetType upper-case their input first, so a null string throws
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IDManager.DataContracts
{
    [Serializable()]
    public class StrUtil
    {
        private const byte _low = (byte)'A';
        private const byte _high = (byte)'Z';
        /// <summary>
        /// 26, the number of digits: one per letter from A to Z.
        /// </summary>
        private const byte _base = _high - _low + 1;


        /// <summary>
        /// Executes addition between a string and an integer
        /// </summary>
        /// <param name="str">a string</param>
        /// <param name="value">an integer</param>
        /// <returns>str + value</returns>
        public static string StrAdd(string str, int value)
        {
            // Lower-case letters become their upper-case digits, and the returned string is
            // upper-case as well.
            str = str.ToUpper();

            int digit = 0;
            List<byte> sVal = new List<byte>();

            // Splits value into base-26 digits, least significant first: 27 gives [1, 1], 26 gives
            // [0, 1], and 0 gives [0].
            do
            {
                digit = value % _base;
                value /= _base;
                sVal.Add((byte)digit);
            }
            while (value >= _base);

            if (value != 0)
            {
                sVal.Add((byte)value);
            }

            List<byte> sStr = new List<byte>();
            foreach (byte b in System.Text.Encoding.ASCII.GetBytes(str))
            {
                sStr.Add(b);
            }

            List<byte> res = new List<byte>();

            int c = sStr.Count;
            int d = sVal.Count;
            // Zero entries are added to the shorter list so both have one entry per position; when
            // value has more digits than str has letters, the result comes out longer than str and
            // null is returned below.
            if (c > d)
            {
                for (int i = 0; i < c - d; i++)
                {
                    sVal.Add(0);
                }
            }
            else if (d > c)
            {
                for (int i = 0; i < d - c; i++)
                {
                    sStr.Add(0);
                }
            }

            byte overflow = 0;
            // sStr was read left to right; reversing it puts its least significant letter first,
            // matching sVal.
            sStr.Reverse();

            for (int i = 0; i < sStr.Count; i++)
            {
                // A sum past 'Z' wraps back by 26 and carries; the loop keeps subtracting 26 while
                // the byte is still outside A..Z, adding one to the carry each time. Trace for
                // "AZ" + 1: 'Z' + 1 = 91 wraps to 'A' with carry 1, then 'A' + 0 + 1 gives 'B', so
                // the result is "BA".
                if (sStr[i] + sVal[i] + overflow > _high)
                {
                    int add = (sStr[i] + sVal[i] - (_high - _low) - 1) + overflow;
                    overflow = 1;
                    while (_low > add || add > _high)
                    {
                        add = (add - (_high - _low) - 1);
                        overflow++;
                    }
                    res.Add((byte)add);
                }
                else
                {
                    if (sStr[i] + sVal[i] + overflow < _low)
                    {
                        res.Add((byte)(_low + sStr[i] + sVal[i] + overflow));
                    }
                    else
                    {
                        res.Add((byte)(sStr[i] + sVal[i] + overflow));
                    }
                    overflow = 0;
                }
            }

            // A carry left after the most significant letter adds a new leading letter, so the
            // result is one longer than str: "ZZ" + 1 yields three letters and the method returns
            // null.
            if (overflow >= 1)
            {
                res.Add((byte)(_low + overflow - 1));
            }

            res.Reverse();
            string val = new string(System.Text.Encoding.ASCII.GetChars(res.ToArray()));
            // Null marks any sum that does not fit in the width of str.
            if (val.Length != str.Length)
                return null;

            return val;
        }

        /// <summary>
        /// Executes sutraction between two strings
        /// </summary>
        /// <param name="s1">a string</param>
        /// <param name="s2">a string</param>
        /// <returns>the differnce between s1 and s2. If s1 lesser than s2, returns -1</returns>
        public static int StrSub(string s1, string s2)
        {
            // -1 comes back whenever s1 is below s2 under StrCom, which covers a shorter s1 and a
            // null s2.
            if (StrCom(s1, s2) < 0)
                return -1;

            List<byte> sBig = new List<byte>();
            List<byte> sSmall = new List<byte>();
            foreach(byte b in System.Text.Encoding.ASCII.GetBytes(s1))
            {
                sBig.Add(b);
            }
            foreach (byte b in System.Text.Encoding.ASCII.GetBytes(s2))
            {
                sSmall.Add(b);
            }
            // Both lists are reversed so that index 0 is the least significant letter; a shorter
            // s2 is then padded with 'A', the zero digit, at its high end.
            sBig.Reverse();
            sSmall.Reverse();

            int c = sBig.Count;
            int d = sSmall.Count;
            if (c > d)
            {
                for (int i = 0; i < c - d; i++)
                {
                    sSmall.Add(_low);
                }
            }
            else if (d > c)
            {
                for (int i = 0; i < d - c; i++)
                {
                    sBig.Add(0);
                }
            }
            double placeValue = 1;
            double difference = 0;
            // Sums each position's digit difference times 26 to the power of its index: "BA" minus
            // "AZ" is (65 - 90) * 1 + (66 - 65) * 26 = 1.
            for (int i = 0; i < sBig.Count; i++)
            {
                difference += (sBig[i] - sSmall[i]) * placeValue;
                placeValue *= _base;
            }
            return (int)difference;
        }

        /// <summary>
        /// Compares two strings
        /// </summary>
        /// <param name="s1">a string</param>
        /// <param name="s2">a string</param>
        /// <returns>1 if s1&gt;s2, 0 if s1==s2, -1 if s1&lt;s2</returns>
        public static int StrCom(string s1, string s2)
        {
            // A null s1 counts as greater and is checked first, so two nulls also give 1.
            if (s1 == null)
                return 1;
            if (s2 == null)
                return -1;
            // A longer string is always greater, whatever its letters, so "Z" is below "AA". Only
            // strings of equal length reach CompareTo, a culture-sensitive comparison whose result
            // StrSub and the administration checks test only for its sign.
            if (s1.Length > s2.Length)
                return 1;
            if (s1.Length < s2.Length)
                return -1;

            return s1.CompareTo(s2);
        }

        /// <summary>
        /// Gets the type of a string
        /// </summary>
        /// <param name="s">a string</param>
        /// <returns>1 if a string is numeric, -1 if a string is alphabetic or 0 if a string is alphanumeric or empty</returns>
        public static int GetType(string s)
        {
            s = s.ToUpper();
            CharEnumerator enm = s.GetEnumerator();
            bool is_alpha = false;
            bool is_num = false;
            while (enm.MoveNext())
            {
                // Any character outside A..Z after upper-casing, whether digit, space or
                // punctuation, counts as numeric: "A1" gives 0, "123" and "-5" give 1, "abc" gives
                // -1, and "" gives 0.
                if ((byte)enm.Current >= _low && (byte)enm.Current <= _high)
                {
                    is_alpha = true;
                }
                else
                {
                    is_num = true;
                }
            }
            if (is_alpha)
            {
                if (is_num)
                {
                    return 0;
                }
            }
            if (is_alpha)
            {
                return -1;
            }
            else if (is_num)
            {
                return 1;
            }

            return 0;
        }

    }
}
