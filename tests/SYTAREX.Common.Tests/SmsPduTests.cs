/*
 * Round-trips SMS text through PDU. Encode builds a SUBMIT hex string, AsDelivered rewrites it
 * into a DELIVER string, and Decode reads that back into an SmsMessage. The tests cover packed
 * 7-bit text, extension characters that cost two septets, UCS2 text with and without an SMSC, the
 * 7-bit compatibility check, splitting long text into parts and the concatenation header.
 */
using SYTAREX.SMS;
using Xunit;

namespace SYTAREX.Common.Tests
{
    public class SmsPduTests
    {
        private const string Phone = "+1234567";
        private const string PhonePdu = "0791214365F7";
        private const string Timestamp = "42103121000000"; // 2024-01-13 12:00:00, semi-octets swapped

        // Encode writes an SMS-SUBMIT; a received SMS-DELIVER carries the same coding scheme and
        // user data after the sender, protocol id and timestamp.
        private static string AsDelivered(string submitPdu, string sca = "00")
        {
            // SUBMIT: SCA, first octet, message reference, destination, PID, DCS, UDL + UD.
            string afterAddress = submitPdu.Substring(sca.Length + 4 + PhonePdu.Length);
            // Trace with the empty SCA "00": the SCA, first octet and message reference take 2 + 4
            // characters, and the destination is assumed to be as long as PhonePdu, so
            // afterAddress begins with PID, then DCS. The result has first octet 04, PhonePdu as
            // sender, PID 00, the copied DCS, the timestamp, then the user data length and data
            // unchanged.
            return sca + "04" + PhonePdu + "00" + afterAddress.Substring(2, 2) + Timestamp + afterAddress.Substring(4);
        }

        [Fact]
        public void SevenBitTextEncodesPackedAndDecodesBack()
        {
            var pdu = new PDU();
            string encoded;
            Assert.Equal(SmsCommon.S_OK, pdu.Encode("hellohello", Phone, SmsCommon.TP_DCS_CHAR_SET_7BIT_TEXT, "", false, 0, 0, 0, out encoded));
            // The expected string has an empty SCA, first octet 01, reference 00, the destination,
            // PID and DCS 00, then 0A for ten septets.
            Assert.Equal("00" + "01" + "00" + PhonePdu + "00" + "00" + "0A" + "E8329BFD4697D9EC37", encoded);

            var message = new SmsMessage();
            // Substring(2) drops the empty SCA octet; the UCS2 test below hands Decode the whole
            // PDU, SCA included, only after setting UseSMSC.
            Assert.Equal(SmsCommon.S_OK, pdu.Decode(AsDelivered(encoded).Substring(2), ref message));
            Assert.Equal("hellohello", message.Message);
            Assert.Equal(Phone, message.PhoneNumber);
            Assert.Equal(new System.DateTime(2024, 1, 13, 12, 0, 0), message.Time);
        }

        [Fact]
        public void ExtensionCharactersTakeTwoSeptetsAndDecodeToThemselves()
        {
            var pdu = new PDU();
            string encoded;
            // Offset 22 skips SCA, first octet and reference (2 characters each), the 12
            // characters of the destination, then PID and DCS, so the octet read below is the user
            // data length.
            pdu.Encode("a{b]", Phone, SmsCommon.TP_DCS_CHAR_SET_7BIT_TEXT, "", false, 0, 0, 0, out encoded);
            // a, ESC 28, b, ESC 3E: six septets.
            Assert.Equal("06", encoded.Substring(22, 2));

            var message = new SmsMessage();
            Assert.Equal(SmsCommon.S_OK, pdu.Decode(AsDelivered(encoded).Substring(2), ref message));
            Assert.Equal("a{b]", message.Message);

            int gsmLength;
            Assert.True(pdu.IsMessage7BitCompatible("a{b]", out gsmLength));
            Assert.Equal(6, gsmLength);
            // Cyrillic text has no 7-bit mapping, so the check fails.
            Assert.False(pdu.IsMessage7BitCompatible("Привет", out gsmLength));
        }

