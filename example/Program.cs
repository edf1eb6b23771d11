// Does the engine's part for the game's scripts: builds the scene as the engine would load it, runs
// frames, and passes on the player's taps and keys, typed one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using pingak9;
using UnityInApp;

public static class Program
{
    /// <summary>
    /// Build only wakes the scene; the first Frame runs every Start, and GameManager.Start readies
    /// the UI, so the scene is set before the first command is read.
    /// </summary>
    public static void Main()
    {
        Scene.Build();
        Engine.Frame();
        Console.WriteLine("Commands: call Type.Method [args], item N, key Escape, answer Yes|No, wait S, show");

        string line;
        // The loop ends at end of input or once a script's Application.Quit sets quitRequested,
        // which is seen only after the three frames that follow its command.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Scene.Command(line);
            }
            catch (Exception e)
            {
                // Methods reached by reflection throw TargetInvocationException, so the inner
                // exception carries the script's own message; a bad command is only printed and
                // the loop goes on.
                Console.WriteLine("Cannot run \"" + line + "\": " + (e.InnerException ?? e).Message);
            }

            // Three frames let a command take effect: Update sees a pressed key in the first,
            // which clears it, new components get Start, and coroutines that yield one frame, such
            // as the store's answer, move on.
            for (int i = 0; i < 3; i++)
            {
                Engine.Frame();
            }
        }
    }
}

public static class Scene
{
    // UIManager's objects that sit inside another one on the screen.
    static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
    {
        { "ButtonNinja", "MainUI" }, { "ButtonNoAds", "MainUI" }, { "ButtonNinja_NewNinja", "ButtonNinja" },
        { "UI_itemList", "NinjaView" }, { "NinjaDesc", "NinjaView" }, { "ComboScore", "ComboScoreBase" },
        { "SweepScore", "SweepScoreBase" }, { "HighScore", "HighScoreBase" }, { "Tutorial_Arrow", "Tutorial" },
        { "Tutorial_CutPos", "Tutorial" }, { "Platform_Login", "Group_Setting" }, { "Platform_Leaderboard", "Group_Setting" },
    };

    // UIManager's objects whose clips the code plays.
    static readonly string[] Animated =
    {
        "Group_Setting", "Continue", "NewNinjaUnlock", "ButtonNinja_NewNinja", "TotalScore", "ComboScoreBase",
        "SweepScoreBase", "HighScoreBase", "AddScore", "StageProgress", "StageClear",
    };

