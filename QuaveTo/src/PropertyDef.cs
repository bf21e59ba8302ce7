namespace QuaveTo {
   using System.Xml; 
   /// <summary>
   /// One OPC item property. The constructor does not set dataType, so it stays null unless
   /// assigned.
   /// </summary>
   public class PropertyDef {
        public int id;                  // id of the property
        public string name;             // localized property name    
        public XmlQualifiedName dataType;  // item value data type   
        public string descr;            // localized description of the property
        public object val;              // value of the property
        public PropertyDef(int ID, string Name, string Descr, object Val) {
            id = ID;
            name = Name;
            descr = Descr;
            val = Val;
        }
    }
}
