using System;
using System.Text;

namespace SYTAREX.SMS {
    /// <summary>
    /// Builds SMS-SUBMIT PDUs as upper-case hex strings and parses received PDUs that carry a
    /// service centre timestamp. Public methods return SmsCommon.S_OK on success. Decode returns a
    /// negative code that identifies the field that failed.
    /// </summary>
    public class PDU {
        #region GSM Bit & Octet Definition

        /// <summary>
        /// TP-Message-Type-Indicator
        ///  1 0
        ///        TP-MIT 
        ///  Bit1  Bit0
        /// SMS Deliver: 0 0
        /// SMS Submit:  0 1
        /// </summary> 
        private const byte TP_MTI = 0x01;

        /// <summary>
        /// TP Reject Duplicates
        ///  1 0
        /// TP-RD
        /// </summary> 
        private const byte TP_RD = 0x00;

        /// <summary>
        /// Validity Period format
        /// 4 3
        /// TP VPF
        /// Bit3 Bit4
        /// Not Present: 0 0
        ///     Relative: 1 0
        /// </summary> 
        private const byte TP_VPF = 0x10;

        /// <summary>
        /// TP User Data Header Indicator
        /// 6
        /// TP-UDHI
        /// </summary>
        private const byte TP_UDHI = 0x40;

        /// <summary>
        /// TP Status Report Request
        /// 5
        /// TP SRR
        /// </summary>
        private const byte TP_SRR = 0x00;

        /// <summary>
        /// TP Message Reference
        /// </summary>
        private const byte TP_MR = 0x00;

        #endregion

        /// <summary>
        /// Array contains the GSM 03.38 character set with corresponding
        /// unicode values.
        /// </summary>
        private int[][] chartable =  {
            new int[] {0x0000, '@', '@' },
            new int[] {0x0001, 0x00A3 /* '£' */, 0x00A3 /* '£' */},
            new int[] {0x0002, '$', '$' },
            new int[] {0x0003, 0x00A5 /* '¥' */, 0x00A5 /* '¥' */},
            new int[] {0x0004, 0x00E8 /* 'è' */, 0x00E8 /* 'è' */},
            new int[] {0x0005, 0x00E9 /* 'é' */, 0x00E9 /* 'é' */},
            new int[] {0x0006, 0x00FA /* 'ú' */, 0x00FA /* 'ú' */},
            new int[] {0x0007, 0x00EC /* 'ì' */, 0x00EC /* 'ì' */},
            new int[] {0x0008, 0x00F2 /* 'ò' */, 0x00F2 /* 'ò' */},
            new int[] {0x0009, 0x00C7 /* 'Ç' */, 0x00C7 /* 'Ç' */},
            new int[] {0x000a, 0x000a, 0x000a},
            new int[] {0x000b, 0x00D8 /* Ø */, 0x00D8 /* Ø */},
            new int[] {0x000c, 0x00F8 /* ø */, 0x00F8 /* ø */},
            new int[] {0x000d, 0x000d, 0x000d},
            new int[] {0x000e, 0x00C5 /* Å */, 0x00C5 /* Å */},
            new int[] {0x000f, 0x00E5 /* å */, 0x00E5 /* å */},
            new int[] {0x0010, 0x0000, 0x0000},
            new int[] {0x0011, '_', '_'},
            new int[] {0x0012, 0x0000, 0x0000},
            new int[] {0x0013, 0x0000, 0x0000},
            new int[] {0x0014, 0x0000, 0x0000},
            new int[] {0x0015, 0x0000, 0x0000},
            new int[] {0x0016, 0x0000, 0x0000},
            new int[] {0x0017, 0x0000, 0x0000},
            new int[] {0x0018, 0x0000, 0x0000},
            new int[] {0x0019, 0x0000, 0x0000},
            new int[] {0x001a, 0x0000, 0x0000},
            new int[] {0x001b, 0x0000, 0x0000},
            new int[] {0x001c, 0x00C6, 0x00C6},
            new int[] {0x001d, 0x00E6, 0x00E6},
            new int[] {0x001e, 0x00DF /* ß */, 0x00DF /* ß */},
            new int[] {0x001f, 0x00CA /* Ê */, 0x00CA /* Ê */},
            new int[] {0x0020, 0x0020, 0x0020},
            new int[] {0x0021, 0x0021, 0x0021},
            new int[] {0x0022, 0x0022, 0x0022},
            new int[] {0x0023, 0x0023, 0x0023},
            new int[] {0x0024, 0x00A4 /* ¤ */, 0x0000},
            new int[] {0x0025, 0x0025, 0x0025},
            new int[] {0x0026, 0x0026, 0x0026},
            new int[] {0x0027, 0x0027, 0x0027},
            new int[] {0x0028, 0x0028, 0x0028},
            new int[] {0x0029, 0x0029, 0x0029},
            new int[] {0x002a, 0x002a, 0x002a},
            new int[] {0x002b, 0x002b, 0x002b},
            new int[] {0x002c, 0x002c, 0x002c},
            new int[] {0x002d, 0x002d, 0x002d},
            new int[] {0x002e, 0x002e, 0x002e},
            new int[] {0x002f, 0x002f, 0x002f},
            new int[] {0x0030, 0x0030, 0x0030},
            new int[] {0x0031, 0x0031, 0x0031},
            new int[] {0x0032, 0x0032, 0x0032},
            new int[] {0x0033, 0x0033, 0x0033},
            new int[] {0x0034, 0x0034, 0x0034},
            new int[] {0x0035, 0x0035, 0x0035},
            new int[] {0x0036, 0x0036, 0x0036},
            new int[] {0x0037, 0x0037, 0x0037},
            new int[] {0x0038, 0x0038, 0x0038},
            new int[] {0x0039, 0x0039, 0x0039},
            new int[] {0x003a, 0x003a, 0x003a},
            new int[] {0x003b, 0x003b, 0x003b},
            new int[] {0x003c, 0x003c, 0x003c},
            new int[] {0x003d, 0x003d, 0x003d},
            new int[] {0x003e, 0x003e, 0x003e},
            new int[] {0x003f, 0x003f, 0x003f},
            new int[] {0x0040, 0x00a1 /* ¡ */, 0x00a1 /* ¡ */},
            new int[] {0x0041, 0x0041, 0x0041},
            new int[] {0x0042, 0x0042, 0x0042},
            new int[] {0x0043, 0x0043, 0x0043},
            new int[] {0x0044, 0x0044, 0x0044},
            new int[] {0x0045, 0x0045, 0x0045},
            new int[] {0x0046, 0x0046, 0x0046},
            new int[] {0x0047, 0x0047, 0x0047},
            new int[] {0x0048, 0x0048, 0x0048},
            new int[] {0x0049, 0x0049, 0x0049},
            new int[] {0x004a, 0x004a, 0x004a},
            new int[] {0x004b, 0x004b, 0x004b},
            new int[] {0x004c, 0x004c, 0x004c},
            new int[] {0x004d, 0x004d, 0x004d},
            new int[] {0x004e, 0x004e, 0x004e},
            new int[] {0x004f, 0x004f, 0x004f},
            new int[] {0x0050, 0x0050, 0x0050},
            new int[] {0x0051, 0x0051, 0x0051},
            new int[] {0x0052, 0x0052, 0x0052},
            new int[] {0x0053, 0x0053, 0x0053},
            new int[] {0x0054, 0x0054, 0x0054},
            new int[] {0x0055, 0x0055, 0x0055},
            new int[] {0x0056, 0x0056, 0x0056},
            new int[] {0x0057, 0x0057, 0x0057},
            new int[] {0x0058, 0x0058, 0x0058},
            new int[] {0x0059, 0x0059, 0x0059},
            new int[] {0x005a, 0x005a, 0x005a},
            new int[] {0x005b, 0x00c4 /* Ä */, 0x00c4 /* Ä */},
            new int[] {0x005c, 0x00d6 /* Ö */, 0x00d6 /* Ö */},
            new int[] {0x005d, 0x00d1 /* Ñ */, 0x00d1 /* Ñ */},
            new int[] {0x005e, 0x00dc /* Ü */, 0x00dc /* Ü */},
            new int[] {0x005f, 0x00a7 /* § */, 0x00a7 /* § */},
            new int[] {0x0060, 0x00bf /* ¿ */, 0x00bf /* ¿ */},
            new int[] {0x0061, 0x0061, 0x0061},
            new int[] {0x0062, 0x0062, 0x0062},
            new int[] {0x0063, 0x0063, 0x0063},
            new int[] {0x0064, 0x0064, 0x0064},
            new int[] {0x0065, 0x0065, 0x0065},
            new int[] {0x0066, 0x0066, 0x0066},
            new int[] {0x0067, 0x0067, 0x0067},
            new int[] {0x0068, 0x0068, 0x0068},
            new int[] {0x0069, 0x0069, 0x0069},
            new int[] {0x006a, 0x006a, 0x006a},
            new int[] {0x006b, 0x006b, 0x006b},
            new int[] {0x006c, 0x006c, 0x006c},
            new int[] {0x006d, 0x006d, 0x006d},
            new int[] {0x006e, 0x006e, 0x006e},
            new int[] {0x006f, 0x006f, 0x006f},
            new int[] {0x0070, 0x0070, 0x0070},
            new int[] {0x0071, 0x0071, 0x0071},
            new int[] {0x0072, 0x0072, 0x0072},
            new int[] {0x0073, 0x0073, 0x0073},
            new int[] {0x0074, 0x0074, 0x0074},
            new int[] {0x0075, 0x0075, 0x0075},
            new int[] {0x0076, 0x0076, 0x0076},
            new int[] {0x0077, 0x0077, 0x0077},
            new int[] {0x0078, 0x0078, 0x0078},
            new int[] {0x0079, 0x0079, 0x0079},
            new int[] {0x007a, 0x007a, 0x007a},
            new int[] {0x007b, 0x00e4 /* ä */, 0x00e4 /* ä */},
            new int[] {0x007c, 0x00f6 /* ö */, 0x00f6 /* ö */},
            new int[] {0x007d, 0x00f1 /* ñ */, 0x00f1 /* ñ */},
            new int[] {0x007e, 0x00fc /* ü */, 0x00fc /* ü */},
            new int[] {0x007f, 0x00e0 /* à */, 0x00e0 /* à */},
            new int[] {ESC_VALUE + 0x0A, 0x000c, 0x000c},
            new int[] {ESC_VALUE + 0x14, 0x005e, 0x005e},
            new int[] {ESC_VALUE + 0x28, 0x007b, 0x007b},
            new int[] {ESC_VALUE + 0x29, 0x007d, 0x007d},
            new int[] {ESC_VALUE + 0x2F, 0x005c, 0x005c},
            new int[] {ESC_VALUE + 0x3C, 0x005b, 0x005b},
            new int[] {ESC_VALUE + 0x3D, 0x007e, 0x007e},
            new int[] {ESC_VALUE + 0x3E, 0x005d, 0x005d},
            new int[] {ESC_VALUE + 0x40, 0x007c, 0x007c},
            new int[] {ESC_VALUE + 0x65, 0x0000, 0x00a4 /* ¤ */},
            new int[] {-1, -1, -1},
        };


