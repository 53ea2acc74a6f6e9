using UnityEngine;

namespace Picross
{
    /// <summary>
    /// Resets game flags at start and raises OnFirstUpdate once, on the first frame.
    /// </summary>
    public class GameInitializationSystem : BaseSystem
    {
        // We have to wait for one update frame, because we have to be sure all Starts were called.
        private bool firstFrame = true;

        protected override void initialize()
        {
            systems.setFlag(Systems.Flag.GAME_FINISHED, false);
            systems.setFlag(Systems.Flag.GAME_IS_IDLE, true);
            systems.setFlag(Systems.Flag.ITEM_IS_BEING_ACTIVATED, false);

            if (PlayerPrefs.GetInt(Const.GAME_STARTED) == 0)
            {
                PlayerPrefs.SetInt(Const.GAME_STARTED, 1);
            }
        }

        private void Update()
        {
            if (firstFrame)
            {
                GameEvents.fireFirstUpdate();
                // The component removes itself after the first frame, so OnFirstUpdate fires only
                // once per scene.
                Destroy(this);
            }
        }
    }
}
