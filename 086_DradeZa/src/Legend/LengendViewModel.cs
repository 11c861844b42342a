using DradeZa.Annotations;
using DradeZa.Dependencies;

namespace DradeZa.Legend
{
}
