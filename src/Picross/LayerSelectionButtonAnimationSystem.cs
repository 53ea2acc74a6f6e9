/*
 * Animates the layer selection buttons as the pointer enters and leaves them, driven by the
 * alpha-tested image pointer events. Both handlers turn the active trigger's event id into a
 * button number. They ignore ids that are not layer buttons and buttons that are not interactible,
 * then run the enter or exit tweens on the button, its first child image and its halo. enteredRect
 * and enteredButton remember the highlighted button, so a new enter first plays the exit on the
 * old one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    public class LayerSelectionButtonAnimationSystem : BaseSystem
    {
        [SerializeField]
        private Color highligtedColor;

        [SerializeField]
        private Color defaultColor;

        [SerializeField]
        private AudioClip enterSound;

        [SerializeField]
        private AudioClip exitSound;

        /// <summary>
        /// Indexed by button number, so the list needs an entry for each layer button id that
        /// reaches the animations.
        /// </summary>
        [SerializeField]
        private List<RectTransform> halos;

        private LayerSelectionSystem layers;
        private RectTransform enteredRect;

        /// <summary>
        /// -1 means no button is highlighted; this field is set together with enteredRect.
        /// </summary>
        private int enteredButton = -1;

        protected override void initialize()
        {
            layers = GetComponent<LayerSelectionSystem>();

            FrameworkEvents.OnImageAlphaPointerEnter += onButtonEnter;
            FrameworkEvents.OnImageAlphaPointerExit += onButtonExit;
        }

        protected override void destructor()
        {
            FrameworkEvents.OnImageAlphaPointerEnter -= onButtonEnter;
            FrameworkEvents.OnImageAlphaPointerExit -= onButtonExit;
        }

        private void onButtonEnter()
        {
            int tapButton = getButtonID(ImageAlphaEventTriggeringSystem.ActiveImageTrigger.eventId);
            if (tapButton == -1)
            {
                return;
            }

            if (!layers.IsButtonInteractible(tapButton))
            {
                return;
            }

            // If a previous button is still raised, its exit runs first, so only one button stays
            // highlighted.
            if (enteredRect != null)
            {
                exitAnimation(enteredRect, enteredButton);
            }

            var rect = ImageAlphaEventTriggeringSystem.ActiveImageTrigger.Rect;
            enterAnimation(rect, tapButton);

            enteredRect = rect;
            enteredButton = tapButton;
        }

        private void onButtonExit()
        {
            int tapButton = getButtonID(ImageAlphaEventTriggeringSystem.ActiveImageTrigger.eventId);
            if (tapButton == -1)
            {
                return;
            }

            if (!layers.IsButtonInteractible(tapButton))
            {
                return;
            }

            var rect = ImageAlphaEventTriggeringSystem.ActiveImageTrigger.Rect;
            exitAnimation(rect, tapButton);

            // Cleared whichever button exited, as long as it passed the checks above.
            enteredRect = null;
            enteredButton = -1;
        }

        private int getButtonID(string eventId)
        {
            if (!eventId.StartsWith("selectLayer"))
            {
                return -1;
            }

            // The rest of the id is the button number, so "selectLayer2" gives 2.
            return int.Parse(eventId.Substring("selectLayer".Length));
        }

        private void enterAnimation(RectTransform rect, int button)
        {
            AudioSystem.PlayEffect(enterSound, 1f);

            // Cancelling first stops any running tween on the same object, so an unfinished exit
            // cannot fight the new scale.
            LeanTween.cancel(rect);
            LeanTween.scaleX(rect.gameObject, 1.25f, 0.25f).setEase(LeanTweenType.easeOutBack);
            // Y starts 0.05 s after X, which gives an uneven overshoot to 1.25 with easeOutBack.
            LeanTween.scaleY(rect.gameObject, 1.25f, 0.25f).setEase(LeanTweenType.easeOutBack).setDelay(0.05f);

            RectTransform image = rect.GetChild(0) as RectTransform;
            LeanTween.cancel(image);
            LeanTween.color(image, highligtedColor, 0.25f);

            RectTransform halo = halos[button];
            LeanTween.cancel(halo);
            LeanTween.alpha(halo, 1, 0.25f);
            LeanTween.scale(halo, Vector3.one, 0.25f);
        }

        private void exitAnimation(RectTransform rect, int button)
        {
            AudioSystem.PlayEffect(exitSound, 1f);

            LeanTween.cancel(rect);
            // The return to scale 1 takes a full second with a bounce, four times as long as the
            // enter.
            LeanTween.scaleY(rect.gameObject, 1, 1).setEase(LeanTweenType.easeOutBounce);
            LeanTween.scaleX(rect.gameObject, 1, 1).setEase(LeanTweenType.easeOutBounce).setDelay(0.05f);

            RectTransform image = rect.GetChild(0) as RectTransform;
            LeanTween.cancel(image);
            LeanTween.color(image, defaultColor, 1);

            RectTransform halo = halos[button];
            LeanTween.cancel(halo);
            LeanTween.alpha(halo, 0, 0.5f);
            LeanTween.scale(halo, Vector3.zero, 0.5f);
        }
    }
}
