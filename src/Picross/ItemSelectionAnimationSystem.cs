/*
 * Drives the feedback on the item icons. Each icon gets pointer enter, exit and down triggers at
 * initialization. Hovering grows the icon and fades in a halo behind it, and pressing marks it as
 * hiddenObject, dims it and pops up the placement icon. hiddenObject is the shared state: the
 * picked icon ignores hover and press. Canceling placement restores that icon, shrinks the
 * placement icon back onto it and then deactivates it. Depletion and resupply events dim or
 * restore the icon of ItemSystem.ChangedItem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Picross{

	public class ItemSelectionAnimationSystem : BaseSystem {
	
		[SerializeField] private RectTransform hammerIcon;
		[SerializeField] private RectTransform bombIcon;
		[SerializeField] private RectTransform canIcon;
		[SerializeField] private RectTransform placementIcon;
		[SerializeField] private RectTransform selectionHalo;

		[SerializeField] private AudioClip selectionSound;
		[SerializeField] private AudioClip hoverSound;
		[SerializeField] private AudioClip cancelSound;

		/// <summary>
		/// The icon of the item currently picked for placement, or null when none is picked.
		/// </summary>
		private RectTransform hiddenObject;
		/// <summary>
		/// The halo's starting colour is kept so its RGB can be reused with alpha reset to zero
		/// before every fade-in.
		/// </summary>
		private Color selectionHaloColor;

		private ItemSystem items;

		protected override void initialize(){
			items = GetComponent<ItemSystem> ();
			selectionHaloColor = selectionHalo.GetComponent<Image>().color;

			setIconEventTrigger (hammerIcon, Item.HAMMER);
			setIconEventTrigger (bombIcon, Item.BOMB);
			setIconEventTrigger (canIcon, Item.CAN);

			GameEvents.OnItemPlacingCanceled += onItemPlacingCanceled;
			GameEvents.OnItemDepleted += onItemDepleted;
			GameEvents.OnItemResupplied += onItemResupplied;
		}

		protected override void destructor(){
			GameEvents.OnItemPlacingCanceled -= onItemPlacingCanceled;
			GameEvents.OnItemDepleted -= onItemDepleted;
			GameEvents.OnItemResupplied -= onItemResupplied;
		}

		private void setIconEventTrigger(RectTransform icon, Item item){

			// Each call adds a new EventTrigger component, so calling it twice for one icon would
			// register every handler twice.
			EventTrigger trigger = icon.gameObject.AddComponent<EventTrigger> ();

			EventTrigger.Entry enter = new EventTrigger.Entry ();
			enter.eventID = EventTriggerType.PointerEnter;
			// The lambdas capture icon and item, so the same three handlers serve all the icons.
			enter.callback.AddListener ((eventData)=> { 
				onItemIconEnter(icon, item); 
			});
			trigger.triggers.Add (enter);

			EventTrigger.Entry exit = new EventTrigger.Entry ();
			exit.eventID = EventTriggerType.PointerExit;
			exit.callback.AddListener ((eventData)=> { 
				onItemIconExit(icon, item); 
			});
			trigger.triggers.Add (exit);

			EventTrigger.Entry down = new EventTrigger.Entry ();
			down.eventID = EventTriggerType.PointerDown;
			down.callback.AddListener ((eventData)=> { 
				onItemIconDown(icon, item); 
			});
			trigger.triggers.Add (down);
		}


		private void onItemIconEnter(RectTransform icon, Item item){
			// Icons of items the player has none of ignore the pointer, which leaves depleted
			// icons at their dimmed alpha.
			if (!items.haveItem (item))
				return;

			if (icon == hiddenObject)
				return;
			
			AudioSystem.PlayEffect (hoverSound, 1);

			selectionHalo.transform.position = icon.transform.position;
			// Alpha is reset to zero first so the fade always starts from invisible, even if an
			// earlier fade-out was cut short.
			selectionHalo.gameObject.GetComponent<Image> ().color = new Color(selectionHaloColor.r, selectionHaloColor.g, selectionHaloColor.b, 0f);

			LeanTween.alpha (selectionHalo, 1f, 0.3f);

			LeanTween.scaleX (icon.gameObject, 1.3f, 0.3f).setEase (LeanTweenType.easeOutBack);
			// The Y scale starts 0.1 s after X, so the icon stretches sideways before settling at
			// 1.3 times its size.
			LeanTween.scaleY (icon.gameObject, 1.3f, 0.3f).setEase (LeanTweenType.easeOutBack).setDelay (0.1f);;
		}

		private void onItemIconExit(RectTransform icon, Item item){
			if (!items.haveItem (item))
				return;
			
			if (icon == hiddenObject)
				return;

			AudioSystem.PlayEffect (hoverSound, 1);

			// Any running halo fade-in is cancelled so it cannot keep pushing alpha up against
			// this fade-out.
			LeanTween.cancel (selectionHalo);
			LeanTween.alpha (selectionHalo, 0f, 0.3f);

			LeanTween.scaleX (icon.gameObject, 1f, 0.3f).setEase (LeanTweenType.easeInBack);
			LeanTween.scaleY (icon.gameObject, 1f, 0.3f).setEase (LeanTweenType.easeInBack).setDelay (0.1f);
		}

		private void onItemIconDown(RectTransform icon, Item item){

			if (!items.haveItem (item))
				return;
			
			if (icon == hiddenObject)
				return;

			AudioSystem.PlayEffect (selectionSound, 0.5f);

			//restore last selected
			if (hiddenObject != null) {
				LeanTween.alpha (hiddenObject, 1f, 0.3f);
			}

			// When switching straight from one item to another, the previous icon has just been
			// restored to full alpha and the new one takes its place, dimmed to 0.25.
			hiddenObject = icon;

			//smooth transition
			LeanTween.alpha (icon, 0.25f, 0.3f);
			// The scale returns to 1 because hovering left the icon at 1.3.
			LeanTween.scale (icon, Vector3.one, 0.3f);

			LeanTween.alpha (selectionHalo, 0f, 0.3f);

			placementIcon.transform.localScale = Vector3.zero;
			LeanTween.scale (placementIcon, Vector3.one, 0.3f);
		}

		private void onItemPlacingCanceled(){
			
			if (hiddenObject != null) {
				// This is skipped when nothing is picked, since the coroutine reads hiddenObject's
				// position.
				StartCoroutine ("returnCoroutine");
			}
		}

		private IEnumerator returnCoroutine(){
			
			AudioSystem.PlayEffect (cancelSound, 1);
			
			LeanTween.alpha (selectionHalo, 0f, 0.3f);
			LeanTween.alpha (hiddenObject, 1f, 0.3f);

			LeanTween.scale (placementIcon, Vector3.zero, 0.3f);
			// The position is read before hiddenObject is cleared two lines below; swapping that
			// order would dereference null.
			LeanTween.move (placementIcon, hiddenObject.transform.position, 0.3f);

			hiddenObject = null;

			yield return new WaitForSeconds(0.3f);
			// Deactivation waits for the 0.3 s tweens so the shrink back onto the icon is seen.
			placementIcon.gameObject.SetActive (false);
		}

		private void onItemDepleted(){
			Item item = ItemSystem.ChangedItem;
			RectTransform icon = getItemIcon(item);

			LeanTween.alpha (icon, 0.25f, 0.3f);
		}

		private void onItemResupplied(){
			Item item = ItemSystem.ChangedItem;
			RectTransform icon = getItemIcon(item);

			LeanTween.alpha (icon, 1f, 0.3f);
		}

		private RectTransform getItemIcon(Item item){
			switch (item) {
			case Item.HAMMER:
				return hammerIcon;
			case Item.BOMB:
				return bombIcon;
			case Item.CAN:
				return canIcon;
			}

			// Returns null for any item other than the three listed.
			return null;
		}
	}
}
