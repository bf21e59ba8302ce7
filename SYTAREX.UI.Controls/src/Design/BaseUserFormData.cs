using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SYTAREX.UI.Controls.Design
{
    /// <summary>
    /// Data of one element of a user form: its place, size and angle, which the designer canvas
    /// shows in a DesignItemContainer (GetVisualElement) and keeps in step with it. The canvas
    /// position is one less than Left/Top and the container two more than Width/Height, as
    /// DesignItemContainer describes. Undo and redo read and write the properties by name
    /// (GetValue/SetValue). The property grid sees the properties through
    /// GlobalizedPropertyDescriptor, which marks its writes with CalledByPropertyGrid. A derived
    /// element supplies its visual in CreateVisual and is registered for serialization with
    /// DesignerCanvas.RegisterType.
    /// </summary>
    [Serializable, DataContract]
    public abstract class BaseUserFormData : INotifyPropertyChanged, ICustomTypeDescriptor
    {
        private static int lastId;

        private double left;
        private double top;
        private double width = 63;
        private double height = 63;
        private double angle;

        [NonSerialized]
        private DesignItemContainer container;
        [NonSerialized]
        private bool designMode;

        protected BaseUserFormData()
        {
            ReplaceId();
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)]
        public int Id { get; private set; }

        [DataMember, Category("Layout")]
        public double Left
        {
            get { return left; }
            set { left = value; OnPropertyChanged(nameof(Left)); }
        }

        [DataMember, Category("Layout")]
        public double Top
        {
            get { return top; }
            set { top = value; OnPropertyChanged(nameof(Top)); }
        }

        [DataMember, Category("Layout")]
        public double Width
        {
            get { return width; }
            set { width = value; OnPropertyChanged(nameof(Width)); }
        }

        [DataMember, Category("Layout")]
        public double Height
        {
            get { return height; }
            set { height = value; OnPropertyChanged(nameof(Height)); }
        }

        [DataMember, Category("Layout")]
        public double Angle
        {
            get { return angle; }
            set { angle = value; OnPropertyChanged(nameof(Angle)); }
        }

        /// <summary>
        /// Offset from the mouse when the element was copied; paste places it at the same offset.
        /// </summary>
        [DataMember, Browsable(false)]
        public Point MouseOffset { get; set; }

        /// <summary>
        /// True while the property grid writes a property.
        /// </summary>
        [Browsable(false)]
        public bool CalledByPropertyGrid { get; set; }

        [Browsable(false)]
        public bool IsSelected
        {
            get { return container != null && container.IsSelected; }
            set
            {
                if (container != null)
                    container.IsSelected = value;
            }
        }

        /// <summary>
        /// In design mode the element's own visual takes no mouse input: clicks select and drag
        /// the container instead.
        /// </summary>
        [Browsable(false)]
        public bool DesignMode
        {
            get { return designMode; }
            set { SetDesignMode(value); }
        }

        /// <summary>
        /// Gives the element a new id, unique in this process (after a paste or a load).
        /// </summary>
        public void ReplaceId()
        {
            Id = Interlocked.Increment(ref lastId);
        }

        public void SetDesignMode(bool value)
        {
            designMode = value;
            if (container == null)
                return;
            var content = container.Content as UIElement;
            if (content != null)
                content.IsHitTestVisible = !value;
            container.Focusable = value;
        }

        /// <summary>
        /// The container the canvas shows; a new one (with a new visual) once the canvas has let
        /// go of the old one, which it does by clearing its Content when it removes the element.
        /// </summary>
        public FrameworkElement GetVisualElement()
        {
            if (container == null || container.Content == null)
            {
                container = new DesignItemContainer { UserData = this, Content = CreateVisual() };
                ApplyToVisual();
            }
            return container;
        }

        /// <summary>
        /// The element's own visual, shown inside its container.
        /// </summary>
        protected abstract FrameworkElement CreateVisual();

        /// <summary>
        /// Reads the place and angle back from the container after the canvas moved or turned it.
        /// </summary>
        public void LoadFromVisual()
        {
            if (container == null)
                return;
            double canvasLeft = Canvas.GetLeft(container);
            double canvasTop = Canvas.GetTop(container);
            if (!double.IsNaN(canvasLeft))
                Left = canvasLeft + 1;
            if (!double.IsNaN(canvasTop))
                Top = canvasTop + 1;
            var rotate = container.RenderTransform as RotateTransform;
            Angle = rotate == null ? 0 : rotate.Angle;
        }

        public object GetValue(string property)
        {
            return GetType().GetProperty(property).GetValue(this, null);
        }

        public void SetValue(string property, object value)
        {
            GetType().GetProperty(property).SetValue(this, value, null);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            ApplyToVisual();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            var canvas = container == null ? null : container.GetCanvas();
            if (canvas != null && !CalledByPropertyGrid)
                canvas.RefreshPropertyGrid(propertyName);
        }

        private void ApplyToVisual()
        {
            if (container == null)
                return;
            Canvas.SetLeft(container, left - 1);
            Canvas.SetTop(container, top - 1);
            container.Width = width + 2;
            container.Height = height + 2;
            var rotate = container.RenderTransform as RotateTransform;
            if (angle == 0 && rotate == null)
                return;
            if (rotate == null || rotate.IsFrozen)
            {
                container.RenderTransformOrigin = new Point(0.5, 0.5);
                container.RenderTransform = rotate = new RotateTransform();
            }
            rotate.Angle = angle;
            container.AngleChanged();
        }

        #region ICustomTypeDescriptor: the properties with translated names, categories and descriptions

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var list = new System.Collections.Generic.List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this, attributes, true))
                list.Add(new GlobalizedPropertyDescriptor(pd));
            return new PropertyDescriptorCollection(list.ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        public PropertyDescriptor GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }

        #endregion
    }
}
