/*
 * Awards at most one item per instance when a tile is hidden with no mistake. The chance is
 * rewardChance, and a reward is only possible while some item count is below ten. A gem flies from
 * the solved tile to a fixed world point. Update then sees that the flight is over and starts the
 * opening sequence: the gem dissolves, the item icon appears and moves to its UI slot, and
 * OnRewardFinished fires. The chosen item is exposed through the static RewardedItem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Picross{
	public class RewardingSystem : BaseSystem{
		[SerializeField]
		private float rewardChance;
		[SerializeField]
		private AudioClip rewardSound;
		[SerializeField]
		private AudioClip openSound;
		[SerializeField]
        private GameObject gem;
        [SerializeField]
        private GameObject gemGlow;
        [SerializeField]
        private GameObject rewardIcon;
        [SerializeField]
        private ParticleSystem gemHoverEffect;
        [SerializeField]
        private GameObject rewartParticleEffect;
        [SerializeField]
        private Transform hammerTransform;
        [SerializeField]
        private Transform bombTransform;
        [SerializeField]
        private Transform canTransform;

        private SpriteRenderer gemRenderer;
        private SpriteRenderer rewardIconRenderer;
        private SpriteRenderer gemGlowRenderer;
		private PicrossPalette palette;
		private static Item rewardedItem;
		/// <summary>
		/// These flags sequence the reward. alreadyRewarded blocks further rewards and arms Update,
		/// rewardIsMoving holds Update back during the flight, and rewardIsOpen makes the opening
		/// run only once.
		/// </summary>
		private bool rewardIsMoving;
		private bool alreadyRewarded;
		private bool rewardIsOpen;
		private ItemSystem items;

		public static Item RewardedItem{
			get{return rewardedItem;}
		}

		protected override void initialize(){
			items = GetComponent<ItemSystem>();
			gemRenderer = gem.GetComponent<SpriteRenderer>();
			gemGlowRenderer = gemGlow.GetComponent<SpriteRenderer>();
			rewardIconRenderer = rewardIcon.GetComponent<SpriteRenderer>();
			palette = Resources.Load<PicrossPalette>("Palette");

			gem.SetActive(false);
			gemGlow.SetActive(false);
			rewardIcon.SetActive(false);
			GameEvents.OnTileHidden += tileSolved;
		}

		protected override void destructor(){
			GameEvents.OnTileHidden -= tileSolved;
		}

		/// <summary>
		/// rewardingCoroutine sets rewardIsMoving before its first yield, and StartCoroutine runs
		/// up to that yield at once. So Update cannot open the gem before the fly-in has ended.
		/// </summary>
		private void Update(){
			if(!alreadyRewarded){return;}
			if(rewardIsMoving){return;}
			if(rewardIsOpen){return;}
			rewardIsOpen = true;
			StartCoroutine("openRewardCoroutine");
		}

		private void tileSolved(){
			if(alreadyRewarded){return;}
			if(SolverSystem.MistakeOccured){return;}
			// Random.value lies in [0,1], so a rewardChance of 0.1 passes roughly one call in ten,
			// and a value of 1 or more always passes.
			if(Random.value > rewardChance){return;}
			if(!isRewardPossible()){return;}

			rewardedItem = getWeightedItemReward();
			setRewardItemSprite();
			alreadyRewarded = true;
			StartCoroutine("rewardingCoroutine");
		}

		private IEnumerator rewardingCoroutine(){
			AudioSystem.PlayEffect(rewardSound, 1f);
			Vector3 rewardPosition = GameboardSystem.boardToWorldPosition(SolverSystem.SolvedPosition);
			updateGemDissolve(0);
			gem.SetActive(true);
			gem.transform.position = rewardPosition;
			gem.transform.localScale = new Vector3(0.28f, 0.28f, 0.28f);
			LeanTween.move(gem, new Vector3(-16, -5.5f, 0f), 1f).setEase(LeanTweenType.easeInOutBack);
			LeanTween.value(gameObject, updateGemAlpha, 0f, 1f, 1f).setEase(LeanTweenType.easeOutQuint);
            LeanTween.scale(gem, Vector3.one, 1f).setEase(LeanTweenType.easeOutQuint);
			rewardIsMoving = true;
			// Waits slightly longer than the 1-second tweens before clearing rewardIsMoving.
			yield return new WaitForSeconds(1.05f);
			rewardIsMoving = false;
		}

		private IEnumerator openRewardCoroutine(){

			GameObject particles = Instantiate(rewartParticleEffect);
			particles.transform.position = gem.transform.position;
			Destroy(particles, 10f);

			AudioSystem.PlayEffect(openSound, 1f);

			rewardIcon.SetActive(true);
			rewardIcon.transform.position = gem.transform.position;
			rewardIcon.transform.localScale = Vector3.one;

			gemGlow.SetActive(true);
			gemGlow.transform.position = gem.transform.position;
			LeanTween.value(gameObject, updateGemGlowAlpha, 0f, 1f, 2f).setEase(LeanTweenType.easeOutQuad);
			LeanTween.value(gameObject, updateGemDissolve, 0f, 1.01f, 2f).setEase(LeanTweenType.easeOutQuad);
			// Waits past the 2-second glow and dissolve tweens before the icon moves off.
			yield return new WaitForSeconds(2.01f);
			LeanTween.move(rewardIcon, getUIPositionOfItem(), 1f).setEase(LeanTweenType.easeInBack);
			LeanTween.scale(rewardIcon, Vector3.zero, 1f).setEase(LeanTweenType.easeInBack);
			yield return new WaitForSeconds(1f);
			rewardIcon.SetActive(false);
			gem.SetActive(false);
			gemGlow.SetActive(false);
			GameEvents.fireRewardFinished();

		}

		private void updateGemAlpha(float value){
			gemRenderer.material.SetColor("_Color", new Color(1f,1f,1f, value));
		}

		private void updateGemGlowAlpha(float value){
			gemGlowRenderer.material.SetColor("_Color", new Color(1f,1f,1f, value));
		}
		private void updateGemDissolve(float value){
			gemRenderer.material.SetFloat("_Threshold", value);
			gemGlowRenderer.material.SetFloat("_Threshold", value);
		}

		/// <summary>
		/// The item slot is a screen position converted to a world point for the sprite to fly to.
		/// Any other item falls back to the origin.
		/// </summary>
		private Vector3 getUIPositionOfItem(){
			switch (rewardedItem){
				case Item.HAMMER:
					return Camera.main.ScreenToWorldPoint(hammerTransform.position);
				case Item.BOMB:
					return Camera.main.ScreenToWorldPoint(bombTransform.position);
				case Item.CAN:
					return Camera.main.ScreenToWorldPoint(canTransform.position);
			}
			return Vector3.zero;
		}

		private void setRewardItemSprite(){
			switch (rewardedItem){
				case Item.HAMMER:
					rewardIconRenderer.sprite = palette.hammerSprite;
					break;
				case Item.BOMB:
					rewardIconRenderer.sprite = palette.bombSprite;
					break;
				case Item.CAN:
					rewardIconRenderer.sprite = palette.canSprite;
					break;
			}
		}

		private bool isRewardPossible(){
			if(items.getItemCount(Item.HAMMER) < 10){return true;}
			if(items.getItemCount(Item.BOMB) < 10){return true;}
			if(items.getItemCount(Item.CAN) < 10){return true;}
			return false;
		}

		/// <summary>
		/// The weights are cumulative thresholds checked in list order, not independent chances.
		/// With all three items below ten, a roll up to 0.15 gives CAN and up to 0.40 gives BOMB,
		/// so the odds are 15%, 25% and 60% for HAMMER. When CAN is full, BOMB gets 40% and HAMMER
		/// 60%. isRewardPossible runs first, so the list is never empty.
		/// </summary>
		private Item getWeightedItemReward(){
			List<WeightedReward> possibleRewards = new List<WeightedReward>();
			if(items.getItemCount(Item.CAN) < 10){possibleRewards.Add(new WeightedReward(Item.CAN, 0.15f));}
			if(items.getItemCount(Item.BOMB) < 10){possibleRewards.Add(new WeightedReward(Item.BOMB, 0.40f));}
			if(items.getItemCount(Item.HAMMER) < 10){possibleRewards.Add(new WeightedReward(Item.HAMMER, 1f));}

			if(possibleRewards.Count == 1){return possibleRewards[0].item;}

			float random = Random.value;
			foreach(WeightedReward reward in possibleRewards){
				if(random <= reward.weight){
					return reward.item;
				}
			}
			// Reached only when the roll beats every weight, which cannot happen while HAMMER's
			// weight of 1 is present. For example, with only CAN and BOMB, a roll above 0.40
			// returns BOMB, so BOMB gets 85%.
			return possibleRewards[possibleRewards.Count -1].item;
		}

		private class WeightedReward{
			public Item item;
			public float weight;

			public WeightedReward(Item item, float weight){
				this.item = item;
				this.weight = weight;
			}
		}
	}
}
