/*
 * Callback type that takes no arguments and returns nothing.
 */
namespace DradeZa;

public delegate void Handler();