        /// <summary>
        /// The table stores extension characters as ESC_VALUE plus the code that follows the 0x1B
        /// escape, e.g. '{' is ESC_VALUE + 0x28. The offset keeps them above every single-septet
        /// code 0x00-0x7F, which is how encoder and decoder tell the two kinds apart.
        /// </summary>
        private const int ESC_VALUE = 27000;
        /// <summary>
        /// Returned in place of a number when an address cannot be encoded or decoded. Callers
        /// compare against it.
        /// </summary>
        private const string ERR_PHONE_NUM = "~";
        /// <summary>
        /// Upper-case hex digits of the high and low nibble, e.g. 0x3A gives '3' and 'A'.
        /// </summary>
        private char LEFT_DIGIT(byte c) { byte n = (byte)(((c) & 0xF0) >> 4); return (n < 10) ? (char)('0' + n) : (char)('A' + (n - 10)); }
        private char RIGHT_DIGIT(byte c) { byte n = (byte)((c) & 0x0F); return (n < 10) ? (char)('0' + n) : (char)('A' + (n - 10)); }

        /// <summary>
        ///  Encode given a text messsage into Hex string based PDU format
        /// </summary>
        /// <param name="message">Text Message</param>
        /// <param name="phoneNumber">Recipient's phone number</param>
        /// <param name="charSet">Character set (GSM_7BIT, GSM_8BIT, GSM_16BIT)</param>
        /// <param name="cmsc">Service center address</param>
        /// <param name="multiPart">Flag set to true if message is a part of a long message</param>
        /// <param name="multiPartReferenceId">ID that is uniquely assigned for each long message. 
        /// Can range from 1 - 255. Set it to zero if not a part of a long message.</param>
        /// <param name="partIndex">Index position of the message part. 
        /// Must be 0 if multipart is false.</param>
        /// <param name="totalParts">Total number of parts in the message. 
        /// Must be 0 if multipart is false.</param>
        /// <param name="pdu">This will contain the encoded PDU message when
        /// encoding is complete.</param>
        /// <returns>SmsCommon.S_OK when encoding is complete</returns>
        public int Encode( string message, string phoneNumber, byte charSet, string cmsc, bool multiPart, byte multiPartReferenceId, byte partIndex, byte totalParts, out string pdu ) {
            // Fields are appended in the fixed SMS-SUBMIT order: service centre address, first
            // octet, message reference, destination address, protocol identifier, coding scheme,
            // user data length, user data. Reordering them breaks the PDU.
            pdu = string.Empty;

            // Encode the service centre address.
            pdu = EncodeCSCA( cmsc );

            // Encode the first octet bit definition
            pdu = pdu + GetFirstOctet( multiPart );

            // Encode the messagereference
            string tmp = string.Format( "{0:X2}", TP_MR );
            // The message reference is always 00.
            pdu = pdu + tmp;

            // Encode the phone number
            pdu = pdu + EecodePhoneNum( phoneNumber );

            // Encode the Protocol Identifier (00)
            tmp = string.Format( "{0:X2}", 0 );
            pdu = pdu + tmp;

            // Encode the data coding scheme.
            // Class 0 means that the message should automatically displayed
            // in the senders' handset
            byte codingScheme = ( byte )( SmsCommon.TP_DCS_MSG_CLASS_0 | charSet );
            pdu += LEFT_DIGIT( codingScheme );
            pdu += RIGHT_DIGIT( codingScheme );

            // Variable to store the encoded message
            string seg = message;
            string header = string.Empty;

            // Encode the message according to charSet
            byte validityPeriod = codingScheme;
            switch( charSet ) {
                case SmsCommon.TP_DCS_CHAR_SET_7BIT_TEXT:						// Encoding 7Bit Text
                    // Counted in septets, and each extension character takes two (the escape plus
                    // its code).
                    validityPeriod = Get7BitMessageLength( seg );
                    byte firstIndex = 0;
                    if( multiPart ) {
                        // User data header for a concatenated part: header length 05, element 00
                        // (8-bit reference), element length 03, then reference, total parts and
                        // this part's number, in that order.
                        header += "050003";
                        header += ByteToHex( multiPartReferenceId );
                        header += ByteToHex( totalParts );
                        header += ByteToHex( partIndex );
                        // The 6 header octets are 48 bits. The text must start on a septet
                        // boundary at bit 49, so one fill bit comes before the first character.
                        firstIndex = 1;
                        // Header plus fill bit take 7 septets, e.g. 10 characters give a length of
                        // 17.
                        validityPeriod = ( byte )( validityPeriod + 7 );
                    }
                    Bits7ToPDU( ref seg, firstIndex );
                    // The header is prepended only after packing because it is plain octets, not
                    // part of the septet stream.
                    seg = header + seg;
                    break;
                case SmsCommon.TP_DCS_CHAR_SET_8BIT_DATA:						// Encoding 8Bit Binary
                    validityPeriod = ( byte )seg.Length;
                    Bits8ToPDU( ref seg );
                    break;
                case SmsCommon.TP_DCS_CHAR_SET_16BIT_UCSS2:					// Encoding UCSS2 - Unicode
                    // The UCS2 length counts octets, two per UTF-16 unit. The byte cast wraps
                    // above 255, so a part may hold at most 127 units, or 124 with the 6-octet
                    // header.
                    validityPeriod = ( byte )( seg.Length * 2 );
                    if( multiPart ) {
                        header += "050003";
                        header += ByteToHex( multiPartReferenceId );
                        header += ByteToHex( totalParts );
                        header += ByteToHex( partIndex );
                        firstIndex = 1;
                        validityPeriod = ( byte )( validityPeriod + 6 );
                    }
                    // UCS2 needs no fill bits: the header octets are followed directly by four hex
                    // digits per unit.
                    Bits16ToPDU( ref seg );
                    seg = header + seg;
                    break;
            }

            // Encode the user data length
            pdu += LEFT_DIGIT( validityPeriod );
            pdu += RIGHT_DIGIT( validityPeriod );

            // Encode the message
            pdu += seg;

            return SmsCommon.S_OK;
        }

