// Stand-in for Microsoft.Ink's persisted ink and its clipboard copy: the ink's strokes (points, colour, width) and its
// extended properties, written by Save and read back by Load. The stand-in reads only the form it writes itself
// (Windows' Ink Serialized Format encoding is not reproduced); extended property data is a byte array, as the
// callers store it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.Ink
{
    [Flags]
    public enum InkClipboardFormats
    {
        InkSerializedFormat = 1
    }

    [Flags]
    public enum InkClipboardModes
    {
        ExtractOnly = 0x30
    }

    public partial class Ink
    {
        /// <summary>The clipboard format name of persisted ink.</summary>
        public static readonly string InkSerializedFormat = "Ink Serialized Format";

        private readonly ExtendedProperties m_extendedProperties = new ExtendedProperties();

        /// <summary>Application data kept with the ink (saved, loaded and copied with it).</summary>
        public ExtendedProperties ExtendedProperties { get { return m_extendedProperties; } }

        /// <summary>The ink's strokes and extended properties as bytes, for Load.</summary>
        public byte[] Save()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(m_strokes.Count);
                foreach (Stroke stroke in m_strokes)
                {
                    Point[] points = stroke.GetPoints();
                    writer.Write(points.Length);
                    foreach (Point point in points)
                    {
                        writer.Write(point.X);
                        writer.Write(point.Y);
                    }
                    writer.Write(stroke.DrawingAttributes.Color.ToArgb());
                    writer.Write(stroke.DrawingAttributes.Width);
                }

                writer.Write(m_extendedProperties.Count);
                foreach (ExtendedProperty property in m_extendedProperties)
                {
                    writer.Write(property.Id.ToByteArray());
                    writer.Write(property.Data.Length);
                    writer.Write(property.Data);
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>Adds the strokes and extended properties of ink saved by Save.</summary>
        public void Load(byte[] inkdata)
        {
            if (inkdata == null) throw new ArgumentNullException(nameof(inkdata));

            using (var reader = new BinaryReader(new MemoryStream(inkdata)))
            {
                int strokeCount = reader.ReadInt32();
                for (int i = 0; i < strokeCount; i++)
                {
                    var packets = new int[reader.ReadInt32() * 2];
                    for (int k = 0; k < packets.Length; k++)
                        packets[k] = reader.ReadInt32();

                    Stroke stroke = CreateStroke(packets, null);
                    stroke.DrawingAttributes.Color = Color.FromArgb(reader.ReadInt32());
                    stroke.DrawingAttributes.Width = reader.ReadSingle();
                }

                int propertyCount = reader.ReadInt32();
                for (int i = 0; i < propertyCount; i++)
                {
                    var id = new Guid(reader.ReadBytes(16));
                    m_extendedProperties.Add(id, reader.ReadBytes(reader.ReadInt32()));
                }
            }
        }

        /// <summary>
        /// The ink as a data object in the given formats; the clipboard itself is left alone (the caller sets it).
        /// </summary>
        public IDataObject ClipboardCopy(InkClipboardFormats formats, InkClipboardModes modes)
        {
            var data = new DataObject();
            if ((formats & InkClipboardFormats.InkSerializedFormat) != 0)
                data.SetData(InkSerializedFormat, new MemoryStream(Save()));
            return data;
        }
    }

    public class ExtendedProperty
    {
        internal ExtendedProperty(Guid id, byte[] data)
        {
            Id = id;
            Data = data;
        }

        public Guid Id { get; }

        public byte[] Data { get; internal set; }
    }

    public class ExtendedProperties : IEnumerable<ExtendedProperty>
    {
        private readonly List<ExtendedProperty> m_properties = new List<ExtendedProperty>();

        public int Count { get { return m_properties.Count; } }

        /// <summary>The property of the id; ArgumentException when the ink has none.</summary>
        public ExtendedProperty this[Guid id]
        {
            get
            {
                ExtendedProperty property = Find(id);
                if (property == null) throw new ArgumentException("No extended property with this id.", nameof(id));
                return property;
            }
        }

        /// <summary>Adds the property, or replaces the data of the one with the same id.</summary>
        public ExtendedProperty Add(Guid id, byte[] data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            ExtendedProperty property = Find(id);
            if (property != null)
            {
                property.Data = data;
                return property;
            }

            property = new ExtendedProperty(id, data);
            m_properties.Add(property);
            return property;
        }

        public bool DoesPropertyExist(Guid id)
        {
            return Find(id) != null;
        }

        private ExtendedProperty Find(Guid id)
        {
            return m_properties.Find(property => property.Id == id);
        }

        public IEnumerator<ExtendedProperty> GetEnumerator() { return m_properties.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
