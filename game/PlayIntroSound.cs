/*
 * Runs the intro screen. Start clears the flags and launches the InitializeGame coroutine, which
 * plays the intro movie and sound and loads saved settings from PlayerPrefs into GUISettingss. It
 * then matches the stored email and key code against one of three license kinds and, for most of
 * them, asks a server. Finally it compares published version files and may download a data
 * archive. Results reach the rest of the game through static fields on GUIAbout and this class,
 * while messageString and updating carry status to OnGUI. Update loads the "Game" level once
 * allchecks is set and the media have stopped, or after a time limit.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
[Serializable]
public class PlayIntroSound : MonoBehaviour
{
    /// <summary>
    /// Coroutine started by Start. Each yield hands control back to Unity, so the checks run over
    /// several frames while the intro plays, and allchecks is set only at the very end.
    /// </summary>
    public virtual IEnumerator InitializeGame ()
    {
        if (!MyVideoTexture.isPlaying) {
            MyVideoTexture.Play();
            audio.Play();
        }
        // The local version values are the defaults for the published ones, so if a version file
        // later fails to download the two stay equal and no update is attempted.
        gameversion = "9.1.0.0";
        publishedversion = gameversion;
        mayorversion = "11";
        publmayorversion = mayorversion;
        GUIAbout.coincharged = false;
        // Each setting falls back to the given default when its key was never saved; for example,
        // VolumeBG reads 0.5 on a first run.
        GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1);
        GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5f);
        // Scores are stored as one string split on a single separator character. An unsaved key
        // gives an empty string, which splits into an array holding one empty entry.
        GUISettingss.tableScores = new UnityScript.Lang.Array(PlayerPrefs.GetString("TableScores").Split(Convert.ToChar("�")));
        GUISettingss.tableName = PlayerPrefs.GetString("TableName", "001 - Stars");
        GUISettingss.tableType = PlayerPrefs.GetInt("TableType", PinballTable.ORIGINAL_TYPE);
        GUISettingss.relaxMode = PlayerPrefs.GetInt("RelaxMode", 0) == 1;
        GUISettingss.fastRender = PlayerPrefs.GetInt("FasterRender", 0) == 1;
        GUISettingss.showInstructions = PlayerPrefs.GetInt("ShowInstructions", 1) == 1;
        // Rated table names are stored newline-separated; as with the scores, an empty value
        // yields one empty entry.
        GUISettingss.ratedTables = PlayerPrefs.GetString("RatedTables", string.Empty).Split(Convert.ToChar("\n"));
        theemail = PlayerPrefs.GetString("Email", string.Empty);
        thecode = PlayerPrefs.GetString("KeyCode", string.Empty);
        yield return new WaitForSeconds(1);
        // Only an email longer than six characters is checked at all; otherwise the game stays
        // locked. GetString defaults to an empty string here, so the cast and Length see a string.
        if (((string)theemail).Length > 6) {
            // The key code is compared with passwords generated from the email for three license
            // kinds in turn: Subscription, then PayPerPlay, then MacPinball. The first match
            // decides which server check runs.
            string valid = GUIAbout.generatePassword((string)theemail, "Subscription");
            if (valid == (string)thecode) {
                string[] thearray;
                string expdate = null;
                string status = null;
                // Posts the key to the subscription address. For a reply "a<br>M<br>D<br>VALID",
                // removing "<br" gives "a>M>D>VALID", which splits into ["a","M","D","VALID"], so
                // theresult is "M", expdate is "D" and status is "VALID".
                WWWForm wf = new WWWForm();
                wf.AddField("id", "null");
                wf.AddField("Key", (string)thecode);
                WWW w = new WWW(GUIAbout.thesaddress, wf);
                yield return w;
                // A network error stores "Error", which later selects the "connect to the
                // Internet" message.
                if (!String.IsNullOrEmpty(w.error))
                    theresult = "Error";
                else {
                    theresult = w.text;
                    if (theresult != null && (string)theresult != string.Empty) {
                        theresult = ((string)theresult).Replace("<br", string.Empty);
                        thearray = ((string)theresult).Split(Convert.ToChar(">"));
                        theresult = thearray[1];
                        expdate = thearray[2];
                        status = thearray[3];
                    }
                }
                // theresult is null here only when the reply text was null. The same form is then
                // posted once more; the request is created first, so it is already in flight
                // during the two-second wait.
                if (theresult == null) {
                    w = new WWW(GUIAbout.thesaddress, wf);
                    yield return new WaitForSeconds(2);
                    yield return w;
                    if (!String.IsNullOrEmpty(w.error))
                        theresult = "Error";
                    else {
                        theresult = w.text;
                        if (theresult != null && (string)theresult != string.Empty) {
                            theresult = ((string)theresult).Replace("<br", string.Empty);
                            thearray = ((string)theresult).Split(Convert.ToChar(">"));
                            theresult = thearray[1];
                            expdate = thearray[2];
                            status = thearray[3];
                        }
                    }
                }
                // An empty reply means the server does not know this key.
                if ((string)theresult == string.Empty)
                    messageString = "This license is not registered \nas a previous purchase.";
                if ((string)theresult == "Error")
                    messageString = "Please connect your computer to the \nInternet to validate your subscription.";
                string mac = GUIAbout.getMacAddress();
                // The game unlocks only when the registered value equals GUIAbout.getMacAddress()
                // and the status is VALID; the expiry text is stored in GUIAbout.expiration.
                if ((string)theresult == mac && status == "EXPIRED")
                    messageString = "This subscription has expired.\nPlease visit www.quabetix.com to renew it.";
                if ((string)theresult == mac && status == "VALID") {
                    GUIAbout.unlocked = true;
                    GUIAbout.expiration = (string)expdate;
                }
                // Any other non-empty value except "Unassigned" means the license is bound to a
                // different machine. Null or "Unassigned" leave the message unchanged.
                if (theresult != null && (string)theresult != "Error" && (string)theresult != mac && (string)theresult != string.Empty && (string)theresult != "Unassigned")
                    messageString = "There is another computer \nregistered with this license.";
            } else {
                // Coins are reset before the pay-per-play check, so they stay zero unless the
                // server confirms this machine.
                GUIAbout.koins = 0;
                string validppp = GUIAbout.generatePassword((string)theemail, "PayPerPlay");
                if (validppp == (string)thecode) {
                    string[] thearray;
                    int packCoins = 0;
                    WWWForm wf = new WWWForm();
                    wf.AddField("id", "null");
                    wf.AddField("Key", (string)thecode);
                    // Same request shape as the subscription path but to the pay-per-play address.
                    // Part 2 of the reply is the coin count, parsed with int.Parse.
                    WWW w = new WWW(GUIAbout.thepaddress, wf);
                    yield return w;
                    if (!String.IsNullOrEmpty(w.error))
                        theresult = "Error";
                    else {
                        theresult = w.text;
                        if (theresult != null && (string)theresult != string.Empty) {
                            theresult = ((string)theresult).Replace("<br", string.Empty);
                            thearray = ((string)theresult).Split(Convert.ToChar(">"));
                            theresult = thearray[1];
                            packCoins = int.Parse(thearray[2]);
                        }
                    }
                    if (theresult == null) {
                        w = new WWW(GUIAbout.thepaddress, wf);
                        yield return new WaitForSeconds(2);
                        yield return w;
                        if (!String.IsNullOrEmpty(w.error))
                            theresult = "Error";
                        else {
                            theresult = w.text;
                            if (theresult != null && (string)theresult != string.Empty) {
                                theresult = ((string)theresult).Replace("<br", string.Empty);
                                thearray = ((string)theresult).Split(Convert.ToChar(">"));
                                theresult = thearray[1];
                                packCoins = int.Parse(thearray[2]);
                            }
                        }
                    }
                    if ((string)theresult == string.Empty)
                        messageString = "This license is not registered \nas a previous purchase.";
                    if ((string)theresult == "Error")
                        messageString = "Please connect your computer to the \nInternet to validate your game coins.";
                    string mac = GUIAbout.getMacAddress();
                    // Coins are granted only when the reply matches this machine. A count below 1
                    // shows the out-of-coins message and is clamped, so -3 becomes 0.
                    if ((string)theresult == mac) {
                        GUIAbout.koins = packCoins;
                        if (packCoins < 1) {
                            messageString = "Your game coins are finished. Please visit \nwww.quabetix.com to purchase some more.";
                            GUIAbout.koins = 0;
                        }
                    }
                    if (theresult != null && (string)theresult != "Error" && (string)theresult != mac && (string)theresult != string.Empty && (string)theresult != "Unassigned")
                        messageString = "There is another computer \nregistered with this license.";
                } else {
                    // This is the last license kind, so a mismatch here means none of the three
                    // matched and the game is locked.
                    string validmac = GUIAbout.generatePassword((string)theemail, "MacPinball");
                    if (validmac != (string)thecode) {
                        GUIAbout.unlocked = false;
                        messageString = "Email or KeyCode is not correct.";
                    } else {
                        // On the Dashboard player a matching key alone unlocks the game, with no
                        // server request.
                        if (Application.platform == RuntimePlatform.OSXDashboardPlayer) {
                            GUIAbout.unlocked = true;
                        } else {
                            // This form also names the game, and the reply is used whole rather
                            // than split.
                            WWWForm wf = new WWWForm();
                            wf.AddField("id", "null");
                            wf.AddField("Game", "MacPinball");
                            wf.AddField("Key", (string)thecode);
                            WWW theweb = new WWW(GUIAbout.themaddress, wf);
                            yield return theweb;
                            if (!String.IsNullOrEmpty(theweb.error))
                                theresult = "Error";
                            else
                                theresult = theweb.text;
                            if (theresult == null) {
                                theweb = new WWW(GUIAbout.themaddress, wf);
                                yield return new WaitForSeconds(2);
                                yield return theweb;
                                if (!String.IsNullOrEmpty(theweb.error))
                                    theresult = "Error";
                                else
                                    theresult = theweb.text;
                            }
                            if ((string)theresult == string.Empty) {
                                messageString = "This license is not registered \nas a previous purchase.";
                                GUIAbout.unlocked = false;
                            }
                            // Unlike the other two paths, a network error unlocks the game here,
                            // so a matching key still works offline.
                            if ((string)theresult == "Error")
                                GUIAbout.unlocked = true;
                            string mac = GUIAbout.getMacAddress();
                            if ((string)theresult == mac)
                                GUIAbout.unlocked = true;
                            // A different registered value locks the game and logs the reply.
                            if (theresult != null && (string)theresult != "Error" && (string)theresult != mac && (string)theresult != string.Empty && (string)theresult != "Unassigned") {
                                messageString = "There is another computer \nregistered with this license.";
                                Debug.Log(theresult);
                                GUIAbout.unlocked = false;
                            }
                        }
                    }
                }
            }
        } else
            GUIAbout.unlocked = false;
        // Version checks run whatever the license outcome. Each file's text replaces the published
        // value only when its download succeeds.
        WWW wwwv;
        wwwv = new WWW("http://www.quabetix.com/Pinball/downloads/version.txt");
        yield return wwwv;
        if (String.IsNullOrEmpty(wwwv.error))
            publishedversion = wwwv.text;
        wwwv = new WWW("http://www.quabetix.com/Pinball/downloads/mayorversion.txt");
        yield return wwwv;
        if (String.IsNullOrEmpty(wwwv.error))
            publmayorversion = wwwv.text;
        // The previous-version file is fetched only on the Mac player.
        if (Application.platform == RuntimePlatform.OSXPlayer) {
            wwwv = new WWW("http://www.quabetix.com/Pinball/downloads/preversion.txt");
            yield return wwwv;
            if (String.IsNullOrEmpty(wwwv.error))
                previousversion = wwwv.text;
        }
        if ((string)publishedversion != gameversion && (string)publmayorversion == (string)mayorversion && Application.platform == RuntimePlatform.OSXPlayer) {
            // updating shows the progress bar in OnGUI and keeps Update from leaving the scene on
            // its time limit.
            updating = true;
            upgprogress = 0f;
            WWW whatinstall = new WWW("http://www.quabetix.com/Pinball/downloads/Data.zip");
            // Polls every 0.1 s, copying the download progress (0 to 1) for the bar.
            for (; !whatinstall.isDone; ) {
                upgprogress = whatinstall.progress;
                yield return new WaitForSeconds(0.1f);
            }
            // On success the archive bytes are written to Data.zip inside Application.dataPath.
            if (String.IsNullOrEmpty(whatinstall.error))
                System.IO.File.WriteAllBytes(Application.dataPath + "/Data.zip", whatinstall.bytes);
            else
                print("Error");
            messageString = "Update Installed. Changes will not take \nplace until you next run the Game.";
            updating = false;
            // The two-second pause keeps the message on screen before allchecks is set.
            yield return new WaitForSeconds(2);
        }
        if ((string)publishedversion != gameversion && (string)publmayorversion == (string)mayorversion && Application.platform == RuntimePlatform.WindowsPlayer) {
            updating = true;
            upgprogress = 0f;
            WWW whatinstallw = new WWW("http://www.quabetix.com/Pinball/downloads/WData.zip");
            for (; !whatinstallw.isDone; ) {
                upgprogress = whatinstallw.progress;
                yield return new WaitForSeconds(0.1f);
            }
            if (String.IsNullOrEmpty(whatinstallw.error)) {
                // Drops the last 13 characters of the data path and switches to backslashes. For
                // example, "C:/Games/Pinball_Data" becomes "C:\Games", and the file is written to
                // "C:\Games\Pinball_Data\Data.zip".
                string gamefolder = Application.dataPath.Substring(0, Application.dataPath.Length - 13);
                gamefolder = gamefolder.Replace("/", "\\");
                string zippath = gamefolder + "\\Pinball_Data\\Data.zip";
                System.IO.File.WriteAllBytes(zippath, whatinstallw.bytes);
            } else
                print("Error");
            messageString = "Update Installed. Changes will not take \nplace until you next run the Game.";
            updating = false;
            yield return new WaitForSeconds(2);
        }
        // Lets Update load the game once the movie and sound have both finished.
        allchecks = true;
    }

    public virtual void Start ()
    {
        // allchecks is static and keeps its value across scene loads, so it is cleared before the
        // coroutine starts.
        updating = false;
        allchecks = false;
        StartCoroutine(InitializeGame());
    }

    [NonSerialized]
    public static string gameversion = "9.1.0.0";
    public string messageString = string.Empty;
    /// <summary>
    /// Holds the last server reply or "Error". It is typed object and cast to string at each use.
    /// </summary>
    public object theresult;
    [NonSerialized]
    public static object theemail;
    [NonSerialized]
    public static object thecode;
    public MovieTexture MyVideoTexture;
    [NonSerialized]
    public static object publishedversion;
    [NonSerialized]
    public static object previousversion;
    [NonSerialized]
    public static object mayorversion;
    [NonSerialized]
    public static object publmayorversion;
    [NonSerialized]
    public static bool allchecks;
    public bool updating = false;
    /// <summary>
    /// Download progress from 0 to 1, stored as object and cast to float in OnGUI. It is assigned
    /// before updating is set, so the cast never sees null.
    /// </summary>
    private object upgprogress;
    public GUIStyle CustomText;
    public GUISkin skinrest;

    public virtual void Update ()
    {
        // Normal exit: checks done and both movie and sound stopped.
        if (!MyVideoTexture.isPlaying && !audio.isPlaying && allchecks)
            Application.LoadLevel("Game");
        // Fallback exit: with timeScale 1 it triggers after 15 seconds, but never while an update
        // is downloading.
        if (Time.time <= 15 * Time.timeScale || updating)
            return ;
        // On the fallback exit only the MacPinball key check decides unlocking, replacing any
        // subscription or coin result from the coroutine.
        GUIAbout.unlocked = false;
        if (((string)theemail).Length > 6) {
            string valid = GUIAbout.generatePassword((string)theemail, "MacPinball");
            if (valid == (string)thecode)
                GUIAbout.unlocked = true;
        }
        Application.LoadLevel("Game");
    }

    public virtual void OnGUI ()
    {
        // Scales the GUI so the screen width maps to widthLimit units, with h the screen height in
        // those units. For widthLimit 1024 on a 1920x1080 screen, the scale is 1.875 and h is
        // 1024*1080/1920 = 576.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
        int w = GUISettingss.widthLimit;
        int h = GUISettingss.widthLimit * Screen.height / Screen.width;
        // Draws the movie in a 600x400 box centred in GUI units.
        GUI.Box(new Rect(w / 2 - 300, h / 2 - 200, 600, 400), MyVideoTexture);
        GUI.skin = skinrest;
        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        GUI.Label(new Rect(w / 2 - 200, h - 180, 400, 50), messageString);
        // The && short-circuits, so the button is drawn only when the major versions differ. On
        // Linux the link opens through Shell.shell with xdg-open.
        if ((string)publmayorversion != (string)mayorversion && GUI.Button(new Rect(w / 2 - 120, h - 80, 240, 60), "Download New Version")) {
            if (Application.platform == RuntimePlatform.OSXPlayer)
                Application.OpenURL("http://www.quabetix.com/Pinball/downloads/MacOSX/Pinball.zip");
            if (Application.platform == RuntimePlatform.WindowsPlayer)
                Application.OpenURL("http://www.quabetix.com/Pinball/downloads/Windows/Pinball.zip");
            if (Application.platform == RuntimePlatform.LinuxPlayer)
                Shell.shell("xdg-open", "http://www.quabetix.com/Pinball/downloads/Linux/Pinball.zip");
        }
        if (updating) {
            GUI.Label(new Rect(Camera.main.pixelRect.width / 2 - 50, Camera.main.pixelRect.height - 70, 200, 20), "Updating the Game...");
            GUI.Button(new Rect(Camera.main.pixelRect.width / 2 - 105, Camera.main.pixelRect.height - 50, 210, 20), string.Empty);
            // The fill is clamped to at least 5% so it stays visible; a progress of 0.02 still
            // draws 200*0.05 = 10 units.
            if ((float)upgprogress < 0.05f)
                upgprogress = 0.05f;
            GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height - 45, 200 * (float)upgprogress, 10), string.Empty);
        }
        // GUI.skin is skinrest, so its label alignment is restored here to avoid leaving centred
        // labels in the shared skin.
        GUI.skin.label.alignment = TextAnchor.UpperLeft;
    }
}
