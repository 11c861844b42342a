/*
 * Exposes one method that returns an IDocComponentFactory, so implementers decide which factory
 * callers get.
 */
using DradeZa.Dependencies.DocComponents;

namespace Mirilix.Framework.DocComponents
{
    public interface IDocComponentFactoryProvider
    {
        IDocComponentFactory CreateDocComponentFactory();
    }
}
