/*
 * Builds the data for a properties panel: a header and an ordered list of name/value rows. Each
 * row is tagged Standard or Technician and can carry nested detail rows. Callers create the view
 * data and add rows through SetProperty or SetTechnicianProperty. The view then reads Properties,
 * or FilteredProperties, where Filter picks row types by bit mask. The FillProperties delegates,
 * the details command and its parameters are only stored here and never invoked.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    public class ElementPropertiesViewData
    {
        string header;
        bool showDetailsButton = true;
 
        List<ElementProperty> elementProperties;

        public ElementPropertiesViewData(string header)
        {
            this.header = header;
            this.elementProperties = new List<ElementProperty>();
        }

        public bool ShowDetailsButton
        {
            get { return showDetailsButton; }
            set { showDetailsButton = value; }
        }

        /// <summary>
        /// Each call appends a new Standard row, so calling again with the same name adds a second
        /// row instead of replacing the first. The row is returned so the caller can set its
        /// headers, index or background.
        /// </summary>
        public ElementProperty SetProperty(string name, string value)
        {
            ElementProperty prop = new ElementProperty(name, value);
            elementProperties.Add(prop);
            return prop;
        }

        public ElementProperty SetProperty(string name, string value, List<ElementProperty> details)
        {
            ElementProperty prop = new ElementProperty(name, value, ElementProperty.PropertyTypes.Standard, details);
            elementProperties.Add(prop);
            return prop;
        }

        public Action<ElementPropertiesViewData> FillProperties { get; set; }
        public Func<ElementPropertiesViewData, Task> FillPropertiesAsync { get; set; }

        /// <summary>
        /// Unlike SetProperty this returns nothing, so the new row can be reached only through
        /// Properties.
        /// </summary>
        public void SetTechnicianProperty(string name, string value)
        {
            ElementProperty prop = new ElementProperty(name, value, ElementProperty.PropertyTypes.Technician);
            elementProperties.Add(prop);
        }

        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        /// <summary>
        /// Returns the live list rather than a snapshot, so changes made through it show up in
        /// later reads of FilteredProperties.
        /// </summary>
        public List<ElementProperty> Properties
        {
            get { return elementProperties; }
        }

        public ICommand DetailsCommand { get; set; }

        public object DetailsCommandParameters { get; set; }

        /// <summary>
        /// Bit mask over PropertyTypes. It defaults to 0, and with 0 FilteredProperties is always
        /// empty.
        /// </summary>
        public ElementProperty.PropertyTypes Filter{ get; set; }
        public List<ElementProperty> FilteredProperties
        {
            get
            {
                if (elementProperties == null)
                {
                    return null;
                }
                List<ElementProperty> filteredElementProperties = new List<ElementProperty>();

                foreach (ElementProperty prop in elementProperties)
                {
                    // Example: Filter = Technician (2) keeps only technician rows, while Filter =
                    // Standard | Technician (3) keeps every row. A new list is built on each read.
                    if((prop.PropertyType & Filter ) != 0)
                    {
                        filteredElementProperties.Add(prop);
                    }
                }

                return filteredElementProperties;
            }
        }
    }
        
    /// <summary>
    /// One name/value row. The type defaults to Standard, and details stays null unless the
    /// four-argument constructor is used. When it is used, details holds the caller's list itself,
    /// not a copy.
    /// </summary>
    public class ElementProperty : IListHandler
    {
        public enum PropertyTypes
        {
            Standard = 1,
            Technician = 2
        }

        string name;
        string value;
        PropertyTypes type = PropertyTypes.Standard;
        List<ElementProperty> details;

        public ElementProperty(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public ElementProperty(string name, string value, PropertyTypes type): this (name, value)
        {
            this.type = type;    
        }

        public ElementProperty(string name, string value, PropertyTypes type, List<ElementProperty> details) : this(name, value, type)
        {
            this.details = details;
        }

        public string Name
        {
            get { return name; }
        }

        public string Value
        {
            get { return value; }
        }

        public PropertyTypes PropertyType
        {
            get { return type; }
        }

        public List<ElementProperty> Details
        {
            get { return details; }
        }

        public bool ShowDetails
        {
            get
            {
                // Details are shown only for a non-empty list, so a null list and an empty list
                // both hide them.
                if (details == null || details.Count == 0) { return false; }
                return true;
            }
        }

        public string PropertyHeader { get; set; }
        public string ValueHeader { get; set; }
        public int RowIndex { get; set; }

        public bool UseSpecidicBackGround { get; set; }
        public uint Background { get; set; }
    }
}
