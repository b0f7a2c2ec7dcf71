/*
 * Base MonoBehaviour for SDK setup: Awake calls init, which keeps the object across scene loads,
 * and the three Deploy methods are empty hooks that subclasses override and call from their own
 * init.
 */
using UnityEngine;

namespace CommonWorkFlow.SDKManager
{
    public class SDKSupervisor : MonoBehaviour, ISupervisorCore
    {
        protected AndroidSDKMsgHandler _androidSDKMsgHandler;

        private void Awake()
        {
            init();
        }

        public virtual void init()
        {
            DontDestroyOnLoad(gameObject);
        }

        public virtual void DeployPlatform()
        {
        }

        public virtual void DeployStatistical()
        {
        }

        public virtual void DeployUsefullFunc()
        {
        }
    }
}
