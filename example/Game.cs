// Plays Unity's part for the game: connects, opens JoinRoom, runs the player loop, turns typed lines
// into mouse and UI input, and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Game is a static class, so Running, the registered scenes and the input it sets are one set of
/// state for the whole process.
/// </summary>
public static class Game
{
    /// <summary>
    /// Quitting clears Running. That ends both the frame loop in Frames and the read loop in
    /// Program, so a quit button ends the program just as the quit command does.
    /// </summary>
    static Game() => Application.quitting += () => Running = false;

    public static bool Running { get; private set; }

    /// <summary>Connects, with the nickname if one is given, and opens JoinRoom.</summary>
    public static void Start(string nickName = null)
    {
        // Scene names are mapped to their Scenes builders before the first LoadScene. Loading
        // JoinRoom here, or InGame later by name, then builds that scene's objects.
        SceneManager.sceneBuilders["JoinRoom"] = Scenes.JoinRoom;
        SceneManager.sceneBuilders["InGame"] = Scenes.InGame;
        // Disconnecting first leaves any room an earlier Start was in, without callbacks.
        // ConnectUsingSettings then clears the cached settings so they are read again.
        PhotonNetwork.Disconnect();
        PhotonNetwork.ConnectUsingSettings();
        // A missing nickname becomes the empty string, stored both for Photon and in the local
        // options that the game reads.
        PhotonNetwork.NickName = OptionsSingleton.Instance.nickName = nickName ?? "";
        Running = true;
        SceneManager.LoadScene("JoinRoom");
        // Five frames run at once so the new scene is live before the first command is read.
        Frames(5);
    }

