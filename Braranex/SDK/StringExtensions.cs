/*
 * Provides string helpers for comparison, containment, slicing, replacement, trimming by whole
 * substrings and fixed-length splitting, plus parsers for dates, numbers and booleans; most
 * parsers return a default or MinValue on bad text rather than throwing. The methods share no
 * state but call each other. IsEmpty, which treats null and whitespace as empty, guards many of
 * them, and ReplaceAll runs the case-aware Replace once per old value. TrimStart and TrimEnd loop
 * over ReplaceStart and ReplaceEnd, and the range checks first run IsNumeric or IsInteger.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

// common lib extensions
namespace Braranex.SDK
{
    /// <summary>
    /// A Class that contains some useful extension methods related to the string data type
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>
        /// Returns false for a null or empty v even when values holds an empty string; otherwise
        /// String.Compare under the current culture decides each pair, and the loop stops at the
        /// first match.
        /// </summary>
        public static bool EqualOfAny(this string v, bool IgnoreCase, params string[] values)
        {
            bool OutResult = false;
            if (v == null || String.IsNullOrEmpty(v)) { return false; }
            if (values == null || values.Length == 0) { return false; }

            foreach (string Item in values)
            {
                if (String.Compare(v, Item, IgnoreCase) == 0)
                {
                    OutResult = true;
                    break;
                }
            }

            return OutResult;
        }

        /// <summary>
        /// Maps null to String.Empty and returns every other value, whitespace included, unchanged.
        /// </summary>
        public static string NotNull(this string v)
        {
            if (v == null) { return String.Empty; }

            return v;
        }

        public static string NotNull(this string v, string Default)
        {
            if (v == null) { return Default; }

            return v;
        }

        /// <summary>
        /// Restituisce il valore di default se il valore è nullo
        /// </summary>
        public static T NotNull<T>(this T v, T defaultValue) where T : class
        {
            return v ?? defaultValue;
        }

        /// <summary>
        /// Whitespace-only text counts as empty here, so "  " also returns Default.
        /// </summary>
        public static string GetDefaultIfEmpty(this string v, string Default)
        {
            if (IsEmpty(v))
            {
                return Default;
            }
            else
            {
                return v;
            }
        }

        /// <summary>
        /// Compares each character as a one-character string under the current culture, so ("aAb",
        /// 'a', true) returns [0, 1] and the same call with false returns [0]; a null v throws
        /// NullReferenceException.
        /// </summary>
        public static int[] AllIndexesOf(this string v, char value, bool ignoreCase)
        {
            List<int> OutResult = new List<int>();

            for (int i = 0; i <= v.Length - 1; i++)
            {
                if (String.Compare(v.ToCharArray()[i].ToString(), value.ToString(), ignoreCase) == 0)
                {
                    OutResult.Add(i);
                }
            }

            return OutResult.ToArray();
        }

        /// <summary>
        /// Builds the result by repeatedly finding the next match from StartIndex, copying the text
        /// before it, appending newValue and resuming just past the match, so matches never overlap
        /// and replaced text is not searched again. Case-insensitive mode uses the invariant
        /// culture and also ignores kana type and width; otherwise the search is ordinal. For
        /// example, "aXbxc" with "x", "-" and true gives "a-b-c": matches at 1 and 3, none after
        /// index 4, so "c" is copied.
        /// </summary>
        public static string Replace(this string v, string oldValue, string newValue, bool ignoreCase)
        {
            int CurrentLength = v.Length;
            int StartIndex = 0;
            int ResultLength = v.Length;
            int OldValueLength = oldValue.Length;
            StringBuilder OutText = new StringBuilder(ResultLength);

            CompareInfo cmp;
            CompareOptions cmpopt;
            if (ignoreCase)
            {
                cmp = CultureInfo.InvariantCulture.CompareInfo;
                cmpopt =
                  CompareOptions.IgnoreCase |
                  CompareOptions.IgnoreKanaType |
                  CompareOptions.IgnoreWidth;
            }
            else
            {
                cmp = CultureInfo.CurrentCulture.CompareInfo;
                cmpopt = CompareOptions.Ordinal;
            }

            // If a match ends the string, StartIndex reaches ResultLength and the loop ends with
            // nothing left to copy.
            while (StartIndex < ResultLength)
            {
                int i = 0;
                if (i == CurrentLength)
                {
                    OutText.Append(v.Substring(StartIndex));
                    break;
                }

                int position = cmp.IndexOf(v, oldValue, StartIndex, cmpopt);
                if (position < 0)
                {
                    OutText.Append(v.Substring(StartIndex));
                    break;
                }

                // put result before the match.
                OutText.Append(v.Substring(StartIndex, position - StartIndex));
                // put a new value at the match position.
                OutText.Append(newValue);
                i++;
                // skip the search string.
                StartIndex = position + OldValueLength;
            }

            return OutText.ToString();
        }

        /// <summary>
        /// Replaces only one leading occurrence, so ("abab", "ab", "X") gives "Xab"; text not
        /// starting with oldValue comes back unchanged.
        /// </summary>
        public static string ReplaceStart(this string v, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (!v.StartsWith(oldValue, comparisonType)) { return v; }
            return newValue + v.Substring(oldValue.Length, v.Length - oldValue.Length);
        }

        /// <summary>
        /// The suffix counterpart of ReplaceStart: ("abab", "ab", "X") gives "abX".
        /// </summary>
        public static string ReplaceEnd(this string v, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (!v.EndsWith(oldValue, comparisonType)) { return v; }
            return v.Substring(0, v.Length - oldValue.Length) + newValue;
        }

        /// <summary>
        /// Applies the old values in order, each to the result of the previous one, so earlier
        /// replacements can create new matches: "ab" with {"a", "bb"} and "b" becomes "bb" and then
        /// "b". Null or empty entries are skipped.
        /// </summary>
        public static string ReplaceAll(this string v, string[] oldValues, string newValue, bool ignoreCase)
        {
            if (v == null) { return v; }
            if (oldValues == null) { return v; }

            string OutResult = v;

            foreach (string oldValue in oldValues)
            {
                if ((oldValue != null) && (oldValue.Length > 0))
                {
                    OutResult = OutResult.Replace(oldValue, newValue, ignoreCase);
                }
            }

            return OutResult;
        }

        /// <summary>
        /// Both indexes are inclusive and must lie inside the string, so ("abcdef", 1, 3) gives
        /// "bcd", taking end - start + 1 characters.
        /// </summary>
        public static string MiddlePart(this string v, int startIndex, int endIndex)
        {
            if (v == null) { throw new ArgumentException("Value cannot be null"); }
            if (startIndex < 0) { throw new ArgumentException("Start index must be 0 or a positive number"); }
            if (endIndex < 0) { throw new ArgumentException("Start index must be 0 or a positive number"); }
            if (startIndex > endIndex) { throw new ArgumentException("End index must be major then start index"); }
            if (startIndex > v.Length - 1) { throw new ArgumentException("Start index is not contained on the specified string"); }
            if (endIndex > v.Length - 1) { throw new ArgumentException("End index is not contained on the specified string"); }

            return v.Substring(startIndex, endIndex - startIndex + 1);
        }

        /// <summary>
        /// Unlike Substring, a length beyond the string returns the whole string: ("abc", 5) gives
        /// "abc".
        /// </summary>
        public static string LeftPart(this string v, int length)
        {
            if (v == null) { throw new ArgumentException("Value cannot be null"); }
            if (length < 0) { throw new ArgumentException("Lenght must be 0 or a positive number"); }
            if (length == 0) { return string.Empty; }
            if (length > v.Length) { return v; }

            return v.Substring(0, length);
        }

        public static string RightPart(this string v, int length)
        {
            if (v == null) { throw new ArgumentException("Value cannot be null"); }
            if (length < 0) { throw new ArgumentException("Lenght must be 0 or a positive number"); }
            if (length == 0) { return string.Empty; }
            if (length > v.Length) { return v; }

            // Takes the last length characters: ("abcdef", 2) starts at 6 - 2 = 4 and gives "ef".
            return v.Substring(v.Length - length, length);
        }

        public static byte[] ConvertToBytes(this string v)
        {
            UTF8Encoding OutEncoding = new UTF8Encoding();

            return v.ConvertToBytes(OutEncoding);
        }

        public static byte[] ConvertToBytes(this string v, Encoding encoding)
        {
            return encoding.GetBytes(v);
        }

        /// <summary>
        /// Reverses UTF-16 code units one by one; null and empty input come back as given.
        /// </summary>
        public static string ReverseChars(this string v)
        {
            if (String.IsNullOrEmpty(v)) { return v; }

            StringBuilder OutReverseString = new StringBuilder();

            for (Int32 i = v.Length - 1; i >= 0; i--)
            {
                OutReverseString.Append(v[i]);
            }

            return OutReverseString.ToString();
        }

        /// <summary>
        /// Returns ceil(length / charsCount) pieces: full pieces come from the loop, and a shorter
        /// remainder, if any, is added last. For "abcdefg" with 3, PiecesCount is 7 / 3 = 2.33,
        /// raised to 3. The loop adds "abc" and "def" and skips i = 6 because 9 &gt; 7, so the
        /// remainder Substring(6, 1) adds "g". For "abcdef" there are exactly 2 full pieces and no
        /// remainder.
        /// </summary>
        public static string[] SplitOnFixedLengthSubStrings(this string v, int charsCount)
        {
            List<string> OutValues = new List<string>();
            if ((String.IsNullOrEmpty(v)) || (charsCount <= 0))
            {
                return OutValues.ToArray();
            }

            double PiecesCount = (double)v.Length / (double)charsCount;
            if (PiecesCount > Math.Truncate(PiecesCount))
            {
                PiecesCount = Math.Truncate(PiecesCount) + 1;
            }

            for (int i = 0; i <= v.Length; i += charsCount)
            {
                if (i + charsCount <= v.Length)
                {
                    OutValues.Add(v.Substring(i, charsCount));
                }
            }

            if (OutValues.Count < PiecesCount)
            {
                OutValues.Add(v.Substring(OutValues.Count * charsCount, v.Length - OutValues.Count * charsCount));
            }

            return OutValues.ToArray();
        }

        /// <summary>
        /// Drops every '\r' before splitting on '\n', so "a\r\nb\n" gives ["a", "b", ""] with a
        /// final empty entry, and a lone '\r' joins its neighbours: "a\rb" gives ["ab"]. Null,
        /// empty or whitespace-only text gives an empty array.
        /// </summary>
        public static string[] SplitLines(this string v)
        {
            if (v.IsEmpty()) { return new string[] { }; }

            return v.Replace("\r", string.Empty).Split('\n');
        }

        /// <summary>
        /// Strips the prefix repeatedly, not once: ("xxab", "x") gives "ab".
        /// </summary>
        public static string TrimStart(this string v, string trimString, StringComparison comparisonType)
        {
            if (String.IsNullOrEmpty(v)) { return v; }

            string OutResult = v;

            while (OutResult.StartsWith(trimString, comparisonType))
            {
                OutResult = OutResult.ReplaceStart(trimString, "", comparisonType);

            }

            return OutResult;
        }

        public static string TrimEnd(this string v, string trimString, StringComparison comparisonType)
        {
            if (String.IsNullOrEmpty(v)) { return v; }

            string OutResult = v;

            while (OutResult.EndsWith(trimString, comparisonType))
            {
                OutResult = OutResult.ReplaceEnd(trimString, "", comparisonType);
            }

            return OutResult;
        }

        public static string Trim(this string v, string trimString, StringComparison comparisonType)
        {
            if (String.IsNullOrEmpty(v)) { return v; }

            // Trims the start first and then the end, so ("xaxx", "x") gives "axx" and then "a".
            return v.TrimStart(trimString, comparisonType).TrimEnd(trimString, comparisonType);
        }

        public static bool IsEqual(this string v, string value, bool ignoreCase)
        {
            // The bool overloads compare under the current culture, case-sensitive unless
            // ignoreCase is set.
            return v.IsEqual(value, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
        }

        public static bool IsEqual(this string v, string value)
        {
            return v.IsEqual(value, StringComparison.CurrentCulture);
        }

        public static bool IsEqual(this string v, string value, StringComparison comparisonType)
        {
            // Two nulls count as equal and a single null as unequal, before any culture comparison
            // runs.
            if ((v == null) && (value == null)) { return true; }
            if ((v == null) && (value != null)) { return false; }
            if ((v != null) && (value == null)) { return false; }

            if (String.Compare(v, value, comparisonType) != 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool ContainsAny(this string v, string[] values, bool ignoreCase)
        {
            // Stops at the first value found; since Contains rejects null or empty text, empty
            // entries never match and a null v returns false.
            if (values == null || values.Length == 0) { return false; }

            bool OutResult = false;

            foreach (string Value in values)
            {
                OutResult = v.Contains(Value, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);

                if (OutResult)
                {
                    break;
                }
            }

            return OutResult;
        }

        public static bool ContainsAny(this string v, string[] values, StringComparison comparisonType)
        {
            if (values == null || values.Length == 0) { return false; }

            bool OutResult = false;

            foreach (string Value in values)
            {
                OutResult = v.Contains(Value, comparisonType);

                if (OutResult)
                {
                    break;
                }
            }

            return OutResult;
        }

        public static bool Contains(this string v, string value, bool ignoreCase)
        {
            return v.Contains(value, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
        }

        public static bool Contains(this string v, string value, StringComparison comparisonType)
        {
            // Unlike String.Contains, an empty value is not found in any string, and a null or
            // empty v contains nothing.
            if (String.IsNullOrEmpty(v)) { return false; }
            if (String.IsNullOrEmpty(value)) { return false; }

            if (v.IndexOf(value, comparisonType) < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static Int32 GetLength(this string v)
        {
            // -1 marks null so it can be told apart from an empty string, whose length is 0.
            if (v == null) { return -1; }

            return v.Length;
        }

        public static bool IsEmpty(this string v)
        {
            // Whitespace-only text is empty too, so "   ".IsEmpty() is true.
            return String.IsNullOrWhiteSpace(v);
        }

        public static bool IsDate(this string v, string format)
        {
            if (v == null) { return false; }
            if (String.IsNullOrWhiteSpace(v)) { return false; }
            // The format is checked only after the value, so a null or blank value returns false
            // even with an empty format.
            if (format.IsEmpty()) { throw new ArgumentException("Il formato data non può essere vuoto"); }

            try
            {
                DateTime OutDateTime;

                return DateTime.TryParseExact(v, format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out OutDateTime);
            }
            catch
            {
                return false;
            }
        }

        public static DateTime GetDate(this string v, string format)
        {
            return v.GetDate(format, false);
        }

        public static DateTime GetDate(this string v, string format, bool isUTC)
        {
            if (v == null) { return DateTime.MinValue; }
            if (String.IsNullOrWhiteSpace(v)) { return DateTime.MinValue; }
            if (format.IsEmpty()) { throw new ArgumentException("Il formato data non può essere vuoto"); }

            try
            {
                DateTimeStyles Style = isUTC ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal;
                DateTime OutDateTime;

                // The success flag is ignored; on failure TryParseExact leaves DateTime.MinValue
                // in OutDateTime, and that value is returned. With isUTC the text is taken as UTC
                // and, without AdjustToUniversal, the result is converted to local time.
                DateTime.TryParseExact(v, format, System.Globalization.CultureInfo.InvariantCulture, Style, out OutDateTime);

                return OutDateTime;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Reads fixed positions: year from characters 0-3, month from 4-5, day from 6-7, then hour
        /// from 8-9, minute from 10-11 and second from 12-13 when the string is long enough.
        /// Missing parts stay 0, and an odd leftover digit, as at length 9, is ignored. Digits that
        /// form no valid date or time, such as month 13, reach the DateTime constructor and throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime ToDateTime_yyyyMMdd_(this string strDate)
        {
            if (String.IsNullOrWhiteSpace(strDate)) { return DateTime.MinValue; }
            if (strDate.Length < 8) { return DateTime.MinValue; }

            int Year;
            if (!int.TryParse(strDate.Substring(0, 4), out Year)) { return DateTime.MinValue; }

            int Month;
            if (!int.TryParse(strDate.Substring(4, 2), out Month)) { return DateTime.MinValue; }

            int Day;
            if (!int.TryParse(strDate.Substring(6, 2), out Day)) { return DateTime.MinValue; }

            if (strDate.Length == 8)
            {
                return new DateTime(Year, Month, Day);
            }

            int Hour = 0, Minute = 0, Second = 0;

            if ((strDate.Length >= 10) && (!int.TryParse(strDate.Substring(8, 2), out Hour))) { return DateTime.MinValue; }
            if ((strDate.Length >= 12) && (!int.TryParse(strDate.Substring(10, 2), out Minute))) { return DateTime.MinValue; }
            if ((strDate.Length >= 14) && (!int.TryParse(strDate.Substring(12, 2), out Second))) { return DateTime.MinValue; }

            return new DateTime(Year, Month, Day, Hour, Minute, Second);
        }

        /// <summary>
        /// Restituisce True se il valore può essere rappresentato da un numero intero o decimale
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNumeric(this string v)
        {
            if (v.IsEmpty()) { return false; }

            string TrimmedValue = v.Trim();

            bool DecimalSeparatorNotTyped = true;

            // Only one '-' and then one '+' are removed, and only when more characters follow, so
            // "-5" and "+5" pass while "-" alone and "+-5" fail on a leftover sign.
            if (TrimmedValue.Length > 1 && TrimmedValue[0] == '-') { TrimmedValue = TrimmedValue.Substring(1); }
            if (TrimmedValue.Length > 1 && TrimmedValue[0] == '+') { TrimmedValue = TrimmedValue.Substring(1); }

            foreach (char n in TrimmedValue)
            {
                if (!char.IsDigit(n))
                {
                    // Either '.' or ',' counts as the single decimal separator, so "1,5" and "1.5"
                    // pass while "1.2.3" fails; char.IsDigit also accepts non-ASCII Unicode
                    // digits.
                    if (n == '.' || n == ',')
                    {
                        //virgola o punto (uno solo accettato)
                        if (DecimalSeparatorNotTyped)
                        {
                            DecimalSeparatorNotTyped = false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // A lone separator is no number.
            return TrimmedValue.Length > 1 || DecimalSeparatorNotTyped;
        }

        /// <summary>
        /// Restituisce true se la stringa può essere considerata come numerica ed il valore è compreso negli estremi specificati (inclusi)
        /// </summary>
        /// <param name="value">Valore da analizzare(sono estesi i soli valori numerici)</param>
        /// <param name="rangeStart">Estremo iniziale del range</param>
        /// <param name="rangeEnd">Estremo finale del range</param>
        /// <returns></returns>
        public static bool IsNumericInRange(this string v, double rangeStart, double rangeEnd)
        {
            if (!v.IsNumeric()) { return false; }

            // A comma or dot is read as the decimal separator, as IsNumeric takes it; a value it
            // accepted but no number, such as "-+5", is out of any range.
            double value;
            if (!double.TryParse(v.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { return false; }

            // Both bounds are inclusive.
            if (value >= rangeStart && value <= rangeEnd)
                return true;

            return false;
        }

        /// <summary>
        /// Restituisce True se la stringa contiene unicamente numeri eventulmente preceduti dall'operatore -, non ammette la presenza dell'operatore +
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsInteger(this string v)
        {
            if (v.IsEmpty()) { return false; }

            v = v.Trim();

            // The first pattern rejects any character other than digits and '-', and the second
            // needs digits with at most one leading '-', so "-12" passes while "+12", "1-2" and
            // "--1" fail. Surrounding whitespace is trimmed first.
            Regex TestNumber = new Regex(@"[^0-9-]");
            Regex AlphaOnly = new Regex(@"^-[0-9]+$|^[0-9]+$");

            return !TestNumber.IsMatch(v) && AlphaOnly.IsMatch(v);
        }

        /// <summary>
        /// Restituisce true se il valore come intero rientra nel range specificato
        /// </summary>
        /// <param name="value">Valore da verificare</param>
        /// <param name="rangeStart">Estremo inferiore del range, ammesso e compreso nel range.</param>
        /// <param name="rangeEnd">Estremo superiore del range, ammesso e compreso nel range.</param>
        /// <returns></returns>
        public static bool IsIntegerInRange(this string v, int rangeStart, int rangeEnd)
        {
            if (!v.IsInteger()) { return false; }

            // Digits beyond the Int32 range are out of any range.
            int value;
            if (!int.TryParse(v, out value)) { return false; }

            // Both bounds are inclusive: ("5", 5, 10) is true.
            if (value < rangeStart || value > rangeEnd)
                return false;

            return true;
        }

        /// <summary>
        /// Restituisce True se la stringa contiene unicamente caratteri alfabetici
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsAlpha(this string v)
        {
            if (v.IsEmpty()) { return false; }

            v = v.Trim();

            // Matches any character outside the ASCII letters, so after trimming "abc" is true,
            // while "ab cd" and accented letters are false.
            Regex AlphaOnly = new Regex(@"[^a-zA-Z]");

            return !AlphaOnly.IsMatch(v);
        }

        /// <summary>
        /// Converte una stringa numerica in Int32, se la stringa non è convertibile restituisce il valore di default
        /// </summary>
        /// <param name="Value">Stringa numerica.</param>
        /// <param name="DefaultValue">Valore di default in caso di errori</param>
        /// <param name="Provider">Provider che descrive il formato della stringa passata</param>
        /// <returns></returns>
        public static int TryParseToInt32(this string v, int defaultValue, IFormatProvider provider)
        {
            int OutResult = defaultValue;

            // NumberStyles.Number allows surrounding whitespace, a leading or trailing sign,
            // thousands separators and a decimal point. With the invariant culture, "1,234" gives
            // 1234, while "1.5" cannot fit an integer and returns defaultValue.
            if (!Int32.TryParse(v, System.Globalization.NumberStyles.Number, provider, out OutResult)) { OutResult = defaultValue; }

            return OutResult;
        }

        /// <summary>
        /// Converte una stringa numerica in Int64, se la stringa non è convertibile restituisce il valore di default
        /// </summary>
        /// <param name="Value">Stringa numerica.</param>
        /// <param name="DefaultValue">Valore di default in caso di errori</param>
        /// <param name="Provider">Provider che descrive il formato della stringa passata</param>
        /// <returns></returns>
        public static long TryParseToIn64(this string v, long defaultValue, IFormatProvider provider)
        {
            long OutResult = defaultValue;

            // Same parsing rules as TryParseToInt32, over the Int64 range.
            if (!Int64.TryParse(v, System.Globalization.NumberStyles.Number, provider, out OutResult)) { OutResult = defaultValue; }

            return OutResult;
        }

        /// <summary>
        /// Converte una stringa numerica in Decimal, se la stringa non è convertibile restituisce il valore di default
        /// </summary>
        /// <param name="Value">Stringa numerica.</param>
        /// <param name="DefaultValue">Valore di default in caso di errori</param>
        /// <param name="Provider">Provider che descrive il formato della stringa passata</param>
        /// <returns></returns>
        public static decimal TryParseToDecimal(this string v, decimal defaultValue, IFormatProvider provider)
        {
            decimal OutResult = defaultValue;

            // NumberStyles.Number accepts thousands separators and a decimal point but no
            // exponent, so "1e3" returns defaultValue.
            if (!decimal.TryParse(v, System.Globalization.NumberStyles.Number, provider, out OutResult)) { OutResult = defaultValue; }

            return OutResult;
        }

        /// <summary>
        /// Converte una stringa numerica in Double, se la stringa non è convertibile restituisce il valore di default
        /// </summary>
        /// <param name="Value">Stringa numerica.</param>
        /// <param name="DefaultValue">Valore di default in caso di errori</param>
        /// <param name="Provider">Provider che descrive il formato della stringa passata</param>
        /// <returns></returns>
        public static double TryParseToDouble(this string v, double defaultValue, IFormatProvider provider)
        {
            double OutResult = defaultValue;

            // As with decimal, exponents such as "1e3" are not accepted and yield defaultValue.
            if (!double.TryParse(v, System.Globalization.NumberStyles.Number, provider, out OutResult)) { OutResult = defaultValue; }

            return OutResult;
        }

        /// <summary>
        /// Converte una stringa booleana in Boolean, se la stringa non è convertibile restituisce il valore di default
        /// </summary>
        /// <param name="Value">Stringa booleana.</param>
        /// <param name="DefaultValue">Valore di default in caso di errori</param>
        /// <param name="Provider">Provider che descrive il formato della stringa passata</param>
        /// <returns></returns>
        public static bool TryParseToBoolean(this string v, bool defaultValue, IFormatProvider provider)
        {
            bool OutResult = defaultValue;

            // bool.TryParse accepts only "true" or "false", ignoring case and surrounding
            // whitespace; "1" or "yes" gives defaultValue.
            if (!bool.TryParse(v, out OutResult)) { OutResult = defaultValue; }

            return OutResult;
        }

        public static bool MatchRegex(this string v, string pattern)
        {
            // Compiles the pattern on every call; an invalid pattern throws ArgumentException and
            // a null v throws ArgumentNullException.
            Regex InCodeRgx = new Regex(pattern);
            return InCodeRgx.IsMatch(v);
        }

        public static string Encode(this string v, Encoding encoding)
        {
            if (v == null) { return null; }
            if (v.Length == 0) { return String.Empty; }

            // Takes the bytes of v under Encoding.Default and decodes them with the given
            // encoding, so the text is reinterpreted; it comes back unchanged only where both
            // encodings map those characters to the same bytes.
            byte[] Bytes = Encoding.Default.GetBytes(v);
            return encoding.GetString(Bytes);
        }
    }
}
