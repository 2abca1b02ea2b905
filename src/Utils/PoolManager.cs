/*
 * Pools GameObjects per resource path, read from a PoolElementDescriptorAttribute on the component
 * type. The first pop for a path fills the pool with InitialPoolSize inactive copies; later pops
 * reuse them or make more, and Push deactivates an object and returns it to its path's pool.
 * mOwners records which path made each object, so only objects made here can come back.
 */
using System.Collections.Generic;
using System.Reflection;
using peldador.NewToyWars.Attributes;
using UnityEngine;

namespace peldador.Utils
{
    public class PoolManager : MonoSingleton<PoolManager>
    {
        private readonly Dictionary<string, Stack<GameObject>> mPools = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<GameObject, string> mOwners = new Dictionary<GameObject, string>();

        public T PopWithoutPoolElement<T>() where T : Component
        {
            // The type must carry the attribute; without it, descriptor is null and the next line
            // throws.
            PoolElementDescriptorAttribute descriptor = typeof(T).GetCustomAttribute<PoolElementDescriptorAttribute>();
            string path = descriptor.ResourcePath;
            if (!mPools.TryGetValue(path, out Stack<GameObject> pool))
            {
                pool = mPools[path] = new Stack<GameObject>();
                for (int i = 0; i < descriptor.InitialPoolSize; i++)
                {
                    pool.Push(NewElement(path));
                }
            }

            // An empty pool does not fail: it makes a fresh element, which is owned and can be
            // pushed like the rest.
            GameObject element = pool.Count > 0 ? pool.Pop() : NewElement(path);
            element.SetActive(true);
            return element.GetComponent<T>();
        }

        public void Push(GameObject element)
        {
            // Objects made elsewhere are ignored, and the Contains check keeps a pushed object
            // from being stacked twice and then popped twice.
            if (mOwners.TryGetValue(element, out string path) && !mPools[path].Contains(element))
            {
                element.SetActive(false);
                mPools[path].Push(element);
            }
        }

        private GameObject NewElement(string resourcePath)
        {
            GameObject element = Instantiate(Resources.Load<GameObject>(resourcePath));
            element.SetActive(false);
            // Parented under the manager's persistent object, so pooled copies outlive scene
            // loads.
            element.transform.parent = transform;
            mOwners[element] = resourcePath;
            return element;
        }
    }
}
