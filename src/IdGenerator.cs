/*
 * Draws random ids from a static pool holding 0 to 9999, filled on first use. Drawn ids leave the
 * pool until a caller adds them back.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class IdGenerator : MonoBehaviour
{
    public static System.Collections.Generic.List<int> numberList;

    public static int getRandomId()
    {
        if (numberList == null)
        {
            numberList = new System.Collections.Generic.List<int>();
            for (int i = 0; i < 10000; i++){
                numberList.Add(i);
            }
        }
        int randomIndex = Random.Range(0, numberList.Count - 1);
        int value = numberList[randomIndex];
        numberList.RemoveAt(randomIndex);
        return value;
    }
}
