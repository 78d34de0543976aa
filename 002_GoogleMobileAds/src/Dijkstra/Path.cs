namespace Dijkstra
{
    /// <summary>
    /// One directed edge of the graph: from Source to Destination at Cost, carrying Data.
    /// </summary>
    public class Path
    {
        public int Source;
        public int Destination;
        public int Cost;
        public object Data;
    }
}
