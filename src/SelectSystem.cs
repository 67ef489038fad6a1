/*
 * Turns mouse input into commands for the local player's planets. Update reads the left button: a
 * drag draws a screen-space box in OnGUI and selects owned planets inside it in world space; a
 * press held still past timeLongClick runs showSatellitePanel, which opens the action panel or the
 * satellite panel; a short click goes to getGameObjectClicked, which picks a source planet and
 * attacks with it when another planet is clicked. The panel buttons act on currentPlanet,
 * targetPlanet and selectedPlanets, and each of them ends in OnClickClose, which clears all
 * selection state. Selection depends on allPlanets, which Start fills through generation or
 * instantiation events.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectSystem : MonoBehaviour
{
    /// <summary>
    /// Screen-space rectangle of the drag box, written by DrawDragBox and read by OnGUI; width and
    /// height can be negative depending on drag direction.
    /// </summary>
    public float boxWidth;
    public float boxHeight;
    public float boxTop;
    public float boxLeft;
    public GUIStyle mouseDragSkin;
    public SpriteRenderer imageSelect;
    /// <summary>
    /// World point where the current press began; it is compared with endWorldSelection to tell a
    /// drag from a still press.
    /// </summary>
    Vector2 startWorldSelection = Vector2.zero;
    /// <summary>
    /// Tint for the drag box and info text, taken from the material in allColors whose name matches
    /// the player's color string; stays black if none matches.
    /// </summary>
    Color color = new Color(0, 0, 0);
    /// <summary>
    /// lastPlanet is the source picked by a first click, currentPlanet the planet under the latest
    /// click, and targetPlanet the planet under the latest long press.
    /// </summary>
    Planet lastPlanet, currentPlanet, targetPlanet;
    public TextMeshPro infoText;
    public Button giftButton;
    public GameObject panel, panelSatellite, waitingForPlayer;
    public TextMeshProUGUI buttonBuySatellites;
    public Button satelliteButton;
    /// <summary>
    /// Population cost of the next satellite, chosen by how many satellites the target already has.
    /// </summary>
    int priceFirstSatellite = 50, priceSecondSatellite = 70, priceThirdSatellite = 90;
    /// <summary>
    /// Both timers grow only while the button is held without moving; passing timeLongClick (0.19
    /// s) counts as a long press.
    /// </summary>
    float timePassed, totalTimePassed, timeLongClick = .19f;
    public Material[] allColors;

    /// <summary>
    /// Follows the pointer while the button is held; both corners return to zero on release.
    /// </summary>
    Vector2 endWorldSelection;
    List<Planet> selectedPlanets;
    /// <summary>
    /// Set on the first frame of a drag so the earlier selection is cleared once per drag; cleared
    /// again on release.
    /// </summary>
    bool clickSelect;
    /// <summary>
    /// Set to 2 on each drag frame and lowered by one in each Update, so a release right after
    /// dragging is not taken as a click.
    /// </summary>
    int dragFrames = 0;



    List<Planet> allPlanets;
    private void Start()
    {
        allPlanets = new List<Planet>();
        selectedPlanets = new List<Planet>();
        // Only the master client generates terrain, so it collects all planets once generation
        // ends; other clients add each planet as it is instantiated.
        if (Photon.Pun.PhotonNetwork.IsMasterClient)
        {
            // Master client generate the terrain
            TerrainGenerator.OnGenerated += OnGenerated;

        }
        else
        {
            // Other clients need the planet to as they get instantiated
            Planet.OnInstantiated += OnInstantiated;
        }


    }

    private void OnGenerated()
    {
        // Replaces the list with every active Planet present when generation completes.
        allPlanets = FindObjectsByType<Planet>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).ToList();
    }

    private void OnInstantiated(Planet planet)
    {
        allPlanets.Add(planet);
    }

    private void OnDestroy()
    {
        // Both handlers are removed whichever one Start added; removing a handler that was never
        // added has no effect.
        TerrainGenerator.OnGenerated -= OnGenerated;
        Planet.OnInstantiated -= OnInstantiated;
    }

    void DrawDragBox()
    {
        // The world start point is projected again each frame, so the box stays anchored to where
        // the drag began in the world.
        boxWidth = Camera.main.WorldToScreenPoint(startWorldSelection).x - Camera.main.WorldToScreenPoint(endWorldSelection).x;
        boxHeight = Camera.main.WorldToScreenPoint(startWorldSelection).y - Camera.main.WorldToScreenPoint(endWorldSelection).y;
        boxLeft = Input.mousePosition.x;
        // GUI rectangles use a top-left origin, so the mouse y is flipped with Screen.height.
        // Example: Screen.height 1080, mouse y 300, start y 500 gives boxHeight 200 and boxTop
        // 1080 - 300 - 200 = 580, the start point's row.
        boxTop = Screen.height - Input.mousePosition.y - boxHeight;
    }

    /// <summary>
    /// The player's color is looked up again on every GUI call, and the box is drawn only while the
    /// two corners differ.
    /// </summary>
    private void OnGUI()
    {
        // Setup GUI color
        foreach (var colorMat in allColors)
        {
            if (colorMat.name == OptionsSingleton.Instance.color)
            {
                color = colorMat.color;
            }
        }

        GUI.color = color;

        // Selection box
        if (startWorldSelection != endWorldSelection)
        {
            GUI.Box(new Rect(boxLeft, boxTop, boxWidth, boxHeight), "", mouseDragSkin);
        }


    }

    void SelectPlanetsInSelection()
    {
        // Each bound is set only when the corners differ on that axis; if they are equal, that
        // axis stays at the range 0 to 0. Example: start (2, 1) and end (-1, 3) give x from -1 to
        // 2 and y from 1 to 3.
        float minX = 0, maxX = 0, minY = 0, maxY = 0;

        if (endWorldSelection.x < startWorldSelection.x)
        {
            minX = endWorldSelection.x;
            maxX = startWorldSelection.x;
        }

        if (startWorldSelection.x < endWorldSelection.x)
        {
            minX = startWorldSelection.x;
            maxX = endWorldSelection.x;
        }

        if (endWorldSelection.y < startWorldSelection.y)
        {
            minY = endWorldSelection.y;
            maxY = startWorldSelection.y;
        }

        if (startWorldSelection.y < endWorldSelection.y)
        {
            minY = startWorldSelection.y;
            maxY = endWorldSelection.y;
        }

        // Planets of the player's color inside the box are added once, thanks to the isSelected
        // check, and those outside are removed, so shrinking the box deselects them; other
        // players' planets are ignored.
        foreach (Planet planet in allPlanets)
        {
            if ((planet.transform.position.x >= minX && planet.transform.position.x <= maxX) &&
                (planet.transform.position.y >= minY && planet.transform.position.y <= maxY))
            {
                if (planet.playerColor == OptionsSingleton.Instance.color)
                {
                    if (!planet.isSelected)
                    {
                        selectedPlanets.Add(planet);
                        planet.SetSelected();
                    }
                }
            }
            else
            {
                if (planet.playerColor == OptionsSingleton.Instance.color)
                {
                    if (planet.isSelected)
                    {
                        selectedPlanets.Remove(planet);
                        planet.SetSelected(false);
                    }
                }
            }
        }
    }

    void Update()
    {
        // The countdown runs before the early return, so it still advances while waiting for
        // players.
        dragFrames--;
        if (dragFrames < 0)
        {
            dragFrames = 0;
        }

        // All input is ignored while the waiting-for-players screen is shown.
        if (waitingForPlayer != null && waitingForPlayer.activeInHierarchy)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            startWorldSelection = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);

            // A zero-length raycast tests only the pressed point; pressing on empty space clears
            // the selection unless a panel is open.
            if (!Physics2D.Raycast(startWorldSelection, Vector2.zero, 0)) // If nothing is touched
            {
                if (!panel.activeInHierarchy && !panelSatellite.activeInHierarchy)
                {
                    ResetPlanets();
                }
            }
        }

        if (Input.GetMouseButton(0))
        {
            endWorldSelection = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);


            // The pointer has moved since the press, so this frame is a drag; returning here skips
            // the long-press and release code.
            if (endWorldSelection != startWorldSelection)
            {

                DrawDragBox();
                SelectPlanetsInSelection();

                // This runs after SelectPlanetsInSelection, so on the first drag frame the newly
                // picked planets are cleared too and are picked again on the next frame.
                if (!clickSelect)
                {
                    ResetPlanets();
                    clickSelect = true;
                }

                dragFrames = 2;
                return;
            }
            else
            {
                timePassed += Time.deltaTime;
                totalTimePassed += Time.deltaTime;

                // After 0.19 s held still, both timers restart and the long-press logic runs, only
                // while the action panel is closed.
                if (timePassed > timeLongClick)
                {
                    timePassed = 0;
                    totalTimePassed = 0;
                    if (!panel.activeInHierarchy)
                    {
                        showSatellitePanel();
                        return;
                    }

                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // A short click restarts the timers so the next press starts counting from zero.
            if (totalTimePassed <= timeLongClick)
            {
                if (!panel.activeInHierarchy)
                {
                    timePassed = 0;
                    totalTimePassed = 0;

                }
            }
            clickSelect = false;
        }

        if (Input.GetMouseButtonUp(0))
        {
            // A release counts as a click when the pointer never moved during the press, or when
            // no drag frame is recent and planets are selected.
            if (dragFrames == 0 || startWorldSelection == endWorldSelection)
            {
                if (selectedPlanets.Count > 0 || startWorldSelection == endWorldSelection)
                {
                    if (!panel.activeInHierarchy && !panelSatellite.activeInHierarchy)
                    {
                        getGameObjectClicked();
                    }
                }
            }
            // Equal corners also hide the box in OnGUI.
            endWorldSelection = Vector2.zero;
            startWorldSelection = Vector2.zero;
        }

    }

    /// <summary>
    /// Closing the panels also clears selection, currentPlanet and lastPlanet, so each command
    /// starts from an empty selection.
    /// </summary>
    public void OnClickClose()
    {
        ResetPlanets();
        panel.SetActive(false);
        panelSatellite.SetActive(false);
    }

    public void OnClickContinuous()
    {
        if (currentPlanet == null && selectedPlanets.Count == 0)
        {
            Debug.LogWarning("CurrentPlanet = null");

        }
        // A single clicked source with no box selection sends continuously toward targetPlanet's
        // position.
        if (currentPlanet != null && selectedPlanets.Count == 0) // Continuous for single planet
        {
            currentPlanet.isContinuous = true;
            currentPlanet.destination = targetPlanet.transform.position;
            newText("Continuous set for 1 planet.");
        }
        // With a box selection, every selected planet other than the target gets continuous mode
        // toward it, and the target's own flag is switched off.
        if (selectedPlanets.Count >= 1) // Continuous for multiple planet
        {
            foreach (var item in selectedPlanets)
            {
                item.isContinuous = false;
                if (item.transform != targetPlanet.transform)
                {
                    item.isContinuous = true;
                    item.destination = targetPlanet.transform.position;
                }
            }
            newText("Continuous set for " + selectedPlanets.Count + " planets.");
        }

        OnClickClose();
    }

    /// <summary>
    /// The panel buttons differ only in what they pass to Attack: 20 here, 100 for OnClickAll, and
    /// 40 with the gift flag for OnClickGift.
    /// </summary>
    public void OnClickNotAll()
    {
        Attack(currentPlanet, targetPlanet, 20f);
        
    }

    public void OnClickAll()
    {
        Attack(currentPlanet, targetPlanet, 100f);
    }



    public void OnClickGift()
    {
        Attack(currentPlanet, targetPlanet, 40, true);
    }


    /// <summary>
    /// With a box selection, each selected planet except the target sends planes and source is not
    /// used; with none, only source sends. A gift passes the target's color to SpawnPlanes, an
    /// attack passes an empty string. Continuous mode is turned off on every selected planet, with
    /// a message counting how many had it, and the panels close.
    /// </summary>
    void Attack(Planet source, Planet target, float perc, bool gift = false)
    {
        int total = 0;
        if (selectedPlanets.Count != 0) //If there is selected planet
        {
            foreach (var item in selectedPlanets)
            {
                if (item.transform != target.transform)
                {
                    if (gift)
                        item.SpawnPlanes(target.transform, perc, target.playerColor);
                    else
                        item.SpawnPlanes(target.transform, perc, "");
                }
                if (item.isContinuous)
                    total++;

                item.isContinuous = false;
            }
            if (total != 0)
                newText("Continuous reset for " + total + " planets.");
        }
        else
        {
            if (gift)
                source.SpawnPlanes(target.transform, perc, target.playerColor);
            else
                source.SpawnPlanes(target.transform, perc, "");
        }


        OnClickClose();
    }


    public void OnClickSpawnSatellite()
    {
        // The branch follows the current satellite count, so purchases cost 50, then 70, then 90;
        // with three satellites or too little population nothing is bought, yet the panel still
        // closes.
        if (targetPlanet.population >= priceFirstSatellite && targetPlanet.allSatellites.Count == 0)
        {
            targetPlanet.SpawnSatelite();
            targetPlanet.removePopulation(priceFirstSatellite);

        }
        else if (targetPlanet.population >= priceSecondSatellite && targetPlanet.allSatellites.Count == 1)
        {
            targetPlanet.SpawnSatelite();
            targetPlanet.removePopulation(priceSecondSatellite);
        }
        else if (targetPlanet.population >= priceThirdSatellite && targetPlanet.allSatellites.Count == 2)
        {
            targetPlanet.SpawnSatelite();
            targetPlanet.removePopulation(priceThirdSatellite);
        }
        OnClickClose();
    }



    /// <summary>
    /// Runs on a long press; returns if nothing is under the pointer, otherwise the hit object's
    /// parent Planet becomes targetPlanet.
    /// </summary>
    void showSatellitePanel()
    {
        Vector2 mousePosition = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
        timePassed = 0;
        RaycastHit2D hitInfo = Physics2D.Raycast(mousePosition, Vector2.zero, 0);

        if (hitInfo) // If something was hit
        {
            if (hitInfo.transform.gameObject.name == "Panel") // If the panel was hit
            {
                panel.SetActive(false);
            }
        }
        else
        {
            return;
        }

        targetPlanet = hitInfo.transform.gameObject.GetComponentInParent<Planet>();
        // Gift is offered only when the target is a player planet.
        giftButton.interactable = targetPlanet.isPlayer;

        // With a source or selection already chosen, a long press on another planet opens the
        // action panel for sending to it, and the satellite panel is not considered.
        if (currentPlanet != null || selectedPlanets.Count >= 1)
        {
            if (targetPlanet != currentPlanet)
            {
                panel.SetActive(true);
                return;
            }
        }
        // Otherwise a planet whose color string contains the player's color opens the satellite
        // panel, with the label and button state set by its satellite count and the next price.
        if (targetPlanet.playerColor.Contains(OptionsSingleton.Instance.color))
        {
            timePassed = 0;
            panelSatellite.SetActive(true);
            if (targetPlanet.allSatellites.Count == 0)
            {
                if (targetPlanet.population < priceFirstSatellite)
                {
                    buttonBuySatellites.text = "Need " + priceFirstSatellite  + " for first satellite";
                    satelliteButton.interactable = false;
                }
                else
                {
                    buttonBuySatellites.text = "Launch the 1st satellite : " + priceFirstSatellite;
                    satelliteButton.interactable = true;

                }
            }
            if (targetPlanet.allSatellites.Count == 1)
            {
                if (targetPlanet.population < priceSecondSatellite)
                {
                    buttonBuySatellites.text = "Need " + priceSecondSatellite + " for second satellite";
                    satelliteButton.interactable = false;
                }
                else
                {
                    buttonBuySatellites.text = "Launch a 2nd satellite : " + priceSecondSatellite;
                    satelliteButton.interactable = true;

                }
            }
            if (targetPlanet.allSatellites.Count == 2)
            {
                if (targetPlanet.population < priceThirdSatellite)
                {
                    buttonBuySatellites.text = "Need " + priceThirdSatellite + " for third satellite";
                    satelliteButton.interactable = false;
                }
                else
                {
                    buttonBuySatellites.text = "Launch a 3rd satellite : " + priceThirdSatellite;
                    satelliteButton.interactable = true;
                }
            }
            // At three satellites only the label changes; satelliteButton.interactable keeps its
            // earlier value.
            if (targetPlanet.allSatellites.Count == 3)
            {
                buttonBuySatellites.text = "Can't launch more satellite";

            }
        }
    }


    /// <summary>
    /// Handles a short click. With no source and no selection, clicking one of the player's planets
    /// makes it lastPlanet, and any other planet clears everything. Clicking lastPlanet again turns
    /// off its continuous mode and clears selection. Clicking another planet sends 60 percent from
    /// lastPlanet, or from the selected planets, via Attack.
    /// </summary>
    void getGameObjectClicked()
    {
        Vector2 mousePosition = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
        RaycastHit2D hitInfo = Physics2D.Raycast(mousePosition, Vector2.zero, 0);
        if (hitInfo) // If hit
        {
            if (hitInfo.transform.gameObject.name == "Panel") // If you hit the panel
            {
                panel.SetActive(false);
            }
            currentPlanet = hitInfo.transform.gameObject.GetComponentInParent<Planet>();


            if (lastPlanet == null && selectedPlanets.Count == 0)
            {
                if (!currentPlanet.playerColor.Contains(OptionsSingleton.Instance.color))
                {
                    ResetPlanets(true);
                }
                else
                {
                    if (currentPlanet.playerColor == OptionsSingleton.Instance.color)
                    {
                        currentPlanet.SetSelected();
                    }
                    lastPlanet = currentPlanet;
                }
            }

            else if (lastPlanet == currentPlanet)
            {

                if (currentPlanet.isContinuous)
                {
                    newText("1 continuous removed");
                }
                currentPlanet.isContinuous = false;
                ResetPlanets();
            }
            else
            {
                Attack(lastPlanet, currentPlanet, 60);
            }
        }

    }



    void ResetPlanets(bool t = false)
    {
        // A new list is assigned, then every planet loses highlight and selection and both click
        // references are cleared.
        selectedPlanets = new List<Planet>();

        try
        {
            foreach (var item in allPlanets)
            {
                if (item.isHighlighted)
                {
                    item.SetHighlighted(false);
                }
                if (item.isSelected)
                {
                    item.SetSelected(false);
                }
            }
        }
        catch (System.Exception)
        {

            throw;
        }
        if (currentPlanet != null)
        {
            currentPlanet = null;
        }
        if (lastPlanet != null)
        {
            lastPlanet = null;
        }

    }

    void newText(string info)
    {
        // The referenced infoText is recolored and relabeled before cloning, so the clone,
        // parented to this object, copies these values and is placed at world (0, -4, 0).
        infoText.color = color;
        infoText.text = info;
        Instantiate(infoText, gameObject.transform).transform.position = new Vector3(0, -4, 0);
    }
}
