/*
 * Runs the in-game heads-up display and the end-of-round flow for a pinball table. Start resets
 * the shared static state, loads this table's stored best score and, for online tables, starts a
 * request for the table rating. Update works out the completion percentage, plays the milestone,
 * game-over, extra-ball and tilt sounds once per event, and tracks a new best score. OnGUI draws
 * the score, progress and tilt banner and the completion and game-over dialogs, setting timeScale
 * to 0 while one waits for a choice. Coroutines fetch the online best score and ratings and save
 * scores and rated tables to PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class GUIGame : MonoBehaviour
{
	[NonSerialized]
	public static long currentScore;
	[NonSerialized]
	public static UnityScript.Lang.Array obstaclesIDs;
	[NonSerialized]
	public static int goalNumber;
	[NonSerialized]
	public static bool isTilt;
	/// <summary>
	/// One clip for each 20% milestone reached, played in order through index.
	/// </summary>
	public AudioClip[] voices;
	public AudioClip gameOverSnd;
	public AudioClip extraBallSnd;
	public AudioClip tiltSound;
	public GUIStyle scoreText;
	public GUIStyle completeText;
	public GUIStyle messageText;
	public GUIStyle tiltText;
	public GUISkin skinrest;
	public GUISkin emptySkin;
	/// <summary>
	/// Five slots that RatingToStars fills with emptystar, halfstar or fullstar, drawn left to
	/// right in the rating row.
	/// </summary>
	public Texture2D[] stars;
	public Texture2D emptystar;
	public Texture2D halfstar;
	public Texture2D fullstar;
	public Texture2D instructionsImage;
	public GameObject mainLight;
	private Rect endGameRect;
	[NonSerialized]
	public static float percentage;
	/// <summary>
	/// The next milestone at which a voice clip plays, starting at 20 and rising by 20.
	/// </summary>
	private float nextPercentage;
	private AudioSource myAudio;
	private int index;
	[NonSerialized]
	public static bool isGameOver;
	private bool extraBallOut;
	/// <summary>
	/// Once set, the completion dialog stays closed for the rest of this table even though
	/// percentage stays above 98.
	/// </summary>
	private bool canContinue;
	private long highScore;
	/// <summary>
	/// Loop counter shared by Start, GetHighScore and RatingToStars.
	/// </summary>
	private int i;
	private string[] strArr;
	/// <summary>
	/// Index of this table's entry in tableScores, or tableScores.length when no entry matched.
	/// </summary>
	private int iter;
	/// <summary>
	/// True once currentScore has passed the loaded best, and gates writing that score back.
	/// </summary>
	private bool highScoreCleared;
	private string bestonline;
	/// <summary>
	/// Lets UpdateHighScore do its work only once, although OnGUI starts it on every frame while
	/// the game-over box is shown.
	/// </summary>
	private bool scorecheck;
	private bool rated;
	/// <summary>
	/// A value of -1 marks a failed request, and the rating row is hidden then.
	/// </summary>
	private float rating;
	private bool displayTilt;
	private float timer;
	private float offsetTime;
	private bool isInstructionsGone;
	public virtual void Start()
	{
		// Runs the game at four times normal speed, and every resume path sets this same value
		// again after a dialog has set it to 0.
		Time.timeScale = 4f;
		GUIGame.isTilt = false;
		GUIGame.isGameOver = false;
		GUIGame.percentage = 0f;
		GUIGame.currentScore = 0L;
		myAudio = audio;
		nextPercentage = 20f;
		index = 0;
		endGameRect = new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 100, 300f, 200f);
		GetHighScore();
		bestonline = string.Empty;
		scorecheck = false;
		rated = false;
		// Rating requests go out only for online tables; for other tables rating stays at 0.
		if (GUISettingss.tableType == PinballTable.ONLINE_TYPE)
			StartCoroutine(GetRating());
		i = 0;
		// A table whose name is already in ratedTables counts as rated, so its star buttons are
		// not offered again.
		while (i < GUISettingss.ratedTables.length)
		{
			if (object.Equals(GUISettingss.ratedTables[i], GUISettingss.tableName))
			{
				rated = true;
			}
			i++;
		}
		// With instructions turned off, they count as already dismissed.
		isInstructionsGone = !GUISettingss.showInstructions;
		if (GUISettingss.fastRender)
			mainLight.light.shadows = LightShadows.None;
	}
	public virtual void Update()
	{
		// Nothing is tracked until the camera is ready.
		if (!GUISettingss.isCameraReady)
		{
			return;
		}
		// Example: 30 obstacle IDs against a goal of 60 gives 30 / 60 * 100 = 50.
		GUIGame.percentage = UnityScript.Lang.UnityBuiltins.parseFloat(GUIGame.obstaclesIDs.length) / UnityScript.Lang.UnityBuiltins.parseFloat(GUIGame.goalNumber) * 100f;
		// Only one milestone fires per frame: a jump from 15 to 45 plays the first clip now
		// (nextPercentage becomes 40) and the second on the next frame.
		if (GUIGame.percentage >= nextPercentage)
		{
			nextPercentage += 20f;
			myAudio.PlayOneShot(voices[index++], GUISettingss.volumeFX);
		}
		// isGameOver latches, so the game-over sound plays once.
		if (GUISettingss.ballsAvailable <= 0 && !GUIGame.isGameOver)
		{
			GUIGame.isGameOver = true;
			myAudio.PlayOneShot(gameOverSnd, GUISettingss.volumeFX);
		}
		// The sound plays when exactly two balls are in play, and extraBallOut limits it to once
		// per table load.
		if (GUISettingss.numActiveBalls == 2 && !extraBallOut)
		{
			extraBallOut = true;
			myAudio.PlayOneShot(extraBallSnd, GUISettingss.volumeFX);
		}
		if (GUIGame.isTilt && !displayTilt)
		{
			displayTilt = true;
			offsetTime = Time.time;
			myAudio.PlayOneShot(tiltSound, GUISettingss.volumeFX);
		}
		// Any key press dismisses the instructions, and a table flagged as needing a new version
		// dismisses them as well.
		if ((!isInstructionsGone && Input.anyKeyDown) || GUISettingss.isTableOfNewVersion)
		{
			isInstructionsGone = true;
		}
		// A higher score becomes the shown best at once and is flagged for saving.
		if (GUIGame.currentScore > highScore)
		{
			highScoreCleared = true;
			highScore = GUIGame.currentScore;
		}
		// The banner lasts ten seconds of scaled Time.time, which is about 2.5 real seconds at
		// timeScale 4. Clearing isTilt afterwards lets a later tilt show the banner again.
		if (displayTilt)
		{
			timer = Time.time - offsetTime;
			if (timer > 10f)
			{
				displayTilt = false;
				GUIGame.isTilt = false;
			}
		}
	}
	public virtual void OnGUI()
	{
		GUI.skin = skinrest;
		// A table flagged as needing a newer version gets only a blocking message with a button
		// back to Settings.
		if (GUISettingss.isTableOfNewVersion)
		{
			GUI.Box(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 100, 400f, 200f), string.Empty);
			GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 50, 300f, 100f), "New Version Required\nPlease select another table", messageText);
			if (GUI.Button(new Rect(Screen.width * 0.5f - 50, Screen.height * 0.5f + 40, 100f, 30f), "Settings"))
			{
				GUISettingss.isTableOfNewVersion = false;
				Application.LoadLevel("Settings");
				return;
			}
		}
		else
		{
			// The instructions image shows only before the camera is ready.
			if (!isInstructionsGone && !GUISettingss.isCameraReady)
			{
				GUI.Label(new Rect(Screen.width * 0.5f - 300, Screen.height * 0.5f - 200, 600f, 400f), instructionsImage);
			}
			if (displayTilt)
			{
				GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f, 300f, 100f), "TILT", tiltText);
			}
			GUI.Label(new Rect(20f, Screen.height - 40, 300f, 50f), "Score " + GUIGame.currentScore, scoreText);
			if (GUIGame.percentage < 100f)
			{
				GUI.Label(new Rect(Screen.width - 320, Screen.height - 40, 300f, 50f), GUIGame.percentage + "% Complete", completeText);
			}
			else
			{
				GUI.Label(new Rect(Screen.width - 320, Screen.height - 40, 300f, 50f), "Best " + highScore, completeText);
			}
			GUI.skin = skinrest;
			int buttonsTop = 20;
			// buttonsTop moves the buttons down from 20 to 50 when the rating row is drawn.
			if (GUIGame.percentage > 98f && !canContinue)
			{
				GUI.Box(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 100, 400f, 200f), string.Empty);
				GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 60, 300f, 50f), "Challenge Complete", messageText);
				// The rating row is shown for online tables unless the last rating request failed.
				if (!(rating <= -1f) && GUISettingss.tableType == PinballTable.ONLINE_TYPE)
				{
					buttonsTop = 50;
					if (!rated)
					{
						GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 20, 300f, 50f), "Rate this Table", messageText);
					}
					else
					{
						GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 20, 300f, 50f), "Table Rating", messageText);
					}
					GUI.skin = emptySkin;
					GUI.Box(new Rect(Screen.width * 0.5f - 75, Screen.height * 0.5f + 10, 30f, 30f), stars[0]);
					GUI.Box(new Rect(Screen.width * 0.5f - 45, Screen.height * 0.5f + 10, 30f, 30f), stars[1]);
					GUI.Box(new Rect(Screen.width * 0.5f - 15, Screen.height * 0.5f + 10, 30f, 30f), stars[2]);
					GUI.Box(new Rect(Screen.width * 0.5f + 15, Screen.height * 0.5f + 10, 30f, 30f), stars[3]);
					GUI.Box(new Rect(Screen.width * 0.5f + 45, Screen.height * 0.5f + 10, 30f, 30f), stars[4]);
					// Invisible buttons over the stars send a rating of 1 to 5, and they are drawn
					// only until the table is rated.
					if (!rated)
					{
						if (GUI.Button(new Rect(Screen.width * 0.5f - 75, Screen.height * 0.5f + 10, 30f, 30f), string.Empty))
						{
							StartCoroutine(SetRating(1));
						}
						if (GUI.Button(new Rect(Screen.width * 0.5f - 45, Screen.height * 0.5f + 10, 30f, 30f), string.Empty))
						{
							StartCoroutine(SetRating(2));
						}
						if (GUI.Button(new Rect(Screen.width * 0.5f - 15, Screen.height * 0.5f + 10, 30f, 30f), string.Empty))
						{
							StartCoroutine(SetRating(3));
						}
						if (GUI.Button(new Rect(Screen.width * 0.5f + 15, Screen.height * 0.5f + 10, 30f, 30f), string.Empty))
						{
							StartCoroutine(SetRating(4));
						}
						if (GUI.Button(new Rect(Screen.width * 0.5f + 45, Screen.height * 0.5f + 10, 30f, 30f), string.Empty))
						{
							StartCoroutine(SetRating(5));
						}
					}
				}
				GUI.skin = skinrest;
				if (GUI.Button(new Rect(Screen.width * 0.5f - 110, Screen.height * 0.5f + buttonsTop, 100f, 30f), "Continue"))
				{
					Time.timeScale = 4f;
					canContinue = true;
					return;
				}
				// Advances listIndex in the list for the current table type and wraps past the
				// end. In a five-table list, index 4 goes to 5 and wraps to 0. The Game scene is
				// then reloaded with the new tableName.
				if (GUI.Button(new Rect(Screen.width * 0.5f + 10, Screen.height * 0.5f + buttonsTop, 100f, 30f), "Next Table"))
				{
					StartCoroutine(UpdateHighScore());
					canContinue = true;
					GUIGame.percentage = 0f;
					Time.timeScale = 4f;
					GUISettingss.listIndex++;
					if (GUISettingss.tableType == PinballTable.ORIGINAL_TYPE)
					{
						if (GUISettingss.listIndex >= GUISettingss.originalTableList.Length)
						{
							GUISettingss.listIndex = 0;
						}
						GUISettingss.tableName = GUISettingss.originalTableList[GUISettingss.listIndex];
					}
					else
					{
						if (GUISettingss.tableType == PinballTable.ONLINE_TYPE)
						{
							if (GUISettingss.listIndex >= GUISettingss.onlineTableList.Length)
							{
								GUISettingss.listIndex = 0;
							}
							GUISettingss.tableName = GUISettingss.onlineTableList[GUISettingss.listIndex];
						}
						else
						{
							if (GUISettingss.listIndex >= GUISettingss.customTableList.Length)
							{
								GUISettingss.listIndex = 0;
							}
							GUISettingss.tableName = GUISettingss.customTableList[GUISettingss.listIndex];
						}
					}
					Application.LoadLevel("Game");
					return;
				}
				// Reached only while the dialog is still open, and freezes the game on each frame
				// until a button is chosen.
				Time.timeScale = 0f;
			}
			// UpdateHighScore is started on every frame here, but the scorecheck guard lets only
			// the first run do any work.
			if (GUIGame.isGameOver)
			{
				StartCoroutine(UpdateHighScore());
				GUI.Box(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 100, 400f, 200f), string.Empty);
				GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 60, 300f, 50f), "Game Over", messageText);
				// The two scores are equal when this round reached the best, because Update copies
				// the score over. Otherwise the online best text shows, which is empty until its
				// request succeeds.
				if (GUIGame.currentScore == highScore)
				{
					GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 20, 300f, 50f), "New Best Score: " + highScore, messageText);
				}
				else
				{
					GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 20, 300f, 50f), bestonline, messageText);
				}
				// Restart and Next Table appear only when GUIAbout.unlocked is true or koins is
				// above zero; without them the box has no buttons and the game is not paused.
				if (GUIAbout.unlocked || GUIAbout.koins > 0)
				{
					if (GUI.Button(new Rect(Screen.width * 0.5f - 110, Screen.height * 0.5f + 30, 100f, 30f), "Restart"))
					{
						Time.timeScale = 4f;
						canContinue = true;
						GUIGame.percentage = 0f;
						GUIGame.isGameOver = false;
						Application.LoadLevel("Game");
					}
					else
					{
						if (GUI.Button(new Rect(Screen.width * 0.5f + 10, Screen.height * 0.5f + 30, 100f, 30f), "Next Table"))
						{
							canContinue = true;
							GUIGame.percentage = 0f;
							Time.timeScale = 4f;
							GUISettingss.listIndex++;
							if (GUISettingss.tableType == PinballTable.ORIGINAL_TYPE)
							{
								if (GUISettingss.listIndex >= GUISettingss.originalTableList.Length)
								{
									GUISettingss.listIndex = 0;
								}
								GUISettingss.tableName = GUISettingss.originalTableList[GUISettingss.listIndex];
							}
							else
							{
								if (GUISettingss.tableType == PinballTable.ONLINE_TYPE)
								{
									if (GUISettingss.listIndex >= GUISettingss.onlineTableList.Length)
									{
										GUISettingss.listIndex = 0;
									}
									GUISettingss.tableName = GUISettingss.onlineTableList[GUISettingss.listIndex];
								}
								else
								{
									if (GUISettingss.listIndex >= GUISettingss.customTableList.Length)
									{
										GUISettingss.listIndex = 0;
									}
									GUISettingss.tableName = GUISettingss.customTableList[GUISettingss.listIndex];
								}
							}
							StartCoroutine(UpdateHighScore());
							Application.LoadLevel("Game");
						}
						else
						{
							Time.timeScale = 0f;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Finds this table's entry in tableScores, where each entry is stored as name|score, and loads
	/// its score into highScore. iter keeps that index for UpdateHighScore, or stays at the list
	/// length when there is no entry, leaving highScore at 0. For example, the entry "Space|1200"
	/// on table Space gives 1200.
	/// </summary>
	public virtual void GetHighScore()
	{
		highScore = 0L;
		iter = GUISettingss.tableScores.length;
		i = 0;
		while (i < GUISettingss.tableScores.length)
		{
			strArr = (GUISettingss.tableScores[i] as string).Split('|');
			if (strArr[0].Equals(GUISettingss.tableName))
			{
				iter = i;
				break;
			}
			i++;
		}
		if (iter < GUISettingss.tableScores.length)
		{
			highScore = Convert.ToInt64((GUISettingss.tableScores[iter] as string).Split('|')[1]);
		}
	}
	/// <summary>
	/// Writes a raised best back into its tableScores entry and saves the joined list to
	/// PlayerPrefs. For tables that are not custom, it then sends the best score with an MD5 hash
	/// of the score plus a fixed suffix and shows the server's reply as the all-players best.
	/// </summary>
	public virtual IEnumerator UpdateHighScore()
	{
		if (!scorecheck)
		{
			scorecheck = true;
			if (highScoreCleared)
			{
				GUISettingss.tableScores[iter] = GUISettingss.tableName + "|" + highScore;
				PlayerPrefs.SetString("TableScores", GUISettingss.tableScores.Join("�"));
			}
			if (GUISettingss.tableType != PinballTable.CUSTOM_TYPE)
			{
				string hash = Md5.Md5Sum(highScore + "HASH_SALT_PLACEHOLDER");
				WWW getscore = new WWW("http://www.pinball-scores.example/Pinball/GetScore.php?Table=" + GUISettingss.tableName.Replace(" ", "_") + "&Score=" + highScore + "&Hash=" + hash);
				// Waits for the request to finish before error or text is read.
				yield return getscore;
				if (getscore.error != null)
				{
					bestonline = string.Empty;
				}
				else
				{
					bestonline = "All Players Best: " + getscore.text;
				}
			}
		}
		yield break;
	}
	/// <summary>
	/// Star i is full when rating is above i - 0.25, half when it is above i - 0.75, and empty
	/// otherwise. A rating of 3.4 gives full, full, full, half, empty, and -1 gives five empty
	/// stars.
	/// </summary>
	public virtual void RatingToStars()
	{
		i = 1;
		while (i < 6)
		{
			if (!(rating <= i - 0.25f))
			{
				stars[i - 1] = fullstar;
			}
			else
			{
				if (!(rating <= i - 0.75f))
				{
					stars[i - 1] = halfstar;
				}
				else
				{
					stars[i - 1] = emptystar;
				}
			}
			i++;
		}
	}
	/// <summary>
	/// Sends the table name with spaces changed to underscores, plus an MD5 hash, and reads the
	/// reply as the average rating. A failure sets -1, and the stars are refreshed in both cases.
	/// </summary>
	public virtual IEnumerator GetRating()
	{
		string table = GUISettingss.tableName.Replace(" ", "_");
		string hash = Md5.Md5Sum(table + "HASH_SALT_PLACEHOLDER");
		WWW getrating = new WWW("http://www.pinball-scores.example/Pinball/GetRating.php?Table=" + table + "&Hash=" + hash);
		yield return getrating;
		if (getrating.error != null)
		{
			rating = -1f;
		}
		else
		{
			rating = UnityScript.Lang.UnityBuiltins.parseFloat(getrating.text);
		}
		RatingToStars();
	}
	/// <summary>
	/// On success, takes the reply as the new rating, marks the table rated and appends it to
	/// ratedTables. That list is saved to PlayerPrefs, one name per line, and Start checks it on
	/// the next load.
	/// </summary>
	public virtual IEnumerator SetRating(int myRating)
	{
		string table = GUISettingss.tableName.Replace(" ", "_");
		string hash = Md5.Md5Sum(table + "HASH_SALT_PLACEHOLDER");
		WWW getrating = new WWW("http://www.pinball-scores.example/Pinball/SetRating.php?Table=" + table + "&Rating=" + myRating + "&Hash=" + hash);
		yield return getrating;
		if (getrating.error != null)
		{
			rating = -1f;
		}
		else
		{
			rating = UnityScript.Lang.UnityBuiltins.parseFloat(getrating.text);
			rated = true;
			GUISettingss.ratedTables.Push(GUISettingss.tableName);
			PlayerPrefs.SetString("RatedTables", GUISettingss.ratedTables.Join("\n"));
		}
		RatingToStars();
	}
}
