using System;

namespace Teltano.GeoAPI
{
    /// <summary>
    /// A named value on a feature; Value may hold any type, including null.
    /// </summary>
    public class Attribute
    {
        public string Name { get; set; }
        public object Value { get; set; }

        internal Attribute() { }

        public Attribute(string name, object value)
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Builds an attribute holding the default for the given type, used to fill fields a
        /// feature lacks.
        /// </summary>
        public Attribute(string name, Type type)
        {
            this.Name = name;

            //default
            if (type == typeof(string))
            {
                this.Value = "";
            }
            else if (type == typeof(int))
            {
                this.Value = 0;
            }
            else if (type == typeof(long))
            {
                // This stores a long zero, so the boxed type matches the requested one.
                this.Value = 0L;
            }
            else if (type == typeof(Double))
            {
                this.Value = 0.0;
            }
            else if (type == typeof(DateTime))
            {
                this.Value = new DateTime();
            }
            else if (type == typeof(byte))
            {
                this.Value = (byte)0;
            }
            else
            {
                // Any other type, including a null type, falls back to an empty string.
                this.Value = "";
            }
        }
      
    }
}
