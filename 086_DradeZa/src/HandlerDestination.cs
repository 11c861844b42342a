/*
 * Callback type that receives one Destination from DradeZa.Actions and returns nothing.
 */
using DradeZa.Actions;

namespace DradeZa;

public delegate void HandlerDestination(Destination pAction);
