using UnityEngine;

public class QuitApp : MonoBehaviour
{
    public void OnClick()
    {
        #if UNITY_STANDALONE
        Application.Quit();
        #endif
    }
}
