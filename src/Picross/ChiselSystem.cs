/*
 * Drives the chisel tool's icon. Hovering over the icon animates a halo and a scale pop. Pressing
 * it sets the shared CHISEL_IS_ACTIVATED flag and shows a placement icon that follows the mouse
 * every frame. A right click cancels at once when no board tile is highlighted; over a tile it
 * only marks a pending cancel, which runs when the next tile-solving finish event arrives.
 * Cancelling restores the icons and clears the flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Picross
{
    public class ChiselSystem : BaseSystem
    {
        [SerializeField]
        private RectTransform chiselIcon;

        [SerializeField]
        private RectTransform chiselHalo;

        [SerializeField]
        private RectTransform chiselPlacementIcon;

        [SerializeField]
        private AudioClip hoverSound;

        [SerializeField]
        private AudioClip selectionSound;

        [SerializeField]
        private AudioClip cancelSound;

        private bool preparedToCancel = false;

        /// <summary>
        /// Pointer handlers are attached at runtime through an added EventTrigger, so the chisel
        /// icon needs no trigger set up in the scene. The solving-finish subscription made here is
        /// paired with its removal in destructor.
        /// </summary>
        protected override void initialize()
        {
            EventTrigger trigger = chiselIcon.gameObject.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerEnter;
            entry.callback.AddListener((eventData) => { onIconEnter(); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerExit;
            entry.callback.AddListener((eventData) => { onIconExit(); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((eventData) => { onIconDown(); });
            trigger.triggers.Add(entry);

            GameEvents.OnTileSolvingFinish += onTileSolvingFinish;
        }

        protected override void destructor()
        {
            GameEvents.OnTileSolvingFinish -= onTileSolvingFinish;
        }

        /// <summary>
        /// Carries out the cancel that Update deferred. SolverSystem fires this event only when it
        /// handled at least one position, so the pending flag can stay set across selections that
        /// solve nothing.
        /// </summary>
        private void onTileSolvingFinish()
        {
            if (preparedToCancel)
            {
                preparedToCancel = false;
                cancelPlacement();

                systems.setFlag(Systems.Flag.CHISEL_IS_ACTIVATED, false);
            }
        }

        private void Update()
        {
            if (!systems.getFlag(Systems.Flag.CHISEL_IS_ACTIVATED))
                return;

            // The icon follows the mouse only while the flag is set. Once a cancel clears the
            // flag, this stops, so the return tween started by cancelPlacement is not overwritten.
            chiselPlacementIcon.transform.position = Input.mousePosition;

            // Right button: with no tile under the cursor the cancel happens now; with a tile
            // highlighted it is only flagged, and onTileSolvingFinish completes it.
            if (Input.GetMouseButtonDown(1))
            {
                if (!TileHiglightingSystem.IsTileHighlighted)
                {
                    cancelPlacement();
                    systems.setFlag(Systems.Flag.CHISEL_IS_ACTIVATED, false);
                }
                else
                    preparedToCancel = true;
            }
        }

        /// <summary>
        /// Hover effects are skipped while the chisel is active, so the dimmed icon is not
        /// rescaled. The Y scale starts 0.1 s after the X scale, which gives a staggered pop.
        /// </summary>
        private void onIconEnter()
        {
            if (systems.getFlag(Systems.Flag.CHISEL_IS_ACTIVATED))
                return;

            AudioSystem.PlayEffect(hoverSound);

            LeanTween.alpha(chiselHalo, 1.0f, 0.3f);
            LeanTween.scaleX(chiselIcon.gameObject, 1.3f, 0.3f).setEase(LeanTweenType.easeOutBack);
            LeanTween.scaleY(chiselIcon.gameObject, 1.3f, 0.3f).setEase(LeanTweenType.easeOutBack).setDelay(0.1f);
        }

        private void onIconExit()
        {
            if (systems.getFlag(Systems.Flag.CHISEL_IS_ACTIVATED))
                return;

            AudioSystem.PlayEffect(hoverSound);

            LeanTween.cancel(chiselHalo);
            LeanTween.alpha(chiselHalo, 0.0f, 0.3f);
            LeanTween.scaleX(chiselIcon.gameObject, 1.0f, 0.3f).setEase(LeanTweenType.easeInBack);
            LeanTween.scaleY(chiselIcon.gameObject, 1.0f, 0.3f).setEase(LeanTweenType.easeInBack).setDelay(0.1f);
        }

        private void onIconDown()
        {
            AudioSystem.PlayEffect(selectionSound, 0.5f);

            LeanTween.alpha(chiselIcon, 0.25f, 0.3f);
            LeanTween.scale(chiselIcon, Vector3.one, 0.3f);

            LeanTween.alpha(chiselHalo, 0.0f, 0.3f);
            LeanTween.alpha(chiselPlacementIcon, 1.0f, 0.3f);

            systems.setFlag(Systems.Flag.CHISEL_IS_ACTIVATED, true);
        }

        /// <summary>
        /// Sends the placement icon back to the chisel icon's position while fading it out. Callers
        /// clear CHISEL_IS_ACTIVATED themselves.
        /// </summary>
        private void cancelPlacement()
        {
            AudioSystem.PlayEffect(cancelSound);

            LeanTween.alpha(chiselHalo, 0.0f, 0.3f);
            LeanTween.alpha(chiselIcon, 1.0f, 0.3f);
            LeanTween.alpha(chiselPlacementIcon, 0.0f, 0.3f);
            LeanTween.move(chiselPlacementIcon, chiselIcon.transform.position, 0.3f);
        }
    }

}
