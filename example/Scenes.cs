// Plays Unity's part in loading assets: builds the prefabs and the two scenes as the Unity project
// would load them (art is blank), with each widget wired to the method that the scene calls.
using System;
using System.Reflection;
using Photon.Chat.Demo;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs are built once in the static constructor; each scene method builds fresh objects on
/// every load, reusing those prefabs.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Six materials; the first five match TerrainGenerator's player colours by name, and Black is
    /// the planets' playerColor. The same array goes to satellites, planets, SelectSystem and
    /// PlayerManager, so colour names agree everywhere, and Game.ColorName matches r, g and b
    /// against it.
    /// </summary>
    public static readonly Material[] Colors =
    {
        new Material { name = "Blue", color = new Color(0.09491812f, 0.5876189f, 0.745283f) },
        new Material { name = "Green", color = new Color(0.1807123f, 0.745283f, 0.08085619f) },
        new Material { name = "Purple", color = new Color(0.974405f, 0.15f, 1f) },
        new Material { name = "Red", color = new Color(0.9056604f, 0.1f, 0.006f) },
        new Material { name = "Yellow", color = new Color(1f, 0.4366033f, 0f) },
        new Material { name = "Black", color = new Color(0.2f, 0.2f, 0.2f) },
    };

    /// <summary>
    /// The explicit static constructor fills these before any Scenes method runs or field is read,
    /// so InGame always finds its prefabs ready.
    /// </summary>
    private static readonly Planet planet;
    private static readonly Meteorite meteorite;
    private static readonly WarningSign warningSign;
    private static readonly TextMeshPro splashText, infoText;
    private static readonly PrefabPlayerListing listing;

    // The prefabs; those that PhotonNetwork instantiates are listed by name, as in Resources.
    static Scenes()
    {
        // Explosion and Dust are particle prefabs that carry AutoDestroy; planes, planets and
        // meteorites are handed them below.
        var explosion = Prefab("Explosion").AddComponent<ParticleSystem>();
        explosion.gameObject.AddComponent<AutoDestroy>();
        var dust = Prefab("Dust").AddComponent<ParticleSystem>();
        dust.gameObject.AddComponent<AutoDestroy>();

        var plane = Prefab("Plane").AddComponent<Plane>();
        // The tags Plane and Planet are set here as a prefab would carry them.
        plane.gameObject.tag = "Plane";
        plane.gameObject.AddComponent<SpriteRenderer>();
        plane.gameObject.AddComponent<CircleCollider2D>().radius = 0.05f;
        plane.gameObject.AddComponent<Rigidbody2D>();
        plane.particle = explosion;

        var satellite = Prefab("Satellite").AddComponent<Satellite>();
        satellite.gameObject.AddComponent<SpriteRenderer>();
        // The line starts disabled, so Game.Shown lists nothing for it until the satellite enables
        // it.
        satellite.gameObject.AddComponent<LineRenderer>().enabled = false;
        // PV is the view on the satellite's own object, and RPC looks for [PunRPC] methods among
        // that object's scripts, so the satellite's RPCs reach it.
        satellite.PV = satellite.gameObject.AddComponent<PhotonView>();
        satellite.colors = Colors;

        planet = Prefab("Planet").AddComponent<Planet>();
        planet.gameObject.tag = "Planet";
        planet.PV = planet.gameObject.AddComponent<PhotonView>();
        planet.circleCollider = planet.gameObject.AddComponent<CircleCollider2D>();
        // The image is a child with its own collider of radius 0.3 on layer 9, and PlanetRenderer
        // links back to the planet through Parent.
        planet.imagePlanet = Sprite("Image", planet.gameObject);
        planet.imagePlanet.layer = 9;
        var planetCollider = planet.imagePlanet.AddComponent<CircleCollider2D>();
        planetCollider.radius = 0.3f;
        planet.colliderCircle = planetCollider;
        planet.imagePlanet.AddComponent<PlanetRenderer>().Parent = planet;
        // Outline, SmallOutline and Reach start inactive, so show and Find skip them until the
        // planet activates them.
        planet.outline = Sprite("Outline", planet.gameObject, false);
        planet.smallOutline = Sprite("SmallOutline", planet.gameObject, false);
        planet.reachSprite = Sprite("Reach", planet.gameObject, false);
        planet.textPopulation = Add<TextMeshPro>("Population", planet.gameObject);
        // The "Nice" label starts hidden, with its text already set.
        planet.nice = Add<TextMeshPro>("Nice", planet.gameObject).gameObject;
        planet.nice.GetComponent<TextMeshPro>().text = "Nice";
        planet.nice.SetActive(false);
        planet.plane = plane;
        planet.particle = explosion;
        planet.satelite = satellite;
        planet.colors = Colors;
        // Black marks a planet that no player owns.
        planet.playerColor = "Black";

        meteorite = Prefab("Meteorite").AddComponent<Meteorite>();
        meteorite.gameObject.AddComponent<SpriteRenderer>();
        meteorite.gameObject.AddComponent<CircleCollider2D>().radius = 0.15f;
        meteorite.gameObject.AddComponent<Rigidbody2D>();
        meteorite.gameObject.AddComponent<PhotonView>();
        meteorite.allSkins = new[] { new Sprite { name = "Skin0" }, new Sprite { name = "Skin1" }, new Sprite { name = "Skin2" } };
        meteorite.text = Add<TextMeshPro>("Population", meteorite.gameObject).gameObject;
        meteorite.bigExplosion = explosion;
        // The big explosion gets the Explosion prefab, bigExplosionn gets Dust.
        meteorite.bigExplosionn = dust;

        warningSign = Prefab("WarningSign").AddComponent<WarningSign>();
        warningSign.gameObject.AddComponent<SpriteRenderer>();
        warningSign.PV = warningSign.gameObject.AddComponent<PhotonView>();
        // AutoDestroy gets the sign itself, whose PV it removes it through.
        warningSign.gameObject.AddComponent<AutoDestroy>().warning = warningSign;

        splashText = Prefab("SplashText").AddComponent<TextMeshPro>();
        infoText = Prefab("InfoText").AddComponent<TextMeshPro>();
        infoText.gameObject.AddComponent<AutoDestroy>();
        listing = Prefab("Listing").AddComponent<PrefabPlayerListing>();
        // The listing's text field is private, so it is set by reflection.
        Inspector(listing, "text", listing.gameObject.AddComponent<TextMeshProUGUI>());

        // Only these four are registered, since PhotonNetwork instantiates them by name. The key
        // is the prefab object's own name, so TerrainGenerator's planetPrefab.name finds "Planet".
        foreach (var prefab in new Component[] { planet, satellite, meteorite, warningSign })
        {
            PhotonNetwork.Prefabs[prefab.name] = prefab.gameObject;
        }
    }

    /// <summary>
    /// Child names here are what commands address, e.g. "click Create", "slide Players 3" or "type
    /// RoomName x".
    /// </summary>
    public static void JoinRoom()
    {
        Add<Camera>("Main Camera");
        var canvas = Child("Canvas", null);
        var setup = Add<UIManager>("Setup", canvas);
        setup.roomName = Add<TMP_InputField>("RoomName", canvas);
        setup.roomName.onValueChanged.AddListener(_ => setup.OnRoomNameChanged());
        // Ranges and defaults: Players 2 to 5 at 2, Planets 10 to 30 at 20, TargetPlanets 0 to 5
        // at 2, Population 50 to 200 at 100. Each label's text is written to match its slider's
        // starting value.
        setup.players = Slider("Players", canvas, 2, 5, 2, setup);
        setup.textPlayers = Label("PlayersText", canvas, "Players : 2");
        setup.planets = Slider("Planets", canvas, 10, 30, 20, setup);
        setup.textPlanets = Label("PlanetsText", canvas, "Planets : 20");
        setup.specialPlanets = Slider("TargetPlanets", canvas, 0, 5, 2, setup);
        setup.textSpecialPlanets = Label("TargetPlanetsText", canvas, "Target planets : 2");
        setup.population = Slider("Population", canvas, 50, 200, 100, setup);
        setup.textPopulation = Label("PopulationText", canvas, "Population : 100 %");
        setup.events = Add<Toggle>("Events", canvas);
        // isOn is set before the listener is added, so building the scene does not call
        // ValueChangedSlider.
        setup.events.isOn = true;
        setup.events.onValueChanged.AddListener(_ => setup.ValueChangedSlider());

        var create = Add<CreateRoom>("Create", canvas);
        // The Button sits on the same object as CreateRoom, so "click Create" calls
        // OnClick_CreatePhotonRoom.
        Button(create.gameObject, create.OnClick_CreatePhotonRoom);
        var quit = Add<QuitApp>("Quit", canvas);
        Button(quit.gameObject, quit.OnClick);

        var chat = Add<ChatGui>("Chat", canvas);
        chat.channelText = Add<Text>("Channel", chat.gameObject);
        foreach (var channel in new[] { "general", "help" })
        {
            // Each channel selector is named after its channel and gets a Label child before
            // SetChannel runs.
            var selector = Add<ChannelSelector>(channel, chat.gameObject);
            Add<Text>("Label", selector.gameObject);
            selector.SetChannel(channel);
        }
        var appIdChecker = Add<ChatAppIdCheckerUI>("AppIdCheck", chat.gameObject);
        appIdChecker.Description = Add<Text>("Description", appIdChecker.gameObject);

        var feedback = Add<WarningPrefab>("Feedback", canvas);
        feedback.text = Label("Smiley", feedback.gameObject, "");
        // Good and Bad are button children of Feedback, so "click Good" calls setGood.
        Button(Child("Good", feedback.gameObject), feedback.setGood);
        Button(Child("Bad", feedback.gameObject), feedback.setBad);
        var playerName = Add<PlayerName>("PlayerName", canvas);
        playerName.text = Label("Name", playerName.gameObject, "");
        // The nickname was stored in Game.Start before this scene loads, so the name shows at
        // once.
        playerName.SetInfo(PhotonNetwork.NickName);
    }

    public static void InGame()
    {
        // ShakeCamera sits on the main camera, where ShakeCamera.ShakeOnce finds it.
        Add<Camera>("Main Camera").gameObject.AddComponent<ShakeCamera>();
        Add<TerrainGenerator>("TerrainGenerator").planetPrefab = planet;
        var canvas = Child("Canvas", null);
        var waiting = Add<WaitingPlayers>("WaitingPanel", canvas);
        Label("Text", waiting.gameObject, "Waiting for players...");

        var select = Add<SelectSystem>("SelectSystem");
        select.waitingForPlayer = waiting.gameObject;
        // AttackPanel and SatellitePanel start inactive, so their buttons are neither shown nor
        // findable until SelectSystem activates the panels.
        select.panel = Child("AttackPanel", canvas, false);
        select.giftButton = Button(Child("Gift", select.panel), select.OnClickGift);
        Button(Child("All", select.panel), select.OnClickAll);
        Button(Child("NotAll", select.panel), select.OnClickNotAll);
        Button(Child("Continuous", select.panel), select.OnClickContinuous);
        Button(Child("Close", select.panel), select.OnClickClose);
        select.panelSatellite = Child("SatellitePanel", canvas, false);
        select.satelliteButton = Button(Child("Buy", select.panelSatellite), select.OnClickSpawnSatellite);
        // The Price label is a child of the Buy button.
        select.buttonBuySatellites = Label("Price", select.satelliteButton.gameObject, "");
        Button(Child("Close", select.panelSatellite), select.OnClickClose);
        select.infoText = infoText;
        select.allColors = Colors;
        select.mouseDragSkin = new GUIStyle();

        var swarmManager = Add<SwarmManager>("SwarmManager");
        swarmManager.swarm = Add<Swarm>("Swarm");
        // (-15, 9) lies outside TerrainGenerator's planet area, x -6.08 to 5.6 and y -2.25 to
        // 2.57.
        swarmManager.swarm.transform.position = new Vector3(-15, 9);
        swarmManager.mete = meteorite;
        swarmManager.PV = swarmManager.gameObject.AddComponent<PhotonView>();
        swarmManager.warningSign = warningSign.gameObject;

        var playerManager = Add<PlayerManager>("PlayerManager");
        playerManager.splashText = splashText.gameObject;
        playerManager.colors = Colors;
        var playerListing = Add<PlayerListing>("PlayerListing", canvas);
        playerListing.listingPrefab = listing;
        // content is private, so it is set by reflection to the Content child's transform.
        Inspector(playerListing, "content", Child("Content", playerListing.gameObject).transform);
        playerListing.playerListingGame = waiting;
        var quit = Add<QuitGame>("Quit", canvas);
        Button(quit.gameObject, quit.OnClick_JoinScene);
    }

    private static GameObject Prefab(string name) => new GameObject(name) { asset = true };

    /// <summary>
    /// A null parent leaves the object at the root; inactive children stay out of show and Find.
    /// </summary>
    private static GameObject Child(string name, GameObject parent, bool active = true)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent?.transform);
        child.SetActive(active);
        return child;
    }

    private static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Child(name, parent).AddComponent<T>();

    private static GameObject Sprite(string name, GameObject parent, bool active = true)
    {
        var sprite = Child(name, parent, active);
        sprite.AddComponent<SpriteRenderer>();
        return sprite;
    }

    private static TextMeshProUGUI Label(string name, GameObject parent, string text)
    {
        var label = Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The value is set before the listener is attached, so building the slider does not call
    /// ValueChangedSlider.
    /// </summary>
    private static Slider Slider(string name, GameObject parent, float min, float max, float value, UIManager setup)
    {
        var slider = Add<Slider>(name, parent);
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        slider.onValueChanged.AddListener(_ => setup.ValueChangedSlider());
        return slider;
    }

    /// <summary>
    /// The button goes on the given object itself, and each click runs the given action.
    /// </summary>
    private static Button Button(GameObject gameObject, Action onClick)
    {
        var button = gameObject.AddComponent<Button>();
        button.onClick.AddListener(_ => onClick());
        return button;
    }

    // Sets a private [SerializeField] field, as the inspector does.
    private static void Inspector(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
