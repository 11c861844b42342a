/*
 * Extension methods on Json.Net's JsonTextWriter that write named properties and bare arrays for
 * vectors, colors, texture coordinates and generic arrays. The named overloads write the property
 * name and then the value. The vector, color and array overloads switch Formatting to None while
 * they write the elements, so each array sits on one line, and then set it to Indented. Colors are
 * always written alpha first, then red, green, blue.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Newtonsoft.Json;

namespace Mirilix.Core.NORTEVEX.U3D
{
    /// <summary>
    /// Extension methods for Json.Net that assist in serializing to our format.
    /// </summary>
    public static class JSONExtensions
    {
        public static void WritePropertyValue(this JsonTextWriter writer, string propertyName, string propertyValue)
        {
            writer.WritePropertyName(propertyName);
            writer.WriteValue(propertyValue);
        }

        public static void WritePropertyValue(this JsonTextWriter writer, string propertyName, BBVector3 vector)
        {
            writer.WritePropertyName(propertyName);
            writer.WriteStartArray();
            // Switching to None only after WriteStartArray means the opening bracket still follows
            // the earlier formatting, while the elements and closing bracket stay on that line.
            writer.Formatting = Formatting.None;
            writer.WriteValue(vector.X);
            writer.WriteValue(vector.Y);
            writer.WriteValue(vector.Z);
            writer.WriteEndArray();
            // This always sets Indented rather than the earlier value, so a writer that started
            // with None ends up Indented.
            writer.Formatting = Formatting.Indented;
        }

        public static void WritePropertyValue(this JsonTextWriter writer, string propertyName, BBColor4 color)
        {
            writer.WritePropertyName(propertyName);
            writer.WriteStartArray();
            writer.Formatting = Formatting.None;
            // The order is alpha, red, green, blue, so readers must expect ARGB and not RGBA.
            writer.WriteValue(color.Alpha);
            writer.WriteValue(color.Red);
            writer.WriteValue(color.Green);
            writer.WriteValue(color.Blue);
            writer.WriteEndArray();
            writer.Formatting = Formatting.Indented;
        }

        /// <summary>
        /// Writes a bare four-element array in U, V, S, T order with no property name and no change
        /// to formatting, so the caller must already have written a name or be inside an array.
        /// </summary>
        public static void WriteTexCoordValue(this JsonTextWriter writer, Blocks.U3DExtTypes.U3DTextureCoord texCoord)
        {
            writer.WriteStartArray();
            writer.WriteValue(texCoord.U);
            writer.WriteValue(texCoord.V);
            writer.WriteValue(texCoord.S);
            writer.WriteValue(texCoord.T);
            writer.WriteEndArray();
        }

        public static void WriteColorValue(this JsonTextWriter writer, BBColor4 color)
        {
            writer.WriteStartArray();
            writer.WriteValue(color.Alpha);
            writer.WriteValue(color.Red);
            writer.WriteValue(color.Green);
            writer.WriteValue(color.Blue);
            writer.WriteEndArray();
        }

        public static void WriteVectorValue(this JsonTextWriter writer, BBVector3 vector)
        {
            writer.WriteStartArray();
            writer.WriteValue(vector.X);
            writer.WriteValue(vector.Y);
            writer.WriteValue(vector.Z);
            writer.WriteEndArray();
        }

        public static void WritePropertyValue(this JsonTextWriter writer, string propertyName, object propertyValue)
        {
            writer.WritePropertyName(propertyName);
            writer.WriteValue(propertyValue);
        }

        public static void WritePropertyArray<T>(this JsonTextWriter writer, string propertyname, T[] array)
        {
            writer.WritePropertyName(propertyname);
            writer.WriteStartArray();
            writer.Formatting = Formatting.None;
            // Casting to object sends each element through WriteValue(object), so its JSON type is
            // chosen at run time, and a null array throws in the foreach.
            foreach (T t in array) writer.WriteValue((object)t);
            writer.WriteEndArray();
            writer.Formatting = Formatting.Indented;
        }
    }
}