        /// <summary>
        /// Pad string with 'F' if odd length
        /// </summary>
        /// <param name="str"></param>
        private void Pad( ref string str ) {
            if( ( str.Length % 2 ) == 1 )
                str = str + ( char )0x46;
        }

        /// <summary>
        /// Appends sString with each pair of characters swapped, the semi-octet order used for
        /// addresses and timestamps, e.g. "214365F7" gives "1234567F". A final unpaired character
        /// is dropped.
        /// </summary>
        private void AddSwapString( ref string buffer, string sString ) {
            int nLen = sString.Length;
            for( int i = 1; i < nLen; i += 2 ) {
                buffer = buffer + sString[ i ];
                buffer = buffer + sString[ i - 1 ];
            }
        }

        /// <summary>
        /// BitsToPDU With GSM Alphabet. Used for Encoding
        /// </summary>
        /// <param name="sText"></param>
        /// <param name="firstOffset"></param>
        private void Bits7ToPDU( ref string sText, byte firstOffset ) {
            // Packs GSM 7-bit codes least significant bit first into octets and replaces sText
            // with the hex result. firstOffset is the bit where packing starts in the first octet
            // (1 after a concatenation header). For "hi", 'h' 0x68 fills bits 0-6 and bit 7 takes
            // the low bit of 'i' 0x69, giving E8. The remaining 6 bits give 34, so the result is
            // "E834".
            int nSourceLen = sText.Length;
            int nEncodeLen = 0;
            int nByteIdx = 0;
            int nOffset = firstOffset;
            int nCharLen = 7;
            byte nDestChar = 0;
            int dwGSMChar = 0;
            byte nStrChar;
            byte nMask;
            byte nSmallPart;

            string sBuffer = string.Empty;

            nSourceLen = sText.Length;

            // nByteIdx advances only once a character is fully written, so an extension character
            // takes two passes: the escape first, then its code.
            while( nByteIdx < nSourceLen ) {
                // check first if there is remainder comming
                if( dwGSMChar > 0 ) {
                    // this char is the 'remained' part of an extension char
                    nStrChar = ( byte )dwGSMChar;
                    dwGSMChar = 0;
                } else {
                    // Only the low byte of each character is looked up, so the text must already
                    // be limited to characters in the table. Anything not found is packed as code
                    // 0.
                    nStrChar = ( byte )sText[ nByteIdx ];
                    dwGSMChar = GetGSMCode( nStrChar );
                    // For example, '{' returns ESC_VALUE + 0x28, so 0x1B is packed now and 0x28 on
                    // the next pass.
                    if( dwGSMChar > ESC_VALUE ) {
                        // extension characters are written as escape first
                        // to match the bit order of GSM
                        nStrChar = ( byte )0x1b;
                        dwGSMChar -= ESC_VALUE;
                    } else {
                        // non-extension characters easy!
                        nStrChar = ( byte )dwGSMChar;
                        dwGSMChar = 0;
                    }
                }

                // Writes the current 7-bit value into the octet being built, splitting it across
                // two octets when fewer than 7 bits remain.
                while( nCharLen > 0 ) {
                    nEncodeLen = Math.Min( 8 - nOffset, nCharLen );
                    // need to be splitted into
                    // two different octet!
                    if( nEncodeLen == 0 ) {
                        // The octet is full, so it is emitted as two hex digits and packing
                        // continues at bit 0 of a fresh octet.
                        sBuffer += LEFT_DIGIT( nDestChar ).ToString();
                        sBuffer += RIGHT_DIGIT( nDestChar ).ToString();

                        nDestChar = 0;
                        nOffset = 0;
                        nEncodeLen = nCharLen;
                    }

                    // Mask of the lowest nEncodeLen bits, e.g. 3 gives 0x07.
                    nMask = ( byte )( Math.Pow( 2, nEncodeLen ) - 1 );
                    nSmallPart = ( byte )( nStrChar & nMask );
                    nStrChar = ( byte )( nStrChar >> nEncodeLen );
                    nSmallPart = ( byte )( nSmallPart << nOffset );
                    nDestChar = ( byte )( nDestChar | nSmallPart );

                    nCharLen -= nEncodeLen;
                    nOffset += nEncodeLen;
                }

                if( dwGSMChar == 0 )
                    nByteIdx++;

                nCharLen = 7;

            }

            // The last octet is always emitted, so an empty text still yields "00".
            sBuffer += LEFT_DIGIT( nDestChar ).ToString();
            sBuffer += RIGHT_DIGIT( nDestChar ).ToString();
            sText = sBuffer;
        }

