public class DataDefine
{
    /// <summary>
    /// Compared with NinjaInfo.RewardConditionType; type 0 there means open from the start.
    /// </summary>
    public enum UserRecordType
    {
        GameScore = 1,
        ShowAds,
        LoginDay,
        ComboCount,
    }
}
