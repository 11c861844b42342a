using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Xunit;

namespace Mirilix.Tests.Ifc
{
    public class IfcTests
    {
        private static IFCFile Load(string text, bool parallel = false)
        {
            string path = SampleIfc.WriteTemp(text);
            try
            {
                var file = new IFCFile();
                file.LoadFromFile(path, parallel);
                return file;
            }
            finally { File.Delete(path); }
        }

        private static T One<T>(IFCFile file) where T : IFCBasicObject => file.IFCObjects.OfType<T>().Single();

        // Job: read a STEP file through IFCFile/IFCParser and walk the model: project (units, context),
        // site, the wall's placement and its extruded rectangle, and the relations that tie them.
        [Fact]
        public void Read_WalksProjectSiteAndExtrudedWall()
        {
            IFCFile file = Load(SampleIfc.Wall);

            IfcProject project = One<IfcProject>(file);
            Assert.Equal(13, project.Index);
            Assert.Equal("'Project'", project.Name.Value);
            var unit = (IfcSIUnit)project.UnitsInContext.Units.Single().GetValue();
            Assert.Equal(IfcSIPrefix.IfcSIPrefixEnum.MILLI, unit.Prefix.Value);
            Assert.IsType<IfcGeometricRepresentationContext>(project.RepresentationContexts.Single());

            IfcSite site = One<IfcSite>(file);
            IfcRelAggregates aggregates = One<IfcRelAggregates>(file);
            Assert.Same(project, aggregates.RelatingObject);
            Assert.Same(site, aggregates.RelatedObjects.Single());

            IfcWallStandardCase wall = One<IfcWallStandardCase>(file);
            IfcRelContainedInSpatialStructure contained = One<IfcRelContainedInSpatialStructure>(file);
            Assert.Same(site, contained.RelatingStructure);
            Assert.Same(wall, contained.RelatedElements.Single());
            Assert.Same(site.ObjectPlacement, ((IfcLocalPlacement)wall.ObjectPlacement).PlacementRelTo);

            IfcRepresentation body = wall.Representation.Representations.Single();
            Assert.Equal("'Body'", body.RepresentationIdentifier.Value);
            var solid = (IfcExtrudedAreaSolid)body.Items.Single();
            Assert.Equal(3000.0, solid.Depth.Value);
            Assert.Equal(new List<double> { 0, 0, 1 }, solid.ExtrudedDirection.DirectionRatios);
            var profile = (IfcRectangleProfileDef)solid.SweptArea;
            Assert.Equal(4000.0, profile.XDim.Value);
            Assert.Equal(200.0, profile.YDim.Value);

            // The header's FILE_* records come first and are tied to the header.
            Assert.IsType<Mirilix.IFC.Header.IFCHeader>(file.IFCObjects[0]);
        }

        // Job: write the model back as ISO-10303-21: the file frame with HEADER and DATA sections
        // (the part writes no entity records yet).
        [Fact]
        public void Write_ProducesTheStepFrame()
        {
            IFCFile file = Load(SampleIfc.Wall);
            var ms = new MemoryStream();
            file.WriteToStream(ms);
            string[] lines = Encoding.UTF8.GetString(ms.ToArray()).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("ISO-10303-21;", lines.First());
            Assert.Equal("END-ISO-10303-21;", lines.Last());
            Assert.Equal(new[] { "HEADER;", "DATA;" }, lines.Where(l => l == "HEADER;" || l == "DATA;").ToArray());
            Assert.Equal(2, lines.Count(l => l == "ENDSEC;"));
        }

        // Rules the reader rests on: the thread-pool reader builds the same objects as the sequential one;
        // a ';' inside a quoted string does not end the record; a reference to a record that is not in
        // the file resolves to null; an unknown record type still takes its number; a comment is skipped;
        // a poly loop without its points or a notation without its facets is read with none; a record
        // with no argument list gives no object and the load goes on.
        [Fact]
        public void Read_ParallelStringsDanglingReferencesAndUnknownTypes()
        {
            IFCFile parallel = Load(SampleIfc.Wall, parallel: true);
            Assert.Equal(29, parallel.IFCObjects.Count);
            Assert.Equal(3000.0, ((IfcExtrudedAreaSolid)One<IfcWallStandardCase>(parallel).Representation.Representations[0].Items[0]).Depth.Value);

            Assert.Equal("'Mirilix; Tests'", One<IfcOrganization>(Load(SampleIfc.Wall)).Name.Value);
            // A comment before a record is skipped: the record keeps its number and type.
            IFCFile commented = Load(SampleIfc.Wall.Replace("#24=IFCWALL", "/* the wall */\r\n#24=IFCWALL"));
            Assert.Equal(24, One<IfcWallStandardCase>(commented).Index);

            string broken = SampleIfc.Wall
                .Replace("#21=IFCEXTRUDEDAREASOLID(#20,", "#21=IFCEXTRUDEDAREASOLID(#99,")
                .Replace("#18=IFCCARTESIANPOINT((0.,0.));", "#18=IFCNOSUCHTHING((0.,0.));")
                .Replace("#25=", "#26=IFCPOLYLOOP();\n#25=")
                .Replace("#24=", "#27=IFCCLASSIFICATIONNOTATION();\n#28=IFCWALL;\n#24=");
            IFCFile file = Load(broken);
            Assert.DoesNotContain(file.IFCObjects, o => o != null && o.Index == 28);
            Assert.Empty(One<IfcPolyLoop>(file).Polygon);
            Assert.Empty(One<IfcClassificationNotation>(file).NotationFacets);
            IfcExtrudedAreaSolid solid = One<IfcExtrudedAreaSolid>(file);
            Assert.Null(solid.SweptArea);
            Assert.Equal(3000.0, solid.Depth.Value);
            var unknown = file.IFCObjects.OfType<IFCUnknownObject>().Single();
            Assert.Equal(18, unknown.Index);
        }

