namespace SYTAREX.Common
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.Web.Script.Serialization;
    using System.Xml.Serialization;

    using Newtonsoft.Json.Linq;

    /// <summary>
    /// XML helper class
    /// </summary>
    public class XmlHelper
    {
        #region DataContractXmlSerializer XML

        /// <summary>
        /// Serializes to XML.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        public static string SerializeToXML(object o)
        {
            // Shortcut with no extra known types; a null object gives an empty string.
            return SerializeToXML(o, null);
        }

        /// <summary>
        /// Serializes to XML.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="knownTypes">The known types.</param>
        /// <returns></returns>
        public static string SerializeToXML(object o, List<Type> knownTypes)
        {
            // Null input gives an empty string, not an exception, so callers cannot tell null from
            // an empty result.
            if (o == null)
            {
                return string.Empty;
            }

            var s = string.Empty;

            // DataContractSerializer needs a non-null list, so null means no extra types.
            if (knownTypes == null)
                knownTypes = new List<Type>();

            // Serialization errors are not caught here; they reach the caller.
            using (var memStream = new MemoryStream())
            {
                //serialize we need to specified each time
                DataContractSerializer serializer = new DataContractSerializer(o.GetType(), knownTypes);
                // The contract comes from the runtime type of o, not the declared type, so derived
                // instances serialize as themselves.
                serializer.WriteObject(memStream, o);

                // convert stream to string
                memStream.Flush();
                // The write leaves the position at the end; rewind so the reader sees the whole
                // document.
                memStream.Seek(0, SeekOrigin.Begin);
                // The reader assumes UTF-8, the default encoding of DataContractSerializer's
                // writer.
                using (var reader = new StreamReader(memStream))
                {
                    s = reader.ReadToEnd();
                    reader.Close();
                }

                memStream.Close();
            }

            return s;
        }

        /// <summary>
        /// Deserializes from XML.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        public static T DeserializeFromXML<T>(string xml) where T : class
        {
            return DeserializeFromXML<T>(xml, null);
        }

        /// <summary>
        /// Deserializes from XML.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml">The XML.</param>
        /// <param name="knownTypes">The known types.</param>
        /// <returns></returns>
        public static T DeserializeFromXML<T>(string xml, List<Type> knownTypes) where T : class
        {
            // Null or empty text gives null without logging; other bad input is logged below.
            if (string.IsNullOrEmpty(xml))
            { 
                return default(T);
            }

            // The string is turned into UTF-8 bytes because ReadObject reads from a stream, not a
            // string.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(xml);
            T obj;

            if (knownTypes == null)
                knownTypes = new List<Type>();

            try{
                //deserialize xml into memory stream and get object
                using (MemoryStream memStream = new MemoryStream(bytes))
                {
                    // Any type that may appear polymorphically in the data must be listed in
                    // knownTypes, or reading fails and null is returned.
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T), knownTypes);

                    // deserialize from memStream
                    memStream.Seek(0, SeekOrigin.Begin);
                    obj = (T)serializer.ReadObject(memStream);

                    memStream.Close();
                }
            }
            catch(Exception ex)
            {
                // Failures are written to the temp-folder log and reported to the caller only as
                // null.
                Utilities.LogToTempFolder(ex.ToString());
                return default(T);
            }
                
            return obj;
        }

        #endregion

        #region Custom XML

        /// <summary>
        /// Deserializes the specified input.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static T Deserialize<T>(string input) where T : class
        {
            // This uses XmlSerializer, not DataContractSerializer, so it only reads XML written by
            // the XmlSerializer methods in this region.
            try
            {
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(T));

                // A null input makes the StringReader constructor throw; that is caught, logged
                // and turned into null.
                using (StringReader sr = new StringReader(input))
                {
                    return (T)ser.Deserialize(sr);
                }
            }
            catch (Exception ex)
            {
                Utilities.LogToTempFolder(ex.ToString());
                return default(T);
            }
                
        }

        /// <summary>
        /// To the XML.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static string ToXml(object obj)
        {
            // obj must not be null, since its runtime type picks the serializer; there is no null
            // guard here.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());
            StringBuilder builder = new StringBuilder();

            using (StringWriter writer = new StringWriter(builder))
            {
                // Serialize exceptions are not caught and go to the caller.
                serializer.Serialize(writer, obj);
                writer.Close();
            }

            return builder.ToString();
        }

        /// <summary>
        /// Froms the XML.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <returns></returns>
        public static object FromXml(string xml, Type objectType)
        {
            object o = null;

            // Constructing the serializer is outside the try, so an unusable objectType throws to
            // the caller instead of returning null.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(objectType);
            using (StringReader reader = new StringReader(xml))
            {
                try
                {
                    // On failure o stays null and the error is logged.
                    o = serializer.Deserialize(reader);
                }
                catch (Exception ex)
                {
                    Utilities.LogToTempFolder(ex.ToString());
                }
            }
                
            return o;
        }

        /// <summary>
        /// Froms the XML.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        public static T FromXml<T>(string xml) where T : class
        {
            // If the result is not a T, the "as" cast gives null, the same as a parse failure.
            return FromXml(xml, typeof(T)) as T;
        }

        #endregion

        #region DataContractJsonSerializer Json

        /// <summary>
        /// Serializes to json.
        /// </summary>
        /// <param name="o">The object.</param>
        /// <returns></returns>
        public static string SerializeToJson(object o)
        {
            // Shortcut with no extra known types; a null object gives an empty string.
            return SerializeToJson(o, null);
        }

        /// <summary>
        /// Serializes to json.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="knownTypes">The known types.</param>
        /// <returns></returns>
        public static string SerializeToJson(object o, List<Type> knownTypes)
        {
            if (o == null)
            {
                return string.Empty;
            }

            var s = string.Empty;

            if (knownTypes == null)
                knownTypes = new List<Type>();

            // Same steps as SerializeToXML, but DataContractJsonSerializer writes JSON.
            using (var memStream = new MemoryStream())
            {
                //serialize we need to specified each time
                var serializer = new DataContractJsonSerializer(o.GetType(), knownTypes);
                serializer.WriteObject(memStream, o);

                // convert stream to string
                memStream.Flush();
                // Rewind after writing so ReadToEnd returns the whole text.
                memStream.Seek(0, SeekOrigin.Begin);
                using (var reader = new StreamReader(memStream))
                {
                    s = reader.ReadToEnd();
                    reader.Close();
                }

                memStream.Close();
            }

            return s;
        }

        /// <summary>
        /// Deserializes from json.
        /// </summary>
        /// <typeparam name="T">The type to deserialize.</typeparam>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        public static T DeserializeFromJson<T>(string json) where T : class
        {
            return DeserializeFromJson<T>(json, null);
        }

        /// <summary>
        /// Deserializes from json.
        /// </summary>
        /// <typeparam name="T">The type to deserialize.</typeparam>
        /// <param name="json">The json.</param>
        /// <param name="knownTypes">The known types.</param>
        /// <returns></returns>
        public static T DeserializeFromJson<T>(string json, List<Type> knownTypes) where T : class
        {
            // Null or empty text gives null.
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
            T obj;

            if (knownTypes == null)
                knownTypes = new List<Type>();

            // Unlike the XML readers, a failure here is not logged; it only returns null.
            try{
                //deserialize json into memory stream and get object
                using (MemoryStream memStream = new MemoryStream(bytes))
                {
                    // The data-contract JSON format, including its date form, must match what
                    // SerializeToJson writes.
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T), knownTypes);

                    // deserialize from memStream
                    memStream.Seek(0, SeekOrigin.Begin);
                    obj = (T)serializer.ReadObject(memStream);

                    memStream.Close();
                }                      
            }
            catch
            {
                return default(T);
            }
                
            return obj;
        }

        #endregion

        #region JavaScript Json

        /// <summary>
        /// Serializes to java json.
        /// </summary>
        /// <param name="o">The object.</param>
        /// <returns></returns>
        public static string SerializeToJavaJson(object o)
        {
            // JavaScriptSerializer ignores data-contract attributes and uses public properties, so
            // its output can differ from SerializeToJson.
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(o);
        }

        /// <summary>
        /// Deserializes from java json.
        /// </summary>
        /// <typeparam name="T">The type to deserialize.</typeparam>
        /// <param name="json">The json.</param>
        /// <returns></returns>
        public static T DeserializeFromJavaJson<T>(string json) where T : class
        {
            // Whitespace-only text also gives null here, unlike DeserializeFromJson.
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }

            JavaScriptSerializer js = new JavaScriptSerializer();

            T obj = null;

            try
            {
                // Any parse or conversion error gives null without logging.
                obj = js.Deserialize<T>(json);
            }
            catch (Exception)
            {
                obj = default(T);
            }

            return obj;
        }

        #endregion

        #region Newtonsoft Json

        /// <summary>
        /// Serializes to Newtonsoft Json.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string SerializeToNewtonsoftJson(JObject o)
        {
            // A null JObject is passed through; the result comes from Json.NET, not from this
            // method.
            return Newtonsoft.Json.JsonConvert.SerializeObject(o);
        }

        public static JObject DeserializeFromNewtonsoftJson(string json)
        {
            // The literal "null" is rejected before parsing so a JSON null gives null, just as
            // blank text does.
            if (string.IsNullOrWhiteSpace(json) || json == "null")
            {
                return null;
            }

            try
            {
                // Input whose root is not a JSON object, such as an array, throws and gives null.
                JObject jobject = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(json);
                return jobject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Flattens one level of a JSON object into CLR values; blank or invalid JSON gives an
        /// empty dictionary, never null.
        /// </summary>
        public static Dictionary<string, object> DeserializeMapObject(string json)
        {
            var dict = new Dictionary<string, object>();
            var jobject = XmlHelper.DeserializeFromNewtonsoftJson(json);
            if (jobject == null)
            {
                return dict;
            }

            // Property names are unique within a JObject, so Add does not hit a duplicate key.
            foreach (var item in jobject.Properties())
            {
                string key = item.Name;
                JToken val = jobject.GetValue(key);

                // Token kinds not listed, such as Array, are left out of the result.
                switch (val.Type)
                {
                    case JTokenType.Boolean:
                        dict.Add(key, (bool)val);
                        break;
                    
                    // Date tokens appear only when Json.NET recognised a date string while
                    // parsing.
                    case JTokenType.Date:
                        dict.Add(key, (DateTime)val);
                        break;
                    
                    case JTokenType.Float:
                        dict.Add(key, (double)val);
                        break;
 
                    case JTokenType.Guid:
                        dict.Add(key, (Guid)val);
                        break;
                    
                    // Integer tokens are read as int, so a value like 42 becomes Int32 42; values
                    // outside the int range keep the wider type Json.NET parsed them as.
                    case JTokenType.Integer:
                        object n = ((JValue)val).Value;
                        dict.Add(key, n is long && (long)n >= int.MinValue && (long)n <= int.MaxValue ? (object)(int)(long)n : n);
                        break;
                    
                    case JTokenType.Null:
                        dict.Add(key, null);
                        break;
                    
                    // Nested objects stay as JToken and are not flattened.
                    case JTokenType.Object:
                        dict.Add(key, val);
                        break;
 
                    case JTokenType.String:
                        dict.Add(key, (string)val);
                        break;
                }
            }
            return dict;
        }

        #endregion
    }
}
