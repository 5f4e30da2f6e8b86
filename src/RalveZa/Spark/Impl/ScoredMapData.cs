/*
 * Holds the scored maps built for one strategy request, keyed by generator name. Adding an
 * existing name replaces its map, and looking up a missing name logs a warning and returns a fresh
 * empty ScoredMap rather than null.
 */
using System.Collections.Generic;
using RalveZa.Spark.Data;
using RalveZa.Spark.Utils;

namespace RalveZa.Spark.Impl
{
    public class ScoredMapData
    {
        private Dictionary<string, ScoredMap> scoredMaps;

        public ScoredMapData()
        {
            scoredMaps = new Dictionary<string, ScoredMap>();
        }

        public void AddScoredMap( string name, ScoredMap scoredMap )
        {
            scoredMaps[name] = scoredMap;
        }

        public ScoredMap GetScoredMap( string name )
        {
            if( !scoredMaps.ContainsKey( name ) )
            {
                SparkLogger.Warn( string.Format( "Could not find scored map with name '{0}'", name ) );
                return new ScoredMap();
            }

            return scoredMaps[name];
        }
    }
}
