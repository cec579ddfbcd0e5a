/*
 * Lets a property grid show and edit a list of named values that have no class of their own. A
 * PropertySpec holds one value's type, category, description, default, editor, converter and edit
 * state. PropertyBag implements ICustomTypeDescriptor and hands out one SpecDescriptor per spec in
 * Properties. Each read or write through a descriptor goes back to the bag, which routes it
 * through its GetValue or SetValue event. All other descriptor queries are passed to
 * TypeDescriptor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;

namespace lantara.datamngr
{
    /// <summary>
    /// One property of a PropertyBag. The value starts as the default value; Value, ReadOnly,
    /// Changed and Tag carry the edit state for the form that fills the bag.
    /// </summary>
    public class PropertySpec
    {
        /// <summary>
        /// These fields are read-only and internal, so only the constructors set them;
        /// SpecDescriptor reads them to build its attributes and its PropertyType.
        /// </summary>
        internal readonly Type Type;
        internal readonly string Category;
        internal readonly string Description;
        /// <summary>
        /// Kept apart from Value so ShouldSerializeValue can compare against it after Value has
        /// been edited.
        /// </summary>
        internal readonly object DefaultValue;
        /// <summary>
        /// Both stay null with the five-argument constructor, and SpecAttributes then adds no
        /// editor or converter attribute.
        /// </summary>
        internal readonly Type EditorType;
        internal readonly Type ConverterType;

        public PropertySpec(string name, Type type, string category, string description, object defaultValue)
        {
            Name = name;
            Type = type;
            Category = category;
            Description = description;
            DefaultValue = defaultValue;
            Value = defaultValue;
        }

        /// <summary>
        /// Chains to the five-argument constructor first, so name, type, default and Value are set
        /// before the editor and converter.
        /// </summary>
        public PropertySpec(string name, Type type, string category, string description, object defaultValue, Type editor, Type typeConverter)
            : this(name, type, category, description, defaultValue)
        {
            EditorType = editor;
            ConverterType = typeConverter;
        }

        public string Name { get; private set; }

        public object Value { get; set; }

        public bool ReadOnly { get; set; }

        public bool Changed { get; set; }

        public object Tag { get; set; }
    }

    /// <summary>
    /// Entries must be non-null: GetProperties reads spec.Name of each one when it builds the
    /// descriptors.
    /// </summary>
    public class PropertySpecCollection : Collection<PropertySpec>
    {
    }

    public class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(PropertySpec property, object value)
        {
            Property = property;
            Value = value;
        }

        public PropertySpec Property { get; private set; }

        /// <summary>
        /// Settable so a GetValue handler can replace the value that ReadValue returns.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// An object whose properties are its specs, for a PropertyGrid. Each read raises GetValue and
    /// each write raises SetValue; without handlers the spec's own Value is read and written.
    /// </summary>
    public class PropertyBag : ICustomTypeDescriptor
    {
        /// <summary>
        /// One instance for the bag's lifetime; specs added to it show up the next time
        /// GetProperties is called.
        /// </summary>
        private readonly PropertySpecCollection properties = new PropertySpecCollection();

        public PropertySpecCollection Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// ReadValue returns e.Value as it stands after every handler has run, so a handler can
        /// supply the value in place of spec.Value.
        /// </summary>
        public event PropertySpecEventHandler GetValue;

        /// <summary>
        /// Once any handler is attached, WriteValue no longer stores into spec.Value, so a handler
        /// must keep the value itself.
        /// </summary>
        public event PropertySpecEventHandler SetValue;

        private object ReadValue(PropertySpec spec)
        {
            // e.Value is seeded with spec.Value, so with no handler, or a handler that leaves it
            // alone, the stored value is what comes back.
            PropertySpecEventArgs e = new PropertySpecEventArgs(spec, spec.Value);
            if (GetValue != null)
                GetValue(this, e);
            return e.Value;
        }

        private void WriteValue(PropertySpec spec, object value)
        {
            PropertySpecEventArgs e = new PropertySpecEventArgs(spec, value);
            if (SetValue != null)
                SetValue(this, e);
            else
                spec.Value = value;
        }

        /// <summary>
        /// A spec shown as a property: category, description, editor and converter come from the
        /// spec (an editor or converter type of the wrong kind is left out).
        /// </summary>
        private sealed class SpecDescriptor : PropertyDescriptor
        {
            private readonly PropertyBag bag;
            private readonly PropertySpec spec;

            /// <summary>
            /// The attributes go to the base constructor, which runs before this body, so they are
            /// built by a static helper from the spec alone.
            /// </summary>
            public SpecDescriptor(PropertyBag bag, PropertySpec spec)
                : base(spec.Name, SpecAttributes(spec))
            {
                this.bag = bag;
                this.spec = spec;
            }

            /// <summary>
            /// For example, category "Layout", a null description and an EditorType of
            /// typeof(string) give a CategoryAttribute only, because string does not derive from
            /// UITypeEditor.
            /// </summary>
            private static Attribute[] SpecAttributes(PropertySpec spec)
            {
                List<Attribute> attributes = new List<Attribute>();
                if (spec.Category != null)
                    attributes.Add(new CategoryAttribute(spec.Category));
                if (spec.Description != null)
                    attributes.Add(new DescriptionAttribute(spec.Description));
                if (spec.EditorType != null && typeof(UITypeEditor).IsAssignableFrom(spec.EditorType))
                    attributes.Add(new EditorAttribute(spec.EditorType, typeof(UITypeEditor)));
                if (spec.ConverterType != null && typeof(TypeConverter).IsAssignableFrom(spec.ConverterType))
                    attributes.Add(new TypeConverterAttribute(spec.ConverterType));
                return attributes.ToArray();
            }

            public override Type ComponentType
            {
                get { return typeof(PropertyBag); }
            }

            public override bool IsReadOnly
            {
                get { return spec.ReadOnly; }
            }

            public override Type PropertyType
            {
                get { return spec.Type; }
            }

            /// <summary>
            /// Reset is never offered, so ResetValue is left empty.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            /// <summary>
            /// True (shown bold) when the value differs from the spec's default.
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                // Uses the static object.Equals, so a null value against a null default counts as
                // unchanged, and a boxed 5 against a default of 5 is equal and not bold.
                return !Equals(GetValue(component), spec.DefaultValue);
            }

            public override object GetValue(object component)
            {
                // The component argument is not used; the value always comes through the bag that
                // created this descriptor.
                return bag.ReadValue(spec);
            }

            public override void SetValue(object component, object value)
            {
                bag.WriteValue(spec, value);
                // Raised after the write, so value-changed handlers on this descriptor see the new
                // value.
                OnValueChanged(component, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The attribute filter is ignored: every spec is returned in collection order, each time
        /// as a new descriptor.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>();
            foreach (PropertySpec spec in properties)
                descriptors.Add(new SpecDescriptor(this, spec));
            return new PropertyDescriptorCollection(descriptors.ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// Returning the bag means the descriptors always receive the bag as their component.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// Passing true for noCustomTypeDesc makes TypeDescriptor use the class's own metadata
        /// instead of calling back into this ICustomTypeDescriptor, which would recurse.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            // No property is picked as the default one.
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }
    }
}
