// Stand-in for Navisworks' COM API as the .NET API hands it out (Autodesk.Navisworks.Api.Interop.ComApi
// interfaces and the Autodesk.Navisworks.Api.ComApi bridge). Only the members the project's add-ins
// call; plain interfaces here, since the host that implements them is not on this machine.
using System.Collections;

namespace Autodesk.Navisworks.Api.Interop.ComApi
{
	public enum nwEVertexProperty
	{
		eNONE = 0,
		eNORMAL = 1,
		eCOLOR = 2,
		eTEX_COORD = 4
	}

	public interface InwBase
	{
		string ObjectName { get; }
	}

	public interface InwCollBase : InwBase { }

	public interface InwLTransform3f : InwBase
	{
		object Matrix { get; }
	}

	public interface InwSimpleVertex : InwBase
	{
		object coord { get; }
		object normal { get; }
		object color { get; }
	}

	public interface InwSimplePrimitivesCB
	{
		void Triangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3);
		void Line(InwSimpleVertex v1, InwSimpleVertex v2);
		void Point(InwSimpleVertex v1);
		void SnapPoint(InwSimpleVertex v1);
	}

	public interface InwOaFragment : InwBase { }
	public interface InwOaFragment2 : InwOaFragment { }

	public interface InwOaFragment3 : InwOaFragment2
	{
		InwLTransform3f GetLocalToWorldMatrix();
		void GenerateSimplePrimitives(nwEVertexProperty bits, InwSimplePrimitivesCB cb);
	}

	public interface InwNodeFragsColl : InwCollBase, IEnumerable
	{
		int Count { get; }
	}

	public interface InwOaPath : InwBase { }
	public interface InwOaPath2 : InwOaPath { }

	public interface InwOaPath3 : InwOaPath2
	{
		InwNodeFragsColl Fragments();
	}

	public interface InwSelectionPathsColl : InwCollBase, IEnumerable { }

	public interface InwOpSelection : InwBase
	{
		InwSelectionPathsColl Paths();
	}

	public enum nwEObjectType
	{
		eObjectType_nwLUnitVec3f,
		eObjectType_nwLPlane3f,
		eObjectType_nwLBox3f
	}

	public interface InwLPos3f : InwBase
	{
		float data1 { get; }
		float data2 { get; }
		float data3 { get; }
		void SetValue(double x, double y, double z);
	}

	public interface InwLUnitVec3f : InwBase { }

	public interface InwLPlane3f : InwBase
	{
		void SetValue(InwLUnitVec3f normal, double distance);
	}

	public interface InwLBox3f : InwBase
	{
		InwLPos3f min_pos { get; }
		InwLPos3f max_pos { get; }
	}

	public interface InwOaClipPlane : InwBase
	{
		InwLPlane3f Plane { get; set; }
		bool Enabled { get; set; }
	}

	public interface InwClippingPlaneColl : InwCollBase, IEnumerable
	{
		int Count { get; }
		object Last();
	}

	public interface InwClippingPlaneColl2 : InwClippingPlaneColl
	{
		void CreatePlane(int index);
		InwLBox3f GetRange();
		void SetRange(InwLBox3f range);
	}

	public interface InwNvCamera : InwBase
	{
		double AspectRatio { get; }
	}

	public interface InwOpViewpoint : InwBase
	{
		InwNvCamera Camera { get; }
	}

	public interface InwOpView : InwBase
	{
		InwClippingPlaneColl ClippingPlanes();
		InwOpViewpoint ViewPoint { get; }
	}

	public interface InwOaProperty : InwBase
	{
		string name { get; }
		object value { get; set; }
	}

	public interface InwOaPropertyColl : InwCollBase, IEnumerable { }

	public interface InwOaPropertyVec : InwBase
	{
		InwOaPropertyColl Properties();
	}

	public interface InwOaPartition : InwBase { }

	public interface InwOaPartition2 : InwOaPartition
	{
		/// <summary>0 degrees, 1 radians.</summary>
		int AngularUnits { get; }
	}

	public interface InwGUIPropertyNode : InwBase { }
	public interface InwGUIPropertyNode2 : InwGUIPropertyNode { }

	public interface InwOclTestResult : InwBase
	{
		string name { get; }
	}

	public interface InwOclTestResultsColl : InwCollBase, IEnumerable { }

	public interface InwOclClashTest : InwBase
	{
		string name { get; }
		InwOclTestResultsColl results();
	}

	public interface InwOclTestsColl : InwCollBase, IEnumerable { }

	public interface InwOpClashElement : InwBase
	{
		InwOclTestsColl Tests();
	}

	public interface InwOpPluginsColl : InwCollBase, IEnumerable { }

	public interface InwOpState10 : InwBase
	{
		InwOpView CurrentView { get; }
		object ObjectFactory(nwEObjectType type, object arg1, object arg2);
		InwOaPartition CurrentPartition { get; }
		InwOpPluginsColl Plugins();
		InwOaPropertyVec GetIOPluginOptions(string pluginName);
		void DriveIOPlugin(string pluginName, string fileName, InwOaPropertyVec options);
	}
}

namespace Autodesk.Navisworks.Api.ComApi
{
	using Autodesk.Navisworks.Api.Interop.ComApi;

	public static class ComApiBridge
	{
		/// <summary>The host turns a selection into COM paths; a test sets how (the host is not here).</summary>
		public static System.Func<ModelItemCollection, InwOpSelection> Converter { get; set; }

		public static InwOpSelection ToInwOpSelection(ModelItemCollection items) =>
			Converter != null ? Converter(items) : throw new System.InvalidOperationException("Navisworks is not running.");

		private static InwOpState10 state;

		/// <summary>The host's COM state; a test sets it (the host is not here).</summary>
		public static InwOpState10 State
		{
			get => state ?? throw new System.InvalidOperationException("Navisworks is not running.");
			set => state = value;
		}
	}
}
