using System;
using System.Collections.Generic;
using UnityEngine;

public class TableManager : Singleton<TableManager>
{
    /// <summary>
    /// The character table keyed by NinjaNo, in table order.
    /// </summary>
    public Dictionary<int, NinjaInfo> NinjaList = new Dictionary<int, NinjaInfo>();

    private bool loaded = false;

    /// <summary>
    /// Reads Resources/Table/NinjaInfo once; a later call finds it loaded and answers at once.
    /// </summary>
    public void LoadGameTable(Action result)
    {
        if (loaded == false)
        {
            TextAsset table = Resources.Load<TextAsset>("Table/NinjaInfo");
            NinjaInfoTable data = JsonUtility.FromJson<NinjaInfoTable>(table.text);

            foreach (NinjaInfo info in data.NinjaList)
            {
                NinjaList.Add(info.NinjaNo, info);
            }
            loaded = true;
        }

        result();
    }
}

[Serializable]
public class NinjaInfoTable
{
    public NinjaInfo[] NinjaList;
}
