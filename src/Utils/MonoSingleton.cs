using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// A component that exists once, on an object of its own that is kept across scene loads; it is
    /// made the first time it is asked for (again after the engine destroyed it).
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T sInstance;

        public static T Instance
        {
            get
            {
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
