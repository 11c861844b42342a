/*
 * Callback type that receives two bool values and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerBoolBool(bool pBool1, bool pBool2);
