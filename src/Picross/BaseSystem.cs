/*
 * Base class for scene systems. Awake subscribes the three virtual hooks to the static Systems
 * events, and OnDestroy removes them. Because every Awake runs before any Start, the systems in a
 * loaded scene are subscribed by the time Systems.Start raises initialization.
 */
using UnityEngine;

namespace Picross
{
    public abstract class BaseSystem : MonoBehaviour
    {
        protected Systems systems;

        void Awake()
        {
            systems = gameObject.GetComponent<Systems>();

            Systems.OnInitialization += initialize;
            Systems.OnPostInitialization += postInitialize;

            Systems.OnDestruction += destructor;
        }

        void OnDestroy()
        {
            Systems.OnInitialization -= initialize;
            Systems.OnPostInitialization -= postInitialize;
            Systems.OnDestruction -= destructor;
        }

        protected virtual void initialize()
        {
            
        }

        protected virtual void postInitialize()
        {
            
        }

        protected virtual void destructor()
        {
        }
    }
}
