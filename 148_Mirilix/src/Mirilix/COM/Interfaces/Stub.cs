/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Mirilix.COM.Interfaces
{
    public class Stub
    {
         public Stub()
  {
  }
}

}
