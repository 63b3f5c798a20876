/*
 * Keeps a per-type list of pooled objects that are available to hand out, plus one hidden template
 * per type for making more. Objects register themselves through AddItem when they initialize or
 * return. GetItem takes the first free object out of its list. When none is free, it clones the
 * template, initializes the clone and returns it. The instance is created on first access unless a
 * scene PoolManager has already set it in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Rays
{
    public class PoolManager : MonoBehaviour
    {
        public static PoolManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("PoolManager");
                    // AddComponent runs Awake immediately, which also sets _instance. Initialize
                    // then registers every active PoolableObject in the scene.
                    _instance = go.AddComponent<PoolManager>();
                    go.transform.parent = null;
                    go.transform.position = Vector3.one * 200;

                    _instance.Initialize();
                }

                return _instance;
            }
        }
        private static PoolManager _instance = null;

        /// <summary>
        /// GetItem removes the object it hands out, and AddItem puts objects back on initialize and
        /// on return.
        /// </summary>
        private Dictionary<PoolableObjectType, List<PoolableObject>> _poolObjects = new Dictionary<PoolableObjectType, List<PoolableObject>>();
        private Dictionary<PoolableObjectType, GameObject> _poolsPrefabs = new Dictionary<PoolableObjectType, GameObject>();

        public void Initialize()
        {
            PoolableObject[] objects = FindObjectsOfType<PoolableObject>();

            for (int i = 0; i != objects.Length; i++)
            {
                objects[i].Initialize();
            }

            
        }

        public void AddItem(PoolableObjectType pKey, PoolableObject pObject)
        {
            if (_poolObjects == null)
            {
                _poolObjects = new Dictionary<PoolableObjectType, List<PoolableObject>>();
            }

            if (_poolsPrefabs == null)
            {
                _poolsPrefabs = new Dictionary<PoolableObjectType, GameObject>();
            }

            if (!_poolObjects.ContainsKey(pKey))
            {
                _poolObjects.Add(pKey, new List<PoolableObject>());
            }

            // Duplicate registrations are ignored, so repeated returns keep only one entry per
            // object.
            if (!_poolObjects[pKey].Contains(pObject))
            {
                _poolObjects[pKey].Add(pObject);
            }

            if (!_poolsPrefabs.ContainsKey(pKey))
            {
                // The first object registered for a key is cloned as that key's template, in
                // whatever state it has at that moment, and parented under the manager.
                GameObject tempPrefab = Instantiate(pObject.gameObject);
                tempPrefab.name = pObject.gameObject.name;
                tempPrefab.transform.SetParent(transform);
                tempPrefab.transform.localPosition = Vector2.zero;
                tempPrefab.transform.localScale = pObject.transform.localScale;
                _poolsPrefabs.Add(pKey, tempPrefab);
            }
        }

        public bool ContainsItemType(PoolableObjectType pKey)
        {
            return _poolsPrefabs.ContainsKey(pKey);
        }

        public PoolableObject GetItem(PoolableObjectType pKey)
        {
            if (_poolObjects.ContainsKey(pKey))
            {
                List<PoolableObject> objects = _poolObjects[pKey];

                for (int i = 0; i != objects.Count; i++)
                {
                    // Removing inside the loop is fine because the method returns right after.
                    if (objects[i].IsFree)
                    {
                        PoolableObject temp = objects[i];
                        objects.Remove(objects[i]);

                        return temp;
                    }
                }

                // There's not items, so we instantiate a new one
                if (_poolsPrefabs.ContainsKey(pKey) && _poolsPrefabs[pKey] != null)
                {
                    GameObject temp = Instantiate(_poolsPrefabs[pKey]);
                    temp.name = _poolsPrefabs[pKey].name;
                    temp.transform.SetParent(transform);
                    // Initialize hides the clone and registers it, which also adds it to this
                    // key's list before it is returned.
                    temp.GetComponent<PoolableObject>().Initialize();

                    return temp.GetComponent<PoolableObject>();
                }
            }
            else
            {
                Debug.LogWarning("The pool manager does not contain the object you need ( " + pKey.ToString() + " )");
            }
            return null;
        }


        void Awake()
        {
            _instance = this;
        }
    }
}
