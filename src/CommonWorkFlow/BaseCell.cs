using UnityEngine;

namespace CommonWorkFlow
{
    /// <summary>
    /// One row of a list: the list calls UpdateContent with the row's data.
    /// </summary>
    public abstract class BaseCell<T> : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        public abstract void UpdateContent(T item);
    }
}
