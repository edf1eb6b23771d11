using UnityEngine;

/// <summary>
/// Base class for popups; subclasses override Init and OnClose as needed.
/// </summary>
public class UI_Popup : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void ShowToolTip()
    {
    }

    public virtual void OnClose()
    {
    }
}
