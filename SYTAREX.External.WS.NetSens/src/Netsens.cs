/*
 * Maps a netsens XML response onto plain classes for XmlSerializer. The root Netsens carries
 * error, code, message and date-range attributes plus one station. The station holds units, and
 * each unit holds sensors directly and also per-day groups of sensors. Each sensor holds its
 * readings. Every attribute is kept as a string, so callers must parse dates, times and values
 * themselves.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SYTAREX.External.WS.NetSens
{
    /// <summary>
    /// As a nested type, its element name comes from the owning property's XmlElement attribute, so
    /// the XmlRoot name here applies only when Misura is serialized on its own.
    /// </summary>
    [XmlRoot(ElementName = "sensore")]
    public class Misura
    {

        [XmlAttribute(AttributeName = "data")]
        public string Data { get; set; }
        [XmlAttribute(AttributeName = "ora")]
        public string Ora { get; set; }
        [XmlAttribute(AttributeName = "valore")]
        public string Valore { get; set; }
    }

    [XmlRoot(ElementName = "sensore")]
    public class Sensore
    {

        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "nome")]
        public string Nome { get; set; }
        [XmlAttribute(AttributeName = "unita")]
        public string Unita { get; set; }
        /// <summary>
        /// Because this is a List marked XmlElement, each misura child appears directly inside
        /// sensore with no wrapper element, and the serializer adds one Misura per element.
        /// </summary>
        [XmlElement(ElementName = "misura")]
        public List<Misura> Misura { get; set; }
        [XmlAttribute(AttributeName = "media")]
        public string Media { get; set; }
        [XmlAttribute(AttributeName = "massima")]
        public string Massima { get; set; }
        [XmlAttribute(AttributeName = "ora_massima")]
        public string Ora_massima { get; set; }
        [XmlAttribute(AttributeName = "minima")]
        public string Minima { get; set; }
        [XmlAttribute(AttributeName = "ora_minima")]
        public string Ora_minima { get; set; }
        [XmlAttribute(AttributeName = "cumulato")]
        public string Cumulato { get; set; }
    }

    [XmlRoot(ElementName = "unita")]
    public class Unita
    {

        [XmlElement(ElementName = "sensore")]
        public List<Sensore> Sensore { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "nome")]
        public string Nome { get; set; }
        /// <summary>
        /// A unit can carry sensors both directly and grouped under giorno elements, each giorno
        /// tagged with its date.
        /// </summary>
        [XmlElement(ElementName = "giorno")]
        public List<Giorno> Giorno { get; set; }
    }

    [XmlRoot(ElementName = "giorno")]
    public class Giorno
    {

        [XmlElement(ElementName = "sensore")]
        public List<Sensore> Sensore { get; set; }
        [XmlAttribute(AttributeName = "data")]
        public string Data { get; set; }
    }

    [XmlRoot(ElementName = "stazione")]
    public class Stazione
    {

        [XmlElement(ElementName = "unita")]
        public List<Unita> Unita { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "stato")]
        public string Stato { get; set; }
    }

    [XmlRoot(ElementName = "netsens")]
    public class Netsens
    {

        /// <summary>
        /// Declared as a single object, so this maps one stazione element.
        /// </summary>
        [XmlElement(ElementName = "stazione")]
        public Stazione Stazione { get; set; }
        [XmlAttribute(AttributeName = "errore")]
        public string Errore { get; set; }
        [XmlAttribute(AttributeName = "codice")]
        public string Codice { get; set; }
        [XmlAttribute(AttributeName = "messaggio")]
        public string Messaggio { get; set; }
        [XmlAttribute(AttributeName = "data_inizio")]
        public string Data_inizio { get; set; }
        [XmlAttribute(AttributeName = "data_fine")]
        public string Data_fine { get; set; }
    }

}
