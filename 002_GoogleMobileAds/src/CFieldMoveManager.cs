/*
 * Finds which chain of field portals leads from one field to another. Init turns every portal
 * definition into a graph edge, and ShortestPathBetween runs the Dijkstra engine over those edges.
 */
using Dijkstra;
using System.Collections.Generic;

public class CFieldMoveManager
{
    private List<Dijkstra.Path> m_FieldPathList = new List<Dijkstra.Path>();

    public CFieldMoveManager()
    {
    }

    public void Init()
    {
        Dictionary<ushort, List<SFieldPortalDEF>> PortalDef = IGlobal.DataMgr.GetFieldPortalDef();
        Dictionary<ushort, List<SFieldPortalDEF>>.Enumerator DictEnum = PortalDef.GetEnumerator();
        while (DictEnum.MoveNext())
        {
            List<SFieldPortalDEF> Def = DictEnum.Current.Value;

            for (int i = 0; i < Def.Count; ++i)
            {
                SFieldPortalDEF PortalD = Def[i];                
                // Every portal costs 1, so the shortest path is the one that crosses the fewest
                // portals.
                m_FieldPathList.Add(new Dijkstra.Path() { Source = PortalD.SourceFieldId, Destination = PortalD.DestinationFieldId, Cost = 1, Data = PortalD });
            }
        }        
    }

    /// <summary>
    /// Returns the portals in path order, or null when the engine's result is empty.
    /// </summary>
    public List<SFieldPortalDEF> ShortestPathBetween(ushort SourceFieldId, ushort DestinationFieldId)
    {
        LinkedList<Path> ResultList = Engine.CalculateShortestPathBetween(SourceFieldId, DestinationFieldId, m_FieldPathList);

        List<SFieldPortalDEF> List = null;        
        LinkedList<Path>.Enumerator Iter = ResultList.GetEnumerator();
        while (Iter.MoveNext())
        {
            if (List == null)
            {
                List = new List<SFieldPortalDEF>();
            }

            SFieldPortalDEF Def = (SFieldPortalDEF)Iter.Current.Data;
            List.Add(Def);
        }
        return List;
    }
}
