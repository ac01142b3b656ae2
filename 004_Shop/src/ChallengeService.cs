using System.Collections.Generic;
using UnityEngine;

public enum ChallengeState
{
    NOT_STARTED,
    IN_PROGRESS,
    COMPLETED
}

/// <summary>
/// Challenge days and their state, kept in PlayerPrefs under "challenge_day_state_&lt;index&gt;" and
/// "challenge_day_score_&lt;index&gt;". The debug screen can force a challenge number for a test.
/// </summary>
public class ChallengeService
{
    private const int CHALLENGE_DAYS = 7;

    public List<ChallengeDay> challengeList = new List<ChallengeDay>();
    public bool isChallengeTest;
    public int challengeTestNumber;

    public ChallengeService()
    {
        for (int i = 0; i < CHALLENGE_DAYS; i++)
        {
            challengeList.Add(new ChallengeDay(i));
        }
    }

    /// <summary>
    /// Stores the score of the day being played and marks it completed.
    /// </summary>
    public void SaveChallengeProgress(int score)
    {
        var day = challengeList.Find(x => x.day == ChallengeState.IN_PROGRESS);
        if (day == null)
        {
            return;
        }

        PlayerPrefs.SetInt("challenge_day_score_" + day.index, score);
        day.day = ChallengeState.COMPLETED;
    }

    public class ChallengeDay
    {
        public readonly int index;

        public ChallengeDay(int index)
        {
            this.index = index;
        }

        public ChallengeState day
        {
            get { return (ChallengeState)PlayerPrefs.GetInt("challenge_day_state_" + index, 0); }
            set { PlayerPrefs.SetInt("challenge_day_state_" + index, (int)value); }
        }
    }
}
