using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using SkillzSDK;

/// <summary>
/// Receives Skillz match events: reads tournament rules into GameManager and switches scenes.
/// </summary>
public class MySkillzDelegateStandard : MonoBehaviour, SkillzMatchDelegate
{
    const string timeValueKey = "Time";
    const string randomThemeKey = "RandomTheme";
    const string forceAceKey = "ForceAce";

    const int defaultTime = 5;

    #region SkillzDelegateStandard implementation

    // This method will get called upon entering a tournament. 
    // Here is where the game should be configured based on the tournament rules.
    public void OnMatchWillBegin(Match matchInfo)
    {
        Debug.Log("#### OnTournamentWillBegin! ####");

        Hashtable tournamentRules = SkillzCrossPlatform.GetMatchRules ();
		string keyTrashes = "trashes";
		string keyTime = "time";
        string keyBoundEasy = "boundEasy";
        string keyBoundMedium = "boundMedium";
        string keyBoundHard = "boundHard";
        
        // Logs every rule sent by Skillz, which helps check key names against the ones read below.
        foreach (DictionaryEntry item in tournamentRules)
        {
            Debug.Log(item.Key + " " + item.Value);
        }


        // Missing keys fall back to defaults (2 trashes, time 3, bounds 0/55/91); a present but
        // non-numeric value makes int.Parse throw and the scene never loads.
        GameManager.TrashesGameParam = tournamentRules.ContainsKey(keyTrashes) ? int.Parse(tournamentRules[keyTrashes].ToString()) : 2;
		GameManager.TimeGameParam = tournamentRules.ContainsKey(keyTime) ? int.Parse(tournamentRules[keyTime].ToString()) : 3;
        GameManager.BoundPiecesEasy = tournamentRules.ContainsKey(keyBoundEasy) ? int.Parse(tournamentRules[keyBoundEasy].ToString()) : 0;
        GameManager.BoundPiecesMedium = tournamentRules.ContainsKey(keyBoundMedium) ? int.Parse(tournamentRules[keyBoundMedium].ToString()) : 55;
        GameManager.BoundPiecesHard = tournamentRules.ContainsKey(keyBoundHard) ? int.Parse(tournamentRules[keyBoundHard].ToString()) : 91;

        // The bridge exists only on Android; elsewhere the cash-match reports are skipped.
        bool isAndroid = Application.platform == RuntimePlatform.Android;
        AndroidJavaClass unityPlayer = isAndroid ? new AndroidJavaClass("com.unity3d.player.UnityPlayer") : null;
        AndroidJavaObject activity = isAndroid ? unityPlayer.GetStatic<AndroidJavaObject>("currentActivity") : null;
        AndroidJavaClass playerActivity = isAndroid ? new AndroidJavaClass("com.skillz.blockblitz.UnityPlayerActivity") : null;


        if (isAndroid && matchInfo.IsCash)
        {
            // A random ID is drawn only when none is stored, then saved so the same ID is reused
            // on later matches.
            int playerID = PlayerPrefs.GetInt("PlayerID", Random.Range(0, int.MaxValue));
            PlayerPrefs.SetInt("PlayerID", playerID);
            playerActivity.CallStatic("proGameStarted", playerID);
            // Per-player key whose presence marks that the first cash game was already reported.
            string firstProGameKey = playerID.ToString() + "Pro_Games";

            if (!PlayerPrefs.HasKey(firstProGameKey))
            {
                PlayerPrefs.SetInt(firstProGameKey, 1);
                // Saved right away so a crash during the match cannot report the first game twice.
                PlayerPrefs.Save();
                playerActivity.CallStatic("firstProGame", playerID);
            }
        }
        // Loaded last so all match parameters are set before GameScene reads them.
        SceneManager.LoadScene ("GameScene");
    }

    // Called when the submission of the score was successful.
    // Once this is called, it is safe to show UI from the client's game (playback screen, new match, etc)
    // A Skillz screen will always be shown to progress the user forward to the next scene.
    // There is no need to return to the title screen at this point.
    public void OnSkillzWillExit()
    {
        // Returns to the main menu when the user leaves the Skillz UI.
        SceneManager.LoadScene ("MainMenu");
    }
    #endregion
}
