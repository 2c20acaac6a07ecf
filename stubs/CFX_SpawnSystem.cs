// Stand-in for the CFX_SpawnSystem effect pool: an instance of the prefab, reusing an earlier
// instance that is inactive again, made active when asked.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem
{
    static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
    {
        if (!pools.TryGetValue(sourceObj, out List<GameObject> pool))
            pools[sourceObj] = pool = new List<GameObject>();
        pool.RemoveAll(o => o == null);
        GameObject obj = pool.Find(o => !o.activeSelf);
        if (obj == null)
        {
            obj = Object.Instantiate(sourceObj);
            obj.SetActive(false);
            pool.Add(obj);
        }
        if (activateObject) obj.SetActive(true);
        return obj;
    }
}
