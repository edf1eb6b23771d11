using UnityEngine;

/// <summary>
/// Popup for ad removal; closing goes through UIManager so that it tracks which popup is open.
/// </summary>
public class UI_PopupNoAds : UI_Popup
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
    }

    public override void Init()
    {
    }

    public void RefreshItem()
    {
    }

    public void Open()
    {
    }

    public override void OnClose()
    {
        MonoBehaviourSingleton<UIManager>.instance.ClosePopup(this.gameObject);
    }
}
