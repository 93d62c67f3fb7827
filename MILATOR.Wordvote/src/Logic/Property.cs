/*
 * A named, typed value keyed by an XML tag, with a default. The Value setter coerces input to
 * ValueType: an exact type match is stored as is, a string goes through ValueType's static
 * Parse(string), and anything else throws. The constructor sets ValueType before assigning the
 * default, because the setter reads it. IsDefault compares the current and default values by their
 * ToString text.
 */
using System;
using System.Reflection;

namespace MILATOR.Wordvote.Logic
{
    public class Property
    {
        public String XmlTag { get; set; }

        private object value;
        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                // Null becomes "" for String and Guid.Empty for Guid; other reference types keep
                // null, while other value types reject null outright.
                if (value == null)
                {
                    // Guid is a value type, so it is named explicitly beside IsClass to reach the
                    // Guid.Empty case.
                    if (ValueType.IsClass || ValueType == typeof(System.Guid))
                    {
                        if (ValueType == typeof(String))
                            this.value = "";
                        else if (ValueType == typeof(System.Guid))
                            this.value = System.Guid.Empty;
                        else this.value = null;
                    }
                    else
                        throw new ArgumentNullException("cannot be assigned to null");
                }
                else
                {
                    // Only an exact type match passes here; for example, an int given to a long
                    // property falls through to the throw.
                    if (value.GetType() == ValueType)
                        this.value = value;
                    else if (value is String)
                    {
                        // For ValueType int, "42" is parsed through Int32.Parse into 42. A string
                        // ValueType never gets here because it matches the exact-type check above.
                        MethodInfo parseMethod = ValueType.GetMethod("Parse", new Type[] { typeof(string) });
                        this.value = parseMethod.Invoke(null, new object[] { value });
                    }
                    else
                        throw new ArgumentException("set type must be the same as ValueType or it must be parsable string");
                }
            }
        }
        public Object DefaultValue { get; set; }
        public Type ValueType { get; set; }

        public bool IsDefault
        {
            get
            {
                if (Value != null && DefaultValue != null)
                {
                    // Comparison is by text, so a Value of 5 and a DefaultValue of "5" count as
                    // default.
                    return Value.ToString() == DefaultValue.ToString();
                }
                else
                {
                    // Only both null counts as default. A string property with a null default
                    // stores "" as its Value, so it reports false.
                    return Value == null && DefaultValue == null;
                }
            }
        }

        public Property(string xmlTag, Type valueType, Object defaultValue)
        {
            if (valueType == null || xmlTag == null) throw new ArgumentNullException();

            this.XmlTag = xmlTag;
            this.ValueType = valueType;
            this.DefaultValue = defaultValue;
            // Going through the setter means a string default is parsed and a null default is
            // normalised.
            this.Value = defaultValue;

        }

        public override string ToString()
        {
            // A null Value prints as an empty string.
            if (Value == null) return String.Empty;
            return Value.ToString();
        }
    }
}
