using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Needs a MenuManager on the same GameObject, since the ad results call back into it.
/// </summary>
public class AdsManager : MonoBehaviour
{
    private MenuManager menuscript;

    private void Start()
    {
        menuscript = GetComponent<MenuManager>();
        Advertisement.Initialize("YOUR_GAME_ID");  // Initializing Advertisment ID
    }

    public void ShowAd()  // Easy plugin and play function
    {
        // When no ad is ready nothing is shown and no callback fires.
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    public void ShowRewardAd()  // Returns callback with different functions ()
    {
        if (Advertisement.IsReady())
        {
            var options = new ShowOptions { resultCallback = HandleAdResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Only a finished rewarded video revives the player. A skipped or failed ad just resumes play.
    /// </summary>
    private void HandleAdResult(ShowResult result)
    {
        // Depending on value of result we write out functions too -  SHOWS certain things after certain actions
        switch (result)
        {
            case ShowResult.Finished:

                menuscript.RevivePlayer(); // Reviving the player after collecting reward
                break;

            case ShowResult.Skipped:

                Debug.Log("User has skipped Ads");
                menuscript.PlayGame();
                break;

            case ShowResult.Failed:

                Debug.Log("Failed to load ADS - Internet pehaps");
                menuscript.PlayGame();
                break;
        }
    }
}
