using UnityEngine;

/// <summary>
/// Sits on each block prefab; CylinderList.GetBlock picks blocks by ObjectID.
/// </summary>
public class CylinderInfo : MonoBehaviour
{
    public string ObjectID;
}
