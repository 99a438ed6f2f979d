using UnityEngine;

namespace Jallara.Utilities
{
    /// <summary>
    /// Base for a script the scene holds once; Instance finds that one on first use, and again after
    /// it has been destroyed.
    /// </summary>
    public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Keeps this object when another scene loads.
        /// </summary>
        public void DontDestroy()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
