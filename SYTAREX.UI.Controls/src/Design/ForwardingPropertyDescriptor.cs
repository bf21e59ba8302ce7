/*
 * Wraps another PropertyDescriptor and forwards every member to it, so subclasses override only
 * what they want to change. The one addition is in SetValue, which marks a BaseUserFormData target
 * with CalledByPropertyGrid for the length of the forwarded write.
 */
using System;
using System.ComponentModel;

namespace SYTAREX.UI.Controls.Design {
    public abstract class ForwardingPropertyDescriptor : PropertyDescriptor {
        private readonly PropertyDescriptor _root;

        protected PropertyDescriptor Root {
            get { return _root; }
        }
        /// <summary>
        /// The base constructor copies the root's name and attributes; Root keeps the descriptor
        /// that does the real work.
        /// </summary>
        protected ForwardingPropertyDescriptor(PropertyDescriptor root)
            : base(root) {
            _root = root;
        }

        public override void AddValueChanged(object component, EventHandler handler) {
            Root.AddValueChanged(component, handler);
        }
        public override AttributeCollection Attributes {
            get { return Root.Attributes; }
        }
        public override bool CanResetValue(object component) {
            return Root.CanResetValue(component);
        }
        public override string Category {
            get { return Root.Category; }
        }
        public override Type ComponentType {
            get { return Root.ComponentType; }
        }
        public override TypeConverter Converter {
            get { return Root.Converter; }
        }
        public override string Description {
            get { return Root.Description; }
        }
        public override bool DesignTimeOnly {
            get { return Root.DesignTimeOnly; }
        }
        public override string DisplayName {
            get { return Root.DisplayName; }
        }
        /// <summary>
        /// Equality and hash code are the root's, so wrapper.Equals(root) returns true and both
        /// hash alike.
        /// </summary>
        public override bool Equals(object obj) {
            return Root.Equals(obj);
        }
        /// <summary>
        /// Child properties come from the root unwrapped, so writes through them skip this class's
        /// SetValue marking.
        /// </summary>
        public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter) {
            return Root.GetChildProperties(instance, filter);
        }
        public override object GetEditor(Type editorBaseType) {
            return Root.GetEditor(editorBaseType);
        }
        public override int GetHashCode() {
            return Root.GetHashCode();
        }
        public override object GetValue(object component) {
            return Root.GetValue(component);
        }
        public override bool IsBrowsable {
            get { return Root.IsBrowsable; }
        }
        public override bool IsLocalizable {
            get { return Root.IsLocalizable; }
        }
        public override bool IsReadOnly {
            get { return Root.IsReadOnly; }
        }
        public override string Name {
            get { return Root.Name; }
        }
        public override Type PropertyType {
            get { return Root.PropertyType; }
        }
        public override void RemoveValueChanged(object component, EventHandler handler) {
            Root.RemoveValueChanged(component, handler);
        }
        public override void ResetValue(object component) {
            Root.ResetValue(component);
        }

        /// <summary>
        /// The flag is true only while Root.SetValue runs, so code reached from that call can tell
        /// the write came through this descriptor; targets of other types are written without it.
        /// </summary>
        public override void SetValue(object component, object value) {
            BaseUserFormData b = component as BaseUserFormData;
            if (b != null)
                b.CalledByPropertyGrid = true;

            Root.SetValue(component, value);

            if (b != null)
                b.CalledByPropertyGrid = false;
        }

        public override bool ShouldSerializeValue(object component) {
            return Root.ShouldSerializeValue(component);
        }
        public override bool SupportsChangeEvents {
            get { return Root.SupportsChangeEvents; }
        }
        public override string ToString() {
            return Root.ToString();
        }
    }
}
