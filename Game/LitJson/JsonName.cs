using System;

namespace LitJson {
    /// <summary>
    /// Allows one to override the JSON property name that is used when serializing and deserializing.
    /// </summary>
    public class JsonName : Attribute
    {
        public string Name;

        /// <summary>
        /// Leaves Name null unless set through a named argument.
        /// </summary>
        public JsonName()
        {
        }

        public JsonName(string name)
        {
            Name = name;
        }
    }
}
