/*
 * Converts strings to dates and numbers, treating null, empty or whitespace-only input as missing.
 * Non-nullable versions return a default for missing input (DateTime.MinValue or zero) and
 * nullable versions return null; any other input goes to the framework Parse method, so malformed
 * text throws FormatException and out-of-range numbers throw OverflowException. Overloads without
 * a format argument parse with the current culture. ToIEnumerable adapts a non-generic dictionary
 * for LINQ use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace MILATIA.Misc
{
    public static class ConvertExtensions
    {
        public static DateTime ToDateTime ( this string source )
        {
            // "  " returns DateTime.MinValue instead of throwing, so a real minimum date and
            // missing input look the same.
            if (Validate(source) == false)
            {
                return default( DateTime );
            }

            return DateTime.Parse( source );
        }

        public static DateTime ToDateTime ( this string source, DateTimeFormatInfo dateTimeFormat )
        {
            if ( Validate( source ) == false )
            {
                return default( DateTime );
            }

            return DateTime.Parse( source, dateTimeFormat );
        }

        /// <summary>
        /// "" gives 0 and "abc" throws FormatException. Whether "1,5" is one and a half or fifteen
        /// depends on the current culture's separators.
        /// </summary>
        public static decimal ToDecimal ( this string source )
        {
            if ( Validate( source ) == false )
            {
                return 0.0M;
            }

            return decimal.Parse( source );
        }


        public static decimal ToDecimal ( this string source, NumberFormatInfo numberFormat )
        {
            if ( Validate( source ) == false )
            {
                return 0.0M;
            }

            return decimal.Parse( source, numberFormat );
        }

        /// <summary>
        /// 当dictionary转换为Enumerable时候. 
        /// <see cref="http://stackoverflow.com/questions/17365407/how-can-i-convert-idictionary-to-ienumerabledictionaryentry" />  
        /// for the question.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public static IEnumerable<DictionaryEntry> ToIEnumerable ( this IDictionary dictionary )
        {
            // The iterator is lazy: nothing is read until it is enumerated, and changing the
            // dictionary during enumeration makes the enumerator throw. A non-generic IDictionary
            // enumerates DictionaryEntry values, which is why the cast in the foreach holds.
            foreach ( DictionaryEntry item in dictionary )
            {
                yield return item;
            }
        }

        public static int ToInt ( this string source )
        {
            if ( Validate( source ) == false )
            {
                return 0;
            }

            // Text outside the int range, such as "3000000000", throws OverflowException rather
            // than being treated as missing.
            return int.Parse( source );
        }

        public static long ToLong ( this string source )
        {
            if(Validate(source) == false)
            {
                return 0L;
            }

            return long.Parse( source );
        }

        /// <summary>
        /// Unlike ToDateTime, missing input yields null, so it is not confused with
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime? ToNullableDateTime ( this string source )
        {
            if ( Validate( source ) == false )
            {
                return null;
            }

            return DateTime.Parse( source );
        }


        public static DateTime? ToNullableDateTime ( this string source, DateTimeFormatInfo dateTimeFormat )
        {
            if ( Validate( source ) == false )
            {
                return null;
            }

            return DateTime.Parse( source, dateTimeFormat );
        }

        public static decimal? ToNullableDecimal ( this string source )
        {
            if ( Validate( source ) == false )
            {
                return null;
            }

            return decimal.Parse( source );
        }

        public static decimal? ToNullableDecimal ( this string source, NumberFormatInfo numberFormat )
        {
            if ( Validate( source ) == false )
            {
                return null;
            }

            return decimal.Parse( source, numberFormat );
        }

        public static int? ToNullableInt ( this string source )
        {
            if ( Validate( source ) == false )
            {
                return null;
            }

            return int.Parse( source );
        }

        public static long? ToNullableLong ( this string source )
        {
            if ( Validate( source ) == false )
            {
                return null;
            }

            return long.Parse( source );
        }

        public static short? ToNullableShort ( this string source )
        {
            if ( Validate( source ) == false )
            {
                return null;
            }

            // short covers only -32768 to 32767, so "40000" throws OverflowException.
            return short.Parse( source );
        }

        public static short ToShort ( this string source )
        {
            if ( Validate( source ) == false )
            {
                return 0;
            }

            return short.Parse( source );
        }

        private static bool Validate ( string source )
        {
            // Whitespace-only input counts as missing, so "   " never reaches Parse.
            return !string.IsNullOrWhiteSpace( source );
        }
    }
}