        private void Bits8ToPDU( ref string sText ) {

        }

        /// <summary>
        /// Encodes 16Bit PDU.
        /// </summary>
        /// <param name="sText">Message text to be encoded</param>
        private void Bits16ToPDU( ref string sText ) {
            // Each UTF-16 unit becomes four hex digits, high byte first, e.g. 'é' gives "00E9".
            // Characters outside the BMP are written as their two surrogate units.
            string sBuffer = string.Empty;
            byte first;
            byte second;
            for( int nIndex = 0; nIndex < sText.Length; nIndex++ ) {
                int dwUnicodeChar = sText[ nIndex ];
                first = ( byte )( ( dwUnicodeChar & 0xFF00 ) >> 8 );
                second = ( byte )( dwUnicodeChar & 0x00FF );
                sBuffer += LEFT_DIGIT( first ).ToString();
                sBuffer += RIGHT_DIGIT( first ).ToString();
                sBuffer += LEFT_DIGIT( second ).ToString();
                sBuffer += RIGHT_DIGIT( second ).ToString();
            }
            sText = sBuffer;
        }

        /// <summary>
        /// Get the corresponding unicode value.
        /// </summary>
        /// <param name="c">the GSM 03.38 value</param>
        /// <returns>0x0000 if error</returns>
        private int GetGSMCode( byte c ) {
            // Searches column 1 (the character value) and returns column 0 (the GSM code, or
            // ESC_VALUE + n for extension characters), or 0 when absent. The scan stops at the
            // {-1,-1,-1} row, which must stay last.
            int i = 0;

            while( chartable[ i ][ 1 ] != c &&
                chartable[ i ][ 1 ] != -1 )
                i++;

            if( chartable[ i ][ 1 ] == c )
                return chartable[ i ][ 0 ];

            // return 0 if not found.
            return 0;
        }

        /// <summary>
        /// Decode PDU string into an SMSMessage structure.
        /// This function will return SmsCommon.S_OK or a negative error code.
        /// </summary>
        /// <param name="pdu"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public int Decode( string pdu, ref SmsMessage message ) {
            // Expects the received-message layout: optional service centre address (read only when
            // UseSMSC is set), first octet, sender address, protocol identifier, coding scheme,
            // 7-octet timestamp, user data length, user data. Each step consumes its hex from the
            // front of header, so the order cannot change. Codes are -1 SMSC, -2 first octet, -3
            // sender, -4 protocol identifier, -5 coding scheme, -6 timestamp, -9 length, -11 user
            // data.
            string sBuff = string.Empty;
            string sMessage = string.Empty;

            message.SMSC = string.Empty;

            string header = pdu;

            if( message.UseSMSC ) {							// If Service center Address is available
                message.SMSC = DecodePhoneNum( ref header, true );
                // Return -1 if we have an error decoding the SMS Service Center number
                if( message.SMSC == ERR_PHONE_NUM )			// Decode the SMSC PDU.
                {
                    return -1;
                }
            }

            // Read in the First Octet value
            if( header.Length >= 2 ) {
                // The first octet is only checked to be hex and then skipped. None of its bits are
                // examined.
                int status = HexToDecimal( header.Substring( 0, 2 ) );
                if( status < 0 ) {  // If cannot parse then -1.
                    return -2;
                }
                header = header.Substring( 2 );
            } else {
                return -2;
            }

            // Read in the sender's phone number
            message.PhoneNumber = DecodePhoneNum( ref header, false );
            if( message.PhoneNumber == ERR_PHONE_NUM )			// Decodes Sender PhoneNumber PDU.
            {
                return -3;											// Return -3 if we have an error decoding the phone number 
            }

            //Read in TP-Protocol-ID                                // Read the next 2 chars from the PDU
            if( header.Length >= 2 ) {
                int status = HexToDecimal( header.Substring( 0, 2 ) );
                if( status < 0 ) {  // If cannot parse then -1.
                    return -4;
                }
                header = header.Substring( 2 );
            } else {
                return -4;
            }

            // Read in Data Coding Scheme
            int nDCS;                                               // Read the next 2 chars from the PDU
            if( header.Length >= 2 ) {
                nDCS = HexToDecimal( header.Substring( 0, 2 ) );
                if( nDCS < 0 )										// If the Decoding Coding Scheme is Invalid. (-1)
                {
                    return -5;
                }
                header = header.Substring( 2 );
            } else {
                return -5;
            }

            // Read in the message date time 
            if( header.Length >= 14 ) {								// Decode The SMS Message Date Time
                // Seven octets hold 14 semi-octets. Swapping yields YYMMDDhhmmss followed by two
                // time zone digits.
                AddSwapString( ref sBuff, header.Substring( 0, 14 ) );	// The sBuff string receives the Date in PDU format.
                header = header.Substring( 14 );
            } else {
                return -6;
            }

