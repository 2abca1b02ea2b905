using System;
using System.Collections.Generic;
using peldador.NewToyWars.Attributes;
using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Pools of views, one for each PoolElementDescriptor resource path. Pooled objects live under the
    /// manager, inactive while in their pool.
    /// </summary>
    public class PoolManager : MonoSingleton<PoolManager>
    {
        private readonly Dictionary<string, Stack<GameObject>> mPools = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<GameObject, string> mOwners = new Dictionary<GameObject, string>();

        /// <summary>An active instance of the prefab named in T's PoolElementDescriptor, reused when one is in the pool.</summary>
        public T PopWithoutPoolElement<T>() where T : Component
        {
            PoolElementDescriptorAttribute descriptor = (PoolElementDescriptorAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PoolElementDescriptorAttribute));
            Stack<GameObject> pool;
            if (!mPools.TryGetValue(descriptor.ResourcePath, out pool))
            {
                pool = mPools[descriptor.ResourcePath] = new Stack<GameObject>();
                for (int i = 0; i < descriptor.InitialPoolSize; i++)
                {
                    pool.Push(NewElement(descriptor.ResourcePath));
                }
            }

            GameObject element = pool.Count > 0 ? pool.Pop() : NewElement(descriptor.ResourcePath);
            element.SetActive(true);
            return element.GetComponent<T>();
        }

        /// <summary>Deactivates a pooled object and returns it to its pool; one already there stays once.</summary>
        public void Push(GameObject element)
        {
            string path;
            if (mOwners.TryGetValue(element, out path) && !mPools[path].Contains(element))
            {
                element.SetActive(false);
                mPools[path].Push(element);
            }
        }

        private GameObject NewElement(string resourcePath)
        {
            GameObject element = Instantiate(Resources.Load<GameObject>(resourcePath));
            element.SetActive(false);
            element.transform.parent = transform;
            mOwners[element] = resourcePath;
            return element;
        }
    }
}
