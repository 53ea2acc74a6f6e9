/*
 * Plays the end-of-level transitions for the quit, failure and completion events. All three run
 * animationCoroutine, which slides the layer selection panel and then shrinks the control panel
 * buttons. Quitting also fades the completed panel, and completion first moves and scales the
 * board and reveals the solution picture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    public class EndAnimationSystem_Puzzle : BaseSystem
    {
        [SerializeField]
        private RectTransform layerSelectionPanel;

        [SerializeField]
        private RectTransform controlPanel;

        [SerializeField]
        private GameObject completedPanel;

        [SerializeField]
        private GameObject pictureFrame;

        [SerializeField]
        private GameObject gameBoardParent;

        private SolutionImageSystem solution;
        private PicrossPalette palette;

        protected override void initialize()
        {
            palette = Resources.Load<PicrossPalette>("Palette");
            solution = GetComponent<SolutionImageSystem>();

            GameEvents.OnLevelQuiting += onLevelQuiting;
            GameEvents.OnLevelFailed += onLevelfinished;
            GameEvents.OnLevelCompleted += onLevelCompleted;
        }

        protected override void destructor()
        {
            GameEvents.OnLevelQuiting -= onLevelQuiting;
            GameEvents.OnLevelFailed -= onLevelfinished;
            GameEvents.OnLevelCompleted -= onLevelCompleted;
        }

        /// <summary>
        /// The coroutine is started by its name string, so renaming animationCoroutine breaks these
        /// calls without a compile error.
        /// </summary>
        private void onLevelQuiting()
        {
            LeanTween.alphaCanvas(completedPanel.GetComponent<CanvasGroup>(), 0, 0.5f);
            StartCoroutine("animationCoroutine");
        }

        private void onLevelfinished()
        {
            StartCoroutine("animationCoroutine");
        }

        private void onLevelCompleted()
        {
            LeanTween.move(gameBoardParent, new Vector3(0.5f, 1f, 0), 1f);
            LeanTween.scale(gameBoardParent, new Vector3(0.6f, 0.6f, 0.6f), 1f);
            LeanTween.alpha(pictureFrame, 1f, 1f).setDelay(1f);

            // Separators fade out, and tiles with no solution pixel fade out over 2 s. Solution
            // tiles swap to the palette's full sprite while their first child fades, so every such
            // tile needs a SpriteRenderer and at least one child.
            foreach(Transform child in gameBoardParent.transform)
            {
                if(child.name.StartsWith("separator"))
                {
                    LeanTween.alpha(child.gameObject, 0f, 1f);

                    continue;
                }

                Vector2 boardPosition = GameboardSystem.worldToBoardPosition(child.position);
                // Board coordinates are cast to int, which truncates any fractional part before
                // the pixel lookup.
                int? solutionLayer = solution.getPixelLayer((int)boardPosition.x, (int)boardPosition.y);

                if(solutionLayer == null)
                {
                    LeanTween.alpha(child.gameObject, 0f, 2f);
                    continue;
                }

                child.GetComponent<SpriteRenderer>().sprite = palette.fullSprite;
                GameObject pattern = child.GetChild(0).gameObject;
                LeanTween.alpha(pattern, 0f, 2f);
            }

                StartCoroutine("animationCoroutine");
        }

        private IEnumerator animationCoroutine()
        {
            // Moves the panel on X to -142 over 0.5 s; the control panel is hidden after a 0.01 s
            // wait.
            movePanel(layerSelectionPanel, true, -142);

            yield return new WaitForSeconds(0.01f);

            hideControlPanel();
        }

        private void movePanel(RectTransform panel, bool movingOnX, float to)
        {
            if(movingOnX)
                LeanTween.moveX(panel, to, 0.5f);
            else
                LeanTween.moveY(panel, to, 0.5f);
        }

        /// <summary>
        /// Each direct child of controlPanel is treated as a button. Its tween is delayed 0.005 s
        /// per position, so the tenth child (index 9) starts 0.045 s later.
        /// </summary>
        private void hideControlPanel()
        {
            int index = 0;

            foreach (RectTransform button in controlPanel)
            {
                button.localScale = Vector3.zero;
                LeanTween.scale(button, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack).setDelay(index * 0.005f);

                index++;
            }
        }
    }
}
