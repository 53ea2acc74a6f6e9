using UnityEngine;
using UnityEngine.EventSystems;

namespace Picross
{
    /**
     * This system is responcible for letting player to choos an item.
     */
    public class ItemSelectionSystem : BaseSystem
    {
        /* references to easily access other systems **/
        private ItemSystem items;

        /* icon buttons **/
        [SerializeField]
        private GameObject hammerIcon;

        [SerializeField]
        private GameObject bombIcon;

        [SerializeField]
        private GameObject canIcon;

        /* item that was selected by user **/
        private static Item selectedItem;

        
        /*  Consturctor : Initialize fields with default values */
        public ItemSelectionSystem()
        {
        }

        public static Item SelectedItem
        {
            get { return selectedItem; }
        }

        /** initialize object (happens once) **/
        protected override void initialize()
        {

            items = GetComponent<ItemSystem>();

            setIconEventTrigger(hammerIcon, Item.HAMMER);
            setIconEventTrigger(bombIcon, Item.BOMB);
            setIconEventTrigger(canIcon, Item.CAN);
        }

        /* setup listener for given icon that will call onItemIconDown() with 
        specified item as an argument */
        private void setIconEventTrigger(GameObject icon, Item item)
        {
            // Adds a new trigger each time; calling this twice on one icon would select the item
            // twice per press.
            EventTrigger eventTrigger = icon.AddComponent<EventTrigger>();

            // create a new trigger
            EventTrigger.Entry entry = new EventTrigger.Entry();

            // specified event ID
            entry.eventID = EventTriggerType.PointerDown;

            // call onItemIconDown() with appropriate item argument
            entry.callback.AddListener(
                (eventData) => { onItemIconDown(item); });

            // put everything toghether
            eventTrigger.triggers.Add(entry);
        }

        /* called when item icon was pressed */
        private void onItemIconDown(Item item)
        {
            // protect from the cheaters
            if (!items.haveItem(item))
                return;

            // The flag is set before the event so placement handlers already see an active
            // placement.
            systems.setFlag(Systems.Flag.ITEM_IS_BEING_ACTIVATED, true);

            selectedItem = item;

            GameEvents.fireItemSelected();
        }
    }
}
