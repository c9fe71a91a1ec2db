using UnityEngine;

/// <summary>
/// A friend on the friend bar or a leaderboard row: the player (SELF), a neighbour, or one of the
/// default rows the ranked complete window reads from its own score slots.
/// </summary>
public class NeighbourItem
{
	public enum ENeighbourType
	{
		SELF,
		NEIGHBOUR,
		PLAYING,
		NOTPLAYING,
		INVITE,
		ADDABLE,
	}

	public enum ScoreType
	{
		WEEKLY,
	}

	public static NeighbourItem SelectedFriend;

	public string ID;
	public string FirstName;
	public Texture ProfileImage;
	public int Level;
	public ENeighbourType NeighbourType = ENeighbourType.PLAYING;
	public bool WWWfail;
	public bool CanGiftToFriend = true;
	private int score;

	public NeighbourItem(string id, string firstName, Texture profileImage, int score)
	{
		ID = id;
		FirstName = firstName;
		ProfileImage = profileImage;
		this.score = score;
	}

	public int GetRhogScore(string puzzleID, ScoreType type)
	{
		return score;
	}
}
