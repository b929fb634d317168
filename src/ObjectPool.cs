/*
 * Keeps pools of prebuilt inactive instances keyed by prefab name. Init runs from Awake or from
 * AddEntry and builds the preset entries once. GetObjectForType hands out an inactive instance by
 * activating it, and callers return one simply by deactivating it. Instances are parented under
 * this object, so InitPool and Reset both release them by deactivating.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 @brief 资源池
 * 将要使用资源加载进来
 * 预加载到资源池中
 * 初始化资源池系统
 @date 2014.12.3
*/

public class ObjectPool : MonoBehaviour {
    [System.Serializable]
    public class ObjectPoolEntry {
        public GameObject prefab;
        public int count;
        [HideInInspector]
        public List<GameObject> pool;
        [HideInInspector]
        public int poolIndex;
        public bool willGrow = true;
        
        public ObjectPoolEntry(GameObject prefab, int count, bool willGrow = true) {
            this.prefab = prefab;
            this.count = count;
            this.willGrow = willGrow;
            this.poolIndex = -1;
        }
    }
    
    public List<ObjectPool.ObjectPoolEntry> presetEntryList;//预设的资源池进入点

    private Dictionary<string, ObjectPool.ObjectPoolEntry> m_Entries;

    /// <summary>
    /// Guards Init so that calls from both Awake and AddEntry build the presets only once.
    /// </summary>
    private bool m_IsInitialized;
    
    private void Awake() {
        Init();
    }
    
    public void Init() {
        if (m_IsInitialized)
            return;
        m_IsInitialized = true;
        
        m_Entries = new Dictionary<string, ObjectPool.ObjectPoolEntry>();
        
        // 初始化资源池表
        for (int i = 0; i < presetEntryList.Count; i++) {
            ObjectPool.ObjectPoolEntry entry = presetEntryList[i];
            AddEntry(entry.prefab, entry.count, entry.willGrow);
        }
    }

    //增加资源池
    public void AddEntry(GameObject prefab, int count, bool willGrow = true) {
        // An AddEntry call that comes before Awake builds the presets first.
        if (m_Entries == null) Init();
        // A repeated prefab name only adds to count and creates no new instances, though a growing
        // pool can still add them on demand.
        if (m_Entries.ContainsKey(prefab.name)) {
            m_Entries[prefab.name].count += count;
            return;
        }
        
        // 创建资源池节点

        ObjectPool.ObjectPoolEntry entry = new ObjectPoolEntry( prefab,  count, willGrow);
        MakeEntryPool(entry);
        m_Entries.Add(prefab.name, entry);
    }

    /// <summary>
    /// Forgets every entry but leaves the instances in the hierarchy and m_IsInitialized set, so a
    /// later Init does not rebuild the presets.
    /// </summary>
    public void RemoveAllEntry() {
        m_Entries.Clear();
    }
    
    private void MakeEntryPool(ObjectPool.ObjectPoolEntry objectEntry) {
        objectEntry.pool = new List<GameObject>();
        
        for (int j = 0; j < objectEntry.count; j++) {
            GameObject go = Object.Instantiate(objectEntry.prefab) as GameObject;
            go.transform.SetParent(transform);
            go.transform.position = transform.position;
            go.transform.localScale = objectEntry.prefab.transform.localScale; // 比设置world前，必须先设置localScale才有效
            // Naming clones after the prefab keeps them equal to the dictionary key instead of
            // carrying Unity's "(Clone)" suffix.
            go.name = objectEntry.prefab.name;
            objectEntry.pool.Add(go);
            // Deactivated last, so every pooled instance starts out available.
            go.SetActive(false);
        }
    }

    public void InitPool() {
        foreach (ObjectPoolEntry pe in m_Entries.Values) {
            for (int i = 0; i < pe.pool.Count; i++) {
                GameObject go = pe.pool[i];
                if (go.activeSelf)
                    go.SetActive(false);
            }
        }
    }

    public bool ContainsPresetEntryList(GameObject prefab) {
        for (int i = 0; i < presetEntryList.Count; i++) {
            ObjectPool.ObjectPoolEntry poolInfo = presetEntryList[i];
            // Compares prefab references against the serialized preset list only, not against
            // entries added later through AddEntry.
            if (poolInfo.prefab == prefab) {
                return true;
            }
        }
        return false;
    }
    
    public GameObject GetObjectForType(string objectType, Vector3 position) {
        GameObject go = GetObjectForType(objectType);
        // The position is applied after activation; a null from a full, non-growing pool is passed
        // through.
        if (go != null)
            go.transform.position = position;
        return go;
    }

    // 获取一个未激活的对象
    // 为存在资源池之中
    public GameObject GetObjectForType(string objectType) {
        // An unknown objectType throws KeyNotFoundException from the dictionary indexer.
        ObjectPool.ObjectPoolEntry entry = m_Entries[objectType];
        GameObject prefab = entry.prefab;
      
        // 至资源池第一个对象
        entry.poolIndex++;
        // Round-robin start: with three instances and poolIndex 2, the next try wraps to slot 0.
        if (entry.poolIndex >= entry.pool.Count) {
            entry.poolIndex = 0;
        }
        
        GameObject go = entry.pool[entry.poolIndex];
        
        // 返回资源池第一个不激活的对象
        if (!go.activeSelf) {
            go.SetActive(true);
            return go;
        }
        
        // If the next slot is busy, scans from slot 0 and records the first free index, so the
        // following call starts after it.
        for (int i = 0; i < entry.pool.Count; i++) {
            go = entry.pool[i];
            if (!go.activeSelf) {
                entry.poolIndex = i;
                go.SetActive(true);
                return go;
            }
        }
        
        // With willGrow set, a full pool adds one instance, marks it as the last one handed out
        // and prints a warning with the new count; otherwise null is returned.
        if (entry.willGrow) {
            GameObject newGo = Object.Instantiate(prefab) as GameObject;
            newGo.transform.SetParent(transform);
            newGo.transform.position = transform.position;
            newGo.transform.localScale = entry.prefab.transform.localScale;
            newGo.name = prefab.name;
            entry.pool.Add(newGo);
            newGo.SetActive(true);
            entry.count++;
            entry.poolIndex = entry.pool.Count - 1;
            print("Warnning! " + newGo.name + " object pool is over. Count: " + entry.count);
            return newGo;
        }
        return null;
    }

    /// <summary>
    /// 获取资源池第objectType类的资源池对象
    /// </summary>
    /// <param name="objectType">Object type.</param>
    public List<GameObject> GetObjectPoolList(string objectType) {
        ObjectPool.ObjectPoolEntry entry = m_Entries[objectType];
        return entry.pool;
    }


    /// <summary>
    /// 获取某资源的对象池个数
    /// </summary>
    /// <returns>The object count.</returns>
    /// <param name="objectType">Object type.</param>
    public int GetObjectCount(string objectType) {
        // Unlike the other lookups, an unknown type yields 0 here rather than an exception.
        if (!m_Entries.ContainsKey(objectType)) {
            return 0;
        }

        ObjectPool.ObjectPoolEntry entry = m_Entries[objectType];
        return entry.pool.Count;
    }

    /// <summary>
    /// Unity also calls a method named Reset when the component is reset in the editor.
    /// </summary>
    public void Reset() {
        Utils.DeactiveChildrens(transform);
    }
}