        [Fact]
        public void Ucs2TextEncodesTwoOctetsPerCharacterAndDecodesBack()
        {
            var pdu = new PDU();
            string encoded;
            pdu.Encode("Привет", Phone, SmsCommon.TP_DCS_CHAR_SET_16BIT_UCSS2, "+4412", false, 0, 0, 0, out encoded);
            // The SMSC passed to Encode becomes the leading SCA field, and 0C means 12 octets: six
            // characters of two octets each.
            Assert.Equal("03914421" + "01" + "00" + PhonePdu + "00" + "08" + "0C" + "041F04400438043204350442", encoded);

            var message = new SmsMessage { UseSMSC = true };
            // With UseSMSC set, the whole PDU goes to Decode, and the SMSC number comes back.
            Assert.Equal(SmsCommon.S_OK, pdu.Decode(AsDelivered(encoded, "03914421"), ref message));
            Assert.Equal("+4412", message.SMSC);
            Assert.Equal("Привет", message.Message);
            Assert.Equal(SmsCommon.TP_DCS_CHAR_SET_16BIT_UCSS2, message.CharSet);
        }

        [Fact]
        public void Ucs2TextWithOuterSpacesDecodesWhole()
        {
            var pdu = new PDU();
            string encoded;
            pdu.Encode(" Привет ", Phone, SmsCommon.TP_DCS_CHAR_SET_16BIT_UCSS2, "", false, 0, 0, 0, out encoded);

            var message = new SmsMessage();
            Assert.Equal(SmsCommon.S_OK, pdu.Decode(AsDelivered(encoded).Substring(2), ref message));
            // The leading and trailing spaces must survive decoding.
            Assert.Equal(" Привет ", message.Message);
        }

        [Fact]
        public void TextWithAnAtSignIsSevenBitCompatible()
        {
            var pdu = new PDU();
            int gsmLength;
            Assert.True(pdu.IsMessage7BitCompatible("pump@field 3", out gsmLength));
            // '@' takes one septet, so twelve characters give a length of 12.
            Assert.Equal(12, gsmLength);
        }

        [Fact]
        public void TooLongTextIsSentInPartsWithAConcatenationHeader()
        {
            var pdu = new PDU();
            // The text is 152 x, one brace and 10 y: 163 characters but 164 septets.
            string text = new string('x', 152) + "{" + new string('y', 10);

            // 153 septets fit a part beside the header; '{' needs two, so it moves to part two.
            string first = pdu.GetMessageToSend(text, 0, 153, SmsCommon.TP_DCS_CHAR_SET_7BIT_TEXT);
            Assert.Equal(new string('x', 152), first);
            string second = pdu.GetMessageToSend(text, first.Length, 153, SmsCommon.TP_DCS_CHAR_SET_7BIT_TEXT);
            Assert.Equal("{" + new string('y', 10), second);
            // With a limit of 5, abcd takes four septets and the brace would need two more, so the
            // brace is left for the next part.
            Assert.Equal("abcd", pdu.GetMessageToSend("abcd{", 0, 5, SmsCommon.TP_DCS_CHAR_SET_7BIT_TEXT));

            string encoded;
            pdu.Encode("hi", Phone, SmsCommon.TP_DCS_CHAR_SET_7BIT_TEXT, "", true, 7, 2, 3, out encoded);
            // First octet 41 (user data header), length 2 + 7 septets, header ref 07 of 3 parts,
            // part 2, then the text after one fill bit.
            Assert.Equal("00" + "41" + "00" + PhonePdu + "00" + "00" + "09" + "050003070302" + "D069", encoded);

            pdu.Encode("Ab", Phone, SmsCommon.TP_DCS_CHAR_SET_16BIT_UCSS2, "", true, 7, 1, 2, out encoded);
            // UDL 0A counts the six header octets plus four text octets for two UCS2 characters;
            // Substring(22) skips the fields up to DCS.
            Assert.Equal("0A" + "050003070201" + "00410062", encoded.Substring(22));
        }
    }
}
