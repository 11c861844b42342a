/*
 * Extension that also registers the reverse destination-to-source map with AutoMapper's static
 * Mapper.
 */
using AutoMapper;

namespace Mirilix.Studio.API
{
    public static class AutoMapperExtensions
    {
        public static void Bidirectional<TSource, TDestination>(
            this IMappingExpression<TSource, TDestination> expression)
        {
            Mapper.CreateMap<TDestination, TSource>();
        }
    }
}
