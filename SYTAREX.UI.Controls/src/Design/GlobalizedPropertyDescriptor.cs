/*
 * Presents a property with its category, display name and description translated through the
 * SytarexDictionary resources. The constructor reads those three attributes from the wrapped
 * descriptor once and stores the translated texts. The three text properties return the stored
 * texts, and Attributes builds a matching collection in which those attributes are replaced by
 * translated copies.
 */
using System;
using System.ComponentModel;

namespace SYTAREX.UI.Controls.Design {

    public class GlobalizedPropertyDescriptor : ForwardingPropertyDescriptor {

        private string category;
        private string displayName;
        private string description;
        private AttributeCollection attributes;

        public override AttributeCollection Attributes {
            get {
                // Built on first access and cached; other attributes are copied unchanged, and
                // only attributes present on the root are replaced, so none are added.
                if (attributes == null) {
                    var list = new System.Collections.Generic.List<Attribute>();

                    foreach (object attrib in Root.Attributes) {
                        if (attrib is CategoryAttribute) {
                            var ctgrattr = new CategoryAttribute(category);
                            list.Add(ctgrattr);

                        } else if (attrib is DescriptionAttribute) {
                            var descattr = new DescriptionAttribute(description);
                            list.Add(descattr);
                        } else if (attrib is DisplayNameAttribute) {
                            var dnattr = new DisplayNameAttribute(displayName);
                            list.Add(dnattr);
                        } else {
                            var attr = attrib as Attribute;
                            if (attr != null)
                                list.Add(attr);
                        }
                    }
                    attributes = new AttributeCollection(list.ToArray());
                }
                return attributes;
            }
        }

        public override string Category {
            get { return category; }
        }

        public override string Description {
            get { return description; }
        }

        public override string DisplayName {
            get { return displayName; }
        }

        /// <summary>
        /// Defaults: the display name is the property name, and category and description stay empty
        /// unless a matching attribute is found.
        /// </summary>
        public GlobalizedPropertyDescriptor(PropertyDescriptor root)
            : base(root) {

            displayName = root.Name;
            category = string.Empty;
            description = string.Empty;

            if (root != null && root.Attributes != null) {
                foreach (object attr in root.Attributes) {
                    if (attr is CategoryAttribute) {
                        var attribute = attr as CategoryAttribute;
                        category = GetTranslation(attribute.Category);
                    }
                    if (attr is DisplayNameAttribute) {
                        var attribute = attr as DisplayNameAttribute;
                        displayName = GetTranslation(attribute.DisplayName);
                    }
                    if (attr is DescriptionAttribute) {
                        var attribute = attr as DescriptionAttribute;
                        description = GetTranslation(attribute.Description);
                    }
                }

            }
        }

        /// <summary>
        /// Uses the text itself as the resource key; e.g. a category "Layout" shows the resource
        /// value for key "Layout" in the current UI culture, or "Layout" itself when there is none.
        /// </summary>
        private string GetTranslation(string p) {
            string _strTranslation;

            _strTranslation = SYTAREX.Resources.SytarexDictionary.ResourceManager.GetString(p);
            if (_strTranslation != null)
                return _strTranslation;

            return p;
        }

    }

}
