/*
 * Finds the cheapest chain of edges from Source to Destination. Edges are first grouped by their
 * Source node. The loop then repeatedly settles the unsettled node with the lowest known distance,
 * relaxes its outgoing edges, and records in Via the edge that last improved each node. The route
 * is rebuilt by walking Via backwards from Destination.
 */
using System.Collections.Generic;

namespace Dijkstra
{
    /// <summary>
    /// Dijkstra's shortest path over a list of directed edges.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// The edges to follow, in order, from Source to Destination at the lowest total cost.
        /// Empty when Destination cannot be reached or equals Source.
        /// </summary>
        public static LinkedList<Path> CalculateShortestPathBetween(int Source, int Destination, IEnumerable<Path> Paths)
        {
            Dictionary<int, List<Path>> Out = new Dictionary<int, List<Path>>();
            foreach (Path P in Paths)
            {
                List<Path> List;
                if (!Out.TryGetValue(P.Source, out List))
                {
                    List = new List<Path>();
                    Out.Add(P.Source, List);
                }
                List.Add(P);
            }

            Dictionary<int, long> Dist = new Dictionary<int, long>();
            Dictionary<int, Path> Via = new Dictionary<int, Path>();
            HashSet<int> Done = new HashSet<int>();
            Dist[Source] = 0;

            while (true)
            {
                // A linear scan over every discovered node, so each round costs time in proportion
                // to the size of Dist.
                int Node = 0;
                long Best = long.MaxValue;
                foreach (KeyValuePair<int, long> Pair in Dist)
                {
                    if (!Done.Contains(Pair.Key) && Pair.Value < Best)
                    {
                        Best = Pair.Value;
                        Node = Pair.Key;
                    }
                }
                // The loop ends once Destination is the cheapest unsettled node, or once no
                // unsettled node remains.
                if (Best == long.MaxValue || Node == Destination)
                    break;
                Done.Add(Node);

                List<Path> Edges;
                if (!Out.TryGetValue(Node, out Edges))
                    continue;
                for (int i = 0; i < Edges.Count; ++i)
                {
                    long Cost = Best + Edges[i].Cost;
                    long Old;
                    // A first sighting sets the distance directly, and afterwards only a strictly
                    // cheaper route replaces it. For example, with edges 1→2 cost 5, 1→3 cost 1
                    // and 3→2 cost 2, settling 1 sets node 2 to 5, then settling 3 lowers it to 3.
                    if (!Dist.TryGetValue(Edges[i].Destination, out Old) || Cost < Old)
                    {
                        Dist[Edges[i].Destination] = Cost;
                        Via[Edges[i].Destination] = Edges[i];
                    }
                }
            }

            LinkedList<Path> Result = new LinkedList<Path>();
            if (Source == Destination || !Via.ContainsKey(Destination))
                return Result;
            // Each Via edge's Source is the previous node, so AddFirst yields travel order: 1→3,
            // then 3→2.
            for (int Node = Destination; Node != Source; Node = Via[Node].Source)
                Result.AddFirst(Via[Node]);
            return Result;
        }
    }
}
