using System;
using System.Collections;
using Mirilix.Hydra.Collections;

namespace Mirilix.Hydra.Conversion
{
    /// <summary>
    /// Owns a graph of converter factories keyed by lower-cased type names, plus any custom paths
    /// that were validated against that graph.
    /// </summary>
    class Bundle
    {
        ArrayList customPaths;
        Graph converterGraph;

        public Bundle()
        {
            this.customPaths = new ArrayList();
            this.converterGraph = new Graph();
        }

        /// <summary>
        /// Disposes every factory stored as edge data; volatile edges are not visited here, and the
        /// graph itself is not emptied.
        /// </summary>
        public void Dispose()
        {
            this.customPaths.Clear();
            ArrayList l = this.converterGraph.edges;
            for (int i = 0; i < l.Count; i++)
            {
                Graph.Edge e = l[i] as Graph.Edge;
                if (e != null)
                {
                    IConverterFactory converter = e.Data as IConverterFactory;
                    if (converter != null)
                        converter.Dispose();
                }
            }
        }

        internal ArrayList converters
        {
            get
            {
                return this.converterGraph.edges;
            }
        }

        /// <summary>
        /// Well-known factories get one edge per input/output pair, so a factory with 2 inputs and
        /// 3 outputs adds 6 links; anything else must implement Graph.IVolatileEdge or the cast
        /// throws.
        /// </summary>
        public void AddConverter(IConverterFactory converter, int weight)
        {
            if (converter.IsWellKnown)
            {
                foreach (string start in converter.InputTypes())
                {
                    foreach (string end in converter.OutputTypes())
                    {
                        this.converterGraph.addLink(converter, start.ToLower(), end.ToLower(), weight);
                    }
                }
            }
            else
            {
                //it's a volatile converter.
                this.converterGraph.addVolatileEdge((Graph.IVolatileEdge)converter);
            }
        }

        public void RemConverter(string start, string end)
        {
            converterGraph.delLink(start, end);
        }

        /// <summary>
        /// Each consecutive pair of types must resolve to exactly one converter; a path of N types
        /// stores N-1 converters, and any gap or multi-step hop drops the whole path silently.
        /// </summary>
        public void AddCustomPath(ArrayList path)
        {
            ArrayList converters = new ArrayList();

            if (path.Count < 2)
                return; //wont be valid.

            for (int i = 0; i < path.Count - 1; i++)
            {
                ArrayList edge = this.converterGraph.getLinkPath((string)path[i], (string)path[i + 1]);
                if (edge == null)
                    return;
                if (edge.Count != 1)
                    return;
                converters.Add(edge[0]);
            }

            //if we're here then the path is good.
            this.customPaths.Add(converters);
        }

        /// <summary>
        /// Returns converters in chain order with the type handed from each to the next; types[i]
        /// is the output type of converter i and the last entry is endType. Null means no path or
        /// two neighbours share no type.
        /// </summary>
        public ArrayList GetConverters(string startType, string endType, out string[] types)
        {
            types = null;
            ArrayList converters = new ArrayList();
            ArrayList retconverters = new ArrayList();
            ArrayList rettypes = new ArrayList();
            startType = startType.ToLower();
            endType = endType.ToLower();

            //first we lookup the path on the graph connecting up the converters.
            converters = this.converterGraph.getLinkPath(startType, endType);
            if ((converters == null) || (converters.Count <= 0))
                return null;

            //there's a path, so the converters are in the ArrayList.
            //now we try to find converters to mediate between them.
            IConverter start = ((IConverterFactory)converters[0]).CreateConverter();
            for (int i = 0; i < converters.Count - 1; i++)
            {
                IConverter pullout = start;
                start = ((IConverterFactory)converters[i + 1]).CreateConverter();
                bool found = false;
                // The first output type the next converter accepts wins, so the order of
                // OutputTypes decides the intermediate format.
                foreach (string type in pullout.OutputTypes())
                {
                    if (start.SupportsInputType(type))
                    {
                        retconverters.Add(pullout);
                        rettypes.Add(type);
                        found = true; //yes, there's at least one connection.
                        break;
                    }
                }
                if (!found)
                    return null;
            }
            retconverters.Add(start);
            rettypes.Add(endType);

            types = new string[rettypes.Count];
            rettypes.CopyTo(types);
            return retconverters;
        }


        /// <summary>
        /// Builds a ConverterChain out of all of the converters owned by this bundle to convert from startType to endType.
        /// </summary>
        /// <returns>A ConverterChain grouping together converters that can convert startType to endType.</returns>
        public IConverter GetConverter(string startType, string endType)
        {
            // An empty chain is returned when no path exists, so callers get a converter object
            // even then.
            ChainConverter cc = new ChainConverter();
            string[] types;
            ArrayList converters = this.GetConverters(startType, endType, out types);

            if (converters != null)
            {
                for (int i = 0; i < converters.Count; i++)
                {
                    IConverter converter = (IConverter)converters[i];
                    string type = types[i];

                    cc.AddConverter(converter, type);
                }
            }
            return cc;
        }
    }
}
