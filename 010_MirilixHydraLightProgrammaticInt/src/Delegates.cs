/*
 * Five general delegate shapes, named by their return and parameter types, for callbacks taking no
 * arguments or string arguments.
 */
namespace Mirilix.Hydra.LightProgrammaticInterface {
    public delegate bool boolDelegate();
    public delegate object objectDelegate();
    public delegate string stringDelegate();
    public delegate bool bssDelegate(string input1, string input2);
    public delegate string string2Delegate(string input);
}
