/*
 * Base class for panels: PanelManager calls OnEnter on every open, whether the panel is opened the
 * first time or reopened.
 */
using UnityEngine;

namespace CommonWorkFlow.UIBase
{
    public class BaseView : MonoBehaviour
    {
        public virtual void OnEnter()
        {
        }
    }
}
