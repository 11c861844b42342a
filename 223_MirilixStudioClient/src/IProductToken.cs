/*
 * One product entry for a user agent: name, version and detail strings.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
    public interface IProductToken
    {
        String Name { get; }
        String Version { get; }
        IEnumerable<String> Details { get; }
    }
}
