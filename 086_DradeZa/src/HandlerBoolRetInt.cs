/*
 * Callback type that takes one bool and returns an int result.
 */
namespace DradeZa;

public delegate int HandlerBoolRetInt(bool pBool);