            // If the digits do not form a valid date, ParseDateTime leaves dt untouched, so Time
            // becomes the current local time.
            DateTime dt = DateTime.Now;									// Store the Retrieved SMS date onto the dt struct
            if( ParseDateTime( ref sBuff, ref dt ) == false ) {			// If invalid date then return.
                return -6;
            } else {
                message.Time = dt;										// Transfer from the struct to the outgoing SMSMessage argument.
            }

            // Get the user data length
            int nUDL;
            if( header.Length >= 2 ) {								// Get the User Data length
                nUDL = HexToDecimal( header.Substring( 0, 2 ) );		// UDL stores the user data length
                if( nUDL < 0 ) { 										// If we Have a fault on the User Data Length
                    return -9;											// Return -9
                }
                header = header.Substring( 2 );
            } else {
                return -9;												// Return -9 if cannot fetch the first 2 characters.
            }

            // Create byte to store the character set
            byte charSet = ( byte )( nDCS & SmsCommon.TP_DCS_CHAR_SET_RESERVED );	// Determine which character set is used.
            message.CharSet = charSet;									// Make note of the character set

            // The character set is bits 2-3 of the coding scheme: 0x00 7-bit, 0x04 8-bit, 0x08
            // UCS2. The value 0x0C ends in -11.
            switch( charSet ) {											// Then based on the character encoding type, proceed to find the encoding method
                case SmsCommon.TP_DCS_CHAR_SET_7BIT_TEXT:					// Case we have a GSM decoded 7Bit Text
                    // For 7-bit text the length counts septets, which must equal the decoded
                    // character count.
                    PDUto7Bits( ref header, ref sMessage, nUDL );
                    if( sMessage.Length != nUDL ) {
                        return -11;
                    }
                    // The escape septet of an extension character decodes to a NUL that keeps
                    // the count equal to the septets; it is not part of the text.
                    sMessage = sMessage.Replace( "\0", string.Empty );
                    break;

                case SmsCommon.TP_DCS_CHAR_SET_8BIT_DATA:					// Case we have an 8Bit Encoded Message
                    PDUto8Bits( ref header, ref sMessage, nUDL );
                    if( sMessage.Length != nUDL ) {
                        return -11;
                    }
                    break;

                case SmsCommon.TP_DCS_CHAR_SET_16BIT_UCSS2:					// Case we have an 16Bit Unicode Encoded Message
                    PDUto16Bits( ref header, ref sMessage, nUDL );
                    // The length counts octets, so the expected character count is half of it,
                    // e.g. 0x0A gives 5.
                    if( sMessage.Length != ( nUDL / 2 ) ) {
                        return -11;
                    }
                    break;

                default:													// Invalid character set then return -11
                    return -11;
            }

            message.Message = sMessage;										// Get Message contents
            return SmsCommon.S_OK;											// Return With Success
        }

        //---------- Utilities --------------------//

        /// <summary>
        /// Convert from hex string to decimal. Max string length is 8.
        /// </summary>
        /// <param name="sHex">The hex value (String)</param>
        /// <returns>Converted value, -1 on an invalid hex character</returns>
        private int HexToDecimal( string sHex ) {
            // Accepts either case. An empty string yields 0, and any non-hex character yields -1,
            // e.g. "1f" gives 31 and "G1" gives -1.
            sHex = sHex.ToUpper();										// Upper String Value
            int nDecValue = 0;											// Decoded Value Stored here.
            int nTmp = 0;

            for( int i = 0; i < sHex.Length; i++ ) {					// Decode all input chars
                char ch = sHex[ i ];
                switch( ch ) {
                    case '0':										// 0-9 inclusive
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        nTmp = ch - '0';							// If input value from  '0' - '9' then offset the char to get the value.
                        break;
                    case 'A':										// 'A' - 'F' inclusive
                    case 'B':
                    case 'C':
                    case 'D':
                    case 'E':
                    case 'F':
                        nTmp = ch - 'A' + 10;						// Else we have a value from 'A' - 'F' then offset it to get the value between 10-15
                        break;
                    default:										// Invalid = -1
                        return -1;
                }

                nDecValue = ( nDecValue * 16 ) + nTmp;				// Decode And Return Value
            }

            return nDecValue;
        }

        /// <summary>
        /// Decode the service center number or phone number
        /// from PDU to normal string
        /// format with '+'.
        /// </summary>
        /// <param name="sText">The whole PDU string</param>
        /// <param name="lSCA">TRUE: service center address,
        /// FALSE: sender phone number.</param>
        /// <returns></returns>
        private string DecodePhoneNum( ref string sText, bool lSCA ) {
            // Reads a length octet, a type-of-address octet and the digits, consuming all of them
            // from sText. For a service centre the length counts octets including the type octet;
            // for the sender it counts digits. For example, SCA "0591214365F7" is 5 octets, i.e. 8
            // digit characters. These swap to "1234567F", the F is dropped, and type 91 adds '+',
            // giving "+1234567".
            int nBytes;
            string sBuff = string.Empty, ch = string.Empty;


            // Get the PhoneNumber format
            if( sText.Length >= 2 ) {										// Store the Length of telephone number.					
                nBytes = HexToDecimal( sText.Substring( 0, 2 ) );			// Read Telephon e number length
                if( nBytes < 0 )											// If we have a return value of -1 then we have an invalid length
                {
                    return ERR_PHONE_NUM;									// Return Error - Invalid Length
                }
                sText = sText.Substring( 2 );
            } else {														// When string Length < 2, then return -1
                return ERR_PHONE_NUM;
            }

            // Check State of Service Center Address (CSCA)
            if( ( nBytes == 0 ) & ( lSCA == true ) ) {						// If The First Character is a Zero then we have no SCA Specified.
                // An empty service centre is a lone "00" with no type octet, so nothing more is
                // consumed.
                return string.Empty;										// Return an empty string.
            }

            // Address type
            if( sText.Length >= 2 ) {										// Recontinue reading from our string if the length >=2
                ch = sText.Substring( 0, 2 );
                sText = sText.Substring( 2 );
            } else
                return ERR_PHONE_NUM;

            // Check if provided phone number is null
            if( nBytes == 0 ) {
                // A zero-length sender still has its type octet, which was consumed above.
                return sBuff;												// Then return an empty string
            }

            // Convert to octet
            if( lSCA == true ) {											// Service center address length counts octets
                // Octets minus the type octet, at two hex characters each.
                --nBytes;													// Decrement number of bytes	
                nBytes *= 2;												// * 2
            } else if( ( nBytes % 2 ) == 1 ) {								// No of Bytes % 2 == 1 {basically an odd length}
                // An odd digit count is padded with F, so one more character is read.
                ++nBytes;													// Increment number of bytes
            }

            // Read the number
            if( ( sText.Length ) >= nBytes ) {
                // Type D0 is copied without swapping, and the result stays as packed hex.
                if( ( lSCA == true ) || ( ch != "D0" ) ) {
                    AddSwapString( ref sBuff, sText.Substring( 0, nBytes ) );
                } else {
                    sBuff = sBuff + sText.Substring( 0, nBytes );			// Else "D0" then the value should be as so. sBuff = X
                }

                sText = sText.Substring( nBytes );
            } else {
                return ERR_PHONE_NUM;										// In any other instance return invalid phone number.
            }

            // Get rid of F
            if( sBuff[ ( sBuff.Length ) - 1 ] == 'F' )
                sBuff = sBuff.Substring( 0, ( sBuff.Length ) - 1 );		// We have no F, else we have an F and sBuff = sBuff - 'F'

            // Check for + sign and format it accordingly.
            if( ch == "91" ) {
                // Only type 91 gets the '+'; other types, e.g. 81, are returned bare.
                sBuff = "+" + sBuff;
            }
            return sBuff;
        }

