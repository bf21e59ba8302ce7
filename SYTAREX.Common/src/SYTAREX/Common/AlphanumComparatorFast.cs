/*
 * Orders strings so that digit runs compare by numeric value and other runs compare as text, so
 * "file2" sorts before "file10". CompareStrings walks both strings in step, cutting each into
 * maximal chunks that are either all digits or all non-digits, and the first pair of unequal
 * chunks decides the result. If every compared chunk matches, the longer string sorts after the
 * shorter. A null on either side compares as equal.
 */
using System;
using System.Collections.Generic;
using System.Collections;


namespace SYTAREX.Common {
    public class AlphanumComparatorFast : IComparer<string> {
        public int Compare( string s1, string s2 ) {
            return CompareStrings( s1, s2 );
        }

        public static int CompareStrings( string s1, string s2 ) {
            // A null compares equal to anything, including a non-null string.
            if( s1 == null ) { return 0; }
            if( s2 == null ) { return 0; }

            int len1 = s1.Length;
            int len2 = s2.Length;
            int marker1 = 0;
            int marker2 = 0;

            // Walk through two the strings with two markers.
            while( marker1 < len1 && marker2 < len2 ) {
                char ch1 = s1[ marker1 ];
                char ch2 = s2[ marker2 ];

                // Some buffers we can build up characters in for each chunk.
                char[] space1 = new char[ len1 ];
                // Each buffer is as long as its whole string, so any chunk fits; unused slots stay
                // '\0' until they are replaced below.
                int loc1 = 0;
                char[] space2 = new char[ len2 ];
                int loc2 = 0;

                // Walk through all following characters that are digits or
                // characters in BOTH strings starting at the appropriate marker.
                // Collect char arrays.
                do {
                    // The first character always starts the chunk, and further characters join
                    // while their digit-ness matches the chunk's first character.
                    space1[ loc1++ ] = ch1;
                    marker1++;

                    if( marker1 < len1 ) {
                        ch1 = s1[ marker1 ];
                    } else {
                        break;
                    }
                } while( Char.IsDigit( ch1 ) == Char.IsDigit( space1[ 0 ] ) );

                do {
                    space2[ loc2++ ] = ch2;
                    marker2++;

                    if( marker2 < len2 ) {
                        ch2 = s2[ marker2 ];
                    } else {
                        break;
                    }
                } while( Char.IsDigit( ch2 ) == Char.IsDigit( space2[ 0 ] ) );

                // If we have collected numbers, compare them numerically.
                // Otherwise, if we have strings, compare them alphabetically.
                string str1 = new string( space1 );
                string str2 = new string( space2 );

                // The padding becomes spaces so that Int64.TryParse accepts it as trailing
                // whitespace and Trim can drop it, e.g. "2\0\0\0\0" becomes "2    ", which parses
                // as 2.
                str1 = str1.Replace( '\0', ' ' );
                str2 = str2.Replace( '\0', ' ' );

                int result;

                if( Char.IsDigit( space1[ 0 ] ) && Char.IsDigit( space2[ 0 ] ) ) {
                    long thisNumericChunk, thatNumericChunk;
                    // Digit runs too long for Int64 fall back to string order; "007" and "7"
                    // compare equal here and the walk continues.
                    if( Int64.TryParse( str1, out thisNumericChunk ) && Int64.TryParse( str2, out thatNumericChunk ) ) {
                        result = thisNumericChunk.CompareTo( thatNumericChunk );
                    }else {
                        result = str1.CompareTo( str2 );
                    }
                }else if( str1.Trim() == str2.Trim() )
                    result = 0;
                else {
                    result = str1.CompareTo( str2 );
                }

                if( result != 0 ) {
                    return result;
                }
            }
            // All chunks matched, so the length difference decides: "ab" against "ab1" gives 2 - 3
            // = -1.
            return len1 - len2;
        }

        public int Compare( object x, object y ) {
            string x1 = x as string;
            string y1 = y as string;
            // Non-string arguments become null and so compare equal to anything.
            return Compare( x1, y1 );
        }
    }
}
