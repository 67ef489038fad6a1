/*
 * A clickable channel entry: SetChannel stores the name and shows it in the child text, and a
 * click asks the scene's ChatGui to show that channel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Photon.Chat.Demo
{
    public class ChannelSelector : MonoBehaviour, IPointerClickHandler
    {
        public string Channel;

        public void SetChannel(string channel)
        {
            this.Channel = channel;
            this.GetComponentInChildren<Text>().text = this.Channel;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            FindObjectOfType<ChatGui>().ShowChannel(this.Channel);
        }
    }
}
