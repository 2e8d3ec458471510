// Stand-in for the CAD host's plug-in API (Tekla.Structures.Plugins): the base class of a model plug-in, its inputs, and the attributes naming the plug-in, its dialog and its data fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Tekla.Structures.Plugins
{
    public abstract class PluginBase
    {
        /// <summary>Asks the user for the inputs; the host passes them to Run.</summary>
        public abstract List<InputDefinition> DefineInput();

        public abstract bool Run(List<InputDefinition> Input);
    }

    /// <summary>One input of a plug-in: a picked point or a picked object's identifier.</summary>
    public class InputDefinition
    {
        private readonly object input;

        public InputDefinition(Geometry3d.Point point)
        {
            input = point;
        }

        public InputDefinition(Identifier identifier)
        {
            input = identifier;
        }

        public object GetInput()
        {
            return input;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginAttribute : Attribute
    {
        public PluginAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginUserInterfaceAttribute : Attribute
    {
        public PluginUserInterfaceAttribute(string description)
        {
            Description = description;
        }

        /// <summary>The full type name of the plug-in's dialog.</summary>
        public string Description { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class StructuresFieldAttribute : Attribute
    {
        /// <summary>The host's value of a number that was never set.</summary>
        public const int Unset = int.MinValue;

        public StructuresFieldAttribute(string attributeName)
        {
            AttributeName = attributeName;
        }

        public string AttributeName { get; private set; }

        /// <summary>
        /// Fills the [StructuresField] fields of a plug-in's data object from values keyed by
        /// attribute name, as the host does before it runs the plug-in. A key that is missing or
        /// empty leaves the field unset: Unset for numbers, an empty string for strings.
        /// </summary>
        public static void Fill(object data, IDictionary<string, string> values)
        {
            foreach (FieldInfo field in data.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                var attribute = (StructuresFieldAttribute)GetCustomAttribute(field, typeof(StructuresFieldAttribute));
                if (attribute == null)
                    continue;
                string text;
                bool has = values != null && values.TryGetValue(attribute.AttributeName, out text) && !string.IsNullOrEmpty(text);
                text = has ? values[attribute.AttributeName].Replace(',', '.') : null;
                if (field.FieldType == typeof(int))
                    field.SetValue(data, has ? (int)double.Parse(text, CultureInfo.InvariantCulture) : Unset);
                else if (field.FieldType == typeof(double))
                    field.SetValue(data, has ? double.Parse(text, CultureInfo.InvariantCulture) : Unset);
                else if (field.FieldType == typeof(string))
                    field.SetValue(data, has ? values[attribute.AttributeName] : string.Empty);
            }
        }
    }
}
