/*
 * Store-build intro. Start sets the Mac App Store flag and runs InitializeGame, which plays the
 * intro, loads saved settings into GUISettingss and, after one second, unlocks the game unless
 * lite is set. Update loads the "Game" level once allchecks is set and both movie and sound have
 * stopped, while OnGUI draws the movie.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
[Serializable]
public class StoreIntro : MonoBehaviour
{
    public MovieTexture MyVideoTexture;
    [NonSerialized]
    public static bool allchecks;
    public bool lite = false;

    public virtual void Start ()
    {
        // allchecks is static, so it is cleared before each run to make Update wait for this one.
        allchecks = false;
        GUIAbout.macappstore = true;
        StartCoroutine(InitializeGame());
    }

    public virtual IEnumerator InitializeGame ()
    {
        if (!MyVideoTexture.isPlaying) {
            MyVideoTexture.Play();
            audio.Play();
        }
        GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1);
        GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5f);
        // Scores use the same separator-split storage; an unsaved key yields one empty entry.
        GUISettingss.tableScores = new UnityScript.Lang.Array(PlayerPrefs.GetString("TableScores").Split(Convert.ToChar("�")));
        GUISettingss.tableName = PlayerPrefs.GetString("TableName", "001 - Stars");
        GUISettingss.tableType = PlayerPrefs.GetInt("TableType", PinballTable.ORIGINAL_TYPE);
        GUISettingss.relaxMode = PlayerPrefs.GetInt("RelaxMode", 0) == 1;
        GUISettingss.fastRender = PlayerPrefs.GetInt("FasterRender", 0) == 1;
        GUISettingss.showInstructions = PlayerPrefs.GetInt("ShowInstructions", 1) == 1;
        GUISettingss.ratedTables = PlayerPrefs.GetString("RatedTables", string.Empty).Split(Convert.ToChar("\n"));
        GUISettingss.lite = lite;
        yield return new WaitForSeconds(1);
        // There is no license check here: full builds unlock and lite builds stay locked.
        GUIAbout.unlocked = !(lite);
        allchecks = true;
    }

    public virtual void Update ()
    {
        if (!MyVideoTexture.isPlaying && !audio.isPlaying && allchecks)
            Application.LoadLevel("Game");
    }

    public virtual void OnGUI ()
    {
        // Screen width maps to widthLimit units, and the 600x400 movie box is centred in those
        // units.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
        int w = GUISettingss.widthLimit;
        int h = GUISettingss.widthLimit * Screen.height / Screen.width;
        GUI.Box(new Rect(w / 2 - 300, h / 2 - 200, 600, 400), MyVideoTexture);
    }
}
