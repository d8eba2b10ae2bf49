/*
 * Shows the result of an endless wave: the running score, the wave's own score, and a bonus that
 * grows as each score multiplier is revealed. Show resets the texts and starts a coroutine that
 * adds one multiplier line every 0.3 seconds, adding each line's extra points to the bonus.
 * Pressing Next hides the button and runs TransferBonusScore, which recomputes the bonus from the
 * combined multiplier, rolls it into the total score and closes the menu. Show must come before
 * Next, since both coroutines read waveResult and scoreMultipliers.
 */
using System.Collections;
using System.Collections.Generic;
using ZalvaTor.Core;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Tools;
using RenviRel.Gameplay.GameModes.Derby.Endless;
using RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers;
using UnityEngine;

namespace RenviRel.Gui.Menus.GameModes.Endless
{
    public class EndlessWaveResultMenu : Menu
    {
        /// <summary>
        /// Vertical gap between stacked multiplier lines, in EntriesRoot's local units.
        /// </summary>
        private const float spacingY = 0.39f;

        public TextMesh TextScore;
        public TextMesh TextWaveScore;
        public TextMesh TextWaveScoreBonus;
        public MultiplierTextEntry MultiplierTextEntryPrefab;
        public Transform EntriesRoot;

        public Button ButtonNext;
        public Button ButtonClose;

        private int score;
        private EndlessWaveResult waveResult;
        private int bonusScore;
        private List<MultiplierTextEntry> multiplierEntries = new List<MultiplierTextEntry>();
        private List<ScoreMultiplier> scoreMultipliers;

        protected override void Awake()
        {
            base.Awake();

            ButtonNext.OnClicked += OnButtonNextClicked;
        }

        private void OnButtonNextClicked(GuiComponent sender)
        {
            // Hidden at once so a second click cannot start another transfer.
            ButtonNext.gameObject.SetActive(false);
            StartCoroutine(TransferBonusScore());
        }

        public void Show(int score, EndlessWaveResult waveResult, List<ScoreMultiplier> scoreMultipliers)
        {
            this.scoreMultipliers = scoreMultipliers;
            this.waveResult = waveResult;

            TextWaveScore.text = waveResult.Score.ToString();

            ButtonNext.gameObject.SetActive(true);
            ButtonClose.gameObject.SetActive(false);

            // Lines from a previous wave are destroyed so new lines do not stack below old ones.
            ClearEntries();
            SetScore(score, false);
            SetBonusScore(0, false);

            StartCoroutine(AddMultiplierLines(scoreMultipliers));
        }

        private void ClearEntries()
        {
            if (multiplierEntries.Count > 0)
            {
                for (int i = 0; i < multiplierEntries.Count; i++)
                {
                    Destroy(multiplierEntries[i].gameObject);
                }

                multiplierEntries.Clear();
            }
        }

        private IEnumerator AddMultiplierLines(List<ScoreMultiplier> scoreMultipliers)
        {
            for (int i = 0; i < scoreMultipliers.Count; i++)
            {
                var scoreMultiplier = scoreMultipliers[i];

                yield return new WaitForSeconds(.3f);

                AddMultiplierLine(scoreMultiplier);

                // Each line's bonus is measured against the raw wave score, not the running total.
                // Wave score 33 with multiplier 0.1 gives CeilToInt(36.3) = 37, so 4 is added.
                int newScore = Mathf.CeilToInt(waveResult.Score * (1 + scoreMultiplier.GetMultiplier()));
                int diff = newScore - waveResult.Score;

                SetBonusScore(bonusScore + diff, true);
            }
        }

        private void SetScore(int score, bool pulsate)
        {
            TextScore.text = score.ToString();
            this.score = score;

            if (pulsate)
            {
                // The score swells towards 1.2 times its size, while the bonus in SetBonusScore
                // shrinks towards 0.8. Both lerp from Vector3.one by the t that PulsateOnce passes
                // in over 0.3 seconds.
                var targetScale = Vector3.one * 1.2f;
                StartCoroutine(ZalvaTor.Tools.MotionTools.PulsateOnce(.3f, t =>
                    {
                        TextScore.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t);
                    }));
            }
            else
            {
                TextScore.transform.localScale = Vector3.one;
            }
        }

        private void SetBonusScore(int bonusScore, bool pulsate)
        {
            this.bonusScore = bonusScore;
            TextWaveScoreBonus.text = bonusScore.ToString();

            if (pulsate)
            {
                var targetScale = Vector3.one * .8f;
                StartCoroutine(ZalvaTor.Tools.MotionTools.PulsateOnce(.3f, t =>
                    {
                        TextWaveScoreBonus.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t);
                    }));
            }
            else
            {
                TextWaveScoreBonus.transform.localScale = Vector3.one;
            }
        }

        private void AddMultiplierLine(ScoreMultiplier multiplier)
        {
            // The first line sits at y 0 and each later one sits 0.39 below the last, so the third
            // lands at -0.78.
            float spawnY = 0f;
            if (multiplierEntries.Count > 0)
            {
                var lastEntry = multiplierEntries[multiplierEntries.Count - 1];
                spawnY = lastEntry.transform.localPosition.y - spacingY;
            }

            var entry = Instantiate(MultiplierTextEntryPrefab) as MultiplierTextEntry;
            entry.transform.parent = EntriesRoot;
            entry.transform.localPosition = new Vector3(0f, spawnY, 0f);
            entry.TextMultiplier.text = multiplier.ToString();
            // A passed multiplier shows its factor, so 0.25 becomes x1.25. A failed one shows
            // FAILED.
            entry.TextMultiplication.text = multiplier.Passed ? FormatMultiplier(1 + multiplier.GetMultiplier()) : "FAILED";
            multiplierEntries.Add(entry);

            var targetScale = Vector3.one * .8f;
            StartCoroutine(ZalvaTor.Tools.MotionTools.PulsateOnce(.3f, t =>
                {
                    entry.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t);
                }));
        }

        private IEnumerator TransferBonusScore()
        {
            // The combined multiplier is used as a direct factor. Wave score 200 with 1.5 gives
            // 300, a bonus of 100 added to the current score.
            float combinedMultiplier = ScoreMultiplier.GetCombinedMultiplier(scoreMultipliers);
            int newWaveScore = Mathf.CeilToInt(waveResult.Score * combinedMultiplier);
            int bonusScore = newWaveScore - waveResult.Score;
            int newScore = score + bonusScore;

            // With no positive bonus the menu closes at once. Otherwise both counters roll for a
            // second, the total is set exactly and pulses, and the menu closes a second later.
            if (bonusScore > 0)
            {
                StartCoroutine(TextMeshTools.RollCounter(TextScore, newScore, 1f));
                StartCoroutine(TextMeshTools.RollCounter(TextWaveScoreBonus, 0, 1f));
                yield return new WaitForSeconds(1f);

                SetScore(newScore, true);
                yield return new WaitForSeconds(1f);

            }

            Manager<MenuManager>.Instance.DeactivateMenu();
        }

        private string FormatMultiplier(float multiplier)
        {
            return string.Format("x{0:0.00}", multiplier);
        }
    }
}
