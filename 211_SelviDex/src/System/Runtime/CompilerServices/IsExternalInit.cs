// The records in ctoolchest.cs need this marker type, which net48 lacks.
namespace System.Runtime.CompilerServices {
    internal static class IsExternalInit {
    }
}
