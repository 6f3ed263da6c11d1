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
	public Texture2D[] stars;
	public Texture2D emptystar;
	public Texture2D halfstar;
	public Texture2D fullstar;
	public Texture2D instructionsImage;
	public GameObject mainLight;
	private UnityEngine.Rect endGameRect;
	[NonSerialized]
	public static float percentage;
	private float nextPercentage;
	private AudioSource myAudio;
	private int index;
	[NonSerialized]
	public static bool isGameOver;
	private bool extraBallOut;
	private bool canContinue;
	private long highScore;
	private int i;
	private string[] strArr;
	private int iter;
	private bool highScoreCleared;
	private string bestonline;
	private bool scorecheck;
	private bool rated;
	private float rating;
	private bool displayTilt;
	private float timer;
	private float offsetTime;
	private bool isInstructionsGone;
	public GUIGame()
	{
	}
	public virtual void Start()
	{
		UnityEngine.Time.timeScale = 4f;
		GUIGame.isTilt = false;
		GUIGame.isGameOver = false;
		GUIGame.percentage = 0f;
		GUIGame.currentScore = 0L;
		this.myAudio = base.audio;
		this.nextPercentage = 20f;
		this.index = 0;
		this.endGameRect = new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 150, UnityEngine.Screen.height * 0.5f - 100, 300f, 200f);
		this.GetHighScore();
		this.bestonline = string.Empty;
		this.scorecheck = false;
		this.rated = false;
		if (GUISettingss.tableType == PinballTable.ONLINE_TYPE)
			base.StartCoroutine(this.GetRating());
		this.i = 0;
		while (this.i < GUISettingss.ratedTables.length)
		{
			if (object.Equals(GUISettingss.ratedTables[this.i], GUISettingss.tableName))
			{
				this.rated = true;
			}
			this.i++;
		}
		this.isInstructionsGone = !GUISettingss.showInstructions;
		if (GUISettingss.fastRender)
			this.mainLight.light.shadows = LightShadows.None;
	}
	public virtual void Update()
	{
		if (!GUISettingss.isCameraReady)
		{
			return;
		}
		GUIGame.percentage = UnityScript.Lang.UnityBuiltins.parseFloat(GUIGame.obstaclesIDs.length) / UnityScript.Lang.UnityBuiltins.parseFloat(GUIGame.goalNumber) * 100f;
		if (!(GUIGame.percentage < this.nextPercentage))
		{
			this.nextPercentage += 20f;
			this.myAudio.PlayOneShot(this.voices[this.index++], GUISettingss.volumeFX);
		}
		if (GUISettingss.ballsAvailable <= 0 && !GUIGame.isGameOver)
		{
			GUIGame.isGameOver = true;
			this.myAudio.PlayOneShot(this.gameOverSnd, GUISettingss.volumeFX);
		}
		if (GUISettingss.numActiveBalls == 2 && !this.extraBallOut)
		{
			this.extraBallOut = true;
			this.myAudio.PlayOneShot(this.extraBallSnd, GUISettingss.volumeFX);
		}
		if (GUIGame.isTilt && !this.displayTilt)
		{
			this.displayTilt = true;
			this.offsetTime = UnityEngine.Time.time;
			this.myAudio.PlayOneShot(this.tiltSound, GUISettingss.volumeFX);
		}
		if ((!this.isInstructionsGone && UnityEngine.Input.anyKeyDown) || GUISettingss.isTableOfNewVersion)
		{
			this.isInstructionsGone = true;
		}
		if (GUIGame.currentScore > this.highScore)
		{
			this.highScoreCleared = true;
			this.highScore = GUIGame.currentScore;
		}
		if (this.displayTilt)
		{
			this.timer = UnityEngine.Time.time - this.offsetTime;
			if (!(this.timer <= 10f))
			{
				this.displayTilt = false;
				GUIGame.isTilt = false;
			}
		}
	}
	public virtual void OnGUI()
	{
		GUI.skin = this.skinrest;
		if (GUISettingss.isTableOfNewVersion)
		{
			GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 200, UnityEngine.Screen.height * 0.5f - 100, 400f, 200f), string.Empty);
			GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 150, UnityEngine.Screen.height * 0.5f - 50, 300f, 100f), "New Version Required\nPlease select another table", this.messageText);
			if (GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 50, UnityEngine.Screen.height * 0.5f + 40, 100f, 30f), "Settings"))
			{
				GUISettingss.isTableOfNewVersion = false;
				UnityEngine.Application.LoadLevel("Settings");
				return;
			}
		}
		else
		{
			if (!this.isInstructionsGone && !GUISettingss.isCameraReady)
			{
				GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 300, UnityEngine.Screen.height * 0.5f - 200, 600f, 400f), this.instructionsImage);
			}
			if (this.displayTilt)
			{
				GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 150, UnityEngine.Screen.height * 0.5f, 300f, 100f), "TILT", this.tiltText);
			}
			GUI.Label(new UnityEngine.Rect(20f, UnityEngine.Screen.height - 40, 300f, 50f), "Score " + GUIGame.currentScore, this.scoreText);
			if (!(GUIGame.percentage >= 100f))
			{
				GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width - 320, UnityEngine.Screen.height - 40, 300f, 50f), GUIGame.percentage + "% Complete", this.completeText);
			}
			else
			{
				GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width - 320, UnityEngine.Screen.height - 40, 300f, 50f), "Best " + this.highScore, this.completeText);
			}
			GUI.skin = this.skinrest;
			int buttonsTop = 20;
			if (!(GUIGame.percentage <= 98f) && !this.canContinue)
			{
				GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 200, UnityEngine.Screen.height * 0.5f - 100, 400f, 200f), string.Empty);
				GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 150, UnityEngine.Screen.height * 0.5f - 60, 300f, 50f), "Challenge Complete", this.messageText);
				if (!(this.rating <= -1f) && GUISettingss.tableType == PinballTable.ONLINE_TYPE)
				{
					buttonsTop = 50;
					if (!this.rated)
					{
						GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 150, UnityEngine.Screen.height * 0.5f - 20, 300f, 50f), "Rate this Table", this.messageText);
					}
					else
					{
						GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 150, UnityEngine.Screen.height * 0.5f - 20, 300f, 50f), "Table Rating", this.messageText);
					}
					GUI.skin = this.emptySkin;
					GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 75, UnityEngine.Screen.height * 0.5f + 10, 30f, 30f), this.stars[0]);
					GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 45, UnityEngine.Screen.height * 0.5f + 10, 30f, 30f), this.stars[1]);
					GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 15, UnityEngine.Screen.height * 0.5f + 10, 30f, 30f), this.stars[2]);
					GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f + 15, UnityEngine.Screen.height * 0.5f + 10, 30f, 30f), this.stars[3]);
					GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f + 45, UnityEngine.Screen.height * 0.5f + 10, 30f, 30f), this.stars[4]);
					if (!this.rated)
					{
						if (GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 75, UnityEngine.Screen.height * 0.5f + 10, 30f, 30f), string.Empty))
						{
							base.StartCoroutine(this.SetRating(1));
						}
						if (GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 45, UnityEngine.Screen.height * 0.5f + 10, 30f, 30f), string.Empty))
						{
							base.StartCoroutine(this.SetRating(2));
						}
						if (GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 15, UnityEngine.Screen.height * 0.5f + 10, 30f, 30f), string.Empty))
						{
							base.StartCoroutine(this.SetRating(3));
						}
						if (GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f + 15, UnityEngine.Screen.height * 0.5f + 10, 30f, 30f), string.Empty))
						{
							base.StartCoroutine(this.SetRating(4));
						}
						if (GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f + 45, UnityEngine.Screen.height * 0.5f + 10, 30f, 30f), string.Empty))
						{
							base.StartCoroutine(this.SetRating(5));
						}
					}
				}
				GUI.skin = this.skinrest;
				if (GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 110, UnityEngine.Screen.height * 0.5f + buttonsTop, 100f, 30f), "Continue"))
				{
					UnityEngine.Time.timeScale = 4f;
					this.canContinue = true;
					return;
				}
				if (GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f + 10, UnityEngine.Screen.height * 0.5f + buttonsTop, 100f, 30f), "Next Table"))
				{
					base.StartCoroutine(this.UpdateHighScore());
					this.canContinue = true;
					GUIGame.percentage = 0f;
					UnityEngine.Time.timeScale = 4f;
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
					UnityEngine.Application.LoadLevel("Game");
					return;
				}
				UnityEngine.Time.timeScale = 0f;
			}
			if (GUIGame.isGameOver)
			{
				base.StartCoroutine(this.UpdateHighScore());
				GUI.Box(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 200, UnityEngine.Screen.height * 0.5f - 100, 400f, 200f), string.Empty);
				GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 150, UnityEngine.Screen.height * 0.5f - 60, 300f, 50f), "Game Over", this.messageText);
				if (GUIGame.currentScore == this.highScore)
				{
					GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 150, UnityEngine.Screen.height * 0.5f - 20, 300f, 50f), "New Best Score: " + this.highScore, this.messageText);
				}
				else
				{
					GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 150, UnityEngine.Screen.height * 0.5f - 20, 300f, 50f), this.bestonline, this.messageText);
				}
				if (GUIAbout.unlocked || GUIAbout.koins > 0)
				{
					if (GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 110, UnityEngine.Screen.height * 0.5f + 30, 100f, 30f), "Restart"))
					{
						UnityEngine.Time.timeScale = 4f;
						this.canContinue = true;
						GUIGame.percentage = 0f;
						GUIGame.isGameOver = false;
						UnityEngine.Application.LoadLevel("Game");
					}
					else
					{
						if (GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f + 10, UnityEngine.Screen.height * 0.5f + 30, 100f, 30f), "Next Table"))
						{
							this.canContinue = true;
							GUIGame.percentage = 0f;
							UnityEngine.Time.timeScale = 4f;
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
							base.StartCoroutine(this.UpdateHighScore());
							UnityEngine.Application.LoadLevel("Game");
						}
						else
						{
							UnityEngine.Time.timeScale = 0f;
						}
					}
				}
			}
		}
	}
	public virtual void GetHighScore()
	{
		this.highScore = 0L;
		this.iter = GUISettingss.tableScores.length;
		this.i = 0;
		while (this.i < GUISettingss.tableScores.length)
		{
			this.strArr = (GUISettingss.tableScores[this.i] as string).Split(new char[]
			{
				'|'
			});
			if (this.strArr[0].Equals(GUISettingss.tableName))
			{
				this.iter = this.i;
				break;
			}
			this.i++;
		}
		if (this.iter < GUISettingss.tableScores.length)
		{
			this.highScore = Convert.ToInt64((GUISettingss.tableScores[this.iter] as string).Split(new char[]
			{
				'|'
			})[1]);
		}
	}
	public virtual IEnumerator UpdateHighScore()
	{
		if (!this.scorecheck)
		{
			this.scorecheck = true;
			if (this.highScoreCleared)
			{
				GUISettingss.tableScores[this.iter] = GUISettingss.tableName + "|" + this.highScore;
				PlayerPrefs.SetString("TableScores", GUISettingss.tableScores.Join("�"));
			}
			if (GUISettingss.tableType != PinballTable.CUSTOM_TYPE)
			{
				string hash = Md5.Md5Sum(this.highScore + "HASH_SALT_PLACEHOLDER");
				WWW getscore = new WWW(string.Concat(new object[]
				{
					"http://www.pinball-scores.example/Pinball/GetScore.php?Table=",
					GUISettingss.tableName.Replace(" ", "_"),
					"&Score=",
					this.highScore,
					"&Hash=",
					hash
				}));
				yield return getscore;
				if (getscore.error != null)
				{
					this.bestonline = string.Empty;
				}
				else
				{
					this.bestonline = "All Players Best: " + getscore.text;
				}
			}
		}
		yield break;
	}
	public virtual void RatingToStars()
	{
		this.i = 1;
		while (this.i < 6)
		{
			if (!(this.rating <= (float)this.i - 0.25f))
			{
				this.stars[this.i - 1] = this.fullstar;
			}
			else
			{
				if (!(this.rating <= (float)this.i - 0.75f))
				{
					this.stars[this.i - 1] = this.halfstar;
				}
				else
				{
					this.stars[this.i - 1] = this.emptystar;
				}
			}
			this.i++;
		}
	}
	public virtual IEnumerator GetRating()
	{
		string table = GUISettingss.tableName.Replace(" ", "_");
		string hash = Md5.Md5Sum(table + "HASH_SALT_PLACEHOLDER");
		WWW getrating = new WWW("http://www.pinball-scores.example/Pinball/GetRating.php?Table=" + table + "&Hash=" + hash);
		yield return getrating;
		if (getrating.error != null)
		{
			this.rating = -1f;
		}
		else
		{
			this.rating = UnityScript.Lang.UnityBuiltins.parseFloat(getrating.text);
		}
		this.RatingToStars();
	}
	public virtual IEnumerator SetRating(int myRating)
	{
		string table = GUISettingss.tableName.Replace(" ", "_");
		string hash = Md5.Md5Sum(table + "HASH_SALT_PLACEHOLDER");
		WWW getrating = new WWW("http://www.pinball-scores.example/Pinball/SetRating.php?Table=" + table + "&Rating=" + myRating + "&Hash=" + hash);
		yield return getrating;
		if (getrating.error != null)
		{
			this.rating = -1f;
		}
		else
		{
			this.rating = UnityScript.Lang.UnityBuiltins.parseFloat(getrating.text);
			this.rated = true;
			GUISettingss.ratedTables.Push(GUISettingss.tableName);
			PlayerPrefs.SetString("RatedTables", GUISettingss.ratedTables.Join("\n"));
		}
		this.RatingToStars();
	}
	public virtual void Main()
	{
	}
}
