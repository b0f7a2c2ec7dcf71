/*
 * Lives on the UI root. Panels are children of the root named like their class; opening one
 * activates it and puts it on top of a stack, and closing deactivates the top one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CommonWorkFlow.UIBase
{
    public class PanelManager : MonoBehaviour
    {
        public static PanelManager instance;

        private readonly List<BaseView> _stack = new List<BaseView>();

        private void Awake()
        {
            instance = this;
        }

        public bool HasOpenPanel
        {
            get { return _stack.Count > 0; }
        }

        public T OpenPanel<T>() where T : BaseView
        {
            Transform panelTran = transform.Find(typeof(T).Name);
            panelTran.gameObject.SetActive(true);
            T panel = panelTran.GetComponent<T>();
            _stack.Remove(panel);
            _stack.Add(panel);
            panel.OnEnter();
            return panel;
        }

        public void CloseCurrentPanel()
        {
            if (_stack.Count == 0)
            {
                return;
            }
            BaseView top = _stack[_stack.Count - 1];
            _stack.RemoveAt(_stack.Count - 1);
            top.gameObject.SetActive(false);
        }
    }
}
