using System.Linq;

namespace SYTAREX.SMS {   
    /// <summary>
    /// This class contains necessary values when encoding
    /// and decoding the PDU messages.
    /// </summary>
    public class SmsCommon {
        /// <summary>
        /// TP Data Coding Scheme: Uncompressed text
        /// Flag indicating an uncompressed text message for GSM 03.38 alphabet
        /// </summary>
        public const byte TP_DCS_TEXT_UNCOMPRESS = 0x00;

        /// <summary>
        /// TP Data Coding Scheme: Compressed text
        /// </summary>
        public const byte  TP_DCS_TEXT_COMPRESS = 0x20;

        /// <summary>
        /// TP Data Coding Scheme: General coding and class indication.
        /// Set to this value to use normal message waiting indication.
        /// </summary>
        public const byte TP_DCS_GENERAL_CODING_CLASS = 0x00;

        /// <summary>
        /// TP Data Coding Scheme: Message waiting indication
        /// </summary>
        public const byte TP_DCS_MESSAGE_WAITING_CLASS = 0x30;

        /// <summary>
        /// TP Data Coding Scheme: Coding message class.
        /// Set to this value to specify the message class.
        /// </summary>
        public const byte TP_DCS_CODING_MESSAGE_CLASS = 0xF0;

        /// <summary>
        /// TP Data Coding Scheme: Message contains messages of various classes.
        /// </summary>
        public const byte TP_DCS_MESSAGE_HAS_MSG_CLASS = 0x10;

        /// <summary>
        /// TP Data Coding Scheme: Message class has no message.
        /// </summary>
        public const byte TP_DCS_MESSAGE_HAS_NO_MSG_CLASS = 0x00;

        /// <summary>
        /// TP Data Coding Scheme: Class 0 (no filtering)
        /// SMS is displayed immediately without delay.
        /// </summary>
        public const byte TP_DCS_MSG_CLASS_0 = 0x00;

        /// <summary>
        /// TP Data Coding Scheme: Class 1 (ME-specific)
        /// SMS is stored in the message waiting queue.
        /// </summary>
        public const byte TP_DCS_MSG_CLASS_1_ME_SPECIFIC = 0x01;

        /// <summary>
        /// TP Data Coding Scheme: Class 2 (SIM-specific)
        /// SMS is stored in the SIM. 
        /// </summary>
        public const byte TP_DCS_MSG_CLASS_2_SIM_SPECIFIC = 0x02;

        /// <summary>
        /// TP Data Coding Scheme: Class 3 (TE-Specific)
        /// SMS is stored and ACK is sent back while waiting for.
        /// command from the Terminal.
        /// </summary>
        public const byte TP_DCS_MSG_CLASS_3_TE_SPECIFIC = 0x03;

        /// <summary>
        /// TP Data Coding Scheme: 7Bit codes
        /// The message payload will be encoded
        /// using GSM 7Bit codes.
        /// </summary>
        public const byte TP_DCS_CHAR_SET_7BIT_TEXT = 0x00;

        /// <summary>
        /// TP Data Coding Scheme: 8Bit codes
        /// The message payload will be encoded
        /// using 8Bit codes
        /// </summary>
        public const byte TP_DCS_CHAR_SET_8BIT_DATA = 0x04;

        /// <summary>
        /// TP Data Coding Scheme: 16Bit
        /// The message payload will be encoded
        /// using 16Bit codes.
        /// </summary>
        public const byte TP_DCS_CHAR_SET_16BIT_UCSS2 = 0x08;

        /// <summary>
        /// TP Data Coding Scheme: Reserved.
        /// </summary>
        public const byte TP_DCS_CHAR_SET_RESERVED = 0x0C;

        /// <summary>
        /// TP User Data Length: Unknown
        /// Flag set to unknown.
        /// </summary>
        public const int TP_UDL_UNKNOWN = -1;

        /// <summary>
        /// Flag indicating a status OK.
        /// </summary>
        public const int S_OK = 0;

        /// <summary>
        /// Flag indicating an ERROR.
        /// </summary>
        public const int S_ERROR = 1;
    }
}
