/*
 * Gives each subclass one instance, created on first use on a new GameObject named after the type
 * that survives scene loads.
 */
using UnityEngine;

namespace peldador.Utils
{
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T sInstance;

        public static T Instance
        {
            get
            {
                // Unity's null check also catches a destroyed instance, so a new one is made in
                // that case.
                if (sInstance == null)
                {
                    GameObject owner = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(owner);
                    sInstance = owner.AddComponent<T>();
                }

                return sInstance;
            }
        }
    }
}
