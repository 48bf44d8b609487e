/*
 * String helpers that trim text or force it to a fixed width, returning empty or padded text
 * instead of failing on null input.
 */
using System;

namespace MILATIA.Misc
{
    public static class StringExtensions
    {
        public static string CheckTrimEnd ( this string value )
        {
            // Null and whitespace-only input both return an empty string.
            if ( string.IsNullOrWhiteSpace( value ) )
            {
                return string.Empty;
            }

            return value.TrimEnd();
        }

        public static string CheckTrim ( this string value )
        {
            if ( string.IsNullOrWhiteSpace( value )  )
            {
                return string.Empty;
            }

            return value.Trim();
        }

        public static string PadLeft(this int? value, int length, char paddingChar, char nullPaddingChar)
        {
            var val = string.Empty;

            // Null gives length copies of nullPaddingChar. Otherwise the number is fitted to
            // length: (42, 5, '0', ' ') gives "00042", and 123456 with length 4 keeps the leftmost
            // digits, "1234".
            if (value == null)
            {
                val = new string(nullPaddingChar, length);
            }
            else
            {
                val = value.Value.ToString().TrimPadLeft(length, paddingChar);
            }

            return val;
        }

        public static string TrimPadLeft ( this string value, int length, char paddingChar )
        {
            // Null is treated as empty text, so the result is all padding.
            if ( value == null )
            {
                value = string.Empty;
            }

            // Longer text is cut to its leftmost characters; shorter text is padded on the left.
            if ( value.Length > length )
            {
                value = value.Substring( 0, length );
            }
            else if ( value.Length < length )
            {
                value = value.PadLeft( length, paddingChar );
            }

            return value;
        }

        public static string TrimPadRight ( this string value, int length, char paddingChar )
        {
            // Works like TrimPadLeft but pads on the right: ("ab", 4, '.') gives "ab..", and
            // ("abcdef", 4, '.') gives "abcd".
            if ( value == null )
            {
                value = string.Empty;
            }

            if ( value.Length > length )
            {
                value = value.Substring( 0, length );
            }
            else if ( value.Length < length )
            {
                value = value.PadRight( length, paddingChar );
            }

            return value;
        }
    }
}
