using System.IO;

namespace Mirilix.Tests.Ifc
{
    /// <summary>A hand-written IFC2x3 STEP file: a project, a site and one wall (a 4000 x 200 rectangle extruded 3000 up).</summary>
    internal static class SampleIfc
    {
        public const string Wall = @"ISO-10303-21;
HEADER;
FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');
FILE_NAME('wall.ifc','2026-01-01T00:00:00',('tester'),('Mirilix'),'hand','hand','');
FILE_SCHEMA(('IFC2X3'));
ENDSEC;
DATA;
#1=IFCPERSON($,'Doe','John',$,$,$,$,$);
#2=IFCORGANIZATION($,'Mirilix; Tests',$,$,$);
#3=IFCPERSONANDORGANIZATION(#1,#2,$);
#4=IFCAPPLICATION(#2,'1.0','Hand','Hand');
#5=IFCOWNERHISTORY(#3,#4,$,.ADDED.,$,$,$,0);
#6=IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.);
#7=IFCUNITASSIGNMENT((#6));
#8=IFCCARTESIANPOINT((0.,0.,0.));
#9=IFCDIRECTION((0.,0.,1.));
#10=IFCDIRECTION((1.,0.,0.));
#11=IFCAXIS2PLACEMENT3D(#8,#9,#10);
#12=IFCGEOMETRICREPRESENTATIONCONTEXT($,'Model',3,1.E-05,#11,$);
#13=IFCPROJECT('0YvctVUKr0kugbFTf53O9L',#5,'Project',$,$,$,$,(#12),#7);
#14=IFCLOCALPLACEMENT($,#11);
#15=IFCSITE('1YvctVUKr0kugbFTf53O9L',#5,'Site',$,$,#14,$,$,.ELEMENT.,$,$,$,$,$);
#16=IFCRELAGGREGATES('2YvctVUKr0kugbFTf53O9L',#5,$,$,#13,(#15));
#17=IFCLOCALPLACEMENT(#14,#11);
#18=IFCCARTESIANPOINT((0.,0.));
#19=IFCAXIS2PLACEMENT2D(#18,$);
#20=IFCRECTANGLEPROFILEDEF(.AREA.,$,#19,4000.,200.);
#21=IFCEXTRUDEDAREASOLID(#20,#11,#9,3000.);
#22=IFCSHAPEREPRESENTATION(#12,'Body','SweptSolid',(#21));
#23=IFCPRODUCTDEFINITIONSHAPE($,$,(#22));
#24=IFCWALLSTANDARDCASE('3YvctVUKr0kugbFTf53O9L',#5,'Wall',$,$,#17,#23,$);
#25=IFCRELCONTAINEDINSPATIALSTRUCTURE('4YvctVUKr0kugbFTf53O9L',#5,$,$,(#24),#15);
ENDSEC;
END-ISO-10303-21;
";

        public static string WriteTemp(string text = Wall)
        {
            string path = Path.Combine(Path.GetTempPath(), "mirilix-ifc-" + System.Guid.NewGuid().ToString("N") + ".ifc");
            File.WriteAllText(path, text);
            return path;
        }
    }
}