        /// <summary>
        /// Extract the date and time in the PDU string.
        /// </summary>
        /// <param name="pdu">PDU string</param>
        /// <param name="date">System.DateTime object</param>
        /// <returns>TRUE: successful; FALSE: failed</returns>
        private bool ParseDateTime( ref string pdu, ref DateTime date ) {
            // Reads YYMMDDhhmmss from the first 12 characters and ignores the time zone digits.
            // Returns true whenever at least 14 characters are given.
            int nValue;
            int nPrevious;
            int nCentury;
            int nYears;
            int nHours;
            int nMins;
            int nSecs;
            int nMonth;
            int nDay;
            DateTime dt = DateTime.Now;

            // Check length
            if( pdu.Length < 14 )
                return false;

            // Decode Year
            int.TryParse( pdu.Substring( 0, 2 ), out nValue );
            nPrevious = dt.Year;

            // The century comes from the clock: a two-digit year more than 10 ahead of the current
            // one goes to the previous century. For example, with the current year ending in 24,
            // 35 goes to the previous century and 30 stays in this one.
            nCentury = nPrevious / 100;
            nYears = nPrevious % 100;
            if( nValue > nYears + 10 ) {
                nValue += ( nCentury - 1 ) * 100;
            } else {
                nValue += nCentury * 100;
            }

            // Decode Month
            int.TryParse( pdu.Substring( 2, 2 ), out nMonth );

            // Decode Day
            int.TryParse( pdu.Substring( 4, 2 ), out nDay );

            // Decode Hours
            int.TryParse( pdu.Substring( 6, 2 ), out nHours );

            // Decode Minutes
            int.TryParse( pdu.Substring( 8, 2 ), out nMins );

            // Decode Seconds
            int.TryParse( pdu.Substring( 10, 2 ), out nSecs );

            // Digits that fail to parse become 0, which makes month or day invalid. The exception
            // is swallowed and date keeps its previous value.
            try {
                date = new DateTime( nValue, nMonth, nDay, nHours, nMins, nSecs );
            } catch {

            }

            return true;
        }

        /// <summary>
        /// Unpacks septets least significant bit first from the hex in sPDU, which must have an
        /// even length. nLen is the user data length in septets, or -1 to skip the trailing trim.
        /// Returns false on a non-hex pair.
        /// </summary>
        bool PDUto7Bits( ref string sPDU, ref string sMessage, int nLen ) {
            sMessage = string.Empty; // Clear Text

            int nOctetLen;
            byte ucDestChar; 				// Destination char to be written into.
            byte ucCurrChar; 				// Current character being processed.
            byte byValue; 					// Number of bits taken from the current char
            int nCurrOffset; 				// No of bits already filled in the destination char.
            int nCurrPos; 					// Index Position 
            int nHexVal; 					// Value parsed from the 2 hex chars
            int nAsciiCode;					// Lookup Ascii Code Value below
            int dwLookupChar = 0; 			// Value from asciitable of the char being decoded

            nCurrPos = 0;
            ucDestChar = 0;
            nCurrOffset = 0;
            while( nCurrPos < sPDU.Length ) {
                // Parse text message and get data
                nHexVal = HexToDecimal( sPDU.Substring( nCurrPos, 2 ) );
                if( nHexVal < 0 ) {
                    return false;
                }

                ucCurrChar = ( byte )nHexVal;
                nCurrPos += 2;
                nOctetLen = 8;					// No of chars to process

                // Convert used value first
                while( nOctetLen > 0 ) {

                    // Calculate so to get the 
                    // maximum of 7 bits
                    byValue = ( byte )Math.Min( 7 - nCurrOffset, nOctetLen );

                    // Do we need to write a character already?
                    if( byValue == 0 ) {
                        if( ( ucDestChar & 0x80 ) != 0 ) {
                            return false;
                        }

                        // Finalize the code (depends if the escape char has been set).
                        if( ucDestChar == 27 ) {
                            // An escape septet is not a character by itself: the next septet is
                            // looked up as ESC_VALUE plus its value, e.g. 0x1B then 0x28 gives
                            // '{'.
                            dwLookupChar = ESC_VALUE;
                            ucDestChar = 0;
                        } else if( dwLookupChar != 0 ) {
                            dwLookupChar += ucDestChar;
                            ucDestChar = GetAsciiCode( dwLookupChar );
                            dwLookupChar = 0;
                        } else {
                            ucDestChar = GetAsciiCode( ucDestChar );
                        }

                        sMessage += ( ( char )ucDestChar ).ToString();

                        ucDestChar = 0;
                        nCurrOffset = 0;
                        // The current octet still holds bits, so the next character starts with up
                        // to 7 of them.
                        byValue = ( byte )Math.Min( nOctetLen, 7 );
                    }

                    // Takes the low byValue bits of the octet and places them above the bits
                    // already collected.
                    nAsciiCode = ( int )( Math.Pow( 2, byValue ) - 1 );
                    nAsciiCode &= ucCurrChar;
                    ucCurrChar = ( byte )( ucCurrChar >> byValue );
                    nAsciiCode = ( nAsciiCode << nCurrOffset );
                    ucDestChar = ( byte )( ucDestChar | nAsciiCode );

                    nOctetLen = nOctetLen - byValue;
                    nCurrOffset = nCurrOffset + byValue;
                }
            }

            // A septet completed by the last octet has not been emitted yet. Fewer than 7 leftover
            // bits are padding and are dropped.
            if( nCurrOffset == 7 ) {
                // are we having more than 
                // 7chars in our destination ?
                // bad sync!
                if( ( ucDestChar & 0x80 ) != 0 ) {
                    return false;
                }

                // Finalize the code (depends if the escape char has been set). 
                if( ucDestChar == 27 ) {
                    dwLookupChar = ESC_VALUE;
                    ucDestChar = 0;
                } else if( dwLookupChar != 0 ) {
                    dwLookupChar += ucDestChar;
                    ucDestChar = GetAsciiCode( dwLookupChar );
                    dwLookupChar = 0;
                } else {
                    ucDestChar = GetAsciiCode( ucDestChar );
                }
                sMessage += ( ( char )ucDestChar ).ToString();
            }

            // Trim the string
            nCurrPos = sMessage.Length;
            // Seven septets need 49 bits, so 7 octets carry an eighth septet of zero fill that
            // decodes to '@'. When exactly one character too many was decoded and it maps back to
            // code 0, it is removed.
            if( nLen != -1 &&
                nCurrPos == ( nLen + 1 ) &&
                GetGSMCode( ( byte )sMessage[ nCurrPos - 1 ] ) == 0 ) {
                sMessage = sMessage.Substring( 0, nCurrPos - 1 );
                nCurrPos = sMessage.Length;
            }

            return true;
        }


