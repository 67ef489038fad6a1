using UnityEngine;

/// <summary>
/// Sits on the main camera. ShakeOnce moves it at random around its place for a while, then puts it back.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    private Vector3 origin;
    private float magnitude;
    private float timeLeft;

    public static void ShakeOnce(float magnitude, float duration)
    {
        var shake = FindObjectOfType<ShakeCamera>();
        if (shake == null || duration <= 0)
        {
            return;
        }

        if (shake.timeLeft <= 0)
        {
            shake.origin = shake.transform.position;
        }

        shake.magnitude = magnitude;
        shake.timeLeft = duration;
    }

    private void Update()
    {
        if (timeLeft <= 0)
        {
            return;
        }

        timeLeft -= Time.deltaTime;
        transform.position = timeLeft > 0 ? origin + (Vector3)(Random.insideUnitCircle * magnitude) : origin;
    }
}
