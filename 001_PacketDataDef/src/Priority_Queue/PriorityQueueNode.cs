/*
 * Carries a priority, an insertion index and a queue index for each queue entry.
 */
namespace Priority_Queue
{
    public class PriorityQueueNode
    {
        public double Priority { get; set; }
        public long InsertionIndex { get; set; }
        public int QueueIndex { get; set; }

        public PriorityQueueNode()
        {

        }
    }
}
