using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityInApp;
using pingak9;
using Xunit;

// The scripts keep static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene as the player would, and finds what the scripts set in it.
/// </summary>
public static class Play
{
    public static StringWriter log;

    /// <summary>
    /// A new start of the game on a new scene; with keep set, the saved progress stays.
    /// </summary>
    public static void Start(bool keep = false, bool run = true)
    {
        if (!keep)
        {
            PlayerPrefs.DeleteAll();
        }
        Engine.Clear();
        Forget<UserDataManager>();
        Forget<TableManager>();
        Advertisement.isInitialized = false;
        Advertisement.result = ShowResult.Finished;
        InAppPurchase.answer = ResultPay.failed;
        Application.quitRequested = false;
        NativeDialog.Answer(false);
        log = new StringWriter();
        System.Console.SetOut(log);

        Scene.Build();
        if (run)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Drops the plain class's instance, as a new start of the program does.
    /// </summary>
    public static void Forget<T>() where T : class, new()
    {
        typeof(Singleton<T>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public static UIManager UI
    {
        get { return MonoBehaviourSingleton<UIManager>.instance; }
    }

    public static UserDataManager User
    {
        get { return Singleton<UserDataManager>.instance; }
    }

    public static GameObject Find(string name)
    {
        return Engine.objects.Single(o => o.name == name && o.inScene);
    }

    public static bool Active(string name)
    {
        return Find(name).activeSelf;
    }

    public static string Text(string name)
    {
        return Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    public static string Clip(string name)
    {
        return Find(name).GetComponent<Animation>().playing;
    }

    public static UI_Item Item(int ninjaNo)
    {
        return Engine.objects.Where(o => o.inScene).Select(o => o.GetComponent<UI_Item>()).Single(i => i != null && i.GetNinjaNo() == ninjaNo);
    }

    public static bool Selected(int ninjaNo)
    {
        Transform item = Item(ninjaNo).transform;
        return Enumerable.Range(0, item.childCount).Select(item.GetChild).Single(c => c.gameObject.name == "Select").gameObject.activeSelf;
    }
}
