/*
 * XmlSerializer mapping for a nested station report. The netsens root carries error and date-range
 * attributes and one stazione, which holds unita elements. Each unita lists sensore elements both
 * directly and inside giorno groups, and each sensore holds misura readings plus summary
 * attributes. Every attribute, including timestamps and numbers, maps to a string, so parsing is
 * left to the caller. Repeated children map to List properties marked XmlElement, so they sit
 * directly under their parent with no wrapper element.
 */
namespace SYTAREX.External.WS.AgrarMeteorologie
{
  using System.Collections.Generic;
  using System.Xml.Serialization;
  
  /// <summary>
  /// The XmlRoot name applies only when Sensore is the document root. When it is nested in Unita or
  /// Giorno, the parent's XmlElement name is used instead.
  /// </summary>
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
    /// Repeated misura children fill this list in document order.
    /// </summary>
    [XmlElement(ElementName = "misura")]
    public List<Misura> Misura { get; set; }

    
    /// <summary>
    /// Summary attributes for the sensor. Any attribute missing from the element leaves its
    /// property null.
    /// </summary>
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
  
  [XmlRoot(ElementName = "misura")]
  public class Misura
  {
    [XmlAttribute(AttributeName = "timestamp")]
    public string Timestamp { get; set; }
    
    /// <summary>
    /// Each reading keeps both its timestamp and its data_ora text, unparsed.
    /// </summary>
    [XmlAttribute(AttributeName = "data_ora")]
    public string Data_ora { get; set; }
    [XmlAttribute(AttributeName = "valore")]
    public string Valore { get; set; }
  }
  
  [XmlRoot(ElementName = "stazione")]
  public class Stazione
  {
    [XmlElement(ElementName = "unita")]
    public List<Unita> Unita { get; set; }
    [XmlAttribute(AttributeName = "id")]
    public string Id { get; set; }
    [XmlAttribute(AttributeName = "nome")]
    public string Nome { get; set; }
  }
  
  [XmlRoot(ElementName = "netsens")]
  public class Netsens
  {
    /// <summary>
    /// Maps a single stazione, not a list.
    /// </summary>
    [XmlElement(ElementName = "stazione")]
    public Stazione Stazione { get; set; }
    
    /// <summary>
    /// The error fields and the date range are attributes on the root. Any that are absent stay
    /// null.
    /// </summary>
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
