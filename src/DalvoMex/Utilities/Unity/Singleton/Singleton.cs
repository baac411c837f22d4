/*
 * Generic MonoBehaviour singleton whose Instance finds the first scene object of type T on first
 * use, under a lock, and caches it. It returns null if no such object exists.
 */
using UnityEngine;

namespace DalvoMex.Utilities.Unity.Singleton
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T m_instance;
        private static object m_lock = new object();

        protected Singleton()
        {
        }

        public static T Instance
        {
            get
            {
                lock (m_lock)
                {
                    // Unity's null check also treats a destroyed cached object as null, so the
                    // next access searches again.
                    if (m_instance == null)
                    {
                        m_instance = FindObjectOfType<T>();
                    }
                    return m_instance;
                }
            }
        }
    }
}
