// The start: does the engine's part of a running game. It builds the Menu and Level scenes, runs
// frames and takes keys, the mouse and button presses from standard input, one command a line:
// "N [KEY...]", "mouse X Y", "click METHOD [ARG]", "slider V", "show".
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Parsing in the command loop and the number formats in Show then use a '.' decimal point whatever
// the machine's locale; the current thread and threads created later both get the invariant
// culture.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Scenes must be registered before any load, since loading looks the scene name up in the
// registered list.
Scenes.Register();
SceneManager.LoadScene("Menu");
string line;
// The loop ends when a behaviour calls Application.Quit, which sets Engine.quit, or when standard
// input ends and ReadLine gives null.
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    // Empty entries are dropped so extra spaces make no empty words; a blank line yields no words
    // and is skipped.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    // A leading integer runs that many frames, with the remaining words held as keys in each. For
    // "3 space", space is held in all three frames, but GetKeyDown sees it only in the first, and
    // only if it was not held just before, because each frame compares with the keys of the
    // previous one. A bare number holds no keys, so keys from the previous command read as
    // released. Zero or a negative count runs nothing, and a quit stops the remaining frames.
    if (int.TryParse(words[0], out int frames))
        for (int i = 0; i < frames && !Engine.quit; i++)
            Engine.Frame(words[1..]);
    else if (words[0] == "mouse" && words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
        Input.mousePosition = new Vector3(x, y);
    else if (words[0] == "click" && words.Length > 1)
    {
        // A missing argument becomes null, an integer becomes a boxed int and any other word stays
        // a string: "click METHOD 2" passes the int 2, "click METHOD x" passes the string "x".
        object arg = words.Length < 3 ? null : int.TryParse(words[2], out int number) ? number : words[2];
        // Click counts the active objects on which some behaviour has a method of that name, so
        // zero means nothing shown could take the press.
        if (Engine.Click(words[1], arg) == 0)
            Console.WriteLine("no button shown calls " + words[1]);
    }
    else if (words[0] == "slider" && words.Length == 2 && float.TryParse(words[1], out float value)
        && Engine.objects.Select(o => o.GetComponent<Slider>()).FirstOrDefault(s => s != null) is Slider slider)
    {
        // The first object in creation order that has a Slider is used, shown or not, so the
        // options slider is found even while its canvas is hidden; setting the field fires no
        // change event by itself.
        slider.value = value;
        // The new value is passed on by calling SliderVolume, with no argument, on every active
        // behaviour that has it; the receiver count is ignored here.
        Engine.Click("SliderVolume", null);
    }
    else if (words[0] == "show")
        foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
            Console.WriteLine(Show(o));
    else
        Console.WriteLine("unknown command: " + line);
}

// Name, position, angles about y and z, and what the object displays.
static string Show(GameObject o)
{
    Vector3 p = o.transform.position;
    Quaternion q = o.transform.rotation;
    // Each angle comes from one quaternion component and w, which is exact only for a turn about
    // that single axis: 180 degrees about y gives y = 1, w = 0, and Angle returns 2 × 90 = 180.
    // Each extra part is added only when the object has that component, and alpha is printed on
    // the 0 to 255 scale, so the power icons' alpha of 140 shows as 140.
    return $"{o.name} ({Round(p.x)}, {Round(p.y)}, {Round(p.z)}) angle y {Round(Angle(q.y, q.w))} z {Round(Angle(q.z, q.w))}"
        + (o.GetComponent<Text>() is Text text ? " text " + text.text : "")
        + (o.GetComponent<TextMesh>() is TextMesh mesh ? " text " + mesh.text : "")
        + (o.GetComponent<Scrollbar>() is Scrollbar bar ? $" size {bar.size:0.##}" : "")
        + (o.GetComponent<Image>() is Image icon ? $" alpha {icon.color.a * 255:0}" : "")
        + (o.GetComponent<RectTransform>() is RectTransform rect ? $" width {rect.sizeDelta.x:0.##}" : "")
        + (o.GetComponent<Slider>() is Slider slider ? $" value {slider.value:0.##}" : "")
        + (o.GetComponent<AudioSource>() is AudioSource audio ? $" volume {audio.volume:0.##}" : "");
}

// MathF.Round rounds halves to even, so 0.125 becomes 0.12; adding 0f works because -0 + 0 is +0
// in IEEE arithmetic, so -0.001 prints as 0.
static float Round(float value) => MathF.Round(value, 2) + 0f; // no "-0"