        /// <summary>
        /// Convert from UNICODE to GSM 03.38 character.
        /// </summary>
        /// <param name="c">Character in Unicode</param>
        /// <returns>Character as in GSM table</returns>
        private byte GetAsciiCode( int c ) {
            // Searches column 0 (the GSM code, or ESC_VALUE + n) and returns column 1, the
            // character value, as a byte. Returns 0 when absent or when the row holds 0x0000.
            // Relies on the {-1,-1,-1} row being last.
            int i = 0;
            while( chartable[ i ][ 0 ] != c &&
                chartable[ i ][ 0 ] != -1 )
                i++;

            if( chartable[ i ][ 0 ] == c )
                return ( byte )chartable[ i ][ 1 ];

            // Not found, return 0
            return 0;
        }

        /// <summary>
        /// Decoding of 8-bit encoded messages is not supported.
        /// </summary>
        /// <param name="sPDU"></param>
        /// <param name="sMessage"></param>
        /// <param name="nLen"></param>
        /// <returns></returns>
        bool PDUto8Bits( ref string sPDU, ref string sMessage, int nLen ) {
            // NOT SUPPORTED
            return false;
        }

        /// <summary>
        /// WILL DECODE 16-BIT ENCODED MESSAGE
        /// </summary>
        /// <param name="sPDU"></param>
        /// <param name="sMessage"></param>
        /// <param name="nLen"></param>
        /// <returns></returns>
        bool PDUto16Bits( ref string sPDU, ref string sMessage, int nLen ) {
            // A length that is not a multiple of 4 hex digits leaves sMessage unchanged, so
            // Decode's length check fails unless the length octet is 0 or 1.
            if( ( sPDU.Length % 4 ) != 0 )
                return true;

            string message = string.Empty;
            int first;
            int second;
            int toInt;
            for( int nIndex = 0; nIndex < sPDU.Length; nIndex += 4 ) {
                first = HexToDecimal( sPDU.Substring( nIndex, 2 ) );
                second = HexToDecimal( sPDU.Substring( nIndex + 2, 2 ) );
                toInt = ( first * 256 ) + second;
                // ConvertFromUtf32 rejects surrogate values, so each half is appended as a raw
                // UTF-16 unit. A high half followed by a low half rebuilds the original character.
                if( toInt >= 0xD800 && toInt <= 0xDFFF ) {
                    // surrogate halves are kept as UTF-16 code units
                    message += ( ( char )toInt ).ToString();
                } else {
                    message += Char.ConvertFromUtf32( toInt );
                }
            }
            sMessage = message;
            return true;
        }

        /// <summary>
        /// Reverse 2 bytes
        /// </summary>
        /// <param name="twoBitStr">String of 2 length</param>
        /// <returns></returns>
        private string Swap( string twoBitStr ) {
            // Swaps the first two characters, e.g. "21" gives "12". Needs at least two characters.
            return twoBitStr[ 1 ].ToString( ) + twoBitStr[ 0 ].ToString( );
        }

        /// <summary>
        /// Convert bytes into Hex notation. e.g. 0x13 ==> 13
        /// </summary>
        /// <param name="aByte">Byte to be converted.</param>
        /// <returns>String in hex notation</returns>
        private string ByteToHex( byte aByte ) {
            return string.Format( "{0:X2}", aByte );
        }

        /// <summary>
        /// Encode Service Center into PDU string
        /// </summary>
        /// <param name="csca">Service Center String, e.g. +1234...</param>
        /// <returns>PDU encoded Service Center Address</returns>
        private string EncodeCSCA( string csca ) {
            // Output is a length octet, type 91 or 81, then the digits swapped per pair. The
            // length counts octets including the type octet: "91214365F7" gives (10 - 2) / 2 + 1 =
            // 5, so "+1234567" encodes as "0591214365F7". csca must not be null.
            string strCSCA = string.Empty;

            // Set value to default 00 on empty
            csca = csca.Trim();
            // A zero-length address, which Decode reads back as an empty SMSC.
            if( string.IsNullOrEmpty( csca ) )
                return "00";

            // Determine presence of '+' sign
            if( csca.IndexOf( "+" ) >= 0 ) {
                // A '+' anywhere marks the number international, and every '+' is removed.
                strCSCA = "91";
                csca = csca.Replace( "+", string.Empty );
            } else
                strCSCA = "81";

            // Pad CSCA with "F" on odd value
            if( ( csca.Length % 2 ) == 1 )
                csca += "F";

            int len = csca.Length;
            for( int i = 0; i < len; i += 2 ) {
                strCSCA += Swap( csca.Substring( i, 2 ) );
            }

            // Calculate SCA Length
            strCSCA = ByteToHex( ( byte )( ( ( strCSCA.Length - 2 ) / 2 ) + 1 ) ) + strCSCA;

            return strCSCA;
        }

        /// <summary>
        /// Construct the first octet bit definition.
        /// Always set to SMS-SUBMIT.
        /// </summary>
        /// <param name="useUserDataHeader"></param>
        /// <returns></returns>
        private string GetFirstOctet( bool useUserDataHeader ) {
            // Gives "01" for SMS-SUBMIT, or "41" with the user data header flag for concatenated
            // parts. TP_VPF and TP_SRR are never included.
            byte firstOctetVal = ( byte )( TP_MTI | TP_RD );
            if( useUserDataHeader ) {
                firstOctetVal += TP_UDHI;
            }
            return ByteToHex( firstOctetVal );
        }

