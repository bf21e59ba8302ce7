/*
 * Describes how a view model's screen is laid out and bound. ViewModelPresentation keeps two
 * collections: ElementViewProperties, which maps an element key such as "ViewElement.DataGrid" to
 * the ViewControl that chooses and binds its control, and Controls, an ordered list of control
 * placements. The base constructor registers the shared toolbar, grid, tab and item-view elements.
 * The generic subclass builds keys from the short name of T plus the element's name, so subclass
 * constructors can add their own mappings and placements. The window size setters also seed the
 * minimum window size the first time they are used.
 */
using System;
using System.Collections.Generic;
using SYTAREX.Common;
using System.ComponentModel.Composition;
using SYTAREX.UI.Application.Views;
using SYTAREX.UI.Controls.Common;

namespace SYTAREX.UI.Application.Foundation
{
	public class ViewModelPresentation
	{	
        /// <summary>
        /// Defaults to true from the constructor.
        /// </summary>
        public bool Cached {get; set;}

        public bool IsEmbeded { get; set; }
        public String Prefix { get; set; }  

        /// <summary>
        /// Keys must be unique: every Map helper uses Dictionary.Add, which throws
        /// ArgumentException if the same key is mapped twice.
        /// </summary>
        public Dictionary<String, ViewControl> ElementViewProperties = new Dictionary<string, ViewControl>();
        
        /// <summary>
        /// Keeps insertion order; each AddControl call appends one entry and returns it, so the
        /// entry can be passed as the parent of later entries.
        /// </summary>
        public List<ViewControlInstanceProperties> Controls = new List<ViewControlInstanceProperties>();

        protected ViewControlInstanceProperties AddControl(ViewElement element)
        {
            return AddControl(element, null);
        }
        protected ViewControlInstanceProperties AddControl(ViewElement element, ViewControlInstanceProperties parent)
        {
            // Placements for base elements always sit at row 0, column 0 and use the constructor
            // without span arguments.
            ViewControlInstanceProperties newControl = new ViewControlInstanceProperties("ViewElement." + element.ToString(), parent, 0, 0);
            Controls.Add(newControl);
            return newControl;
        }

        /// <summary>
        /// The grid, the toolbar with its buttons and separator, and the item view bind as list
        /// controls; only the tab control binds as an item control.
        /// </summary>
        public ViewModelPresentation()
        {
            Cached = true;
            MapListView(ViewElement.ToolBar_Copy, ViewControlType.ToolBarButton);
            MapListView(ViewElement.ToolBar_Cut, ViewControlType.ToolBarButton);
            MapListView(ViewElement.ToolBar_Paste, ViewControlType.ToolBarButton);
            MapListView(ViewElement.DataGrid, ViewControlType.DataGrid);
            MapItemView(ViewElement.TabControl, ViewControlType.TabControl);

            MapListView(ViewElement.ToolBar, ViewControlType.ToolBar);
            MapListView(ViewElement.ToolBar_Add, ViewControlType.ToolBarButton);
            MapListView(ViewElement.ToolBar_Delete, ViewControlType.ToolBarButton);
            MapListView(ViewElement.ToolBar_Revert, ViewControlType.ToolBarButton);
            MapListView(ViewElement.ToolBar_Save, ViewControlType.ToolBarButton);
            MapListView(ViewElement.ToolbarSeperator, ViewControlType.ToolBarSeperator);
            MapListView(ViewElement.ItemView, ViewControlType.Content);
        }

        private ViewControl MapItemView(ViewElement element, ViewControlType viewControlType)
        {
            ViewControl viewControl = new ViewControl()
            {
                ControlType = viewControlType,
                ControlBinding = ViewControlBinding.Item,
            };

            ElementViewProperties.Add("ViewElement." + element.ToString(), viewControl);
            return viewControl;
        }

        private ViewControl MapListView(ViewElement element, ViewControlType viewControlType)
        {
            ViewControl viewControl = new ViewControl()
            {
                ControlType = viewControlType,
                ControlBinding = ViewControlBinding.List,
            };

            ElementViewProperties.Add("ViewElement." + element.ToString(), viewControl);
            return viewControl;
        }

        /// <summary>
        /// NaN marks an unset size, following WPF's convention for automatic width and height.
        /// </summary>
        private double width = Double.NaN;
        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        private double height = Double.NaN;
        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        private double windowWidth = Double.NaN;
        public double WindowWidth
        {
            get { return windowWidth; }
            set 
            { 
                windowWidth = value;
                // Only the first width becomes the minimum unless one was already set. For
                // example, setting WindowWidth to 800 and then to 1000 leaves MinWindowWidth at
                // 800. Assigning NaN first stores NaN as the minimum, because NaN still gives the
                // nullable a value.
                if (!minWindowWidth.HasValue)
                {
                    minWindowWidth = value;
                }
            }
        }