    /// <summary>Runs one typed command; each but show, wait and quit then runs the game for 0.1 s.</summary>
    public static void Run(string line)
    {
        // Splitting into at most three words keeps the rest of the line, spaces and all, as the
        // third: "type RoomName my room" gives words[2] "my room". A blank line gives no words, so
        // FirstOrDefault is null and nothing runs.
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // A second word is looked up for every command. For "wait 2" no object is named 2, so
            // target stays null and is not used.
            var target = words.Length > 1 ? Find(words[1]) : null;
            switch (words.FirstOrDefault())
            {
                case null:
                    return;
                case "show":
                    foreach (var shown in Show())
                    {
                        Console.WriteLine(shown);
                    }
                    return;
                case "wait":
                    // Seconds are rounded to whole frames: if a frame lasts 0.02 s, "wait 1.5"
                    // runs 75 frames. Without a number, words[1] throws and the help is printed.
                    Frames((int)Math.Round(Number(words[1]) / Engine.FrameTime));
                    return;
                case "quit":
                    Application.Quit();
                    return;
                // The guard itself adds the player, so this arm only matches, and prints, when
                // that fails. On success the plain join and leave arms below just break to the
                // five frames that follow.
                case "join" when !PhotonNetwork.OtherPlayerEnters(words[1]):
                    Console.WriteLine("No room to enter, or it is full.");
                    return;
                case "leave" when !PhotonNetwork.OtherPlayerLeaves(words[1]):
                    Console.WriteLine("No such player in the room.");
                    return;
                case "join":
                case "leave":
                    break;
                case "press":
                case "release":
                    // With coordinates the pointer moves before the button changes; "release"
                    // alone keeps the pointer where it is.
                    Input.mousePosition = words.Length > 2 ? new Vector3(Number(words[1]), Number(words[2])) : Input.mousePosition;
                    Input.SetMouseButton(words[0] == "press");
                    break;
                case "move":
                    var from = Input.mousePosition;
                    for (var step = 1; step <= 5; step++)
                    {
                        // The pointer covers a fifth of the way per frame: from (0, 0), "move 100
                        // 50" passes (20, 10), (40, 20) and so on to (100, 50). This arm returns
                        // without the extra five frames.
                        Input.mousePosition = from + (new Vector3(Number(words[1]), Number(words[2])) - from) * (step / 5f);
                        Frames(1);
                    }
                    return;
                // The when clause covers all four names, so this arm must stay above their own
                // arms. Without a name, words[1] throws and the help is printed.
                case "click" or "slide" or "toggle" or "type" when target == null:
                    Console.WriteLine("Nothing shown is named " + words[1] + ".");
                    return;
                case "click":
                    Click(target);
                    break;
                case "slide":
                    target.GetComponent<Slider>().value = Number(words[2]);
                    break;
                case "toggle":
                    // Any word but "on", including none given, switches the toggle off or throws
                    // for the missing word.
                    target.GetComponent<Toggle>().isOn = words[2] == "on";
                    break;
                case "type":
                    // Without text the field is cleared.
                    target.GetComponent<TMP_InputField>().text = words.Length > 2 ? words[2] : "";
                    break;
                default:
                    // An unknown command throws so that the help text is printed.
                    throw new FormatException();
            }
            // Every command that breaks out of the switch lets the game run five more frames, 0.1
            // s, so its effects show.
            Frames(5);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            // Reached on an unknown command, a missing word or a number that float.Parse rejects;
            // any other exception leaves Run.
            Console.WriteLine("Commands: show, click NAME, slide NAME VALUE, toggle NAME on|off, type NAME TEXT, press X Y, move X Y, release, wait SECONDS, join NICK, leave NICK, quit.");
        }
    }

    /// <summary>One line per active object that draws something: path, position, and what it shows.</summary>
    public static IEnumerable<string> Show() =>
        from component in UnityEngine.Object.FindObjectsByType<Component>(FindObjectsInactive.Exclude, FindObjectsSortMode.None)
        let shown = Shown(component)
        where shown != null
        select Path(component.transform) + " " + (Vector2)component.transform.position + " " + shown;

    /// <summary>The active object of that name, or whose path ends in it.</summary>
    public static GameObject Find(string name) =>
        UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsInactive.Exclude, FindObjectsSortMode.None)
            .FirstOrDefault(t => Path(t) == name || Path(t).EndsWith("/" + name))?.gameObject;

    /// <summary>
    /// Stops early once Running turns false, so a quit during a long wait ends it at once.
    /// </summary>
    private static void Frames(int count)
    {
        for (var i = 0; i < count && Running; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same in every locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// A Button wins over any IPointerClickHandler on the same object. A non-interactable button is
    /// reported instead of clicked, and an object with neither gets nothing.
    /// </summary>
    private static void Click(GameObject target)
    {
        var button = target.GetComponent<Button>();
        if (button == null)
        {
            target.GetComponent<IPointerClickHandler>()?.OnPointerClick(new PointerEventData());
        }
        else if (button.interactable)
        {
            button.onClick.Invoke();
        }
        else
        {
            Console.WriteLine(target.name + " is not interactable.");
        }
    }

    /// <summary>
    /// Builds the path from the root down, as "Canvas/Setup"; Find matches a name against the whole
    /// path or its last parts.
    /// </summary>
    private static string Path(Transform transform) =>
        transform.parent == null ? transform.name : Path(transform.parent) + "/" + transform.name;

    /// <summary>
    /// The first matching arm wins: any disabled Behaviour yields null before its type is checked,
    /// and components of other kinds yield null too, so Show skips both. The line arm shows the
    /// renderer's second point.
    /// </summary>
    private static string Shown(Component component) => component switch
    {
        Behaviour { enabled: false } => null,
        TMP_InputField input => "input \"" + input.text + "\"",
        TMP_Text text => "text \"" + text.text.Replace("\n", "\\n") + "\" " + ColorName(text.color),
        Text text => "text \"" + text.text.Replace("\n", "\\n") + "\"",
        SpriteRenderer sprite => "sprite " + ColorName(sprite.color),
        ParticleSystem particles => "particles " + ColorName(particles.color),
        LineRenderer line => "line to " + (Vector2)line.positions[1] + " " + ColorName(line.color),
        Slider slider => "slider " + slider.value.ToString(CultureInfo.InvariantCulture),
        Toggle toggle => "toggle " + (toggle.isOn ? "on" : "off"),
        Button button => button.interactable ? "button" : "button, not interactable",
        _ => null,
    };

    /// <summary>The colour material's name, else #RRGGBB.</summary>
    private static string ColorName(Color color) =>
        Scenes.Colors.FirstOrDefault(m => m.color.r == color.r && m.color.g == color.g && m.color.b == color.b)?.name
        ?? $"#{(int)(color.r * 255):X2}{(int)(color.g * 255):X2}{(int)(color.b * 255):X2}";
}
