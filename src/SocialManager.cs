using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class SocialManager : MonoBehaviour
{
    private static SocialManager _instance;
    private bool _authenticated = false;

    private List<IncrementalAchievementsBuffer> _incrementalAchievements;

    public static SocialManager Instance => _instance;

    public void Awake()
    {
        _instance = this;

        _incrementalAchievements = new List<IncrementalAchievementsBuffer>();

        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    public void Start()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                _authenticated = true;
#if PLATFORM_STANDALONE || UNITY_ANDROID
                SetupAndroid();
#elif UNITY_IOS
            SetupApple();
#endif
            }
            else
            {
                _authenticated = false;
            }
        });
    }

    public void SendAchievementUpdate(string id, int value)
    {
        if (!_authenticated) return;

        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(id, value, (bool success) => { });
    }

    public void SendAchievementValidation(string id)
    {
        if (!_authenticated) return;

        Social.ReportProgress(id, 100.0f, (bool success) => { });
    }

    public void UpdateLeaderboard(string id, long score)
    {
        if (!_authenticated) return;

        Social.ReportScore(score, id, (bool success) => { });
    }

    public void UpdateProgress()
    {
        if (!_authenticated) return;

        foreach (var achievement in _incrementalAchievements)
        {
            achievement.UpdateAchievementsProgress();
        }
    }

    void SetupApple()
    {
        var finishAchievements = new OneTimeAchievements(this);
        StatsTracker.OnLevelCompletedEvent += finishAchievements.Receive;
        finishAchievements.RegisterAchievements("grp.Finish1", 1);
        finishAchievements.RegisterAchievements("grp.Finish40", 40);
        finishAchievements.RegisterAchievements("grp.UnlockZone2", 6);
        finishAchievements.RegisterAchievements("grp.UnlockZone3", 11);
        finishAchievements.RegisterAchievements("grp.UnlockZone4", 17);
        finishAchievements.RegisterAchievements("grp.UnlockZone5", 20);
        finishAchievements.RegisterAchievements("grp.UnlockZone6", 26);
        finishAchievements.RegisterAchievements("grp.UnlockZone7", 33);

        var burnedAchievements = new IncrementalAchievementsBuffer(this);
        StatsTracker.OnBurnedEvent += burnedAchievements.ReceiveIncrement;
        burnedAchievements.RegisterAchievements("grp.Burn100", 100);
        burnedAchievements.RegisterAchievements("grp.Burn250", 250);
        burnedAchievements.RegisterAchievements("grp.Burn500", 500);

        var punchedAchievements = new IncrementalAchievementsBuffer(this);
        StatsTracker.OnPunched3 += punchedAchievements.ReceiveIncrement;
        punchedAchievements.RegisterAchievements("grp.Punch150", 150);
        punchedAchievements.RegisterAchievements("grp.Punch500", 500);
        punchedAchievements.RegisterAchievements("grp.Punch1000", 1000);

        var stunnedAchievements = new IncrementalAchievementsBuffer(this);
        StatsTracker.OnStunnedEvent += stunnedAchievements.ReceiveIncrement;
        stunnedAchievements.RegisterAchievements("grp.Stun50", 50);
        stunnedAchievements.RegisterAchievements("grp.Stun100", 100);
        stunnedAchievements.RegisterAchievements("grp.Stun200", 200);

        var holdPunchedAchievements = new IncrementalAchievementsBuffer(this);
        StatsTracker.OnHoldPunched += holdPunchedAchievements.ReceiveIncrement;
        holdPunchedAchievements.RegisterAchievements("grp.HoldPunch50", 50);
        holdPunchedAchievements.RegisterAchievements("grp.HoldPunch200", 200);
        holdPunchedAchievements.RegisterAchievements("grp.HoldPunch500", 500);
        _incrementalAchievements.AddRange(new[] { burnedAchievements, punchedAchievements, stunnedAchievements, holdPunchedAchievements });

        var diedAchievements = new IncrementalAchievements(this);
        StatsTracker.OnPlayerDiedEvent += diedAchievements.ReceiveIncrement;
        diedAchievements.RegisterAchievements("grp.Die15", 15);
        diedAchievements.RegisterAchievements("grp.Die100", 100);
        diedAchievements.RegisterAchievements("grp.Die200", 200);

        var goldMedalAchievements = new IncrementalAchievements(this);
        StatsTracker.OnGoldMedalCountChangedEvent += goldMedalAchievements.ReceiveIncrement;
        goldMedalAchievements.RegisterAchievements("grp.WinGold10", 10);
        goldMedalAchievements.RegisterAchievements("grp.WinGold20", 20);
        goldMedalAchievements.RegisterAchievements("grp.WinGold30", 30);
        goldMedalAchievements.RegisterAchievements("grp.WinGold40", 40);

        var finishTrialAchievements = new OneTimeAchievements(this);
        StatsTracker.OnTrialCompletedEvent += finishTrialAchievements.Receive;
        finishTrialAchievements.RegisterAchievements("grp.Trial1", 1);
        finishTrialAchievements.RegisterAchievements("grp.Trial7", 7);
        finishTrialAchievements.RegisterAchievements("grp.Trial14", 14);

        var level = new LevelLeaderboards(this);
        StatsTracker.OnLevelCompletedEvent += level.OnLevelCompleted;
        level.RegisterLeaderboard("grp.Level1a", 1);
        level.RegisterLeaderboard("grp.Level2a", 2);
        level.RegisterLeaderboard("grp.Level3a", 3);
        level.RegisterLeaderboard("grp.Level4a", 4);
        level.RegisterLeaderboard("grp.Level5a", 5);
        level.RegisterLeaderboard("grp.Level6a", 6);
        level.RegisterLeaderboard("grp.Level7a", 7);
        level.RegisterLeaderboard("grp.Level8a", 8);
        level.RegisterLeaderboard("grp.Level9a", 9);
        level.RegisterLeaderboard("grp.Level10a", 10);
        level.RegisterLeaderboard("grp.Level11a", 11);
        level.RegisterLeaderboard("grp.Level12a", 12);
        level.RegisterLeaderboard("grp.Level13a", 13);
        level.RegisterLeaderboard("grp.Level14a", 14);
        level.RegisterLeaderboard("grp.Level15a", 15);
        level.RegisterLeaderboard("grp.Level16a", 16);
        level.RegisterLeaderboard("grp.Level17a", 17);
        level.RegisterLeaderboard("grp.Level18a", 18);
        level.RegisterLeaderboard("grp.Level19a", 19);
        level.RegisterLeaderboard("grp.Level20a", 20);
        level.RegisterLeaderboard("grp.Level21a", 21);
        level.RegisterLeaderboard("grp.Level22a", 22);
        level.RegisterLeaderboard("grp.Level23a", 23);
        level.RegisterLeaderboard("grp.Level24a", 24);
        level.RegisterLeaderboard("grp.Level25a", 25);
        level.RegisterLeaderboard("grp.Level26a", 26);
        level.RegisterLeaderboard("grp.Level27a", 27);
        level.RegisterLeaderboard("grp.Level28a", 28);
        level.RegisterLeaderboard("grp.Level29a", 29);
        level.RegisterLeaderboard("grp.Level30a", 30);
        level.RegisterLeaderboard("grp.Level31a", 31);
        level.RegisterLeaderboard("grp.Level32a", 32);
        level.RegisterLeaderboard("grp.Level33a", 33);
        level.RegisterLeaderboard("grp.Level34a", 34);
        level.RegisterLeaderboard("grp.Level35a", 35);
        level.RegisterLeaderboard("grp.Level36a", 36);
        level.RegisterLeaderboard("grp.Level37a", 37);
        level.RegisterLeaderboard("grp.Level38a", 38);
        level.RegisterLeaderboard("grp.Level39a", 39);
        level.RegisterLeaderboard("grp.Level40a", 40);
        level.RegisterLeaderboard("grp.TrialLevel1", 101);
        level.RegisterLeaderboard("grp.TrialLevel2", 102);
        level.RegisterLeaderboard("grp.TrialLevel3", 103);
        level.RegisterLeaderboard("grp.TrialLevel4", 104);
        level.RegisterLeaderboard("grp.TrialLevel5", 105);
        level.RegisterLeaderboard("grp.TrialLevel6", 106);
        level.RegisterLeaderboard("grp.TrialLevel7", 107);
        level.RegisterLeaderboard("grp.TrialLevel8", 108);
        level.RegisterLeaderboard("grp.TrialLevel9", 109);
        level.RegisterLeaderboard("grp.TrialLevel10", 110);
        level.RegisterLeaderboard("grp.TrialLevel11", 111);
        level.RegisterLeaderboard("grp.TrialLevel12", 112);
        level.RegisterLeaderboard("grp.TrialLevel13", 113);
        level.RegisterLeaderboard("grp.TrialLevel14", 114);

        var zone = new ZoneLeaderboards(this);
        StatsTracker.OnLevelCompletedEvent += zone.OnLevelCompleted;
        zone.RegisterLeaderboard("grp.Zone1a", 1);
        zone.RegisterLeaderboard("grp.Zone2a", 2);
        zone.RegisterLeaderboard("grp.Zone3a", 3);
        zone.RegisterLeaderboard("grp.Zone4", 4);
        zone.RegisterLeaderboard("grp.Zone5", 5);
        zone.RegisterLeaderboard("grp.Zone6", 6);
        zone.RegisterLeaderboard("grp.Zone7", 7);

        var global = new GlobalLeaderboard(this, "grp.Globala");
        StatsTracker.OnLevelCompletedEvent += global.OnLevelCompleted;
    }

    void SetupAndroid()
    {
        var finishAchievements = new OneTimeAchievements(this);
        StatsTracker.OnLevelCompletedEvent += finishAchievements.Receive;
        finishAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_01", 1);
        finishAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_02", 40);
        finishAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_03", 6);
        finishAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_04", 11);
        finishAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_05", 17);
        finishAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_06", 20);
        finishAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_07", 26);
        finishAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_08", 33);

        var burnedAchievements = new IncrementalAchievementsBuffer(this);
        StatsTracker.OnBurnedEvent += burnedAchievements.ReceiveIncrement;
        burnedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_09", 100);
        burnedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_10", 250);
        burnedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_11", 500);

        var punchedAchievements = new IncrementalAchievementsBuffer(this);
        StatsTracker.OnPunched3 += punchedAchievements.ReceiveIncrement;
        punchedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_12", 150);
        punchedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_13", 500);
        punchedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_14", 1000);

        var stunnedAchievements = new IncrementalAchievementsBuffer(this);
        StatsTracker.OnStunnedEvent += stunnedAchievements.ReceiveIncrement;
        stunnedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_15", 50);
        stunnedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_16", 100);
        stunnedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_17", 200);

        var holdPunchedAchievements = new IncrementalAchievementsBuffer(this);
        StatsTracker.OnHoldPunched += holdPunchedAchievements.ReceiveIncrement;
        holdPunchedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_18", 50);
        holdPunchedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_19", 200);
        holdPunchedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_20", 500);
        _incrementalAchievements.AddRange(new[] { burnedAchievements, punchedAchievements, stunnedAchievements, holdPunchedAchievements });

        var diedAchievements = new IncrementalAchievements(this);
        StatsTracker.OnPlayerDiedEvent += diedAchievements.ReceiveIncrement;
        diedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_21", 15);
        diedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_22", 100);
        diedAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_23", 200);

        var goldMedalAchievements = new IncrementalAchievements(this);
        StatsTracker.OnGoldMedalCountChangedEvent += goldMedalAchievements.ReceiveIncrement;
        goldMedalAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_24", 10);
        goldMedalAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_25", 20);
        goldMedalAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_26", 30);
        goldMedalAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_27", 40);

        var finishTrialAchievements = new OneTimeAchievements(this);
        StatsTracker.OnTrialCompletedEvent += finishTrialAchievements.Receive;
        finishTrialAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_28", 1);
        finishTrialAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_29", 7);
        finishTrialAchievements.RegisterAchievements("PLAY_GAMES_ACHIEVEMENT_ID_30", 14);

        var level = new LevelLeaderboards(this);
        StatsTracker.OnLevelCompletedEvent += level.OnLevelCompleted;
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_01", 1);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_02", 2);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_03", 3);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_04", 4);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_05", 5);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_06", 6);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_07", 7);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_08", 8);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_09", 9);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_10", 10);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_11", 11);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_12", 12);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_13", 13);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_14", 14);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_15", 15);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_16", 16);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_17", 17);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_18", 18);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_19", 19);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_20", 20);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_21", 21);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_22", 22);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_23", 23);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_24", 24);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_25", 25);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_26", 26);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_27", 27);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_28", 28);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_29", 29);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_30", 30);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_31", 31);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_32", 32);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_33", 33);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_34", 34);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_35", 35);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_36", 36);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_37", 37);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_38", 38);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_39", 39);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_40", 40);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_41", 101);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_42", 102);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_43", 103);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_44", 104);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_45", 105);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_46", 106);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_47", 107);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_48", 108);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_49", 109);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_50", 110);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_51", 111);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_52", 112);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_53", 113);
        level.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_54", 114);

        var zone = new ZoneLeaderboards(this);
        StatsTracker.OnLevelCompletedEvent += zone.OnLevelCompleted;
        zone.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_55", 1);
        zone.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_56", 2);
        zone.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_57", 3);
        zone.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_58", 4);
        zone.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_59", 5);
        zone.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_60", 6);
        zone.RegisterLeaderboard("PLAY_GAMES_LEADERBOARD_ID_61", 7);

        var global = new GlobalLeaderboard(this, "PLAY_GAMES_LEADERBOARD_ID_62");
        StatsTracker.OnLevelCompletedEvent += global.OnLevelCompleted;
    }
}