        // A unit the unit list reader does not take inline (an SI unit written in place of its reference)
        // gives a null entry, and the units after it are still read.
        [Fact]
        public void Read_InlineUnitDoesNotHideLaterUnits()
        {
            IFCFile file = Load(SampleIfc.Wall.Replace("#7=IFCUNITASSIGNMENT((#6));", "#7=IFCUNITASSIGNMENT((IFCSIUNIT(*,.AREAUNIT.,$,.SQUARE_METRE.),#6));"));

            var units = One<IfcProject>(file).UnitsInContext.Units;
            var unit = (IfcSIUnit)units.Single(u => u != null).GetValue();
            Assert.Equal(IfcSIPrefix.IfcSIPrefixEnum.MILLI, unit.Prefix.Value);
        }

        // A product's colour is its 'Color' property of three single values; one with another kind of
        // entry gives no colour.
        [Fact]
        public void Read_ColourWithAnotherKindOfEntryGivesNone()
        {
            IFCFile file = Load(SampleIfc.Wall.Replace("#25=", "#30=IFCPROPERTYSINGLEVALUE('Red',$,IFCINTEGER(255),$);\n"
                + "#31=IFCPROPERTYSINGLEVALUE('Green',$,IFCINTEGER(0),$);\n#32=IFCPROPERTYENUMERATEDVALUE('Blue',$,(IFCLABEL('x')),$);\n"
                + "#33=IFCCOMPLEXPROPERTY('Color',$,'Color',(#30,#31,#32));\n#34=IFCPROPERTYSET('5YvctVUKr0kugbFTf53O9L',#5,'Pset',$,(#33));\n"
                + "#35=IFCRELDEFINESBYPROPERTIES('6YvctVUKr0kugbFTf53O9L',#5,$,$,(#24),#34);\n#25="));
            Assert.Null(One<IfcWallStandardCase>(file).GetColor());
        }

        // A logical property that is unknown (.U.) stays unknown, and a numeric measure keeps its fraction.
        [Fact]
        public void Read_UnknownLogicalAndFractionalNumericMeasure()
        {
            IFCFile file = Load(SampleIfc.Wall.Replace("#25=", "#30=IFCPROPERTYSINGLEVALUE('Ventilated',$,IFCLOGICAL(.U.),$);\n"
                + "#31=IFCPROPERTYSINGLEVALUE('Factor',$,IFCNUMERICMEASURE(2.5),$);\n#32=IFCPROPERTYSET('5YvctVUKr0kugbFTf53O9L',#5,'Pset',$,(#30,#31));\n"
                + "#33=IFCRELDEFINESBYPROPERTIES('6YvctVUKr0kugbFTf53O9L',#5,$,$,(#24),#32);\n#25="));
            Assert.Equal(new[] { "unknown", "2.5" }, One<IfcPropertySet>(file).HasProperties.Select(p => p.GetValueString()).ToArray());
        }

        // A transformation operator's axes as IFC's IfcBaseAxis gives them: in 3D the second axis loses
        // its part along Z, so (0,1,1) about Z = (0,0,1) gives Y = (0,1,0); in 2D a second axis against
        // the complement of the first, (0,-1) beside (1,0), mirrors it.
        [Fact]
        public void Read_TransformationOperatorAxes()
        {
            IFCFile file = Load(SampleIfc.Wall.Replace("#25=", "#30=IFCDIRECTION((0.,1.,1.));\n#31=IFCCARTESIANTRANSFORMATIONOPERATOR3D(#10,#30,#8,$,#9);\n"
                + "#32=IFCDIRECTION((1.,0.));\n#33=IFCDIRECTION((0.,-1.));\n#34=IFCCARTESIANTRANSFORMATIONOPERATOR2D(#32,#33,#18,$);\n#25="));
            List<IfcDirection> u3 = One<IfcCartesianTransformationOperator3D>(file).U();
            Assert.Equal(new double[] { 0, 1, 0 }, u3[1].DirectionRatios.Select(r => Math.Round(r, 6)).ToArray());
            List<IfcDirection> u2 = One<IfcCartesianTransformationOperator2D>(file).U();
            Assert.Equal(new double[] { 0, -1 }, u2[1].DirectionRatios.ToArray());
        }
    }
}
