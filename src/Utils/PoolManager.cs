using System;
using System.Collections.Generic;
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
