using System.Diagnostics.CodeAnalysis;

namespace SelviDex.Toolchest {
}
