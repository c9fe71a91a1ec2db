using UnityEngine;

/// <summary>
/// Shows one leaderboard row; the rank label is shown only for ranks above 3.
/// </summary>
public class IOSHighScoreSlot : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel scoreLabel;
    public UILabel rankLabel;

    // Sets the values of the HighScoreSlot
    public void Initialize(string name, string score, int rank) {
        NGUITools.SetActive(this.gameObject, true);
        nameLabel.text = GCTools.getTruncatedText(nameLabel, name);
        scoreLabel.text = score;

        // we don't want to show a rank for our top scores - only opponents
        if (rank <= 3) {
            // Ranks 1 to 3, and also zero or negative ranks, hide the label, which keeps its old
            // text.
            NGUITools.SetActive(rankLabel.gameObject, false);
        }
        else {
            NGUITools.SetActive(rankLabel.gameObject, true);
            rankLabel.text = rank.ToString();
        }
    }
}
