/*
 * Runs scene start-up for all BaseSystem components. Start raises OnInitialization for every
 * subscriber and then OnPostInitialization, and OnDestroy raises OnDestruction. It also holds
 * boolean flags shared by the systems and enables logging only in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    public class Systems : MonoBehaviour
    {
        public delegate void SystemControlEvent();

        public static event SystemControlEvent OnInitialization;
        public static event SystemControlEvent OnPostInitialization;

        public static event SystemControlEvent OnDestruction;

        //Flags
        public enum Flag
        {
            GAME_IS_IDLE,
            ITEM_IS_BEING_ACTIVATED,
            CHISEL_IS_ACTIVATED,
            GAME_FINISHED,
            CHAPTER_SELECTION,
            LEVEL_SELECTION
        }

        private Dictionary<Flag, bool> flags;

        void Awake()
        {
            if (Application.isEditor) {
                UnityEngine.Debug.unityLogger.logEnabled = true;
            } else {
                UnityEngine.Debug.unityLogger.logEnabled = false;
            }

            // Every enum value is seeded as false, so getFlag never throws for a defined Flag.
            flags = new Dictionary<Flag, bool>();
            foreach (var enumVal in Enum.GetValues(typeof(Flag))) {
                flags.Add((Flag) enumVal, false);
            }
        }

        void Start()
        {
            if (OnInitialization != null)
                OnInitialization();

            // This is raised only after all initialize calls, so postInitialize can use what other
            // systems set up.
            if (OnPostInitialization != null)
                OnPostInitialization();
        }

        void OnDestroy()
        {
            if (OnDestruction != null)
                OnDestruction();
        }

        public void setFlag(Flag flag, bool value)
        {
            flags[flag] = value;
        }

        public bool getFlag(Flag flag)
        {
            return flags[flag];
        }
    }
}
