/*
 * Keeps the player's progress in fields mirrored to PlayerPrefs and tracks which ninjas are
 * unlocked. Load reads every saved value. InitCheck, which needs Load and a filled TableManager
 * ninja table, rebuilds the unlocked set and sorts the rest into a locked list. It also counts a
 * login on a new day. Most Update methods write the changed value to PlayerPrefs at once.
 * CheckUnlockNinja compares a record against locked ninjas' conditions, and UnlockNinja adds a
 * ninja and rewrites the saved list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class UserDataManager : Singleton<UserDataManager>
{
    public double GameStartTime;
    public int gameRunCount;
    public int stageNo;
    public int colorIndex;
    public int currentScore;
    public int maxScore;
    public int showAdsCount;
    public int loginCount;
    public int loginDay;
    public int maxCombo;
    /// <summary>
    /// Raw saved text: ninja numbers joined by '/', each followed by '/', as UnlockNinja writes
    /// them.
    /// </summary>
    public string unlockNinjaList;
    public int currentNinja;
    public int adsRemove;
    public bool newDayLogin = false;

    /// <summary>
    /// Used as sets; values are always 0. ninjaList holds unlocked numbers. lockNinjaList holds
    /// conditional ninjas not yet unlocked, which CheckUnlockNinja scans.
    /// </summary>
    Dictionary<int, int> ninjaList = new Dictionary<int, int>();
    Dictionary<int, int> lockNinjaList = new Dictionary<int, int>();

    public void Load()
    {
        // Stored as a string because PlayerPrefs has no double setter; the default "0" parses to
        // 0.
        GameStartTime = double.Parse(PlayerPrefs.GetString("GameStartTime", "0"));
        gameRunCount = PlayerPrefs.GetInt("GameRunCount", 0);
        stageNo = PlayerPrefs.GetInt("StageNo", 1);
        colorIndex = PlayerPrefs.GetInt("ColorIndex", -1);
        currentScore = PlayerPrefs.GetInt("CurrentScore", 0);
        maxScore = PlayerPrefs.GetInt("MaxScore", 0);
        showAdsCount = PlayerPrefs.GetInt("ShowAdsCount", 0);
        loginCount = PlayerPrefs.GetInt("LoginCount", 0);
        loginDay = PlayerPrefs.GetInt("LoginDay", 0);
        maxCombo = PlayerPrefs.GetInt("MaxCombo", 0);
        currentNinja = PlayerPrefs.GetInt("CurrentNinja", 1);
        unlockNinjaList = PlayerPrefs.GetString("NinjaList", "");
        adsRemove = PlayerPrefs.GetInt("AdsRemove", 0);
    }

    public void InitCheck()
    {
        string saveInfo = unlockNinjaList;
        ninjaList.Clear();

        if (saveInfo.Length > 0)
        {
            // "1/3/" splits into "1", "3" and an empty piece; the empty and non-numeric pieces are
            // skipped, and repeats are ignored.
            string[] splitList = saveInfo.Split('/');
            for (int i = 0; i < splitList.Length; i++)
            {
                if (splitList[i].Length > 0)
                {
                    int id;
                    if (int.TryParse(splitList[i], out id) == true)
                    {
                        if (ninjaList.ContainsKey(id) == false)
                        {
                            ninjaList.Add(id, 0);
                        }
                    }
                }
            }
        }

        foreach (var data in Singleton<TableManager>.instance.NinjaList)
        {
            // Condition type 0 counts as unlocked even when absent from the saved string.
            if (data.Value.RewardConditionType == 0)
            {
                if (ninjaList.ContainsKey(data.Key) == false)
                {
                    ninjaList.Add(data.Key, 0);
                }
            }
            else
            {
                if (ninjaList.ContainsKey(data.Key) == false && lockNinjaList.ContainsKey(data.Key) == false)
                {
                    lockNinjaList.Add(data.Key, 0);
                }
            }
        }

        // Whole UTC days since a fixed reference day, truncated: 3 days and 5 hours gives 3.
        int currentDay = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(2018, 12, 1)).TotalSeconds / (60 * 60 * 24));

        // Any difference, including the default 0 on a first run, counts one login; for example,
        // loginCount goes from 4 to 5 and the day number is saved.
        if (currentDay != loginDay)
        {
            loginCount += 1;
            newDayLogin = true;
            Debug.Log("=================== New Login Day ============= " + currentDay + " " + loginCount);

            PlayerPrefs.SetInt("LoginCount", loginCount);
            PlayerPrefs.SetInt("LoginDay", currentDay);
        }
    }

    public bool IsUnlockNinja(int ninjaNo)
    {
        if (ninjaList.ContainsKey(ninjaNo) == true)
        {
            return true;
        }

        return false;
    }

    public void UpdateGameStart()
    {
        gameRunCount += 1;

        PlayerPrefs.SetInt("GameRunCount", gameRunCount);
    }

    public void UpdateStageInfo(int stage, int color)
    {
        stageNo = stage;
        colorIndex = color;

        PlayerPrefs.SetInt("StageNo", stageNo);
        PlayerPrefs.SetInt("ColorIndex", colorIndex);
    }

    public void UpdateCurrentScoreInfo(int score)
    {
        PlayerPrefs.SetInt("CurrentScore", score);
    }

    public void UpdateScoreInfo(int score)
    {
        // Only a strictly higher value is kept and saved.
        if (maxScore < score)
        {
            maxScore = score;
            PlayerPrefs.SetInt("MaxScore", maxScore);
        }
    }

    public void UpdateAdsCount(int count)
    {
        showAdsCount += count;
        PlayerPrefs.SetInt("ShowAdsCount", showAdsCount);
    }

    public void UpdateMaxCombo(int count)
    {
        if (maxCombo < count)
        {
            maxCombo = count;
            PlayerPrefs.SetInt("MaxCombo", maxCombo);
        }
    }

    /// <summary>
    /// Does nothing for a ninja that is already unlocked.
    /// </summary>
    public void UnlockNinja(int ninjaNo)
    {
        if (ninjaList.ContainsKey(ninjaNo) == false)
        {
            ninjaList.Add(ninjaNo, 0);

            // Rebuilds the entire string from the set in enumeration order; adding 5 to {1,3}
            // saves "1/3/5/".
            string saveStr = "";
            foreach (var item in ninjaList)
            {
                saveStr += item.Key;
                saveStr += "/";
            }

            lockNinjaList.Remove(ninjaNo);

            PlayerPrefs.SetString("NinjaList", saveStr);
        }
    }

    public void UpdateCurrentNinja(int ninjaNo)
    {
        currentNinja = ninjaNo;
        PlayerPrefs.SetInt("CurrentNinja", currentNinja);
    }

    public bool CheckUnlockNinja(DataDefine.UserRecordType recordType)
    {
        // A record type outside these four leaves checkAmount at 0.
        int checkAmount = 0;

        if (recordType == DataDefine.UserRecordType.GameScore)
        {
            checkAmount = maxScore;
        }
        else if (recordType == DataDefine.UserRecordType.ShowAds)
        {
            checkAmount = showAdsCount;
        }
        else if (recordType == DataDefine.UserRecordType.LoginDay)
        {
            checkAmount = loginCount;
        }
        else if (recordType == DataDefine.UserRecordType.ComboCount)
        {
            checkAmount = maxCombo;
        }

        // Unlocks at most one ninja per call. The early return is also required, because
        // UnlockNinja removes the key from lockNinjaList and continuing the foreach would throw.
        // Example: maxScore 500 unlocks a GameScore ninja needing 300; callers repeat until false
        // to unlock every eligible ninja.
        foreach (var data in lockNinjaList)
        {
            NinjaInfo info = Singleton<TableManager>.instance.NinjaList[data.Key];

            if (info.RewardConditionType == (int)recordType && info.RewardConditionAmount <= checkAmount)
            {
                Debug.Log("CheckUnlockNinja Success " + data.Key);
                UnlockNinja(data.Key);

                return true;
            }
        }

        return false;
    }

    public void SetAdsRemove()
    {
        adsRemove = 1;
        PlayerPrefs.SetInt("AdsRemove", adsRemove);
    }

    public void ResetData()
    {
        // Writes defaults to PlayerPrefs only; the fields and both sets keep their values until
        // Load and InitCheck run again.
        PlayerPrefs.SetString("GameStartTime", "0");
        PlayerPrefs.SetInt("GameRunCount", 0);
        PlayerPrefs.SetInt("StageNo", 1);
        PlayerPrefs.SetInt("ColorIndex", -1);
        PlayerPrefs.SetInt("MaxScore", 0);
        PlayerPrefs.SetInt("CurrentScore", 0);
        PlayerPrefs.SetInt("ShowAdsCount", 0);
        PlayerPrefs.SetInt("LoginCount", 0);
        PlayerPrefs.SetInt("LoginDay", 0);
        PlayerPrefs.SetInt("MaxCombo", 0);
        PlayerPrefs.SetInt("CurrentNinja", 1);
        PlayerPrefs.SetString("NinjaList", "");
        PlayerPrefs.SetInt("AdsRemove", 0);
        PlayerPrefs.SetInt("GameExpEvent", 0);
        PlayerPrefs.SetInt("GoRate", 0);
    }
}
