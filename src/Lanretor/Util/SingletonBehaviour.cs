using UnityEngine;

namespace Lanretor.Util
{
    /// <summary>
    /// The first instance to wake keeps the place and runs SingleAwake; a later copy destroys its
    /// object. Instance finds the object in the scene when it has not woken yet.
    /// </summary>
    public class SingletonBehaviour<T> : BaseBehaviour where T : SingletonBehaviour<T>
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                }
                return _instance;
            }
        }

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            _instance = (T)this;
            SingleAwake();
        }

        protected virtual void SingleAwake()
        {
        }
    }
}
