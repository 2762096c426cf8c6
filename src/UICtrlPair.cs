using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named controls of an object, filled in the scene as name and object pairs.
/// </summary>
public class UICtrlPair : MonoBehaviour
{
    [Serializable]
    public class Pair
    {
        public string name;
        public GameObject ctrl;
    }

    public List<Pair> pairs = new List<Pair>();

    /// <summary>
    /// Returns null when no pair has that name.
    /// </summary>
    public GameObject GetCtrl(string name)
    {
        for (int i = 0; i < pairs.Count; i++)
        {
            if (pairs[i].name == name)
            {
                return pairs[i].ctrl;
            }
        }
        return null;
    }

    public T GetCtrlComponent<T>(string name) where T : Component
    {
        GameObject go = GetCtrl(name);
        if (null == go)
        {
            return null;
        }
        return go.GetComponent<T>();
    }
}
