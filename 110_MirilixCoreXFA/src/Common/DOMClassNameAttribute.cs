/*
 * Marks a class with a DOM class name string. The string is supplied once at construction and read
 * back through ClassName.
 */
namespace Mirilix.Core.XFA.Common
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal class DOMClassNameAttribute : System.Attribute
    {
        private string className;

        public DOMClassNameAttribute(string className) : base()
        {
            this.className = className;
        }

        public string ClassName => className;
    }
}
