/*
 * Holds two values of independent types that can be read and replaced through A and B.
 */
namespace Mirilix.Hydra.FileSystemWatcher
{
	public class Pair<TypeA,TypeB>
	{
		private TypeA a;
		private TypeB b;

		public Pair(TypeA pA, TypeB pB)
		{
			a = pA;
			b = pB;
		}

		public TypeA A
		{
			get {return a;}
			set {a = value;}
		}

		public TypeB B
		{
			get {return b;}
			set {b = value;}
		}
	}
}
