/*
 * Makes images respond to the pointer only where their sprite pixels are not fully transparent.
 * Per-image EventTrigger entries mark when the pointer is within an image's rectangle. While it
 * is, Update samples the sprite's alpha under the mouse each frame and raises the FrameworkEvents
 * enter or exit event when the result changes. Pointer down is forwarded only over a pixel with
 * some opacity. The events carry no data, so the image concerned is stored in the static
 * ActiveImageTrigger just before each one fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Picross
{
    public class ImageAlphaEventTriggeringSystem : BaseSystem
    {
        [SerializeField]
        private Canvas canvas;
        
        [SerializeField]
        public List<ImageAlphaEventTrigger> triggers;

        /// <summary>
        /// Shared by all instances. Read it inside a FrameworkEvents handler, since it changes with
        /// the next event.
        /// </summary>
        private static ImageAlphaEventTrigger activeImageTrigger;

        public static ImageAlphaEventTrigger ActiveImageTrigger { get { return activeImageTrigger; } }

        protected override void initialize() {
            foreach (ImageAlphaEventTrigger imageTrigger in triggers) {
                EventTrigger trigger = imageTrigger.image.gameObject.AddComponent<EventTrigger>();

                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                // Each lambda captures the imageTrigger of its own loop pass, which ties its
                // callbacks to one image.
                entry.callback.AddListener((data) => { onPointerEnter((PointerEventData)data, imageTrigger); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((data) => { onPointerExit((PointerEventData)data, imageTrigger); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((data) => { onPointerDown((PointerEventData)data, imageTrigger); });
                trigger.triggers.Add(entry);
            }
        }

        void Update()
        {
            foreach (var trigger in triggers) {              
                if (trigger.Entered) {
                    bool isInside = isPointerInside(Input.mousePosition, trigger);
                    // Inside holds the last reported state, so enter and exit fire once per change
                    // rather than every frame.
                    if (!trigger.Inside) {
                        if (isInside) {
                            trigger.Inside = true;
                            activeImageTrigger = trigger;
                            FrameworkEvents.fireImageAlphaPointerEnter();                            
                        }
                    } else {
                        if (!isInside) {
                            trigger.Inside = false;
                            activeImageTrigger = trigger;
                            FrameworkEvents.fireImageAlphaPointerExit();
                        }
                    }
                } else {
                    // The pointer left the rectangle while over an opaque pixel. Exit is still
                    // raised so that listeners are not left in the entered state.
                    if (trigger.Inside) {
                        trigger.Inside = false;
                        activeImageTrigger = trigger;
                        FrameworkEvents.fireImageAlphaPointerExit();
                    }
                }
            }
        }

        public void onPointerEnter(PointerEventData data, ImageAlphaEventTrigger imageTrigger) {
            imageTrigger.Entered = true;
        }

        public void onPointerExit(PointerEventData data, ImageAlphaEventTrigger imageTrigger) {
            imageTrigger.Entered = false;
        }

        public void onPointerDown(PointerEventData data, ImageAlphaEventTrigger imageTrigger) {
            // The press is checked against the alpha at that moment, not against Inside.
            if (isPointerInside(Input.mousePosition, imageTrigger)) {
                activeImageTrigger = imageTrigger;
                FrameworkEvents.fireImageAlphaPointerDown();
            }
        }

        private bool isPointerInside(Vector3 position, ImageAlphaEventTrigger imageTrigger) {
            Transform transform = imageTrigger.image.transform;
            // Turns the mouse position and the image rect into pixel-aligned values on the canvas
            // before the offset within the image is worked out.
            Vector2 objectPointInRectangle = RectTransformUtility.PixelAdjustPoint(position, transform, canvas);
            Rect adjustedRect = RectTransformUtility.PixelAdjustRect(imageTrigger.Rect, canvas);

            var rectangleWidth = (adjustedRect.xMax - adjustedRect.xMin);
            var rectangleHeight = (adjustedRect.yMax - adjustedRect.yMin);                      
            float pixelsFromLeft = Mathf.RoundToInt(rectangleWidth - (transform.position.x - adjustedRect.x - objectPointInRectangle.x));
            float pixelsFromBottom = Mathf.RoundToInt(rectangleHeight - (transform.position.y - adjustedRect.y - objectPointInRectangle.y));

            // GetPixelBilinear expects coordinates from 0 to 1 across the texture, hence the
            // division. The texture must be readable for this read to work.
            Color imageColor = imageTrigger.image.sprite.texture.GetPixelBilinear(pixelsFromLeft / rectangleWidth, pixelsFromBottom / rectangleHeight);

            // Any alpha above zero counts, so even faint edge pixels accept the pointer.
            if (imageColor.a > 0) {
                return true;
            }

            return false;
        }

        [System.Serializable]
        public class ImageAlphaEventTrigger
        {
            public Image image;

            public string eventId;

            private RectTransform rect;

            private bool entered;
            private bool inside;

            public RectTransform Rect {
                get {
                    // Looked up once, on first access, and then cached.
                    if (rect == null) {
                        rect = image.GetComponent<RectTransform>();
                    }

                    return rect;
                }
            }

            public bool Entered {
                get { return entered; }
				set { entered = value; }
            }

            public bool Inside {
                get { return inside; }
                set { inside = value; }
            }
        }
    }
}
