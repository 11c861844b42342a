// Stand-in for AutoMapper 4's static Mapper: the maps are registered once (CreateMap, with ForMember's MapFrom and Ignore)
// and Map fills a new destination from the source's members of the same name, through the registered maps for nested
// objects and collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace AutoMapper
{
    public interface IMemberConfigurationExpression<TSource>
    {
        void MapFrom<TMember>(Expression<Func<TSource, TMember>> sourceMember);
        void Ignore();
    }

    public interface IMappingExpression<TSource, TDestination>
    {
        IMappingExpression<TSource, TDestination> ForMember(Expression<Func<TDestination, object>> destinationMember, Action<IMemberConfigurationExpression<TSource>> memberOptions);
    }

    public class AutoMapperMappingException : Exception
    {
        public AutoMapperMappingException(string message) : base(message) { }
    }

    public static class Mapper
    {
        private sealed class TypeMap
        {
            public readonly Dictionary<string, Func<object, object>> From = new Dictionary<string, Func<object, object>>();
            public readonly HashSet<string> Ignored = new HashSet<string>();
        }

        private sealed class MemberOptions<TSource> : IMemberConfigurationExpression<TSource>
        {
            public Func<object, object> From;
            public bool Ignored;

            public void MapFrom<TMember>(Expression<Func<TSource, TMember>> sourceMember)
            {
                var get = sourceMember.Compile();
                From = s => get((TSource)s);
            }

            public void Ignore() { Ignored = true; }
        }

        private sealed class MappingExpression<TSource, TDestination> : IMappingExpression<TSource, TDestination>
        {
            private readonly TypeMap map;

            public MappingExpression(TypeMap map) { this.map = map; }

            public IMappingExpression<TSource, TDestination> ForMember(Expression<Func<TDestination, object>> destinationMember, Action<IMemberConfigurationExpression<TSource>> memberOptions)
            {
                Expression body = destinationMember.Body;
                if (body is UnaryExpression unary) body = unary.Operand;
                string name = ((MemberExpression)body).Member.Name;
                var options = new MemberOptions<TSource>();
                memberOptions(options);
                if (options.Ignored) map.Ignored.Add(name);
                else if (options.From != null) map.From[name] = options.From;
                return this;
            }
        }

        private static readonly Dictionary<Tuple<Type, Type>, TypeMap> maps = new Dictionary<Tuple<Type, Type>, TypeMap>();

        public static IMappingExpression<TSource, TDestination> CreateMap<TSource, TDestination>()
        {
            var map = new TypeMap();
            lock (maps) maps[Tuple.Create(typeof(TSource), typeof(TDestination))] = map;
            return new MappingExpression<TSource, TDestination>(map);
        }

        public static TDestination Map<TDestination>(object source)
        {
            return (TDestination)Map(source, typeof(TDestination));
        }

        private static TypeMap Find(Type source, Type destination)
        {
            lock (maps)
            {
                for (Type t = source; t != null; t = t.BaseType)
                {
                    if (maps.TryGetValue(Tuple.Create(t, destination), out TypeMap map)) return map;
                }
            }
            return null;
        }

        private static object Map(object source, Type destination)
        {
            if (source == null) return null;
            TypeMap map = Find(source.GetType(), destination);
            if (map == null)
            {
                throw new AutoMapperMappingException("Missing type map configuration: " + source.GetType().Name + " -> " + destination.Name);
            }
            object result = Activator.CreateInstance(destination);
            PropertyInfo[] readable = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo property in destination.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                if (map.Ignored.Contains(property.Name)) continue;
                object value;
                if (map.From.TryGetValue(property.Name, out Func<object, object> from))
                {
                    value = from(source);
                }
                else
                {
                    PropertyInfo read = readable.FirstOrDefault(p => p.CanRead && p.GetIndexParameters().Length == 0 && string.Equals(p.Name, property.Name, StringComparison.OrdinalIgnoreCase));
                    if (read == null) continue;
                    value = read.GetValue(source);
                }
                if (value != null) property.SetValue(result, Convert(value, property.PropertyType));
            }
            return result;
        }

        private static object Convert(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (Find(value.GetType(), target) != null) return Map(value, target);
            Type element = ElementType(target);
            if (element != null && value is IEnumerable items)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (object item in items) list.Add(item == null ? null : Convert(item, element));
                if (target.IsArray)
                {
                    Array array = Array.CreateInstance(element, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                return target.IsAssignableFrom(list.GetType()) ? list : Activator.CreateInstance(target, list);
            }
            if (target.IsInstanceOfType(value)) return value;
            if (target == typeof(string)) return value.ToString();
            if (target.IsEnum)
            {
                if (value is string text) return Enum.Parse(target, text);
                if (value.GetType().IsEnum && Enum.IsDefined(target, value.ToString())) return Enum.Parse(target, value.ToString());
                return Enum.ToObject(target, System.Convert.ToInt64(value));
            }
            if (value is IConvertible) return System.Convert.ChangeType(value, target);
            throw new AutoMapperMappingException("No conversion of " + value.GetType().Name + " to " + target.Name);
        }

        private static Type ElementType(Type type)
        {
            if (type == typeof(string)) return null;
            if (type.IsArray) return type.GetElementType();
            Type enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }
    }
}
