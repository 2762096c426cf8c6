/*
 * A per-element-type stack of reusable lists: Get pops a recycled list or makes a new one, and Add
 * empties a list before storing it.
 */
using System.Collections.Generic;

/// <summary>
/// 整个哈希图都跑在内存里，用空间换对象构建速度
/// </summary>
public static class ListPool<T>
{
    private static Stack<List<T>> stack = new Stack<List<T>>();
    public static List<T> Get()
    {
        if (stack.Count > 0)
        {
            return stack.Pop();
        }
        return new List<T>();
    }
    public static void Add(List<T> list)
    {
        list.Clear();
        stack.Push(list);
    }
}
