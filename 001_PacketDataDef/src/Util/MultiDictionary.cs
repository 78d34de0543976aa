using System.Collections.Generic;

namespace Util
{
    /// <summary>
    /// A dictionary that keeps every value added under a key, in the order added.
    /// </summary>
    public class MultiDictionary<TKey, TValue>
    {
        public Dictionary<TKey, List<TValue>> dic = new Dictionary<TKey, List<TValue>>();

        public void Add(TKey Key, TValue Value)
        {
            List<TValue> List;
            if (!dic.TryGetValue(Key, out List))
            {
                List = new List<TValue>();
                dic.Add(Key, List);
            }
            List.Add(Value);
        }

        public void Clear()
        {
            dic.Clear();
        }
    }
}
