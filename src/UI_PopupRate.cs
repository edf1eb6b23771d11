using UnityEngine;

public class UI_PopupRate : UI_Popup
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

    /// <summary>
    /// Opens the store page, hides the popup at once and closes it through UIManager.ClosePopup.
    /// </summary>
    public void OnGoReview()
    {
        Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", "com.ObriRo.NinjaHelix"));
        this.gameObject.SetActive(false);
        OnClose();
    }

    /// <summary>
    /// Hides the popup at once and closes it through UIManager.ClosePopup; nothing is saved, so the
    /// prompt can be shown again.
    /// </summary>
    public void OnNotNow()
    {
        this.gameObject.SetActive(false);
        OnClose();
    }
}
