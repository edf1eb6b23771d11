/*
 * Serializable data shapes for stage tables: stage lists with difficulty arrays, stages built from
 * block entries, obstacles and ninja entries; the attribute lets Unity serialize their public
 * fields.
 */
using System;

#region [list info]
[Serializable]
public class StageListInfo
{
    public int StageNo;

    public int[] DiffcultyList;
}

[Serializable]
public class StageBlockInfo
{
    public bool isEmpty;

    public int groupID;

    public string blockIndex;

    public string blockState;

    public bool move;

    public int moveMin;

    public int moveMax;

    public int speed;
}

[Serializable]
public class StageInfo
{
    public int Idx;

    /// <summary>
    /// Each stage keeps its block entries as StageBlockInfo objects, alongside a float vertical
    /// position and rotation.
    /// </summary>
    public StageBlockInfo[] blockInfo;

    public float PosY;

    public float Rotate;
}

[Serializable]
public class ObstacleInfo
{
    public int ObstacleNo;

    public int ObstableType;

    public float Rotate;

    public float ScaleY;
}

[Serializable]
public class NinjaInfo
{
    public int NinjaNo;

    public string Prefab;

    public string Effect;

    public string UI;

    public string Sound;

    public int RewardConditionType;

    public int RewardConditionAmount;

    public int BonusScore;

    public string Desc;
}
#endregion
