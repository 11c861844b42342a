/*
 * Callback type that receives one bool and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerBool(bool pBool);
