/*
 * Callback delegate receiving a whole list of items in one call.
 */
using System.Collections.Generic;

internal delegate void ItemsAction<T>(List<T> items);
