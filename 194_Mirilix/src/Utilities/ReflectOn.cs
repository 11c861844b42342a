/*
 * Returns the PropertyInfo named by a lambda such as x => x.Name by unwrapping the lambda to its
 * body.
 */
using System.Linq.Expressions;
using System;
using System.Reflection;

namespace Mirilix.Utilities
{
    public static class ReflectOn<T>
    {
        public static PropertyInfo GetProperty<TValue>(Expression<Func<T, TValue>> expression)
        {
            Expression body = expression;
            if (body is LambdaExpression)
            {
                body = ((LambdaExpression)body).Body;
            }
            switch (body.NodeType)
            {
                case ExpressionType.MemberAccess:
                    // When the member is a field, the as-cast gives null instead of throwing.
                    return ((MemberExpression)body).Member as PropertyInfo;
                // Any other body throws; for example, x => (object)x.Id has a boxing Convert node
                // as its body.
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
