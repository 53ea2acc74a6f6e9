/*
 * Plays interface sounds by polling the EventSystem each frame. It plays the click clip whenever
 * the selected object changes and the hover clip when the pointer moves onto UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Picross.Menu
{
    public class AutomaticButtonSoundSystem : BaseSystem
    {
        #region System methods
        [SerializeField]
        private AudioClip hoverClip;
        [SerializeField]
        private AudioClip clickClip;

        private EventSystem currentSystem;
        private GameObject currentlySelected;
        private bool isOver;
        #endregion

        #region Inherited from Base system
        protected override void initialize()
        {
            currentSystem = EventSystem.current;
        }

        private void Update()
        {
            // Any change counts, including the selection becoming null, so deselecting also plays
            // the click clip.
            if(currentlySelected != currentSystem.currentSelectedGameObject)
            {
                currentlySelected = currentSystem.currentSelectedGameObject; 
                AudioSystem.PlayEffect(clickClip, 0.5f);
            }
            // The hover clip plays only on the frame the pointer goes from outside to over a UI
            // object, not while it stays there.
            if(!isOver)
            {
                isOver = EventSystem.current.IsPointerOverGameObject();
                if(isOver)
                {
                    AudioSystem.PlayEffect(hoverClip, 0.5f);
                }
            }
            else
            {
                isOver = EventSystem.current.IsPointerOverGameObject();
            }
        }
        #endregion
    }
}
