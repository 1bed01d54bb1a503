using Fyber;
using Heyzap;
using SA.Analytics.Google;
using SA.Common.Pattern;
using System;
using UnityEngine;

public class AdManager : MonoBehaviour 
{
    public bool UnityAdTestMode;
    public string unityAdAndroidId = string.Empty;
    public string unityAdIosId = string.Empty;
    public string OneSignalAppId;
    public string OneSignalAndroidSenderId;
    public string androidLeaderBoardId = string.Empty;
    public string IosLeaderBoardId = string.Empty;

    void Awake()
    {
		DontDestroyOnLoad(this);
        Scripts.adManager = this;
        if (!Player.Instance.AdDisabled)
        {
            string UnityAdGameId = string.Empty;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                UnityAdGameId = unityAdIosId;
            }
            else
            {
                UnityAdGameId = unityAdAndroidId;
            }

            Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
            Heyzap.HZInterstitialAd.Fetch();
            Heyzap.HZIncentivizedAd.Fetch();
            SA.Analytics.Google.Manager.StartTracking();

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                OneSignalAndroidSenderId = null;
            }
            OneSignal.StartInit(OneSignalAppId, OneSignalAndroidSenderId).
                 HandleNotificationOpened(HandleNotificationOpened).
                 EndInit();


        }
    }
    public static bool adShowed = false;

    void Start() {
		
	}

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {

    }

    void OnHideUnity(bool isGameShown)
    {
#if !UNITY_EDITOR
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
#endif
    }

    void Update() {
		
	}

    public void GameCenter()
    {
        try
        {
            if (Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
            {
                Singleton<UM_GameServiceManager>.Instance.Connect();
            }
        }
        catch (Exception)
        {
        }
    }

    public void OpenLeaderBoard()
    {
        if (Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
        {
            Singleton<UM_GameServiceManager>.Instance.Connect();
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(IosLeaderBoardId);
            }
            else
            {
                Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(androidLeaderBoardId);
            }
        }
        else
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(IosLeaderBoardId);
            }
            else
            {
                Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(androidLeaderBoardId);
            }
        }
    }

    public void LeaderBoardAddScore(int score)
    {
        try
        {
            if (Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
            {
                UM_GameServiceManager.ActionScoreSubmitted -= HandleActionScoreSubmitted;
                UM_GameServiceManager.ActionScoreSubmitted += HandleActionScoreSubmitted;
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Singleton<UM_GameServiceManager>.Instance.SubmitScore(IosLeaderBoardId, score);
                }
                else
                {
                    Singleton<UM_GameServiceManager>.Instance.SubmitScore(androidLeaderBoardId, score);
                }
            }
        }
        catch (Exception)
        {
        }
    }
    void HandleActionScoreSubmitted(UM_LeaderboardResult res)
    {
        if (res.IsSucceeded)
        {
            UM_Score playerScore = res.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.FRIENDS);
            Debug.Log("Score submitted, new player high score: " + playerScore.LongScore);
        }
        else
        {
            Debug.Log("Score submission failed: " + res.Error.Code + " / " + res.Error.Description);
        }
    }

    public void ShowInterstitial()
    {
        if (!Player.Instance.AdDisabled)
        {
            if (HZInterstitialAd.IsAvailable())
            {
                HZInterstitialAd.Show();
            }
            Debug.Log("[AdvertisingSample] ShowInterstitial called");
        }
    }

    public void ShowUnityAdAndEarn(Action funcToRun)
    {
        if (HZIncentivizedAd.IsAvailable() && !Player.Instance.AdDisabled)
        {
            Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) 
            {
                if (adState.Equals("incentivized_result_complete"))
                {
                    funcToRun();
                    Debug.Log("Revarded Video Watched");
                }
                if (adState.Equals("incentivized_result_incomplete"))
                {
                    Debug.Log("Revarded Video Not Watched");
                }
            };

            HZIncentivizedAd.SetDisplayListener(listener);
            HZIncentivizedAd.Show();
        }
    }

}
