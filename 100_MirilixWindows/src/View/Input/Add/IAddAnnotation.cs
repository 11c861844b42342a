/*
 * Contract to build a temporary annotation and report whether properties show it.
 */
namespace Mirilix.Windows.View.Input.Add
{
    public interface IAddAnnotation
    {
        void BuildTempAnnotation();
        bool ShowTempAnnotationInProperties { get; }
    }
}
