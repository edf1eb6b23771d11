/*
 * Options popup, a UI_Popup subclass. Its serialized fields link the rotation, sound, language
 * dropdown, Google Play sign-in, data save/load and logout controls set in the scene or prefab. It
 * overrides the base class's virtual Init and OnClose, so a caller holding a UI_Popup reaches this
 * class's versions.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PopupOption : UI_Popup
{
    [SerializeField]
    private GameObject RotateLeft;
    [SerializeField]
    private GameObject RotateRight;
    [SerializeField]
    private GameObject SoundOn;
    [SerializeField]
    private GameObject SoundOff;
    [SerializeField]
    private Dropdown SelectLanguage;
    [SerializeField]
    private GameObject GooglePlayLogin;
    [SerializeField]
    private GameObject GooglePlayActive;
    [SerializeField]
    private GameObject DataSave;
    [SerializeField]
    private GameObject DataLoad;
    [SerializeField]
    private GameObject Logout;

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

    /// <summary>
    /// Closes through UIManager rather than by deactivating itself.
    /// </summary>
    public override void OnClose()
    {
        MonoBehaviourSingleton<UIManager>.instance.ClosePopup(this.gameObject);
    }
}
