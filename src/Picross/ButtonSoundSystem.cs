/*
 * During initialization, adds a new EventTrigger to each listed button. Pointer enter then plays
 * the hover clip and pointer down plays the click clip, both through AudioSystem.PlayEffect at
 * half volume.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Picross {
	public class ButtonSoundSystem : BaseSystem
	{
		[SerializeField]
		private AudioClip hoverClip;

		[SerializeField]
		private AudioClip clickClip;

		[SerializeField]
		private List<GameObject> buttons;

		protected override void initialize() {
			initializeButtonTriggers();
		}

		private void initializeButtonTriggers() {
			foreach (GameObject button in buttons) {
				// AudioSystem must have initialized before any button makes a sound, because
				// PlayEffect uses its static lists.
				EventTrigger trigger = button.gameObject.AddComponent<EventTrigger>();

				EventTrigger.Entry entryOnPointerEnter = new EventTrigger.Entry();
				entryOnPointerEnter.eventID = EventTriggerType.PointerEnter;
				entryOnPointerEnter.callback.AddListener((eventData) => { onButtonEnter(); });            
				trigger.triggers.Add(entryOnPointerEnter);

				EventTrigger.Entry entryOnPointerDown = new EventTrigger.Entry();
				entryOnPointerDown.eventID = EventTriggerType.PointerDown;
				entryOnPointerDown.callback.AddListener((eventData) => { onButtonDown(); });
				trigger.triggers.Add(entryOnPointerDown);
			}
		}

		private void onButtonDown() {
			AudioSystem.PlayEffect(clickClip, 0.5f);
		}

		private void onButtonEnter() {
			AudioSystem.PlayEffect(hoverClip, 0.5f);
		}
	}
}
