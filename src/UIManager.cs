/*
 * Binds the party setup menu to PartyGeneratorSingleton. On start it fills the room name from the
 * player's nickname and resets the settings to defaults. The slider and text handlers then copy
 * each control's value into the singleton and update its label.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public Slider players;
    public Slider planets;
    public Slider specialPlanets;
    public Slider population;
    public Toggle events;

    public TextMeshProUGUI textPlayers;
    public TextMeshProUGUI textPlanets;
    public TextMeshProUGUI textSpecialPlanets;
    public TextMeshProUGUI textPopulation;

    public TMP_InputField roomName;

    private void Start() {
        PartyGeneratorSingleton.Instance.roomName = OptionsSingleton.Instance.nickName;

        roomName.SetTextWithoutNotify(OptionsSingleton.Instance.nickName);
        
        // These defaults are written only to the singleton and leave the slider positions
        // unchanged, so the sliders may not match these values until one of them moves.
        PartyGeneratorSingleton.Instance.numberOfPlayers = 2;
        PartyGeneratorSingleton.Instance.numberOfPlanets = 20;
        PartyGeneratorSingleton.Instance.numberOfSpecialPlanets = 2;
        PartyGeneratorSingleton.Instance.population = 100;
        PartyGeneratorSingleton.Instance.events = true;
    }

    public void OnRoomNameChanged() {
        // An empty field keeps the previous room name, so this handler never clears the name later
        // used to create the room.
        if (!string.IsNullOrEmpty(roomName.text))
        {
            PartyGeneratorSingleton.Instance.roomName = roomName.text;
        }
    }

    /// <summary>
    /// Rereads all four sliders and the events toggle, not only the control that changed.
    /// </summary>
    public void ValueChangedSlider(){
        int players = (int) this.players.value;
        textPlayers.text = "Players : " + players;
        PartyGeneratorSingleton.Instance.numberOfPlayers = players;

        int planets = (int) this.planets.value;
        textPlanets.text = "Planets : " + planets;
        PartyGeneratorSingleton.Instance.numberOfPlanets = planets;

        int specialPlanets = (int) this.specialPlanets.value;
        textSpecialPlanets.text = "Target planets : " + specialPlanets;
        PartyGeneratorSingleton.Instance.numberOfSpecialPlanets = specialPlanets;

        int population = (int) this.population.value;
        textPopulation.text = "Population : " + population + " %";
        PartyGeneratorSingleton.Instance.population = population;

        PartyGeneratorSingleton.Instance.events = this.events.isOn;
    }
}
