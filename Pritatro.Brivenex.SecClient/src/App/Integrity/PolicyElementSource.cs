using System;
using System.Linq;
using System.Xml.Linq;
using Pritatro.Brivenex.TboxCommon.Security;

namespace App.Integrity
{
    /// <summary>
    /// Supplies the signed policy file for the units: every parameter the units use, with its
    /// value or else its default; true and false are written as 1 and 0.
    /// </summary>
    internal sealed class PolicyElementSource : SignedPayloadBase
    {
        private readonly SecSession session;

        public PolicyElementSource(SecSession session)
        {
            this.session = session;
        }

        public override DateTime SourceTimestamp
        {
            get { return session.GetPolicyLastModified(Usage.Rtu); }
        }

        public override byte[] SourceData
        {
            get { return session.GetPolicyUid(); }
        }

        protected override XElement BuildSourceXml()
        {
            return new XElement(NetIvesServices.Data, BuildSignatureElement(),
                new XElement(PolicyTags.MAIN_SECTION,
                    new XElement(PolicyTags.HEADER, new XElement(PolicyTags.VERSION, 1)),
                    session.Policy.Where(p => p.Usage.HasFlag(Usage.Rtu)).Select(p =>
                    {
                        object value = p.Value ?? p.DefaultValue;
                        return new XElement("param", new XAttribute("name", p.Name),
                            value is bool ? ((bool)value ? 1 : 0) : value);
                    })));
        }
    }
}
