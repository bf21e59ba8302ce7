/*
 * Turns stored message records into display text and supplies the element-type choices shown with
 * them. Message text comes from the SytarexDictionary resources under a key built from the
 * two-digit message type, with the %et% and %en% tokens replaced by the element type and element
 * name. SetImages stores five icons, GetAvailableElementTypesList builds them into a list once and
 * caches it, and FillAvailableElementTypes hands that one list to each message. SetImages must run
 * before the first GetAvailableElementTypesList call, or the cached entries get null icons.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using SYTAREX.Resources;
using System.Globalization;

namespace SYTAREX.Application
{
    public class WDMessageBL
    {
       

        public enum FilterId
        {
            NotRead = 1,
            Failure = 2

        }

        /// <summary>
        /// Field numbers run 1 to 8, then 30–32 for the update and time fields.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Id = 1,
            StartTime = 2,
            AckTime = 3,
            MessageType = 4,
            ElementId = 5,
            ElementTypeId = 6,
            Data = 7,
            UserId = 8,
            LastUpdate = 30,
            TimeStamp = 31,
            LastSample = 32,

        }

        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate" };
        public static string[] RuntimeProperties = { "LastUpdate" };

        /// <summary>
        /// Looks up the text under "WDMessage_Message" plus MessageType in the given culture. If
        /// the lookup throws or finds no text, it uses the unknown-message text instead.
        /// </summary>
        public static string GetMessageText(WDMessage msg, CultureInfo culture)
        {
            string txt;
            try
            {
                // The number is padded to two digits here, as in FillMessageTexts, so type 3
                // gives key "WDMessage_Message03".
                txt = SytarexDictionary.ResourceManager.GetString("WDMessage_Message" + msg.MessageType.ToString("00"), culture);
            }
            catch (Exception)
            {
                txt = SytarexDictionary.ResourceManager.GetString("WDMessage_UnknownMessage", culture);
            }

            // A missing key gives null rather than an exception, so this check, not the catch
            // block, handles an unknown message type.
            if (txt == null)
            {
                txt = SytarexDictionary.ResourceManager.GetString("WDMessage_UnknownMessage", culture);
            }

            txt.Contains("%");

            return txt;
        }

        /// <summary>
        /// These icons are set only through SetImages and stay null until then.
        /// </summary>
        private static byte[] imgWaterAssoc;
        private static byte[] imgWaterSource;
        private static byte[] imgDistNode;
        private static byte[] imgConsumerPoint;
        private static byte[] imgValve;

        /// <summary>
        /// Later calls replace these fields but do not rebuild a list that
        /// GetAvailableElementTypesList has already cached, so that list keeps the icons set when
        /// it was built.
        /// </summary>
        public static void SetImages(byte[] imgWaterAssoc, byte[] imgWaterSource, byte[] imgDistNode, byte[] imgConsumerPoint, byte[] imgValve)
        {
            WDMessageBL.imgWaterAssoc = imgWaterAssoc;
            WDMessageBL.imgWaterSource = imgWaterSource;
            WDMessageBL.imgDistNode = imgDistNode;
            WDMessageBL.imgConsumerPoint = imgConsumerPoint;
            WDMessageBL.imgValve = imgValve;
        }

        /// <summary>
        /// Stays null until the first GetAvailableElementTypesList call, which fills it once and
        /// returns that same instance on every call.
        /// </summary>
        private static List<object> availableElementTypes = null;
        /// <summary>
        /// Builds six entries keyed by IccEntityType value, reading their texts from
        /// SytarexDictionary only at build time. The request and valve entries share the valve
        /// icon.
        /// </summary>
        public static List<object> GetAvailableElementTypesList()
        {
            if (availableElementTypes == null)
            {
                availableElementTypes = new List<object>();
                availableElementTypes.Add(new LookupData(imgWaterAssoc, (int)IccEntityType.WDWaterAssoc, SytarexDictionary.MainMenu_WDWaterAssoc, string.Empty));
                availableElementTypes.Add(new LookupData(imgWaterSource, (int)IccEntityType.WDWaterSource, SytarexDictionary.MainMenu_WDWaterSources, string.Empty));
                availableElementTypes.Add(new LookupData(imgDistNode, (int)IccEntityType.WDDistNode, SytarexDictionary.MainMenu_WDDistNodes, string.Empty));
                availableElementTypes.Add(new LookupData(imgConsumerPoint, (int)IccEntityType.WDConsumerPoint, SytarexDictionary.MainMenu_WDConsumerPoints, string.Empty));
                availableElementTypes.Add(new LookupData(imgValve, (int)IccEntityType.WDRequest, SytarexDictionary.WDRequest, string.Empty));
                availableElementTypes.Add(new LookupData(imgValve, (int)IccEntityType.DigitalOutput, SytarexDictionary.Valve, string.Empty));
            }

            return availableElementTypes;
        }

        /// <summary>
        /// Every message gets the same list instance, not a copy, so a change to the list shows in
        /// all of them.
        /// </summary>
        public static void FillAvailableElementTypes(List<WDMessage> messages, List<object> list)
        {
            foreach (var message in messages)
            {
                message.AvailableElementType = list;
            }
        }

        /// <summary>
        /// Unlike GetMessageText, this uses the current culture and has no unknown-message
        /// fallback. It fills the display fields of each message in place.
        /// </summary>
        public static void FillMessageTexts(List<WDMessage> messages)
        {
            foreach (var message in messages)
            {
                // A null or zero Element skips this block and leaves ElementTypeName as it was.
                if (message.Element.GetValueOrDefault() != 0)
                {
                    switch ((IccEntityType)(message.ElementType.GetValueOrDefault()))
                    {
                        case IccEntityType.WDConsumerPoint:
                            message.ElementTypeName = SytarexDictionary.WDConsumerPointDef_Header;
                            break;
                        case IccEntityType.WDDistNode:
                            message.ElementTypeName = SytarexDictionary.WDDistNodeDef_Header;
                            break;
                        case IccEntityType.WDWaterSource:
                            message.ElementTypeName = SytarexDictionary.WDWaterSourceDef_Header;
                            break;
                        case IccEntityType.WDWaterAssoc:
                            message.ElementTypeName = SytarexDictionary.WDWaterAssocDef_Header;
                            break;
                        case IccEntityType.WDRequest:
                            message.ElementTypeName = SytarexDictionary.WDRequest;
                            break;
                        // Any other type, DigitalOutput included, gets an empty type name.
                        default:
                            message.ElementTypeName = string.Empty;
                            break;
                    }
                }

                if (message.ElementName == null)
                {
                    message.ElementName = string.Empty;
                }

                // Types 1 to 5 use resource text. For example, type 2 reads "WDMessage_Message02",
                // then %et% and %en% are replaced by the element type name and the element name.
                if (message.MessageType > 0 && message.MessageType <= 5)
                {
                    message.MessageTypeStr = SytarexDictionary.ResourceManager.GetString("WDMessage_Message" + message.MessageType.ToString("00"), System.Globalization.CultureInfo.CurrentCulture);
                    message.MessageTypeStr = message.MessageTypeStr.Replace("%et%", message.ElementTypeName);
                    message.MessageTypeStr = message.MessageTypeStr.Replace("%en%", message.ElementName);
                }

                // Type 0 shows the message's own Data. Types outside 0–5 keep whatever
                // MessageTypeStr they already held.
                if(message.MessageType == 0)
                {
                    message.MessageTypeStr = message.Data;
                }

                if(message.MessageTypeStr == null)
                {
                    message.MessageTypeStr = string.Empty;
                }

                message.LocalStartTime = message.StartTime.FromUTC();
            }
        }

       

    }

}
