/*
 * Pairs a list of projection-to-object groupings with a string-keyed map of simplified objects;
 * the constructor stores both references as given, with no copying or null checks.
 */
using System.Collections.Generic;

namespace Brirario.DomainModels.Bim.Colorize
{
    public class BimObjectRepresentationsData
    {

        public List<BimObjectsToProjection> BimObjectsToProjection { get; set; }

        public Dictionary<string, BimObjectSimplified> ObjectsMap { get; set; }

        public BimObjectRepresentationsData(List<BimObjectsToProjection> bimObjectsToProjection, Dictionary<string, BimObjectSimplified> objectsMap) {
            this.BimObjectsToProjection = bimObjectsToProjection;
            this.ObjectsMap = objectsMap;
        }
    }
}
