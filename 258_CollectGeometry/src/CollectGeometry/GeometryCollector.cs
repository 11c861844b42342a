/*
 * Gathers the triangle meshes an AutoCAD entity emits while drawing itself, sorts them into
 * sub-entities by material, and turns them into an AECObject tree. The constructor copies the
 * entity's layer, material, color and name up front. The drawing overrides then call AddSubEntity
 * whenever their Geometry is fetched, SetMapper when a mapper is set, and AddFaces for each mesh
 * or shell. Faces go into the last sub-entity, and repeated points are shared through
 * _pointsAndIndexes. GetAECObject reads only this collected state, so it belongs after drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Reflection;

namespace CollectGeometry
{
  public class GeometryCollector : IDisposable
    {
        /// <summary>
        /// Holds the name from the entity's COM EntityName property, or its .NET type name if that
        /// read fails. It is set once in the constructor and read by GetAECObject.
        /// </summary>
        private string _entityDBName = string.Empty;
        private const string AEC_PREFIX_START = "Aec";
        private const string AEC_PREFIX_END = "Db";

        private bool _disposed;

        private Dictionary<string, int> _counters;
        /// <summary>
        /// Maps each point already stored in the current sub-entity to its vertex index, so a
        /// shared point is stored once. It is cleared whenever a new sub-entity is opened, so no
        /// index refers to another sub-entity's vertex list.
        /// </summary>
        private Dictionary<Point3d, int> _pointsAndIndexes;
        private AecSubentities _entityInfo;

        /// <summary>
        /// The entity-level material and _color are used only for the parent object that
        /// GetAECObject builds when the sub-entity count is not exactly one.
        /// </summary>
        private ObjectId _material;
        private string _materialName;

        /// <summary>
        /// The layer id and name are copied onto every AECObject, parent and children alike, and
        /// into each object's metadata.
        /// </summary>
        private ObjectId _layerId;
        private string _layerName;

        private ObjectId _entityId;

        private Color _color;
        private int _faceCount;

        /// <summary>
        /// Reads everything it needs from the entity now, so no field keeps the entity afterwards.
        /// </summary>
        public GeometryCollector(Entity entity)
        {
            _counters = new Dictionary<string, int>();
            _pointsAndIndexes = new Dictionary<Point3d, int>();
            _entityInfo = new AecSubentities();
            _entityDBName = GetEntityDBName(entity);
            _material = entity.MaterialId;
            _materialName = entity.Material;
            _layerId = entity.LayerId;
            _layerName = entity.Layer;
            _entityId = entity.ObjectId;
            _color = entity.Color;
        }
        /// <summary>
        /// Starts with the .NET type name as a fallback, then reads EntityName from the entity's
        /// COM object through late-bound reflection. Any exception is swallowed and leaves the
        /// fallback in place. The COM object is released in the finally block whether or not the
        /// read succeeds.
        /// </summary>
        private string GetEntityDBName(Entity entity)            {
            string _entityDBName = entity.GetType().Name;
            //need to use Com dynamic object to get the DB name.
            try
            {
                var comObject = entity.AcadObject;
                try
                {
                    var entityNameObj = comObject.GetType().InvokeMember("EntityName", BindingFlags.GetProperty, null, comObject, null);
                    _entityDBName = entityNameObj.ToString();
                    //need cleanup and release com object.
                    if (entityNameObj.GetType().IsCOMObject)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(entityNameObj);
                    }
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(comObject);
                }
            }
            catch
            {
            }
            return _entityDBName;
        }

        /// <summary>
        /// Example: "AecDbWall" starts with "Aec" and has "Db" at index 3, so the text after index
        /// 5, "Wall", is returned. A name that doesn't start with "Aec", or has no "Db", comes back
        /// unchanged.
        /// </summary>
        private string GetEntityNameFromDBName(string _entityDBName)
        {
            string name = _entityDBName;
            if(AEC_PREFIX_START == _entityDBName.Substring(0,AEC_PREFIX_START.Length ))
            {
                int _prefixIndex = _entityDBName.IndexOf(AEC_PREFIX_END);
                if(_prefixIndex != -1)
                {
                   name = _entityDBName.Substring(_prefixIndex + AEC_PREFIX_END.Length);
                }
            }
            return name;
        }


        /// <summary>
        /// The geometry, material, color and texture mapping come from the given sub-entity, while
        /// the name and layer come from the whole entity. The metadata's Material entry is read
        /// back from the new object's MaterialName.
        /// </summary>
        private AECObject CreateAECObject(SubEntityProperties properties, string name )            {
            AECObject aec = new AECObject(properties.Geometry, properties.MaterialId)
            {
                Name = name,
                LayerId = _layerId,
                LayerName = _layerName,
                ColorValue = properties.Color.ColorValue,
                TextureProjection = properties.Projection,
                TextureTransform = properties.Transform
            };

            // Add metadata.
            aec.Metadata = new ElementData
            {
                Properties = new Dictionary<string, string>
                {
                    {"Layer", _layerName},
                    {"Material", aec.MaterialName},
                    {"Color", properties.Color.ColorNameForDisplay}
                }
            };
            return aec;
        }
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Turns a rows by columns grid of points, stored row after row, into two triangles per
        /// cell. Example: with rows 2 and columns 3, the cells start at points 0 and 1, and the
        /// first cell yields triangles (0, 3, 1) and (1, 3, 4). A grid with fewer than two rows or
        /// columns gives no faces.
        /// </summary>
        public void AddFaces(int rows, int columns, Point3dCollection points)
        {
            IntegerCollection faces = new IntegerCollection();
            // create faces for mesh geometry
            for (int j = 0; j < columns - 1; j++)
            {
                for (int i = 0; i < rows - 1; i++)
                {
                    int start = j + i * columns;
                    faces.AddRange(new[]
                        {3, start, start + columns, start + 1});
                    faces.AddRange(new[]
                        {3, start + 1, start + columns, start + columns + 1});
                }
            }
            this.AddFaces(points, faces);
        }

        /// <summary>
        /// Walks a shell face list in which each face is a vertex count followed by that many point
        /// indexes. A triangle is copied as is, and a quad is split into its first, second and
        /// third indexes plus its first, third and fourth. Any other count adds no triangles but is
        /// still stepped over. Example: for 3,0,1,2,4,0,2,3,5, the index moves 0, 4, 9 and three
        /// triangles result.
        /// </summary>
        public void AddFaces(Point3dCollection points, IntegerCollection faces)
        {
            var index = 0;
            var n = 0;
            while (index < faces.Count)
            {
                n = faces[index];

                var triFaces = new List<Point3d>();
                switch (n)
                {
                    case 3:
                        triFaces.Add(points[faces[index + 1]]);
                        triFaces.Add(points[faces[index + 2]]);
                        triFaces.Add(points[faces[index + 3]]);
                        break;
                    case 4:
                        triFaces.Add(points[faces[index + 1]]);
                        triFaces.Add(points[faces[index + 2]]);
                        triFaces.Add(points[faces[index + 3]]);
                        triFaces.Add(points[faces[index + 1]]);
                        triFaces.Add(points[faces[index + 3]]);
                        triFaces.Add(points[faces[index + 4]]);
                        break;
                }

                var count = triFaces.Count;
                for (var i = 0; i < count; i++)
                {
                    var point = triFaces[i];
                    // Points are recorded only once a sub-entity exists. The Geometry getters open
                    // one first, but faces sent through RawGeometry before any Geometry access are
                    // dropped.
                    if (_entityInfo.Items.Any())
                    {
                        var facesInfo = _entityInfo.Items.Last().Geometry;
                        // A point already seen in this sub-entity reuses its index, and a new
                        // point is appended and its index remembered. So Indexes gets three
                        // entries per triangle, each pointing into the current Vertices list.
                        if (_pointsAndIndexes.ContainsKey(point))
                        {
                            var pointIndex = _pointsAndIndexes[point];
                            facesInfo.Indexes.Add(pointIndex);
                        }
                        else
                        {
                            facesInfo.Vertices.Add(point);
                            var pointIndex = facesInfo.Vertices.Count - 1;
                            facesInfo.Indexes.Add(pointIndex);
                            _pointsAndIndexes.Add(point, pointIndex);
                        }
                    }

                }

                _faceCount++;

                // Moves past the count entry and its |n| indexes to the next face; a negative
                // count marks a hole face.
                index += Math.Abs(n) + 1;
            }
        }

        /// <summary>
        /// Opens a new sub-entity for the traits' material, unless the last one already has that
        /// material, in which case later faces keep going into it. Only the last item is compared,
        /// so materials A, B, A give three sub-entities. The color comes from TrueColor: an ACI
        /// index when the method is ByAci, otherwise its RGB parts.
        /// </summary>
        public void AddSubEntity(SubEntityTraits subEntityTrait)
        {
            var materialId = subEntityTrait.Material;
            if (_entityInfo.Items.Any() && materialId == _entityInfo.Items.Last().MaterialId)
            {
                return;
            }

            Color subEntityColor;
            if (subEntityTrait.TrueColor.ColorMethod == ColorMethod.ByAci)
            {
                subEntityColor = Color.FromColorIndex(subEntityTrait.TrueColor.ColorMethod,
                                                      subEntityTrait.TrueColor.ColorIndex);
            }
            else
            {
                subEntityColor = Color.FromRgb(subEntityTrait.TrueColor.Red, subEntityTrait.TrueColor.Green,
                                               subEntityTrait.TrueColor.Blue);
            }

            _entityInfo.AddAecSubentityProperties(new TriangleFacesInfo(), materialId, subEntityColor);
            // The new item starts with an empty vertex list, so indexes remembered for the
            // previous one must not be reused.
            _pointsAndIndexes.Clear();
        }

        /// <summary>
        /// A null mapper or an empty list changes nothing. Sub-entities opened later start again at
        /// the planar projection and identity transform.
        /// </summary>
        public void SetMapper(Mapper mapper)
        {
            if (mapper != null)
            {
                if (_entityInfo.Items.Any())
                {
                    var last = _entityInfo.Items.Last();
                    if (last.Projection != mapper.Projection)
                    {
                        last.Projection = mapper.Projection;
                    }

                    if (last.Transform != mapper.Transform)
                    {
                        last.Transform = mapper.Transform;
                    }
                }
            }
        }

        /// <summary>
        /// Exactly one sub-entity yields a single object, or null if it has no vertices. Any other
        /// count, zero included, yields a parent with no geometry and the entity's own material and
        /// color. The parent gets one child per sub-entity that has vertices, so it may have none.
        /// </summary>
        public AECObject GetAECObject()
        {
            AECObject root = null;
            var name = GetEntityNameFromDBName(_entityDBName);

            if (_entityInfo.Items.Count == 1)
            {
                var entry = _entityInfo.Items.Last();
                if (entry.Geometry.Vertices.Count > 0)
                {
                    root = CreateAECObject(entry, name);
                }
            }
            else
            {
                root = CreateAECObject(new SubEntityProperties(null, _material, _color), name);
                var j = 1;
                foreach (var entry in _entityInfo.Items)
                {
                    if (entry.Geometry.Vertices.Count > 0)
                    {
                        var aecChild =  CreateAECObject(entry, name);
                        root.Children.Add(aecChild);
                        j++;
                    }
                }
            }

            return root;
        }
    }
}
