/*
 * Drives the layer selection buttons. Each button's colour and state follow the solution layers
 * and LayerSystem's finished list. A pointer-down on a button image arrives through
 * OnImageAlphaPointerDown with an event id. The parsed index is stored in the static
 * SelectedButton, then OnLayerSelectionButtonDown is fired for LayerSystem to handle. Layer
 * switch, modification and completion events refresh the buttons and move or hide the marker icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Picross{
	public class LayerSelectionSystem : BaseSystem{
		[SerializeField]
		private List<SelectionButton> selectionButtons;
		[SerializeField]
		private GameObject selectedLayerIcon;

		private LayerSystem layers;
		private SolutionImageSystem solution;
		/// <summary>
		/// Static, so LayerSystem can read it without a reference. Nothing here resets it.
		/// </summary>
		private static int selectedButton = 0;

		public static int SelectedButton{
			get{return selectedButton;}
		}

		protected override void initialize(){
			layers = GetComponent<LayerSystem>();
			solution = GetComponent<SolutionImageSystem>();

			GameEvents.OnLayerSwitched += onLayerSwitched;
			GameEvents.OnLevelCompleted += onLevelCompleted;
			GameEvents.OnLayerModified += onLayerModified;

			FrameworkEvents.OnImageAlphaPointerDown += onImageDown;
		}

		protected override void destructor(){
			GameEvents.OnLayerSwitched -= onLayerSwitched;
			GameEvents.OnLevelCompleted -= onLevelCompleted;
			GameEvents.OnLayerModified -= onLayerModified;
			FrameworkEvents.OnImageAlphaPointerDown -= onImageDown;
		}

		protected override void postInitialize(){
			initializeLayerSelector();
		}

		public bool IsButtonInteractible(int index){
			return selectionButtons[index].Interactible;
		}

		private void onLayerSwitched(){
			modifySelectionButtons();

			// Moves the marker to the button whose list position equals the selected layer, so the
			// buttons must be listed in layer order.
			selectedLayerIcon.transform.position = selectionButtons[LayerSystem.SelectedLayer].image.transform.position;
		}

		private void onLevelCompleted(){
			modifySelectionButtons();
			selectedLayerIcon.gameObject.SetActive(false);
		}

		private void onLayerModified(){
			modifySelectionButtons();
		}

		/// <summary>
		/// Matches buttons to layers by list position. Buttons past the layer count are hidden,
		/// finished layers are dimmed, and the rest stay active. With 5 buttons and 3 layers,
		/// buttons 3 and 4 are hidden.
		/// </summary>
		private void modifySelectionButtons(){
			int layerIndex = 0;
			int layerCount = solution.getLayerCount();

			foreach(SelectionButton button in selectionButtons){
				if(layerIndex >= layerCount){
					setButtonInteractibility(button, ButtonState.HIDDEN);
				}
				else if(layers.isLayerFinished(layerIndex)){
					setButtonInteractibility(button, ButtonState.FINISHED);
				}
				else{
					setButtonInteractibility(button, ButtonState.NOT_FINISHED);
				}
				layerIndex++;
			}
		}

		/// <summary>
		/// Hides every button first, then colours and enables one button per layer. There must be
		/// at least as many buttons as layers, or selectionButtons[i] goes out of range.
		/// </summary>
		private void initializeLayerSelector(){
			foreach(SelectionButton button in selectionButtons){
				setButtonInteractibility(button, ButtonState.HIDDEN);
			}
			for(int i = 0; i < solution.getLayerCount(); ++i){
				SelectionButton button = selectionButtons[i];
				button.color = solution.getLayerColor(i);
				setButtonInteractibility(button, ButtonState.NOT_FINISHED);
			}
		}


		private enum ButtonState{HIDDEN, FINISHED, NOT_FINISHED}
		private void setButtonInteractibility(SelectionButton button, ButtonState state){
			switch(state){
			case ButtonState.HIDDEN:
				button.image.gameObject.SetActive(false);
				button.Interactible = false;
				break;
			case ButtonState.FINISHED:
				button.image.gameObject.SetActive(true);
				// A finished layer is shown at half alpha in its own colour and can no longer be
				// selected.
				button.image.color = new Color(button.color.r, button.color.g, button.color.b, 0.5f);
				button.Interactible = false;
				break;
			case ButtonState.NOT_FINISHED:
				button.image.gameObject.SetActive(true);
				button.image.color = button.color;
				button.Interactible = true;
				break;
			}
		}


		private void onImageDown(){
			string tag = ImageAlphaEventTriggeringSystem.ActiveImageTrigger.eventId;
			if(!tag.StartsWith("selectLayer")){return;}

			// Parses the text after the 11-character prefix "selectLayer" as the button index, so
			// "selectLayer2" gives 2. A non-numeric suffix makes int.Parse throw.
			int button = int.Parse(tag.Substring(11));
			selectedButton = button;
			GameEvents.fireLayerSelectionButtonDown();
		}


		[System.Serializable]
		public class SelectionButton{
			public Image image;
			public Color color;
			private RectTransform rect;
			private bool interactible;

			/// <summary>
			/// Looks up the image's RectTransform on first access and caches it.
			/// </summary>
			public RectTransform Rect{
				get{
					if(rect == null){
						rect = image.GetComponent<RectTransform>();
					}
					return rect;
				}
			}
			public bool Interactible{
				get{return interactible;}
				set{interactible = value;}
			}
		}
	}
}
