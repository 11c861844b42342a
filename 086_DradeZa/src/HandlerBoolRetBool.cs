/*
 * Callback type that takes one bool and returns a bool result.
 */
namespace DradeZa;

public delegate bool HandlerBoolRetBool(bool pBool);
