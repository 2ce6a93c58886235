// The example that does the engine's part (not the engine): builds the scene as a Unity scene would
// hold it, loads the game's assets from Data/assets.json, calls Awake and Start, runs frames, calls the
// methods that buttons call, and prints what is on screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// DeclaredOnly returns only the fields a type itself declares, so Fill, walking the base types
    /// itself, meets each field once; NonPublic adds [SerializeField] private fields.
    /// </summary>
    const BindingFlags AllFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Array fields and their sizes.
    /// </summary>
    static readonly Dictionary<string, int> Sizes = new Dictionary<string, int> {
        ["hearts"] = 10, ["pages"] = 3, ["enemyThoughtUIs"] = 3, ["shopSlots"] = 6,
        ["cardSlots"] = 3, ["attributeColors"] = 3, ["attributeSlots"] = 3 };

    /// <summary>
    /// A field's object sits under the object of another field of the same component, so hiding the
    /// one hides the other.
    /// </summary>
    static readonly Dictionary<string, string> Inside = new Dictionary<string, string> {
        ["fightText"] = "objectFight", ["treasureBoxText"] = "objectTreasure", ["emptyRoomText"] = "objectEmpty",
        ["selectedCharacter"] = "startMenuObject", ["characterNameText"] = "startMenuObject",
        ["strongPoints"] = "startMenuObject", ["weakPoints"] = "startMenuObject",
        ["strongPointText"] = "strongPoints", ["weakPointText"] = "weakPoints", ["howToPlayMaster"] = "howToPlayObject",
        ["statusHud"] = "finishMenuObject", ["deckHud"] = "finishMenuObject",
        ["statusHudGameOver"] = "gameOverObject", ["deckHudGameOver"] = "gameOverObject",
        ["playerSpriteRend"] = "battleScene", ["enemySpriteRend"] = "battleScene", ["playerSign"] = "battleScene",
        ["enemySign"] = "battleScene", ["thoughtBubble"] = "battleScene", ["enemyThoughtUIs"] = "thoughtBubble",
        ["battleText"] = "battleObject", ["resultsText"] = "resultsScreen", ["resultsGainText"] = "resultsScreen",
        ["handTemplater"] = "handUIObject", ["signSide"] = "selectScreen", ["effectSide"] = "selectScreen",
        ["signButton"] = "selectScreen", ["effectButton"] = "selectScreen",
        ["cardTemplater"] = "deckViewObject", ["gridLayout"] = "deckViewObject",
        ["playerCharacter"] = "roomScene", ["treasureBlock"] = "roomScene", ["enemyBlock"] = "roomScene",
        ["stairsBlock"] = "roomScene", ["effectText"] = "effectBackground", ["itemEffectText"] = "effectBackground" };

    /// <summary>
    /// The hand's layout sits on the hand's own object, which holds the entries it lays out.
    /// </summary>
    static readonly Dictionary<string, string> SameObject = new Dictionary<string, string> { ["handOrganizer"] = "handTemplater" };

    /// <summary>
    /// The component type of the disabled template that Make puts under a TemplateRecycler field,
    /// keyed "ComponentType.field"; any recycler field that Create has to make needs an entry here.
    /// </summary>
    static readonly Dictionary<string, Type> Templates = new Dictionary<string, Type> {
        ["DeckHud.cardTemplater"] = typeof(CardSignUI), ["DeckViewUI.cardTemplater"] = typeof(CardSplitUI),
        ["BattleMaster.handTemplater"] = typeof(CardSplitUI), ["BattleMaster.boostTemplater"] = typeof(BattleBoost) };

    /// <summary>
    /// Keyed by the name Make gives an object, which is its field name; such an object prints its
    /// text, such as Game over, while it is active.
    /// </summary>
    static readonly Dictionary<string, string> Labels = new Dictionary<string, string> {
        ["levelUpPrompt"] = "Level up!", ["finishMenuObject"] = "Victory!", ["gameOverObject"] = "Game over" };

    /// <summary>
    /// Presses that a Button field of the component stands for: as in the engine, they go through
    /// only while that button is interactable.
    /// </summary>
    static readonly Dictionary<string, string> Buttons = new Dictionary<string, string> {
        ["BattleActionSelection.ClickSignSide"] = "signButton", ["BattleActionSelection.ClickEffectSide"] = "effectButton" };

    /// <summary>
    /// Every asset by its own name across all types, so a name used twice anywhere in assets.json
    /// makes Load throw on Add.
    /// </summary>
    public readonly Dictionary<string, ScriptableObject> assets = new Dictionary<string, ScriptableObject>();
    /// <summary>
    /// One component per exact type; Create hands it to any serialized field of exactly that type
    /// instead of making an object, so masters that point at each other share one instance.
    /// </summary>
    readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
    /// <summary>
    /// Canvases, then the room and battle scenes: what the screen shows.
    /// </summary>
    readonly List<GameObject> shown = new List<GameObject>();
    /// <summary>
    /// The top-level objects that All walks for waking, Get and Press; objects made with no parent,
    /// like the block prefab, are outside it.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// Assets load before Create so Fill can put them in fields; every active component's Awake
    /// runs before any Start, and Run lets coroutines started there finish before the first screen.
    /// </summary>
    public static Scene Build()
    {
        var scene = new Scene();
        scene.Load(Path.Combine(AppContext.BaseDirectory, "Data", "assets.json"));
        scene.Create();
        foreach (var method in new[] { "Awake", "Start" })
        {
            foreach (var component in scene.All().Where(c => c.gameObject.activeInHierarchy).ToList())
            {
                // Components without the method are skipped; a private Awake or Start declared
                // only on a base class is not found by this lookup.
                component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            }
        }
        scene.Run();
        return scene;
    }

    /// <summary>
    /// The JSON maps type name to asset name to fields. The first pass makes every asset empty and
    /// the second fills them, so an asset can name one defined later; a type name missing from the
    /// game's assembly fails the load.
    /// </summary>
    void Load(string path)
    {
        using var document = JsonDocument.Parse(File.ReadAllText(path));
        foreach (var type in document.RootElement.EnumerateObject())
        {
            foreach (var asset in type.Value.EnumerateObject())
            {
                var created = (ScriptableObject)Activator.CreateInstance(typeof(PlayerController).Assembly.GetType(type.Name));
                created.name = asset.Name;
                assets.Add(asset.Name, created);
            }
        }
        foreach (var type in document.RootElement.EnumerateObject())
        {
            foreach (var asset in type.Value.EnumerateObject()) FillFromJson(assets[asset.Name], asset.Value);
        }
    }

    /// <summary>
    /// Each property sets the same-named field of the runtime type, private ones too; fields absent
    /// from the JSON keep their initial values, and a property with no matching field throws.
    /// </summary>
    object FillFromJson(object target, JsonElement json)
    {
        foreach (var property in json.EnumerateObject())
        {
            var field = target.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(target, FromJson(property.Value, field.FieldType));
        }
        return target;
    }

    /// <summary>
    /// Sprites and assets come as name strings, enums as member names, arrays element by element,
    /// JSON objects as new filled instances of the field type, and the rest through
    /// System.Text.Json; ["PASS"] in a CardSignData[] field gives an array holding the asset named
    /// PASS.
    /// </summary>
    object FromJson(JsonElement json, Type type)
    {
        if (type == typeof(Sprite)) return Placeholder(json.GetString());
        if (typeof(ScriptableObject).IsAssignableFrom(type)) return assets[json.GetString()];
        if (type.IsEnum) return Enum.Parse(type, json.GetString());
        if (type.IsArray)
        {
            // Typed copies the boxed results into an array of the element type that the field
            // holds.
            return Typed(type.GetElementType(), json.EnumerateArray().Select(item => FromJson(item, type.GetElementType())).ToArray());
        }
        if (json.ValueKind == JsonValueKind.Object) return FillFromJson(Activator.CreateInstance(type), json);
        return json.Deserialize(type);
    }

    static Array Typed(Type element, object[] items)
    {
        var array = Array.CreateInstance(element, items.Length);
        Array.Copy(items, array, items.Length);
        return array;
    }

    static Sprite Placeholder(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Shared components are registered before any Fill so that fields pointing at another master
    /// get that master; fields set by hand here stay, as Fill only sets empty ones.
    /// </summary>
    void Create()
    {
        var mainMenu = Canvas("MainMenu");
        var room = Canvas("Room");
        var battle = Canvas("Battle");
        var upgrade = Canvas("Upgrade");
        var shop = Canvas("Shop");
        var roomScene = Root("RoomScene");
        var battleScene = Root("BattleScene");
        shown.AddRange(new[] { mainMenu, room, battle, upgrade, shop, roomScene, battleScene });

        Share(mainMenu.AddComponent<MainMenuMaster>());
        Share(room.AddComponent<BlockMaster>());
        Share(battle.AddComponent<BattleMaster>());
        Share(upgrade.AddComponent<UpgradeMaster>());
        Share(shop.AddComponent<ShopMaster>());
        Share(Child("Player", room.transform).AddComponent<PlayerController>());
        Share(Child("EventHud", room.transform).AddComponent<EventHud>());
        Share(Child("DeckView", room.transform).AddComponent<DeckViewUI>());
        Share(Child("ActionSelection", battle.transform).AddComponent<BattleActionSelection>());
        Share(Root("Game").AddComponent<RoomController>());

        var blockMaster = Get<BlockMaster>();
        blockMaster.roomScene = roomScene.transform;
        // A prefab is not part of the scene: it is neither shown nor woken.
        blockMaster.blockPrefab = (FallingBlock)Make(typeof(FallingBlock), "Block", null);
        // Gives the prefab's sprite component a placeholder named tile in place of the one Fill
        // left.
        blockMaster.blockPrefab.sprite.sprite = Placeholder("tile");
        Get<BattleMaster>().battleScene = battleScene;
        Get<BattleMaster>().passCard = (CardSignData)assets["PASS"];

        foreach (var component in shared.Values.ToList()) Fill(component);

        blockMaster.stairsBlock.sprite.sprite = Placeholder("stairs");
        var pages = Get<MainMenuMaster>().howToPlayMaster.pages;
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].AddComponent<TextMeshProUGUI>().text = $"How to play, page {i + 1} of {pages.Length}";
        }
    }

    GameObject Root(string name)
    {
        var root = new GameObject(name);
        roots.Add(root);
        return root;
    }

    /// <summary>
    /// Create gives this Canvas to Canvas-typed fields of components on the object, and disabling
    /// it hides the whole root from Screen.
    /// </summary>
    GameObject Canvas(string name)
    {
        var canvas = Root(name);
        canvas.AddComponent<Canvas>();
        return canvas;
    }

    static GameObject Child(string name, Transform parent)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent);
        return child;
    }

    void Share(Component component)
    {
        shared[component.GetType()] = component;
    }

    /// <summary>
    /// Sets every serialized field (public or [SerializeField]) that is still empty.
    /// </summary>
    void Fill(Component component)
    {
        // Walks up from the runtime type, stopping at MonoBehaviour or Behaviour, so engine fields
        // such as enabled are never touched.
        for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour); type = type.BaseType)
        {
            foreach (var field in type.GetFields(AllFields))
            {
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                if (typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
                Ensure(component, field);
            }
        }
    }

    /// <summary>
    /// Only an empty field gets a new value; any other value is written back unchanged. The value
    /// is returned so Create can place children under a holder's object.
    /// </summary>
    object Ensure(Component component, FieldInfo field)
    {
        var value = field.GetValue(component);
        // A Color still at its all-zero default becomes white, or the fixed tint below for names
        // starting "highlighted", which Tint then prints.
        if (value is Color color && color.Equals(default(Color)))
        {
            value = field.Name.StartsWith("highlighted") ? new Color(1f, 0.85f, 0.2f, 1f) : Color.white;
        }
        else if (value == null)
        {
            value = Create(component, field);
        }
        field.SetValue(component, value);
        return value;
    }

    object Create(Component component, FieldInfo field)
    {
        var type = field.FieldType;
        if (type == typeof(Sprite)) return Placeholder(field.Name);
        // The first asset of that type the dictionary yields; First throws if there is none.
        if (typeof(ScriptableObject).IsAssignableFrom(type)) return assets.Values.First(type.IsInstanceOfType);
        if (type == typeof(Canvas)) return component.GetComponent<Canvas>();
        if (shared.TryGetValue(type, out var found)) return found;

        var parent = component.transform;
        // GetField finds only a public container, and Ensure makes it first, recursively, so
        // strongPointText, on a component that also has public strongPoints and startMenuObject,
        // lands at startMenuObject/strongPoints/strongPointText under that component's object.
        if (Inside.TryGetValue(field.Name, out var container) && component.GetType().GetField(container) is FieldInfo holder)
        {
            var held = Ensure(component, holder);
            parent = held is GameObject holderObject ? holderObject.transform : ((Component)held).transform;
        }

        if (type.IsArray)
        {
            var element = type.GetElementType();
            if (typeof(ScriptableObject).IsAssignableFrom(element))
            {
                // Asset arrays hold every loaded asset of the element type, regardless of Sizes.
                return Typed(element, assets.Values.Where(element.IsInstanceOfType).ToArray());
            }
            // Other arrays take their count from Sizes, with elements named "hearts[0]" to
            // "hearts[9]"; a name missing from Sizes gives an empty array.
            return Typed(element, Enumerable.Range(0, Sizes.GetValueOrDefault(field.Name)).Select(i => Make(element, $"{field.Name}[{i}]", parent)).ToArray());
        }
        if (type == typeof(GameObject) || type == typeof(Transform) || typeof(Component).IsAssignableFrom(type))
        {
            if (SameObject.TryGetValue(field.Name, out var other))
            {
                // handOrganizer is added onto handTemplater's object, made first if needed, so the
                // entries its recycler creates are the children it lays out.
                return ((Component)Ensure(component, component.GetType().GetField(other))).gameObject.AddComponent(type);
            }
            return Make(type, field.Name, parent, Templates.GetValueOrDefault(component.GetType().Name + "." + field.Name));
        }
        return null;
    }

    /// <summary>
    /// A new object under the parent holding one component of the type, its fields filled; images and
    /// sprites get a blank placeholder named after them, a recycler a disabled entry of its template.
    /// </summary>
    object Make(Type type, string name, Transform parent, Type template = null)
    {
        var made = Child(name, parent);
        if (Labels.TryGetValue(name, out var label)) made.AddComponent<TextMeshProUGUI>().text = label;
        if (type == typeof(GameObject)) return made;
        if (type == typeof(Transform)) return made.transform;
        var component = made.AddComponent(type);
        if (component is Image image) image.sprite = Placeholder(name);
        if (component is SpriteRenderer renderer) renderer.sprite = Placeholder(name);
        // The template goes under the recycler's own object, disabled, so CreateEntry clones it
        // beside itself; its own fields are filled by its own Make.
        if (component is TemplateRecycler recycler)
        {
            recycler.template = ((Component)Make(template, template.Name, made.transform)).gameObject;
            recycler.template.SetActive(false);
        }
        Fill(component);
        return component;
    }

    /// <summary>
    /// Depth first, parent before children; inactive objects are included, so Get and Press reach
    /// components on hidden objects too.
    /// </summary>
    IEnumerable<GameObject> Tree(GameObject root)
    {
        yield return root;
        for (int i = 0; i < root.transform.childCount; i++)
        {
            foreach (var child in Tree(root.transform.GetChild(i).gameObject)) yield return child;
        }
    }

    IEnumerable<Component> All()
    {
        return roots.SelectMany(Tree).SelectMany(o => o.GetComponents());
    }

    public T Get<T>() where T : Component
    {
        return All().OfType<T>().First();
    }

    /// <summary>
    /// Runs frames until no coroutine waits.
    /// </summary>
    public void Run()
    {
        EngineLoop.RunUntilIdle();
    }

    /// <summary>
    /// Calls "Component.Method [number]" on the scene's component of that type, as a button's
    /// onClick does, unless that button is disabled, then runs frames until nothing waits.
    /// </summary>
    public void Press(string line)
    {
        // "BattleActionSelection.ClickSignSide" splits into type and method names; any further
        // words become int arguments, so "Type.Method 1 2" passes two, and a word that is not an
        // integer throws in int.Parse.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var names = words[0].Split('.');
        var target = names.Length == 2 ? All().FirstOrDefault(c => c.GetType().Name == names[0]) : null;
        var arguments = words.Skip(1).Select(word => (object)int.Parse(word)).ToArray();
        // Only public methods, matched on name and parameter count; the first match is called. A
        // line without exactly one dot, or naming no component, ends in the exception below.
        var method = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == names[1] && m.GetParameters().Length == arguments.Length);
        if (method == null) throw new ArgumentException("nothing to call for: " + line);
        // The Button is read from the target's public field named in Buttons; when it is disabled,
        // nothing is called and no frames run.
        if (Buttons.TryGetValue(words[0], out var button) && target.GetType().GetField(button).GetValue(target) is Button { interactable: false })
        {
            Console.WriteLine($"{words[0]}: the button {button} is disabled, nothing happens");
            return;
        }
        // Invoke wraps a thrown exception in TargetInvocationException, so Program prints the
        // inner message; Run then finishes any coroutines the call started.
        method.Invoke(target, arguments);
        Run();
    }

    /// <summary>
    /// Every active object under an enabled canvas, or in the room or battle scene, with its text
    /// and the sprite of each enabled image or sprite renderer.
    /// </summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        // Canvases print before the two scenes; the scenes have no Canvas, so they print whenever
        // they are active.
        foreach (var root in shown)
        {
            if (root.GetComponent<Canvas>() is Canvas canvas && !canvas.enabled) continue;
            Print(root, root.name, screen);
        }
        return screen.ToString();
    }

    static string Tint(Color color)
    {
        // White adds nothing; any other colour is appended with at most two decimals, as " (1,
        // 0.85, 0.2, 1)".
        return color.Equals(Color.white) ? "" : $" ({color.r:0.##}, {color.g:0.##}, {color.b:0.##}, {color.a:0.##})";
    }

    static void Print(GameObject shownObject, string path, StringBuilder screen)
    {
        if (!shownObject.activeSelf) return;
        foreach (var component in shownObject.GetComponents())
        {
            // Disabled text gives "", and an image or renderer with no sprite and a white colour
            // also gives "", both skipped below.
            var value = component switch {
                TextMeshProUGUI text => text.enabled ? text.text : "",
                Image image => image.enabled ? image.sprite?.name + Tint(image.color) : null,
                SpriteRenderer renderer => renderer.enabled ? renderer.sprite?.name + Tint(renderer.color) : null,
                _ => null };
            if (!string.IsNullOrEmpty(value)) screen.AppendLine($"{path}: {value}");
        }
        for (int i = 0; i < shownObject.transform.childCount; i++)
        {
            var child = shownObject.transform.GetChild(i).gameObject;
            Print(child, path + "/" + child.name, screen);
        }
    }
}
