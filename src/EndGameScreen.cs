/*
 * Drives the end-of-round panel. Entries from the director's final score are revealed one at a
 * time while a total counter ramps up toward the running sum. Once the last entry has landed, the
 * total blinks and a sound plays if the round beat the score to beat. Start seeds the pending
 * queue, and every OnGUI pass first advances the animation and then lays out the entries, the
 * total and the navigation buttons. Entries not yet revealed are still drawn grayed out, so the
 * layout keeps its full height from the first frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndGameScreen : BasePanel
{
    public string title = "Title";
    public Color titleColor = Color.white;
    public int titleSpacing = 20;
    public string retryButtonText = "Retry";
    public int scoreEntrySpacing = 1;
    public AudioClip highscoreSound;

    public Color grayedScoreEntryColor = Color.gray;
    public Color normalScoreEntryColor = Color.white;
    public Color highlightedScoreEntryColor = Color.yellow;
    public Color finalScoreLabelColor = Color.white;
    public Color finalScoreColor = Color.yellow;
    public Color finalScoreColor2 = Color.red;

    public float firstButtonRowHeight = 60.0f;
    public float secondButtonRowHeight = 90.0f;

    public float scoreEntryInterval = 2.0f;
    public float scoreCounterStartDelay = 0.5f;
    public float totalScoreUpdateInterval = 0.1f;
    public float totalScoreBlinkInterval = 0.15f;

    public GUIContent leaderbordButtonContent;

    /// <summary>
    /// Entries already revealed, in reveal order; each entry moves from pendingScoreEntries to
    /// here, and both lists stay null until StartScoreAnimation runs.
    /// </summary>
    private List<FinalScoreData.Entry> visibleScoreEntries;
    private List<FinalScoreData.Entry> pendingScoreEntries;
    private float nextScoreEntryTime;
    private bool animatingTotalScore;
    private int totalScore;
    private int displayedTotalScore;
    /// <summary>
    /// Counter value at the moment the current ramp began, kept as a float for Mathf.Lerp.
    /// </summary>
    private float startTotalScore;
    private float totalScoreAnimStartTime;
    private float totalScoreAnimEndTime;
    private float nextTotalScoreUpdateTime;
    /// <summary>
    /// Set once the animation ends on a beaten score; from then on showTotalScoreHighlight flips on
    /// its own timer.
    /// </summary>
    private bool blinkTotalScore;
    private float nextTotalScoreBlinkTime;
    private bool showTotalScoreHighlight;

    private void Start()
    {
        if (GameDirector.Instance.FinalScore != null)
        {
            StartScoreAnimation(GameDirector.Instance.FinalScore);
        }
    }

    /// <summary>
    /// Draws "name: val" as a small label in the normal entry color; val is formatted with
    /// ToString, so it must not be null.
    /// </summary>
    protected void StatLabel(string name, object val)
    {
        Game.UI.Label(name + ": " + val.ToString(), UIManager.TextSize.Small, normalScoreEntryColor);
    }

    protected void DrawOptionButtons()
    {
        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();
        
        // The leaderboard button only exists when persistence shows its icon; the && short-circuit
        // keeps GUILayout.Button from being called otherwise, so no slot is reserved for it.
        if (Game.Persistence.ShowIconInMainMenu && GUILayout.Button(leaderbordButtonContent, GUILayout.Height(firstButtonRowHeight)))
        {
            Game.Persistence.ShowLeaderboard(Game.Persistence.GetInfo(Game.Difficulty).BestScoreLeaderboard);
        }

        if (GUILayout.Button("Menu", GUILayout.Height(firstButtonRowHeight)))
        {
            // Loads the scene named "menu" by name, so a scene with that name must be in the
            // build.
            Application.LoadLevel("menu");
        }

        GUILayout.EndHorizontal();
       
        if (GUILayout.Button(retryButtonText, GUILayout.Height(secondButtonRowHeight)))
        {
            // Reloads the current scene by index, restarting the round from scratch.
            Application.LoadLevel(Application.loadedLevel);
        }

        GUILayout.EndVertical();
    }

    private void LayoutScoreEntryLabel(FinalScoreData.Entry e, bool grayedOut)
    {
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        // Each chunk becomes its own label in one centred row; a grayed entry ignores chunk
        // highlighting entirely.
        foreach (FinalScoreData.Entry.TextChunk chunk in e.chunks)
        {
            if (grayedOut)
            {
                Game.UI.Label(chunk.text, UIManager.TextSize.Small, grayedScoreEntryColor);
            }
            else if (chunk.highlighted)
            {
                Game.UI.Label(chunk.text, UIManager.TextSize.Small, highlightedScoreEntryColor);
            }
            else
            {
                Game.UI.Label(chunk.text, UIManager.TextSize.Small, normalScoreEntryColor);
            }
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Queues every entry as pending and zeroes both totals; nextScoreEntryTime is set to the
    /// present, so the first entry is due at once.
    /// </summary>
    private void StartScoreAnimation(FinalScoreData data)
    {
        animatingTotalScore = true;

        visibleScoreEntries = new List<FinalScoreData.Entry>();
        pendingScoreEntries = new List<FinalScoreData.Entry>();
        foreach (FinalScoreData.Entry e in data.Entries)
        {
            pendingScoreEntries.Add(e);
        }

        totalScore = 0;
        displayedTotalScore = 0;
        nextScoreEntryTime = Time.realtimeSinceStartup;
    }

    private void UpdateScoreAnimation()
    {
        // Real time since startup is unaffected by the time scale, so the reveal keeps running
        // when the game is paused.
        float now = Time.realtimeSinceStartup;

        // At most one entry is revealed per call, and the next is held back scoreEntryInterval
        // seconds.
        if (pendingScoreEntries != null && pendingScoreEntries.Count > 0 && now >= nextScoreEntryTime)
        {
            FinalScoreData.Entry e = pendingScoreEntries[0];

            visibleScoreEntries.Add(e);
            pendingScoreEntries.RemoveAt(0);
            nextScoreEntryTime = now + scoreEntryInterval;

            // A new ramp starts from whatever the counter shows, so a ramp cut short by the next
            // entry continues without a jump.
            startTotalScore = displayedTotalScore;
            totalScore += e.points;

            totalScoreAnimStartTime = now + scoreCounterStartDelay;
            // With the defaults (interval 2, delay 0.5) the counter waits 0.5 s, ramps for 0.75 ×
            // 1.5 = 1.125 s, then holds its final value for 0.375 s before the next entry appears.
            totalScoreAnimEndTime = totalScoreAnimStartTime + 0.75f * (scoreEntryInterval - scoreCounterStartDelay);
            nextTotalScoreUpdateTime = now;
        }

        if (now < totalScoreAnimEndTime)
        {
            if (now > totalScoreAnimStartTime && now >= nextTotalScoreUpdateTime)
            {
                // p runs from 0 at the ramp start to 1 at its end; halfway through a ramp from 100
                // to 300 it is 0.5 and the counter shows 200. The value is refreshed only every
                // totalScoreUpdateInterval, so the digits tick rather than blur.
                float p = 1.0f - ((totalScoreAnimEndTime - now) / (totalScoreAnimEndTime - totalScoreAnimStartTime));
                displayedTotalScore = (int)Mathf.Lerp(startTotalScore, totalScore, p);
                nextTotalScoreUpdateTime = now + totalScoreUpdateInterval;
            }
        }
        else
        {
            // Outside a ramp the counter snaps to the exact running total, which also covers the
            // truncation of the int cast.
            displayedTotalScore = totalScore;

            // animatingTotalScore makes the finish handler run exactly once, after the last
            // entry's ramp has ended.
            if (animatingTotalScore && pendingScoreEntries.Count == 0)
            {
                animatingTotalScore = false;

                OnScoreAnimationFinished();
            }
        }
    }

    private void OnScoreAnimationFinished()
    {
        // The comparison is strict, so merely matching the score to beat does not trigger the
        // celebration.
        if (GameDirector.Instance.FinalScore.Total > GameDirector.Instance.ScoreToBeat)
        {
            if (highscoreSound != null)
            {
                Game.SoundManager.Play(highscoreSound);
            }

            blinkTotalScore = true;
        }
    }

    private void DrawScoreEntries()
    {
        // Spacing goes only between rows and is carried across both lists, so the first pending
        // row is spaced from the last visible one.
        bool addSpacing = false;

        if (visibleScoreEntries != null)
        {
            foreach (FinalScoreData.Entry e in visibleScoreEntries)
            {
                if (addSpacing)
                {
                    GUILayout.Space(scoreEntrySpacing);
                }
                else
                {
                    addSpacing = true;
                }

                LayoutScoreEntryLabel(e, false);
            }
        }

        if (pendingScoreEntries != null)
        {
            foreach (FinalScoreData.Entry e in pendingScoreEntries)
            {
                if (addSpacing)
                {
                    GUILayout.Space(scoreEntrySpacing);
                }
                else
                {
                    addSpacing = true;
                }

                LayoutScoreEntryLabel(e, true);
            }
        }
    }

    private void DrawTotalScore()
    {
        Game.UI.Label("Total Score", UIManager.TextSize.Big, finalScoreLabelColor);

        // Flips the highlight every totalScoreBlinkInterval seconds, alternating the counter
        // between finalScoreColor and finalScoreColor2.
        if (blinkTotalScore)
        {
            float now = Time.realtimeSinceStartup;
            if (now >= nextTotalScoreBlinkTime)
            {
                showTotalScoreHighlight = !showTotalScoreHighlight;
                nextTotalScoreBlinkTime = now + totalScoreBlinkInterval;
            }
        }

        Game.UI.Label(Utils.FormatScore(displayedTotalScore), UIManager.TextSize.Huge,
                      showTotalScoreHighlight ? finalScoreColor2 : finalScoreColor);
    }

    protected override void OnGUI()
    {
        base.OnGUI();

        // The animation is advanced before layout so the entries and counter drawn in this pass
        // reflect the current time.
        UpdateScoreAnimation();

        BeginPanel(title, titleColor);

        GUILayout.FlexibleSpace();
        DrawScoreEntries();
        GUILayout.FlexibleSpace();        

        DrawTotalScore();
        GUILayout.FlexibleSpace();
   
        DrawOptionButtons();

        EndPanel();
    }
}

public static class Utils
{
    /// <summary>
    /// The "#,0" pattern groups thousands with the current culture's separator and always shows at
    /// least one digit; for example, 1234567 becomes "1,234,567" and 0 becomes "0".
    /// </summary>
    public static string FormatScore(int score)
    {
        return string.Format("{0:#,0}", score);
    }
}
