/*
 * Holds the score and the best score; every set of Score raises OnScoreChange, and a score above
 * the best also updates it and raises OnBestScoreChange.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScoreManager : Singleton<ScoreManager>
{
    public UnityEvent<int> OnScoreChange = new UnityEvent<int>();
    public UnityEvent<int> OnBestScoreChange = new UnityEvent<int>();

    public int BestScore;

    private int score;

    public int Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
            OnScoreChange.Invoke(score);

            // Strictly above, so a lower or equal score leaves the best and its event alone.
            if (score > BestScore)
            {
                BestScore = score;
                OnBestScoreChange.Invoke(BestScore);
            }
        }
    }

    public void IncreaseScore(int amount)
    {
        Score += amount;
    }
}