        private double windowHeight = Double.NaN;
        public double WindowHeight
        {
            get { return windowHeight; }
            set 
            { 
                windowHeight = value;
                if (!minWindowHeight.HasValue)
                {
                    minWindowHeight = value;
                }
            }
        }

        private double? minWindowWidth;
        public double? MinWindowWidth
        {
            get { return minWindowWidth; }
            set { minWindowWidth = value; }
        }

        private double? minWindowHeight;
        public double? MinWindowHeight
        {
            get { return minWindowHeight; }
            set { minWindowHeight = value; }
        }

        /// <summary>
        /// Static, so one flag is shared by every presentation.
        /// </summary>
        public static bool LangaugeChanged { get; set; }
    }


	public class ViewModelPresentation<T> : ViewModelPresentation
	{	
        private string typeName;
	
        public ViewModelPresentation() 
        {
            var typeFullName = typeof(T).ToString();
            // Keeps the part after the last '+', which is how reflection names nested types, so a
            // nested type Outer+Fields gives the prefix "Fields". A top-level type has no '+', so
            // LastIndexOf returns -1 and the full namespace-qualified name is kept.
            typeName = typeFullName.Substring(typeFullName.LastIndexOf("+") + 1);
            Prefix = typeName;
        }
        protected ViewControlInstanceProperties AddControl(T element)
        {
            // Without a position, row, column and both spans are passed as 0, whereas the
            // row/column overload passes spans of 1. Both values go unchanged to
            // ViewControlInstanceProperties.
            return AddControl(element, null, 0,0,0,0);
        }
        protected ViewControlInstanceProperties AddControl(T element, ViewControlInstanceProperties parent)
        {
            return AddControl(element, parent, 0,0,0,0);
        }
        protected ViewControlInstanceProperties AddControl(T element, ViewControlInstanceProperties parent,
                                                            int row, int column)
        {
            return AddControl(element, parent, row, column, 1, 1);
        }
        protected ViewControlInstanceProperties AddControl(T element, ViewControlInstanceProperties parent,
                                                            int row, int column, int rowSpan , int colSpan)
        {
            ViewControlInstanceProperties newControl = new ViewControlInstanceProperties(GetElementName(element), parent, row, column, rowSpan, colSpan);
            Controls.Add(newControl);
            return newControl;
        }             

        /// <summary>
        /// The MapItemView overloads differ only in how many ViewControl settings they fill; the
        /// others keep their defaults (CheckValidity false, strings null). Each overload returns
        /// the stored ViewControl, so the caller can still set ValuePath, Width and similar
        /// settings afterwards.
        /// </summary>
        protected ViewControl MapItemView(T element, ViewControlType viewControlType)
        {
            string key = GetElementName(element);

            ViewControl viewControl = new ViewControl()
            {
                ControlType = viewControlType,
                ControlBinding = ViewControlBinding.Item
            };

            ElementViewProperties.Add(key, viewControl);
            return viewControl;
        }
        
        protected ViewControl MapItemView(T element, ViewControlType viewControlType, bool checkValidity)
        {
            string key = GetElementName(element);

            ViewControl viewControl = new ViewControl()
            {
                ControlType = viewControlType,
                ControlBinding = ViewControlBinding.Item,
                CheckValidity = checkValidity
            };

            ElementViewProperties.Add(key, viewControl);
            return viewControl;
        }

        protected ViewControl MapItemView(T element, ViewControlType viewControlType, bool checkValidity, string validationPath)
        {
            string key = GetElementName(element);

            ViewControl viewControl = new ViewControl()
            {
                ControlType = viewControlType,
                ControlBinding = ViewControlBinding.Item,
                CheckValidity = checkValidity,
                ValidityPath = validationPath
            };

            ElementViewProperties.Add(key, viewControl);
            return viewControl;
        }

        protected ViewControl MapItemView(T element, ViewControlType viewControlType, bool checkValidity, string validationPath, string editableProperty)
        {
            string key = GetElementName(element);
            
            ViewControl viewControl = new ViewControl()
            {
                ControlType = viewControlType,
                ControlBinding = ViewControlBinding.Item,
                CheckValidity = checkValidity,
                ValidityPath = validationPath,
                CanEditProperty= editableProperty
            };

            ElementViewProperties.Add(key, viewControl);
            return viewControl;
        }

        protected ViewControl MapListView(T element, ViewControlType viewControlType)
        {
            // Builds the same key as GetElementName(element), written inline.
            string key = typeName + "." + element.ToString();

            ViewControl viewControl = new ViewControl()
            {
                ControlType = viewControlType,
                ControlBinding = ViewControlBinding.List,
            };

            ElementViewProperties.Add(key, viewControl);
            return viewControl;
        }

        protected string GetElementName(T element)
        {
            return typeName + "." + element.ToString();
        }
        /// <summary>
        /// Returns the same key form the base constructor registers, so subclasses can address
        /// shared entries such as ViewElement.DataGrid.
        /// </summary>
        protected string GetElementName(ViewElement element)
        {
            return "ViewElement." + element.ToString();
        }

	}
	
}
