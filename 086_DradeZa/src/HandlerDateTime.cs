/*
 * Callback type that receives one System.DateTime value and returns nothing.
 */
using System;

namespace DradeZa;

public delegate void HandlerDateTime(DateTime pDateTime);
