using FastMember;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    [Serializable]
    public class EntityTypeService
    {
        #region fields

        /// <summary>
        /// Shared cache of reflection data per runtime type, filled once per type and guarded by
        /// locking on the dictionary itself.
        /// </summary>
        private static Dictionary<Type, TypeInfo> typeInfo =
          new Dictionary<Type, TypeInfo>();

        /// <summary>
        /// Reflection data gathered once for one type by BuildTypeInfo.
        /// </summary>
        public class TypeInfo
        {
            public TypeAccessor Accessor { get; set; }
            public Dictionary<string, PropertyInfo> PublicProperties { get; set; }
            public Dictionary<string, PropertyInfo> NonPublicProperties { get; set; }
            public Dictionary<string, FieldInfo> Fields { get; set; }
            /// <summary>
            /// Holds public property names only; the value is always true and only the key is ever
            /// checked.
            /// </summary>
            public Dictionary<string, bool> MembersMap { get; set; }
            public MethodInfo EquatableMethods { get; set; }
            public Dictionary<string, PropertyInfo> NavigationProperties { get; set; }
            public Dictionary<string, PropertyInfo> ListProperties { get; set; }
            public bool IsComplex;
        }
        #endregion

        #region functions
        private static TypeInfo ReadTypeInfo(Type type)
        {
            lock (typeInfo)
                return typeInfo[type];
        }

        /// <summary>
        /// Reads a member by name: public properties through the fast accessor, non-public
        /// properties and fields through reflection. Returns null for a null entity or an unknown
        /// name.
        /// </summary>
        public static object GetPropertyValue(object entity, string property)
        {
            // Return null
            if (entity == null)
                return null;
            // Get entity type
            Type type = entity.GetType();
            // Build type info if not yet built
            BuildTypeInfo(type);
            // Get type info
            TypeInfo info = ReadTypeInfo(type);
            // Get value
            if (!info.MembersMap.ContainsKey(property))
            {
                // Temporary work around for non-public properties; use reflection
                if (info.NonPublicProperties.ContainsKey(property))
                    return info.NonPublicProperties[property].GetValue(entity);
                // Fields are looked up only after non-public properties, so a property wins when
                // both share a name.
                if (info.Fields.ContainsKey(property))
                    return info.Fields[property].GetValue(entity);
                return null;
            }
            // A failing first read is swallowed and the read repeated once; if the second also
            // fails its exception reaches the caller.
            try
            {
                return info.Accessor[entity, property];
            }
            catch (Exception)
            {
            }
            return info.Accessor[entity, property];
        }

        /// <summary>
        /// Writes a member by name by the same lookup order as GetPropertyValue; a null entity or
        /// an unknown name is ignored without error.
        /// </summary>
        public static void SetPropertyValue(object entity, string property, object value)
        {
            // Return null
            if (entity == null)
                return;
            // Get entity type
            Type type = entity.GetType();
            // Build type info if not yet built
            BuildTypeInfo(type);
            // Get type info
            TypeInfo info = ReadTypeInfo(type);
            // Set value
            if (!info.MembersMap.ContainsKey(property))
            {
                // Temporary work around for non-public properties; use reflection
                if (info.NonPublicProperties.ContainsKey(property))
                    info.NonPublicProperties[property].SetValue(entity, value);
                else if (info.Fields.ContainsKey(property))
                    info.Fields[property].SetValue(entity, value);
                // Returns here even when no non-public property or field matched, so the write is
                // dropped silently.
                return;
            }
            info.Accessor[entity, property] = value;
        }

        /// <summary>
        /// Builds and caches the type info unless present; the check runs inside the lock so two
        /// threads cannot add the same type twice.
        /// </summary>
        private static void BuildTypeInfo(Type type)
        {
            lock (typeInfo)
            {
                // Check if type is already built
                if (typeInfo.ContainsKey(type))
                    return;

                // Build type info
                var accessor = TypeAccessor.Create(type, true);
                // Cached reads also lock this dictionary, and it is only added to after the info is
                // complete.
                var ti = new TypeInfo();
                ti.Accessor = accessor;
                
                // Map public properties
                var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                ti.PublicProperties = new Dictionary<string, PropertyInfo>();
                ti.NonPublicProperties = new Dictionary<string, PropertyInfo>();
                ti.NavigationProperties = new Dictionary<string, PropertyInfo>();
                ti.ListProperties = new Dictionary<string, PropertyInfo>();
                ti.Fields = new Dictionary<string, FieldInfo>();
                ti.MembersMap = new Dictionary<string, bool>();
                foreach (PropertyInfo prop in properties)
                {
                    // GetProperties can return a name twice when a derived type hides an inherited
                    // property with new; only the first one returned is kept.
                    if (ti.PublicProperties.ContainsKey(prop.Name))
                        continue;
                    ti.PublicProperties.Add(prop.Name, prop);
                    if (!ti.MembersMap.ContainsKey(prop.Name))
                        ti.MembersMap.Add(prop.Name, true);

                    // Check if this is a navigation property
                    var interfaces = prop.PropertyType.GetInterfaces();
                    // A property counts as navigation when its type is trackable, raises
                    // collection change events, or is a tracking collection; checked on the
                    // declared type, not the runtime value.
                    if (interfaces.Contains(typeof(ITrackable)) ||
                      interfaces.Contains(typeof(INotifyCollectionChanged)) ||
                      interfaces.Contains(typeof(ITrackingCollection)))
                    {
                        ti.NavigationProperties.Add(prop.Name, prop);
                    }

                    // A property can be in both the navigation and the list maps.
                    if (interfaces.Contains(typeof(IList)))
                        ti.ListProperties.Add(prop.Name, prop);
                }

                // Map non-public properties
                var nonPublicProperties = type.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance);
                // Non-public properties are kept apart and reached only by reflection in the get
                // and set helpers.
                foreach (PropertyInfo prop in nonPublicProperties)
                    ti.NonPublicProperties.Add(prop.Name, prop);

                // Map IEquatable<T>.Equals method
                var methods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                // Finds an explicit interface implementation by its compiled name, which carries
                // the namespace-qualified type name.
                string equatableMethod = $"System.IEquatable<{type.FullName?.Replace('+', '.')}>.Equals";
                foreach (MethodInfo method in methods)
                {
                    if (method.Name == equatableMethod)
                    {
                        ti.EquatableMethods = method;
                        break;
                    }
                }
                // Map fields
                var fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                // Includes compiler-generated backing fields of auto properties under their
                // generated names.
                foreach (var field in fields)
                    ti.Fields.Add(field.Name, field);
                // A type counts as complex only when it carries ComplexTypeAttribute directly;
                // inherited attributes are not considered.
                if (type.GetCustomAttributes(typeof(ComplexTypeAttribute), false).FirstOrDefault() == null)
                    ti.IsComplex = false;
                else
                    ti.IsComplex = true;
                // Add type info to type dictionary
                typeInfo.Add(type, ti);
            }
        }
        /// <summary>
        /// Returns a new list each call; non-public properties follow the public ones when
        /// publicOnly is false.
        /// </summary>
        public static List<PropertyInfo> GetProperties(object entity, bool publicOnly = true)
        {
            // Return null
            if (entity == null)
                return null;
            // Get entity type
            Type type = entity.GetType();
            // Build type info if not yet built
            BuildTypeInfo(type);
            // Get type info
            TypeInfo info = ReadTypeInfo(type);
            // Create properties list
            List<PropertyInfo> properties = new List<PropertyInfo>();
            properties.AddRange(info.PublicProperties.Values.ToList());
            if (!publicOnly)
                properties.AddRange(info.NonPublicProperties.Values.ToList());
            // Return properties
            return properties;
        }
        /// <summary>
        /// Returns navigation properties of the specified entity.
        /// </summary>
        /// <param name="entity">Entity</param>
        public static List<PropertyInfo> GetEntityNavigationProperties(object entity)
        {
            // Return null
            if (entity == null)
                return null;
            // Get entity type
            Type type = entity.GetType();
            // Build type info if not yet built
            BuildTypeInfo(type);
            // Return navigation properties
            return ReadTypeInfo(type).NavigationProperties.Values.ToList();
        }
        public static List<PropertyInfo> GetListProperties(object entity)
        {
            // Return null
            if (entity == null)
                return null;
            // Get entity type
            Type type = entity.GetType();
            // Build type info if not yet built
            BuildTypeInfo(type);
            // Return list properties
            return ReadTypeInfo(type).ListProperties.Values.ToList();
        }
        /// <summary>
        /// Returns a specified navigation property of the specified entity.
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="property">Specified property name</param>
        public static PropertyInfo GetEntityNavigationProperty(object entity, string property)
        {
            // Return null
            if (string.IsNullOrWhiteSpace(property))
                return null;
            // The name is checked before the entity, so a blank name returns null even for a valid
            // entity.
            if (entity == null)
                return null;
            // Get entity type
            Type type = entity.GetType();
            // Build type info if not yet built
            BuildTypeInfo(type);
            // Get type info
            TypeInfo info = ReadTypeInfo(type);
            // Return property from navigation dictionary
            if (info.NavigationProperties.ContainsKey(property))
                return info.NavigationProperties[property];
            return null;
        }

        /// <summary>
        /// Returns navigation properties of the specified entity.
        /// </summary>
        /// <param name="entity">Entity</param>
        public List<PropertyInfo> GetNavigationProperties(object entity)
        {
            // Instance wrapper over the static lookup, so callers can use the service through an
            // object.
            return GetEntityNavigationProperties(entity);
        }

        /// <summary>
        /// Returns a specified navigation property of the specified entity.
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="property">Specified property name</param>
        public PropertyInfo GetNavigationProperty(object entity, string property)
        {
            return GetEntityNavigationProperty(entity, property);
        }
        /// <summary>
        /// Returns false for null rather than throwing.
        /// </summary>
        public static bool IsComplex(ITrackable item)
        {
            if (item == null)
                return false;
            Type type = item.GetType();
            BuildTypeInfo(type);
            return ReadTypeInfo(type).IsComplex;
        } 
        #endregion

        /// <summary>
        /// Returns the specified property info for the specified type. Includes
        /// non-public instance properties only if requested.
        /// </summary>
        /// <param name="type">Type to return property info from.</param>
        /// <param name="property">Property to return.</param>
        /// <param name="onlyPublic">Search public properties only if true, or non-public ones too otherwise.</param>
        internal static PropertyInfo GetPropertyOfType(Type type, string property, bool onlyPublic = true)
        {
            if (type == null)
                return null;
            // Build type info if not yet built
            BuildTypeInfo(type);
            // Get type info
            TypeInfo info = ReadTypeInfo(type);
            // Return properties list
            if (info.PublicProperties.ContainsKey(property))
                return info.PublicProperties[property];
            // Public properties are searched first, so a public match always wins over a
            // non-public one.
            if (!onlyPublic && info.NonPublicProperties.ContainsKey(property))
                return info.NonPublicProperties[property];
            return null;
        }

        /// <summary>
        /// Returns IEquatable<T>.Equals method info for the specified type.
        /// </summary>
        /// <param name="type">Type to return method info from.</param>
        internal static MethodInfo GetEquatableMethod(Type type)
        {
            // Null when the type has no explicit IEquatable<T>.Equals of the expected name.
            if (type == null)
                return null;
            // Build type info if not yet built
            BuildTypeInfo(type);
            // Return method info
            return ReadTypeInfo(type).EquatableMethods;
        }
        /// <summary>
        /// Returns the specified field info for the specified type.
        /// </summary>
        /// <param name="type">Type to return property info from.</param>
        /// <param name="field">Field to return.</param>
        internal static FieldInfo GetFieldOfType(Type type, string field)
        {
            if (type == null)
                return null;
            // Build type
            BuildTypeInfo(type);
            // Get type info
            TypeInfo info = ReadTypeInfo(type);
            // Return properties list
            if (info.Fields.ContainsKey(field))
                return info.Fields[field];
            return null;
        }
    }
}
