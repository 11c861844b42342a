namespace DradeZa.Annotations
{
    /// <summary>
    /// A piece of state that the program attaches to a markup (AnnotationMarkup.AttachComponent) and
    /// finds again by its runtime type (AnnotationMarkup.GetComponent&lt;T&gt;), such as the state of a
    /// markup's buttons or the photo shown in its preview. It declares no members: a markup holds at
    /// most one component of each type and never calls into it.
    /// </summary>
    public interface IAnnotationMarkupComponent
    {
    }
}
