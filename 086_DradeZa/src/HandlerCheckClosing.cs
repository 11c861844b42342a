/*
 * Callback type that receives an EventArgsCheckClosing argument and returns nothing.
 */
namespace DradeZa;

public delegate void HandlerCheckClosing(EventArgsCheckClosing e);