static float Angle(float sin, float cos)
{
    // Doubled atan2 lies in (-360, 360] and % keeps the sign; the next line folds it into (-180,
    // 180]. Example: sin 0.707 and cos -0.707 give atan2 135, doubled to 270, returned as -90.
    float degrees = 2 * MathF.Atan2(sin, cos) * Mathf.Rad2Deg % 360;
    return degrees > 180 ? degrees - 360 : degrees <= -180 ? degrees + 360 : degrees;
}

/// <summary>The game's two scenes, built in code as the engine would load them (Menu at build index 0, Level at 1).</summary>
public static class Scenes
{
    /// <summary>
    /// The order of the two calls sets the build indices: Menu is 0 and Level is 1, as used by
    /// Application.LoadLevel and loadedLevel.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("Level", Level);
    }

    /// <summary>
    /// Each new GameObject is appended to Engine.objects, so creation order is also the order in
    /// which behaviours get their messages each frame and in which "show" lists objects.
    /// </summary>
    private static void Menu()
    {
        Make("Main Camera", 0, 0).AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        // Pointer is a separate top-level object; MenuController gets only its transform.
        Make("MenuController", 0, 0).AddComponent<MenuController>().pointer = Make("Pointer", 0, 0).transform;
        // CanvasOption is made first so it can be SliderMusic's parent and be handed to the
        // controller.
        var options = Make("CanvasOption", 0, 0);
        var control = Make("SceneControler", 0, 0).AddComponent<SceneControler>();
        control.canvasMenu = Make("CanvasMenu", 0, 0);
        control.canvasOption = options;
        control.sliderMusic = Make("SliderMusic", 0, -1, parent: options).AddComponent<Slider>();
        control.musicMenu = Make("Music", 0, 0).AddComponent<AudioSource>();
        control.effectAudio = new AudioClip();
        // Hiding the canvas after building it also takes SliderMusic out of activeInHierarchy
        // until something shows the canvas again.
        options.SetActive(false);
    }

    private static void Level()
    {
        // The floor spans x -8 to 60 with its top at y 0 (centre -0.5, height 1); with no trigger
        // and no Rigidbody2D, it is the kind of box bodies land on.
        Box(Make("Floor", 26, -0.5f, "Floor"), 68, 1);
        // The Reset trigger covers x -19 to -9 and y -4 to -2, left of the floor's end and below
        // its top.
        Box(Make("Reset", -14, -3), 10, 2, true).AddComponent<ResetGame>();
        Box(Make("SwordItem", 2.5f, 0.5f, "Sword"), 1, 1, true);
        for (int i = 0; i < 3; i++)
            Box(Make("Power", 4 + 1.5f * i, 0.5f, "Power"), 1, 1, true);
        KunaiPickup(Make("KunaiItem", 9, 0.5f, "KunaiItem"));
        KunaiPickup(Make("KunaiItem", 10.5f, 0.5f, "KunaiItem"));
        // Fire, like the potions, is a solid box without a body, so the physics step also lets
        // bodies land on it.
        Box(Make("Fire", 16, 0.5f, "Fire"), 1, 1);
        Potion(Make("HealthPotion", 36, 0.5f));
        var finishPanel = Make("FinishPanel", 50, 4);
        finishPanel.SetActive(false);
        // The finish panel starts hidden, and Finish gets a reference to it.
        Box(Make("Finish", 50, 1), 1, 2, true).AddComponent<Finish>().finish = finishPanel;

        // The 2 by 2 box with offset (-1, 1) covers x -2 to 0 and y 0 to 2, resting exactly on the
        // floor's top.
        var player = Box(Make("Player", 0, 0, "Player"), 2, 2, false, -1, 1);
        var body = player.AddComponent<Rigidbody2D>();
        body.mass = 0.25f;
        body.drag = 5;
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Animator>();
        // Positions given to Make are world ones, so LifeText sits 2.5 above the player's origin.
        Make("LifeText", 0, 2.5f, parent: player).AddComponent<TextMesh>();
        var sword = Make("Sword", 0.5f, 1, parent: player);
        sword.SetActive(false);
        var kunai = Box(Make("Kunai", 0, 0), 0.5f, 0.2f);
        kunai.AddComponent<Rigidbody2D>().gravityScale = 0;
        kunai.AddComponent<Kunai>();
        // Remove takes the kunai out of Engine.objects, so no frame, physics step or "show"
        // reaches it, yet PlayerControl still holds it in kunaiGO; an Instantiate copy is a new
        // object in play.
        Engine.Remove(kunai);

        var healthBar = Make("HealthBar", -6, 6).AddComponent<Scrollbar>();
        healthBar.gameObject.AddComponent<HealthBar>().scrollBar = healthBar;
        var powers = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            powers[i] = Make("PowerIcon" + (i + 1), -6 + i, 5).AddComponent<Image>();
            // The five icons sit at x -6 to -2 on y 5, each white with alpha 140 of 255.
            powers[i].color = new Color32(255, 255, 255, 140);
        }
        var knifeText = Make("KunaiText", 0, 6).AddComponent<Text>();
        var kunaiLeft = knifeText.gameObject.AddComponent<KunaiLeft>();
        // KunaiLeft's ch is the player, and its tx is the text on its own object.
        kunaiLeft.ch = player;
        kunaiLeft.tx = knifeText;

        // AddComponent calls no method on the new behaviour, so the fields set below are in place
        // before its Start in the next frame.
        var control = player.AddComponent<PlayerControl>();
        control.kunaiGO = kunai;
        control.sword = sword.transform;
        control.healthBar = healthBar;
        (control.power1, control.power2, control.power3, control.power4, control.power5) = (powers[0], powers[1], powers[2], powers[3], powers[4]);

        // The enemy box covers x 27.5 to 28.5 and y 0 to 2, standing on the floor.
        var enemy = Box(Make("Enemy", 28, 0, "Enemy"), 1, 2, false, 0, 1);
        enemy.AddComponent<Rigidbody2D>().drag = 5;
        // The bar is a child 2.5 above the enemy, 100 wide and 10 high.
        var enemyBar = Make("EnemyHealthBar", 28, 2.5f, parent: enemy).AddComponent<RectTransform>();
        enemyBar.sizeDelta = new Vector2(100, 10);
        enemyBar.gameObject.AddComponent<HealthBarEnemy>().healthBar = enemyBar;
        var enemyControl = enemy.AddComponent<EnemyControl>();
        // The enemy's pickup and potion are built at the origin with the same helpers as the
        // placed ones, then removed, leaving templates in its fields.
        enemyControl.kunaiGO = KunaiPickup(Make("KunaiItem", 0, 0, "KunaiItem"));
        enemyControl.healthPotionGO = Potion(Make("HealthPotion", 0, 0));
        Engine.Remove(enemyControl.kunaiGO);
        Engine.Remove(enemyControl.healthPotionGO);

        var camera = Make("Main Camera", 0, 2.5f);
        // This is the only Camera in Level, so Camera.main gives it.
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>().character = player;
        var panelMenu = Make("PanelMenu", 6, 5);
        Make("DropDownMenu", 6, 6).AddComponent<DropDownMenu>().panelMenu = panelMenu;
    }

    private static GameObject Make(string name, float x, float y, string tag = "Untagged", GameObject parent = null)
    {
        // The constructor puts the object in play at once, in the scene loaded now.
        var o = new GameObject(name) { tag = tag };
        // The parent is set before the position, so x and y are converted to local ones:
        // EnemyHealthBar at (28, 2.5) under the enemy at (28, 0) gets local (0, 2.5).
        o.transform.parent = parent?.transform;
        o.transform.position = new Vector3(x, y);
        return o;
    }

    /// <summary>
    /// Returns the object, not the collider, so a call can chain AddComponent; the offset moves the
    /// box from the object's position.
    /// </summary>
    private static GameObject Box(GameObject o, float width, float height, bool trigger = false, float offsetX = 0, float offsetY = 0)
    {
        var box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(offsetX, offsetY);
        box.isTrigger = trigger;
        return o;
    }

    private static GameObject KunaiPickup(GameObject o)
    {
        // Pickups get a 1 by 1 trigger, so touching one sends trigger messages and blocks nothing.
        Box(o, 1, 1, true).AddComponent<KunaiItem>();
        o.AddComponent<KunaiAnimation>();
        return o;
    }

    private static GameObject Potion(GameObject o)
    {
        // Potions get a solid 1 by 1 box; with no Rigidbody2D, the physics step treats it as
        // ground.
        Box(o, 1, 1).AddComponent<HealthPotion>();
        o.AddComponent<HealthPotionAnimation>();
        return o;
    }
}
