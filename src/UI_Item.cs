/*
 * Builds and drives one cell of the ninja picker. SetInfo, called once by UI_ItemList, stores the
 * ninja and owning list, loads the sprite and tints it by unlock state. A tap on an unlocked cell
 * asks the list to move the highlight here. A tap on a locked cell shows its description through
 * UIManager instead. Refresh re-reads the unlock state after progress changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Item : MonoBehaviour
{
    [SerializeField]
    private Image NinjaImage;
    [SerializeField]
    private Text Desc;
    [SerializeField]
    private GameObject Select;
    [SerializeField]
    private GameObject Lock;

    /// <summary>
    /// Set by SetInfo; GetNinjaNo, OnSelect and Refresh dereference it, so SetInfo must run first.
    /// </summary>
    private NinjaInfo info = null;
    private UI_ItemList listBase = null;
    private bool selectEnable = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void SetInfo(UI_ItemList list, NinjaInfo info)
    {
        this.info = info;
        listBase = list;
        Select.SetActive(false);

        NinjaImage.sprite = Resources.Load<Sprite>(info.UI);
        Desc.gameObject.SetActive(false);

        if (Singleton<UserDataManager>.instance.IsUnlockNinja(info.NinjaNo) == true)
        {
            selectEnable = true;
            NinjaImage.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
        }
        else
        {
            // A zero RGB with full alpha draws a locked ninja as a black silhouette, and
            // selectEnable stays false.
            NinjaImage.GetComponent<Image>().color = new Vector4(0, 0, 0, 1);
        }
    }

    public int GetNinjaNo()
    {
        return info.NinjaNo;
    }

    public void SetSelect(bool enable)
    {
        Select.SetActive(enable);
    }

    public void OnSelect()
    {
        if (selectEnable == true)
        {
            // Tapping the cell that is already highlighted does nothing.
            if (Select.activeSelf == false)
            {
                listBase.SelectItem(gameObject);
            }
        }
        else
        {
            MonoBehaviourSingleton<UIManager>.instance.SetNinjaDesc(info.Desc);
        }
    }

    public void Refresh()
    {
        // Clears the highlight unconditionally; UI_ItemList.RefreshList restores it on the current
        // ninja's cell afterward.
        Select.SetActive(false);

        if (Singleton<UserDataManager>.instance.IsUnlockNinja(info.NinjaNo) == true)
        {
            selectEnable = true;
            NinjaImage.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
        }
    }
}