    /// <summary>
    /// Builds the scene inactive, wires every serialized field, then activates it, so that each
    /// Awake sees its fields set.
    /// </summary>
    public static void Build()
    {
        // An inactive root makes every AddComponent below skip Awake, because Engine.Wake returns
        // early for objects not active in the hierarchy.
        GameObject root = new GameObject("Scene");
        root.SetActive(false);

        Wire(Add<GameManager>(root));
        // The dictionary maps each wired field name to its child object; the lookups below throw
        // KeyNotFoundException for a name that UIManager does not wire.
        Dictionary<string, GameObject> ui = Wire(Add<UIManager>(root));
        ui["Popup_NoAds"].AddComponent<UI_PopupNoAds>();
        ui["Popup_Rate"].AddComponent<UI_PopupRate>();
        foreach (string name in Animated)
        {
            ui[name].AddComponent<Animation>();
        }
        // The new-character badge waits hidden in the scene until a character opens.
        ui["ButtonNinja_NewNinja"].SetActive(false);
        // Wire put every UI object directly under UIManager's object; this moves the listed ones
        // under their screen parent, so hiding a parent hides its children too.
        foreach (KeyValuePair<string, string> pair in Parents)
        {
            ui[pair.Key].transform.parent = ui[pair.Value].transform;
        }
        // Wires the item list's own fields under it and takes the object made for its UI_Item
        // field, which gets its component and fields and then becomes a prefab.
        GameObject item = Wire(ui["UI_itemList"].GetComponent<UI_ItemList>())["UI_Item"];
        Wire(item.AddComponent<UI_Item>());
        Prefab(item);

        // Every field of EffectManager is taken as an effect: each gets an Effect, a 0.5 s and a
        // 1.2 s particle child, then leaves the scene as a prefab.
        foreach (GameObject effect in Wire(Add<EffectManager>(root)).Values)
        {
            effect.AddComponent<Effect>();
            Child("Particle_Short", effect).AddComponent<ParticleSystem>().duration = 0.5f;
            Child("Particle_Long", effect).AddComponent<ParticleSystem>().duration = 1.2f;
            Prefab(effect);
        }

        CylinderList cylinders = Add<CylinderList>(root);
        // The index keeps names unique when IDs repeat: Block_0_A, Block_1_A, Block_2_B and
        // Block_3_C.
        GameObject[] blocks = new[] { "A", "A", "B", "C" }.Select((id, i) => Block(cylinders.gameObject, id, i)).ToArray();
        Set(cylinders, "cylinderList", blocks);

        Wire(Add<SoundManager>(root));
        Wire(Add<EditManager>(root));
        Add<UnityAds>(root);
        Add<InAppPurchase>(root);
        Add<GooglePlayGame>(root);

        // Awake runs here, an object's components before its children in the order they were
        // added; prefabs stay asleep, since Wake skips objects not in the scene.
        root.SetActive(true);
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    // A prefab is kept out of the scene until Instantiate copies it in.
    static void Prefab(GameObject gameObject)
    {
        // Detaching matters besides the prefab flag: Show walks children by activeSelf alone, so a
        // prefab left under its parent would be printed with the scene.
        gameObject.transform.parent = null;
        Engine.MakePrefab(gameObject);
    }

    static T Add<T>(GameObject root) where T : Component
    {
        return Child(typeof(T).Name, root).AddComponent<T>();
    }

    static GameObject Block(GameObject parent, string objectID, int index)
    {
        GameObject block = Child("Block_" + index + "_" + objectID, parent);
        block.AddComponent<CylinderInfo>().ObjectID = objectID;
        Prefab(block);
        return block;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Gives each serialized GameObject or component field an object of its type, named after the
    /// field, under the component's own object.
    /// </summary>
    static Dictionary<string, GameObject> Wire(Component component)
    {
        Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // Public or [SerializeField] fields are the ones the engine would fill from the scene;
            // others keep what the constructor set.
            bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
            if (serialized && (field.FieldType == typeof(GameObject) || field.FieldType.IsSubclassOf(typeof(Component))))
            {
                GameObject child = Child(field.Name, component.gameObject);
                // A GameObject field takes the child itself; a component field gets a new
                // component of its exact type, through AddComponent<T> built at run time because
                // the type is known only by reflection.
                field.SetValue(component, field.FieldType == typeof(GameObject) ? child : typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(field.FieldType).Invoke(child, null));
                made.Add(field.Name, child);
            }
        }
        return made;
    }

    public static void Command(string line)
    {
        // Dropping empty entries makes extra spaces harmless and a blank line a no-op; a missing
        // argument throws IndexOutOfRangeException, which Main prints.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }

        switch (words[0])
        {
            case "call":
                Call(words[1], words.Skip(2).ToArray());
                break;
            case "item":
                // Only items in the active scene count, so the item prefab is never picked; item 3
                // taps the first shown entry whose GetNinjaNo is 3.
                UI_Item item = Engine.Active().Select(o => o.GetComponent<UI_Item>()).FirstOrDefault(i => i != null && i.GetNinjaNo() == int.Parse(words[1]));
                if (item == null)
                {
                    throw new InvalidOperationException("no such character on the screen");
                }
                item.OnSelect();
                break;
            case "key":
                Input.Press(Enum.Parse<KeyCode>(words[1]));
                break;
            case "answer":
                if (!NativeDialog.Answer(words[1] == "Yes"))
                {
                    throw new InvalidOperationException("no dialog is open");
                }
                break;
            case "wait":
                // At 60 frames a second, wait 1 runs 60 frames and wait 0.5 runs 30; the invariant
                // culture reads a dot as the decimal sign on every system.
                Engine.Run(double.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                foreach (GameObject gameObject in Engine.Active().Where(o => o.transform.parent == null))
                {
                    Show(gameObject, gameObject.name);
                }
                break;
            default:
                throw new InvalidOperationException("unknown command");
        }
    }

    /// <summary>
    /// What a button's OnClick or another script does: calls a public method on the scene's
    /// component of that type, or on the plain class's Singleton instance.
    /// </summary>
    static void Call(string target, string[] args)
    {
        // Splits at the last dot: GameManager.Retry gives the type GameManager and the method
        // Retry; a target without a dot makes Substring throw.
        int dot = target.LastIndexOf('.');
        Type type = typeof(GameManager).Assembly.GetType(target.Substring(0, dot), true);
        // A component is the first active one in the scene, null when there is none; a plain class
        // goes through Singleton<T>.instance, which makes one if needed.
        object instance = typeof(Component).IsAssignableFrom(type)
            ? typeof(UnityEngine.Object).GetMethod("FindObjectOfType").MakeGenericMethod(type).Invoke(null, null)
            : typeof(Singleton<>).MakeGenericType(type).GetProperty("instance").GetValue(null);
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length);
        if (instance == null || method == null)
        {
            throw new InvalidOperationException("no such method in the scene");
        }

        ParameterInfo[] parameters = method.GetParameters();
        // Enums parse by member name, the rest by Convert.ChangeType: call
        // GameManager.SelectNewNinja 2 passes the int 2, and call GameManager.ShowGamePlayObject
        // false passes false.
        object[] values = args.Select((a, i) => parameters[i].ParameterType.IsEnum ? Enum.Parse(parameters[i].ParameterType, a) : Convert.ChangeType(a, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray();
        object result = method.Invoke(instance, values);
        if (method.ReturnType != typeof(void))
        {
            Console.WriteLine(result == null ? "null" : result is UnityEngine.Object obj ? obj.name : result.ToString());
        }
    }

    /// <summary>
    /// Prints one line per object: its slash-joined path, then the text in quotes, the sprite name
    /// or none with the color, and the playing clip, for whichever of these the object has.
    /// </summary>
    static void Show(GameObject gameObject, string path)
    {
        string line = path;
        Text text = gameObject.GetComponent<Text>();
        Image image = gameObject.GetComponent<Image>();
        Animation animation = gameObject.GetComponent<Animation>();
        if (text != null)
        {
            line += " \"" + text.text + "\"";
        }
        if (image != null)
        {
            line += " sprite=" + (image.sprite == null ? "none" : image.sprite.name) + " color=" + image.color;
        }
        if (animation != null && animation.playing != null)
        {
            line += " clip=" + animation.playing;
        }
        Console.WriteLine(line);

        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            GameObject child = gameObject.transform.GetChild(i).gameObject;
            // An inactive child is skipped with its whole subtree, so the hidden new-character
            // badge is not listed until it is activated.
            if (child.activeSelf)
            {
                Show(child, path + "/" + child.name);
            }
        }
    }
}
