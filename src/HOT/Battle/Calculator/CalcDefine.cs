/*
 * Holds fixed battle tuning values (damage multipliers, anger gains, counterattack bonuses and the
 * move cost next to an enemy) and the priority queue used for AI path search. AIPathRecorder keeps
 * a heap of cost-tagged cells and a dictionary of the best cost found for each cell. Push adds a
 * cell only when it improves on that cost, Top and Pop take the cheapest entry, and each entry
 * links back through from so GetPath can rebuild the route.
 */
using System.Collections.Generic;
using HexCore;

namespace HOT.Battle.Calculator
{
    //单独定义被矩阵搞晕了的同学们
    public class CalcDefine
    {
        //以下是倍率相关
        //侦察兵对单独敌方增加  x 
        public const float ScoutAgainstAloneEnemy = 3;

        //箭塔对骑兵 x2        
        public const float ArrowTowerAgainstRide = 2.0f;
        //提示类型 克制
        public const float Restraint2 = 1.5f;

        //地形 森林
        public const float TerrForest = 0.75f;
        //地形 沼泽
        public const float TerrSwamp = 1.5f;
        //地形 其他
        public const float TerrOther = 1.0f;

        //类型加成 骑兵
        public const float TypeAddRide = 1.5f;
        //类型加成 其他
        public const float TypeAddOther = 1.0f;

        //狙击兵 帮助 步兵
        public const float SniperAddInfantry = 0.3f;
        //狙击兵 帮助 其他
        public const float SniperAddOthers = 0.2f;

        //攻击 步兵
        public const float InfantryAnger = 35;
        //攻击 侦察兵
        public const float ReconnaissanceAnger = 35;
        //攻击 骑兵
        public const float RiderAnger = 35;
        //攻击 重炮
        public const float ProjectionAnger = 25;
        //攻击 重压兵
        public const float PressingAnger = 10;
        //攻击 长枪
        public const float LongHandleAnger = 35;

        //建造 所有
        public const float BuildAnger = 0;

        //狙击兵被帮助
        public const float SinperAnger = 10;

        //受到攻击
        public const float BeAttackedAnger = 10;

        //被轰炸
        public const float BombingAnger = 50;

        //以下是数值加成
        //反击 大炮
        public const float CounterattackAddGun = 1.0f;
        //反击 其他
        public const float CounterattackAddOther = 0.5f;


        //周围邻接10000移动力消耗
        public const int MoveCostAroundEnemy = 10000;
    }

    /// <summary>
    /// Returns 1 when x has the smaller sum. PriorityQueue lifts the element that compares greater,
    /// so the cheapest entry reaches the top. Example: sums 5 and 9 give Compare = 1, and 5 rises
    /// above 9.
    /// </summary>
    public class PathComparer : Comparer<AIPathRecorder>
    {
		public override int Compare(AIPathRecorder x, AIPathRecorder y)
		{
			if (x.sum < y.sum)
			{
				return 1;
			}
			else
			{
				if (x.sum == y.sum)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
		}
    }

    public class AIPathRecorder
    {
        public PriorityQueue<AIPathRecorder> queue;

        public CellPos curPos;

        public int sum;

        public PathComparer comparer;

        public AIPathRecorder from;

        public Dictionary<CellPos, int> dic;

        /// <summary>
        /// Only a recorder built with this constructor has a queue and dictionary. Entries made by
        /// the private constructor carry just position, cost and predecessor.
        /// </summary>
        public AIPathRecorder()
        {
            comparer = new PathComparer();
            queue = new PriorityQueue<AIPathRecorder>(4, comparer);
            dic = new Dictionary<CellPos, int>();
        }
		private AIPathRecorder(CellPos now, int sum, AIPathRecorder from = null)
        {
            curPos = now;
            this.sum = sum;
            this.from = from;
        }


        public bool IsExit(CellPos cell)
        {
            return dic.ContainsKey(cell);
        }

		public bool Empty()
		{
            return queue.Empty();
		}

		public bool Push(CellPos now, int sum, AIPathRecorder from = null)
        {
            // Accepts an unseen cell or a strictly lower cost. With dic[c] = 7, Push(c, 5)
            // succeeds and Push(c, 7) returns false. The earlier heap entry for the cell is not
            // removed, so the queue can hold several entries for one cell.
            if (!IsExit(now) || dic[now] > sum)
            {
                dic[now] = sum;

				queue.Push(new AIPathRecorder(now, sum, from));

                return true;
            }

			return false;
        }

        /// <summary>
        /// Call only when Empty is false; Top likewise reads slot 0 regardless of Count.
        /// </summary>
        public void Pop()
        {
            queue.Pop();
        }

        public AIPathRecorder Top()
        {
            return queue.Top();
        }

        public void GetPath(AIPathRecorder now, List<CellPos> path, CellPos st, bool start = false /* 如果开始点和结束点相同 则第一次add*/)
        {
            if (now == null)
            {
                return;
            }
            // Recursing into from before adding makes the path run from the start to this entry.
            // The cell st is left out unless start is true. Example: the chain st, A, B gives [A,
            // B].
            GetPath(now.from, path, st, start);
            if (now.curPos != st || (now.curPos == st && start))
            {
                path.Add(now.curPos);
            }
        }
    }


    /// <summary>
    /// A binary heap in an array. The children of i sit at 2i+1 and 2i+2 and its parent at (i-1)/2,
    /// with the element that compares greatest at index 0.
    /// </summary>
    public class PriorityQueue<T>
    {
        private System.Collections.Generic.IComparer<T> comparer;
        private T[] heap;

        public PriorityQueue(int capacity, System.Collections.Generic.IComparer<T> comparer)
        {
            this.comparer = comparer;
            this.heap = new T[capacity];
        }

        public int Count { get; private set; }

        public void Push(T v)
        {
            // Doubles the array when it is full; for example, capacity 4 grows to 8 on the fifth
            // push.
            if (Count >= heap.Length) System.Array.Resize(ref heap, Count * 2);
            heap[Count] = v;
            // The new element is placed at index Count and sifted up before Count grows, so Siftup
            // sees it as the last slot.
            Siftup(Count);
            Count++;
        }

        public void Siftup(int n)
        {
            T v = heap[n];
            for (int n2 = (n - 1) / 2; n > 0 && comparer.Compare(v, heap[n2]) > 0; n2 = (n - 1) / 2)
            {
                heap[n] = heap[n2];
                n = n2;
            }
            heap[n] = v;
        }

        public bool Empty()
        {
            return Count == 0;
        }

        //取堆顶元素
        public T Top()
        {
            return heap[0];
        }

        //出队并删除
        public void Pop()
        {
            // The last element replaces the root and sinks back down. SiftDown takes the last
            // valid index, hence Count - 1.
            heap[0] = heap[--Count];
            if (Count > 0) SiftDown(0, Count - 1);
        }

        public void Swap(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }

        public void SiftDown(int now, int n)
        {
            int si = 2 * now + 1; // Left child
            int si2 = 2 * now + 2; // Right child
            int min = -1;
            // n is inclusive. The child that compares greater is chosen and swapped with now only
            // if it outranks it, then sinking repeats from that child.
            if (si <= n) min = si;
            if (si2 <= n && comparer.Compare(heap[min], heap[si2]) < 0) min = si2;
            if (min != -1 && comparer.Compare(heap[min], heap[now]) > 0)
            {
                Swap(ref heap[now], ref heap[min]);
                SiftDown(min, n);
            }
        }
    }
}