        /// <summary>
        /// Encode phone number initiated as PDU string.
        /// </summary>
        /// <param name="sPhoneNumber">Phone number, e.g. +1234...</param>
        /// <returns>Encoded PDU string</returns>
        private string EecodePhoneNum( string sPhoneNumber ) {
            // Unlike the service centre, the length here counts digits rather than octets and
            // excludes the F pad, e.g. "+1234567" gives "0791214365F7". Empty or whitespace input
            // returns ERR_PHONE_NUM, and null throws.
            string strPhoneNmb = string.Empty;

            // Check for null
            sPhoneNumber = sPhoneNumber.Trim();
            if( string.IsNullOrEmpty( sPhoneNumber ) )
                return ERR_PHONE_NUM;

            // Determine international '+' presence
            if( sPhoneNumber.IndexOf( "+" ) >= 0 ) {
                strPhoneNmb = "91";
                sPhoneNumber = sPhoneNumber.Replace( "+", string.Empty );
            } else
                strPhoneNmb = "81";

            // write the length already now
            strPhoneNmb = string.Format( "{0:X2}", sPhoneNumber.Length ) + strPhoneNmb;

            // Pad phone number on odd length
            if( ( sPhoneNumber.Length % 2 ) == 1 ) {
                sPhoneNumber += "F";
            }

            // Swap it
            for( int i = 0; i < sPhoneNumber.Length; i += 2 ) {
                strPhoneNmb += Swap( sPhoneNumber.Substring( i, 2 ) );
            }

            return strPhoneNmb;
        }

        /// <summary>
        /// Convert an integer to Hex presentation in a string
        /// </summary>
        /// <param name="num">integer to convert</param>
        /// <param name="hexLen">length of output</param>
        /// <returns></returns>
        private string DecimalToHex( int num, int hexLen ) {
            int tmpValue = 0;
            string hex = string.Empty;
            string tmp;
            int i;

            for( i = 0; i < hexLen; i++ ) {
                tmpValue = num % 16;
                if( tmpValue < 10 ) {
                    tmp = (( char )( '0' + tmpValue )).ToString( );
                } else {
                    tmp = (( char )( 'A' + tmpValue - 10 )).ToString( );
                }

                hex = tmp + hex;
                num = num / 16;
            }

            return hex;
        }

        //*********************************************************
        // Function: GetMessageLen
        // Purpose: Get the message length in the PDU string
        // Restrictions: none
        // Arguments:
        // [IN] pdu: PDU string
        // [IN] lUseSMSC: indicate whether the service center is included in the PDU string
        // Return: number of bytes in the message
        //*********************************************************
        /// <summary>
        /// Get the message length in the PDU string.
        /// </summary>
        /// <param name="sPDU">PDU string.</param>
        /// <param name="lUseSMSC">Indicates whether the service center is included</param>
        /// <returns>Number of bytes in the message.</returns>
        public int GetMessageLen( string sPDU, bool lUseSMSC ) {
            // Without a service centre prefix the whole string counts. With one, its first octet
            // gives the number of octets that follow it, so that many plus the length octet itself
            // are subtracted. For example, "0591214365F7" plus 20 octets is 26 octets, and 26 - 1
            // - 5 = 20.
            if( !lUseSMSC ) {
                return sPDU.Length / 2;
            }

            int len = HexToDecimal( sPDU.Substring( 0, 2 ) );
            return sPDU.Length / 2 - 1 - len;
        }

        //*********************************************************
        // Function: IsMessage7BitCompatible
        // Purpose: Check if the message is 7bit compatible
        // Restrictions: none
        // Arguments:
        // [IN] message: The message to check
        // [OUT] gsmLength: number of GSM encoded characters in the message
        // Return: false if the message is unicode 
        //*********************************************************
        public bool IsMessage7BitCompatible( string message, out int gsmLength ) {
            // The ASCII round trip rejects any character above 0x7F, including table characters
            // such as 'é'. gsmLength counts septets with extension characters counted twice, e.g.
            // "a{b" gives 4. When false is returned, it equals message.Length.
            gsmLength = message.Length;

            // Encode the text into ascii bytes; as the string is unicode
            // we need to check if the values are actually in this range.
            byte[] ascii = System.Text.Encoding.ASCII.GetBytes( message );

            // Conver the bytes into unicode string
            if( System.Text.Encoding.ASCII.GetString( ascii ) != message ) {
                return false;
            }

            foreach( byte c in ascii ) {
                int unicodeValue = GetGSMCode( c );
                if( unicodeValue <= 0 && c != '@' ) {
                    gsmLength = message.Length;
                    return false;
                }

                // Add 1 for every extended char
                if( unicodeValue >= 0x80 ) {
                    gsmLength++;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the resulting 7 bit message length in GSM characters
        /// </summary>
        /// <param name="message">Text message.</param>
        /// <returns></returns>
        private byte Get7BitMessageLength( string message ) {
            // Septet count with extension characters counted twice. Each character is looked up by
            // its low byte, and the byte result wraps above 255.
            byte length = 0;

            for( int i = 0; i < message.Length; i++ ) {
                char c = message[ i ];
                length++;

                // Add 1 for every extended char
                if( GetGSMCode( (byte)c ) > 128 ) {
                    length++;
                }
            }

            return length;
        }

        // Purpose: Get proper sized message portion from the input message
        // Restrictions: none
        // Arguments:
        // [IN] message: message 
        // [IN] offset: the offset from where to start getting a new string.
        // [IN] maxPartSize: the max message size that can be sent per multipart
        // [IN] charSet: the character set of the message
        // Return: the message portion to send
        public string GetMessageToSend( string message, int offset, int maxPartSize, byte charSet ) {
            // Takes characters from offset until maxPartSize units are used; for 7-bit text each
            // extension character counts as two. A character that would pass the limit is left
            // out, so the number of characters consumed is the returned length. For example, max 5
            // with "abcd{" gives "abcd". count is a byte, so maxPartSize must stay below 256.
            byte count = 0;
            string toSend = string.Empty;

            while( offset < message.Length && count < maxPartSize ) {
                char c = message[ offset ];
                offset++;
                count++;

                // Add 1 for every extended char
                if( charSet == SmsCommon.TP_DCS_CHAR_SET_7BIT_TEXT &&
                    GetGSMCode( (byte)c ) > 128 ) {
                    count++;
                }
                if( count <= maxPartSize ) {
                    toSend += c.ToString();
                }
            }

            return toSend;
        }
    }
}
