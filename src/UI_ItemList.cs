/*
 * Fills a container with one UI_Item clone per entry in TableManager's ninja table and tracks two
 * picks. selectItem is the highlighted cell, moved by taps. currentSelectItem is the cell whose
 * ninja is in use. InitList must run before the other methods. CheckUpdateUseNinja commits a new
 * pick to GameManager only when the highlight has moved off the committed cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ItemList : MonoBehaviour
{
    [SerializeField]
    private GameObject UI_Item;

    List<GameObject> itemList = new List<GameObject>();
    GameObject selectItem = null;
    private GameObject currentSelectItem = null;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void InitList()
    {
        itemList.Clear();

        foreach (KeyValuePair<int, NinjaInfo> data in Singleton<TableManager>.instance.NinjaList)
        {
            GameObject clone = Instantiate(UI_Item);
            // Assigning transform.parent keeps the world scale, so the local scale is reset to one
            // after reparenting.
            clone.transform.parent = this.gameObject.transform;
            clone.transform.localScale = Vector3.one;
            clone.GetComponent<UI_Item>().SetInfo(this, data.Value);

            // Both picks start on the saved current ninja, so CheckUpdateUseNinja reports no
            // change until the highlight moves.
            if (Singleton<UserDataManager>.instance.currentNinja == data.Key)
            {
                clone.GetComponent<UI_Item>().SetSelect(true);
                selectItem = clone;
                currentSelectItem = clone;
            }

            itemList.Add(clone);
        }
    }

    public void SelectItem(GameObject item)
    {
        // Unhighlights the previous cell first, so at most one cell shows Select.
        if (selectItem != null)
        {
            selectItem.GetComponent<UI_Item>().SetSelect(false);
        }
        item.GetComponent<UI_Item>().SetSelect(true);
        selectItem = item;
    }

    public void RefreshList()
    {
        // Zeroing local y scrolls the list back to its top.
        Vector3 v = this.gameObject.transform.localPosition;
        v.y = 0;
        this.gameObject.transform.localPosition = v;

        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].GetComponent<UI_Item>().Refresh();

            // Refresh cleared every highlight, so the saved current ninja's cell is re-highlighted
            // and becomes selectItem; currentSelectItem is left as it was.
            if (Singleton<UserDataManager>.instance.currentNinja == itemList[i].GetComponent<UI_Item>().GetNinjaNo())
            {
                itemList[i].GetComponent<UI_Item>().SetSelect(true);
                selectItem = itemList[i];
            }
        }
    }

    public void CheckUpdateUseNinja()
    {
        if (currentSelectItem != selectItem)
        {
            currentSelectItem = selectItem;
            MonoBehaviourSingleton<GameManager>.instance.SelectNewNinja(selectItem.GetComponent<UI_Item>().GetNinjaNo());
        }
    }
}
