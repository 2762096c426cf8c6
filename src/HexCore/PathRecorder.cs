/*
 * Bookkeeping for a breadth-first search over hex cells. The instance made with the public
 * constructor owns the FIFO queue and a visited set. Each node made by PushCell records a cell, a
 * running sum, and the node it was reached from. GetPath follows these from links back to the
 * start, then writes the path out in forward order.
 */
using System.Collections.Generic;
using UnityEngine;


namespace HexCore
{
    public class PathRecorder
    {
        public CellPos nowCell;
        public int sum;
        public PathRecorder from;
        /// <summary>
        /// Only the root made by the public constructor has a queue and a visited set; nodes made
        /// by PushCell leave both null.
        /// </summary>
        public Queue<PathRecorder> queue;
        public Dictionary<CellPos, bool> dic;

        public PathRecorder()
        {
            this.queue = new Queue<PathRecorder>();
            this.dic = new Dictionary<CellPos, bool>();
        }

        private PathRecorder(CellPos nowCell, int sum, PathRecorder from)
        {
            this.nowCell = nowCell;
            this.sum = sum;
            this.from = from;
        }

        public bool IsExist(CellPos cell)
        {
            return this.dic.ContainsKey(cell);
        }


        public void PushCell(CellPos cell, PathRecorder from, int sum)
        {
            // Dictionary.Add throws on a cell already pushed, so callers check IsExist first. A
            // cell is marked visited when queued, not when dequeued.
            this.dic.Add(cell, true);
            this.queue.Enqueue(new PathRecorder(cell, sum, from));
        }

        public bool IsContinue()
        {
            return this.queue.Count > 0;
        }


        public PathRecorder GetFristCell()
        {
            // Dequeue throws on an empty queue, so IsContinue must be true before this is called.
            return this.queue.Dequeue();
        }


        public void GetPath(List<CellPos> lst, PathRecorder now)
        {
            if (now == null)
                return;
            // Recursing before adding puts the start first. For a chain A from B from C, passing C
            // yields [A, B, C]. The recursion depth equals the path length.
            GetPath(lst, now.from);
            lst.Add(now.nowCell);
        }
    }

}
