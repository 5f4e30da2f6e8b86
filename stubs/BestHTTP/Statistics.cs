// Stand-ins for BestHTTP's statistics (BestHTTP.Statistics): counts of the requests that
// HTTPManager has in flight.
using System;

namespace BestHTTP.Statistics
{
    [Flags]
    public enum StatisticsQueryFlags
    {
        Connections = 1,
        All = Connections
    }

    public struct GeneralStatistics
    {
        public int RequestsInQueue;
        public int Connections;
        public int ActiveConnections;
        public int FreeConnections;
        public int RecycledConnections;
    }
}
