/*
 * Keeps the player's hammer, bomb and can counts, which are loaded from the saved player profile
 * when the system starts. Each count is mirrored in its UI counter, and every change is written
 * back to the profile. When an item activation finishes, the count of the item that
 * ItemSelectionSystem has selected drops by one. When a reward finishes, the count of the rewarded
 * item rises by one. If a count reaches zero, a depleted event fires, and if it climbs back to
 * one, a resupplied event fires. ChangedItem is set before either event fires, so listeners can
 * read which item changed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Picross
{
    /**
     * This system is responceble for keeping track of item amounts.
     */
    public class ItemSystem : BaseSystem
    {
        /* ui text components that displays items amounts. */
        [SerializeField]
        private Text hammerCounter;
        [SerializeField]
        private Text bombCounter;
        [SerializeField]
        private Text canCounter;


        /* fields of ItemSystem **/
        private int hammers;
        private int bombs;
        private int cans;
        /// <summary>
        /// Shared with listeners of the depleted and resupplied events; it holds the item those
        /// events refer to.
        /// </summary>
        private static Item changedItem;

        /* Consturctor : Initialize fields with default values */
        public ItemSystem()
        {
        }

        public static Item ChangedItem
        {
            get { return changedItem; }
        }

        /** initialize object (happens once) **/
        protected override void initialize()
        {
            // fetch player profile
            string profileName = PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF, string.Empty);
            PlayerProfile profile = PlayerProfile.Load(profileName);
            setItemCount(Item.HAMMER, profile.hammerCount);
            setItemCount(Item.BOMB, profile.bombCount);
            setItemCount(Item.CAN, profile.canCount);
            
            // register for events
            GameEvents.OnItemActivationFinished += OnItemActivationFinished;
            GameEvents.OnRewardFinished += OnRewardFinished;
        }

        /** destructor (happens once) **/
        protected override void destructor()
        {
            GameEvents.OnItemActivationFinished -= OnItemActivationFinished;
            GameEvents.OnRewardFinished -= OnRewardFinished;
        }

        /// <summary>
        /// Runs after initialization, so every empty item is reported to listeners once at start.
        /// For example, with no hammers and no cans, two depleted events fire, first with
        /// ChangedItem as HAMMER and then as CAN.
        /// </summary>
        protected override void postInitialize()
        {
            if (hammers == 0)
            {
                changedItem = Item.HAMMER;
                GameEvents.fireItemDepleted();
            }

            if (bombs == 0)
            {
                changedItem = Item.BOMB;
                GameEvents.fireItemDepleted();
            }

            if (cans == 0)
            {
                changedItem = Item.CAN;
                GameEvents.fireItemDepleted();
            }
        }

        private void OnItemActivationFinished()
        {
            Item used = ItemSelectionSystem.SelectedItem;
            // The count is taken from the currently selected item. For example, using the last
            // bomb takes the count from 1 to 0, which fires the depleted event.
            int newAmount = getItemCount(used) - 1;
            this.setItemCount(used, newAmount);

            changedItem = used;

            if (newAmount == 0)
            {
                GameEvents.fireItemDepleted();
            }
        }

        private void OnRewardFinished()
        {
            Item rewarded = RewardingSystem.RewardedItem;
            int newAmount = this.getItemCount(rewarded) + 1;
            this.setItemCount(rewarded, newAmount);

            changedItem = rewarded;

            // A new count of exactly one means the item was empty before, so 0 → 1 fires the event
            // but 2 → 3 does not.
            if (newAmount == 1)
            {
                GameEvents.fireItemResupplied();
            }
        }

        /* called to update information about amount of items a player have */
        private void setItemCount(Item item, int count)
        {
            switch (item)
            {
                case Item.HAMMER:
                    this.hammers = count;
                    // Adding string.Empty turns the int into its display text.
                    this.hammerCounter.text = count + string.Empty;
                    break;
                case Item.BOMB:
                    this.bombs = count;
                    this.bombCounter.text = count + string.Empty;
                    break;
                case Item.CAN:
                    this.cans = count;
                    this.canCounter.text = count + string.Empty;
                    break;
                default:
                    break;
            }

            // The profile is loaded again and all three fields are written to it, so the saved
            // counts match the fields after each call.
            string profileName = PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF, string.Empty);
            PlayerProfile profile = PlayerProfile.Load(profileName);
            profile.hammerCount = this.hammers;
            profile.bombCount = this.bombs;
            profile.canCount = this.cans;
            profile.Save();
        }

        /* called to get amount of iems that player have */
        public int getItemCount(Item item)
        {
            switch (item)
            {
                case Item.HAMMER:
                    return this.hammers;
                case Item.BOMB:
                    return this.bombs;
                case Item.CAN:
                    return this.cans;
            }

            // An item that no case matches has a count of zero, and haveItem reports false for it.
            return 0;
        }
        /* called to check whether the player has at least one of the item */
        public bool haveItem(Item item)
        {
            switch (item)
            {
                case Item.HAMMER:
                    return this.hammers > 0;
                case Item.BOMB:
                    return this.bombs > 0;
                case Item.CAN:
                    return this.cans > 0;
            }

            return false;
        }


    }
}
