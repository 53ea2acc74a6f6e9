using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Picross
{
    /**
    * This system is responcible for showing and hiding hints.
    */
    public class HintSystem : BaseSystem
    {
        /* This class encapsulates HintText objects. */
        public class HintText
        {
            public Text text;
            public Text cross;

            // these varables hold information about the displayed number hint,
            // not the game objects
            public int index;
            public bool column; // is this hint on the row or column of cube

            public int clusterIndex;

            /// <summary>
            /// Keeps the displayed color so removeCross can restore it after the cross turned the
            /// text black.
            /// </summary>
            public Color textColor;

            /* consturctor */
            public HintText()
            {
            }

            public void setHint(string hint, Color textColor,
                int index, bool column, int clusterIndex)
            {
                this.text.text = hint;
                this.textColor = textColor;
                this.text.color = textColor;
                this.index = index;
                this.column = column;
                this.clusterIndex = clusterIndex;
            }
        }

        /* these pools are used to manipulate hint and cross Text components */
        private UIPrefabPool hintTextPool;
        private UIPrefabPool crossTextPool;

        /* List of all hints that are currently dispalyed. */
        private List<HintText> activeHintTexts;

        /* constructor */
        public HintSystem()
        {
        }

        /** initialize object (happens once) **/
        protected override void initialize()
        {
            // Allocate memory
            activeHintTexts = new List<HintText>();

            // Fetch object components
            hintTextPool = GameObject.Find("HintTextPool").
                GetComponent<UIPrefabPool>();
            crossTextPool = GameObject.Find("CrossTextPool").
                GetComponent<UIPrefabPool>();
        }

        /* called to add a new hint to the grid */
        public void addHint(string showText, Vector3 position, Color textColor,
            int index, bool column,int clusterIndex)
        {
            HintText hint = new HintText();
            // Pooled text objects are reused, so scale and color are always reset before showing.
            hint.text = hintTextPool.fetch().GetComponent<Text>();
            hint.text.gameObject.SetActive(true);
            hint.text.transform.position = position;

            // Tween the hint text appereance

            // initial tween properties
            hint.text.transform.localScale = Vector3.zero;

            // final tween properties
            LeanTween.scale(hint.text.gameObject, Vector3.one, 0.3f).
                setEase(LeanTweenType.easeOutQuad);

            // Darker colors are pushed further toward white: a grayscale of 0.2 lerps 80% of the
            // way to white, keeping the number readable.
            Color clampedColor = Color.Lerp(textColor, Color.white,
                1 - textColor.grayscale);
            hint.setHint(showText, clampedColor, index, column, clusterIndex);

            activeHintTexts.Add(hint);
        }

        /* add a cross to hint text of given line with given index */
        public void addCross(int index, bool column, int cluster)
        {
            HintText hint = activeHintTexts.Find(myHint => myHint.column == column
                && myHint.index == index && myHint.clusterIndex == cluster);

            // No hint matches when the cluster has no displayed hint; the cross is then skipped.
            if (hint == null)
                return;

            // create a new cross object out of cross prefab
            hint.cross = crossTextPool.fetch().GetComponent<Text>();
            // The cross is placed on the hint text and scaled to full size, half transparent black
            // over black text.
            hint.cross.transform.position = hint.text.transform.position;
            hint.cross.gameObject.SetActive(true);
            hint.cross.color = Color.Lerp(Color.black, Color.clear, 0.5f);
            hint.text.color = Color.black;

            // Tween the hint text appereance

            hint.cross.text = '╱' + string.Empty;

            // final tween properties
            LeanTween.scale(hint.cross.gameObject, Vector3.one, 0.3f).
                setEase(LeanTweenType.easeOutQuad);
        }

        /* remove the cross from hint text of given line with given index */
        public void removeCross(int index, bool column, int cluster)
        {
            HintText hint = activeHintTexts.Find(myHint => myHint.column == column
                && myHint.index == index && myHint.clusterIndex == cluster);

            if (hint == null)
                return;

            // abort if no cross found here
            if (hint.cross == null)
                return;

            // remove existing cross object
            crossTextPool.store(hint.cross.gameObject);
            hint.cross = null;

            hint.text.color = hint.textColor;
        }

        /* called to remove all hints from the viewport to the pool */
        public void removeAllHints()
        {
            // Crosses are returned to their pool alongside the hint, otherwise pooled cross
            // objects would stay shown.
            foreach (HintText ht in activeHintTexts)
            {
                // store cross (if exsists)
                if (ht.cross != null)
                    crossTextPool.store(ht.cross.gameObject);

                // store hint
                hintTextPool.store(ht.text.gameObject);
            }

            activeHintTexts.Clear();
        }

        /// <summary>
        /// Only shrinks hints; the objects stay active and listed until removeAllHints returns them
        /// to the pools.
        /// </summary>
        public void fadeHints()
        {
            foreach (HintText ht in activeHintTexts)
            {
                // shrink cross (if exsists)
                if (ht.cross != null)
                    LeanTween.scale(ht.cross.gameObject, Vector3.zero, 0.3f).
                        setEase(LeanTweenType.easeOutQuad);

                // shrink hint
                LeanTween.scale(ht.text.gameObject, Vector3.zero, 0.3f).
                    setEase(LeanTweenType.easeOutQuad);
            }
        }
    }
}
