/*
 * Named game events: listeners register by name and DispatchDBEvent calls each of them with the
 * payload; a name with no listener does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CommonWorkFlow
{
    public class CEventObj
    {
        public Vector3 StartPos;
        public int GatherTypeAnim;
        public BigInteger _Money;
    }

    public class CommonFlowEventMonitor
    {
        /// <summary>
        /// The shared instance that every list in CustonScrollCtrl registers on.
        /// </summary>
        public static CommonFlowEventMonitor _ins = new CommonFlowEventMonitor();

        private readonly Dictionary<string, List<Callback<CEventObj>>> _listeners = new Dictionary<string, List<Callback<CEventObj>>>();

        public void AddDBEventListener(string name, Callback<CEventObj> listener)
        {
            // The first listener for a name creates its list; adding the same delegate twice makes
            // it run twice per dispatch.
            if (!_listeners.TryGetValue(name, out List<Callback<CEventObj>> list))
            {
                list = new List<Callback<CEventObj>>();
                _listeners.Add(name, list);
            }
            list.Add(listener);
        }

        public void DispatchDBEvent(string name, CEventObj obj)
        {
            if (!_listeners.TryGetValue(name, out List<Callback<CEventObj>> list))
            {
                return;
            }
            // The loop runs over a copy, so a listener that registers another listener for this
            // name during dispatch does not change the current round.
            foreach (Callback<CEventObj> listener in list.ToArray())
            {
                listener(obj);
            }
        }
    }
}
