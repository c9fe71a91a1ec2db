/*
 * Fills one leaderboard row from a neighbour and rank. The current player is shown with a
 * localized self label and has no add button. Players who are not playing or are invited show
 * invite text and an add button. Everyone else shows their weekly score for the last puzzle, and
 * the add button only if they are addable. Missing portraits fall back to the ranked-complete
 * window's default portrait, which is looked up on first need. The button handlers invite friends
 * or send the player to the parent window's Facebook action, and share posts the puzzle
 * completion.
 */
using UnityEngine;

public class HighScoreSlot : MonoBehaviour 
{
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UILabel rankLabel;
	public UIButton shareButton;
	public UIButton addButton;
	public UITexture friendImage;

	public int score = 0;
	public Gui_HOBRankedCompleteWindow parentWindow;

	private NeighbourItem m_friend;

	public void Initialize(NeighbourItem friend, int rank)
	{
		NGUITools.SetActive(gameObject, true);
		// A null friend still activates the row but leaves its labels as they were.
		if(friend != null)
		{
			m_friend = friend;

			if(friend.NeighbourType == NeighbourItem.ENeighbourType.SELF)
			{
				nameLabel.text = Localization.Localize("ui_hob_ranked_complete_self");
			}
			else
			{
				nameLabel.text = GCTools.getTruncatedText(nameLabel, friend.FirstName);
			}

			if(friend.ProfileImage != null)
			{
				friendImage.mainTexture = friend.ProfileImage;
			}
			else
			{
				// The parent window is looked up only once, and later calls reuse it.
				if(parentWindow == null)
				{
					parentWindow = GuiManager.current.getGui("hob_ranked_complete") as Gui_HOBRankedCompleteWindow;
				}

				if(parentWindow != null)
				{
					friendImage.mainTexture = parentWindow.defaultPortrait;
				}
			}

			if(friend.NeighbourType == NeighbourItem.ENeighbourType.SELF)
			{
				scoreLabel.text = friend.GetRhogScore(Service_RHog.lastPuzzleInstance, NeighbourItem.ScoreType.WEEKLY).ToString("#,##0");

				NGUITools.SetActive(addButton.gameObject, false);
			}
			else if(friend.NeighbourType == NeighbourItem.ENeighbourType.NOTPLAYING || friend.NeighbourType == NeighbourItem.ENeighbourType.INVITE)
			{
				scoreLabel.text = Localization.Localize("ui_hob_replay_invite");

				NGUITools.SetActive(addButton.gameObject, true);
			}
			else
			{
				scoreLabel.text = friend.GetRhogScore(Service_RHog.lastPuzzleInstance, NeighbourItem.ScoreType.WEEKLY).ToString("#,##0");

				if(friend.NeighbourType == NeighbourItem.ENeighbourType.ADDABLE)
				{
					NGUITools.SetActive(addButton.gameObject, true);
				}
				else
				{
					NGUITools.SetActive(addButton.gameObject, false);
				}
			}

			// Ranks 1 to 3 hide the numeric rank label.
			if(rank <= 3)
			{
				NGUITools.SetActive(rankLabel.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(rankLabel.gameObject, true);
				rankLabel.text = rank.ToString();
			}
		}
	}

	#region buttonCallback
	void addFriendClicked()
	{
		if(FaceBookWrapper.IsLoggedIn)
		{
			// The selected friend is stored before the invite starts.
			NeighbourItem.SelectedFriend = m_friend;
			FaceBookWrapper.InviteFriends("leaderboard");
		}
		else
		{
			if(parentWindow == null)
			{
				parentWindow = GuiManager.current.getGui("hob_ranked_complete") as Gui_HOBRankedCompleteWindow;
			}

			if(parentWindow != null)
			{
				parentWindow.FacebookClicked();
			}
		}
	}
	void shareClicked()
	{
		//Is only a self in here
		if(FaceBookWrapper.IsLoggedIn)
		{
			publishHobComplete();
		}
		else
		{
			Gui_UpsellFacebook.instance.Open();
		}
	}
	#endregion buttonCallback

	private void publishHobComplete()
	{
		bool shareButtonEnabled = false;
		Puzzle puzzle = myProfileManager.currentProfile.puzzles.getByName(Service_RHog.lastPuzzleInstance);
		if(puzzle != null)
		{
			// The share button stays enabled only when PostHobComplete returns false. If the last
			// puzzle is not found, the button is disabled.
			shareButtonEnabled = !FaceBookWrapper.PostHobComplete(puzzle.PublishID);
		}

		shareButton.isEnabled = shareButtonEnabled;
	}
}
