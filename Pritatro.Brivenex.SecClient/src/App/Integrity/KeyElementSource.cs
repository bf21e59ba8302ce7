/*
 * Supplies a signed payload from the current session's MDLC key collection. SourceTimestamp is
 * that collection's last change, and SourceData is the session's key identifier bytes.
 * BuildSourceXml describes every key in a KeyFactory element with the two grace times. It places
 * that element under Data, after the signature element produced by the base class.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Pritatro.Brivenex.SecClient;
using Pritatro.Brivenex.TboxCommon.Security;

namespace App.Integrity
{
    internal sealed class KeyElementSource : SignedPayloadBase
    {
        public override DateTime SourceTimestamp
        {
            get { return SecurityProvider.CurrentSession.Keys[StsKeyType.MDLC].LastModified; }
        }

        public override byte[] SourceData
        {
            // Casts the session to SecSession, so a session of any other type throws
            // InvalidCastException here.
            get { return ((SecSession)SecurityProvider.CurrentSession).GetKeysUid(); }
        }

        protected override XElement BuildSourceXml()
        {
            IKeyCollection keys = SecurityProvider.CurrentSession.Keys[StsKeyType.MDLC];

            XElement keyFactory = new XElement(NetIvesServices.KeyFactory,
                                                            new object[]
                                                            {
                                new XAttribute("version", 0),
                                                                new XElement(NetIvesServices.KeyFactory_TxGracetime, keys.TxGracetime),
                                                                new XElement(NetIvesServices.KeyFactory_Gracetime, keys.Gracetime),
                                                                keys.OrderBy(key => key.Expiration)
                                                                    .Select((key, index) => new XElement(NetIvesServices.Key,
                                                                        new object[]
                                                                        {
                                                                            new XAttribute(NetIvesServices.Key_Index, index + 1),
                                                                            new XElement(NetIvesServices.Key_Expiration, Utils.ToTimeT(key.Expiration)),
                                                                            new XElement(NetIvesServices.Key_Value, Utils.ToHexString(key.Value)),
                                                                            new XElement(NetIvesServices.Key_IV, Utils.ToHexString(key.IV)),
                                                                            new XElement(NetIvesServices.Key_ValueLength, key.Value.Length),
                                                                            new XElement(NetIvesServices.Key_IVLength, key.IV.Length),
                                                                            new XElement(NetIvesServices.Key_Package, (int)key.Package),
                                                                            new XElement(NetIvesServices.Key_Algorithm, (int)key.Algorithm)
                                                                        }))
                                                            }
                                );
            // The signature element comes first and keyFactory second among Data's children.
            return new XElement(NetIvesServices.Data, BuildSignatureElement(), keyFactory);
        }
    }
}
