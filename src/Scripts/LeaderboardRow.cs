/*
 * Shows one leaderboard entry: UpdateScore only stores it, and the per-frame Update redraws the
 * rank, name, avatar and time from the stored entry, so a new entry appears on the next frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRow : MonoBehaviour
{
    public TextMeshProUGUI Rank;
    public TextMeshProUGUI Name;
    public TextMeshProUGUI Score;
    public RawImage Avatar;

    LeaderboardHandler.Score_t score;

    bool waitingTexture = true;
    public void UpdateScore(LeaderboardHandler.Score_t score)
    {
        this.score = score;
    }

    void RenderScore()
    {
        // A null entry, or a rank of 0 or -1, hides all four fields.
        bool visible = score != null && score.rank != -1 && score.rank != 0;
        if (visible)
        {
            Rank.text = score.rank.ToString();
            Name.text = score.name;
            Avatar.texture = score.avatar;
            Score.text = score.time;
        }
        Rank.gameObject.SetActive(visible);
        Name.gameObject.SetActive(visible);
        Avatar.gameObject.SetActive(visible);
        Score.gameObject.SetActive(visible);
    }

    private void Update()
    {
        RenderScore();
    }

}
