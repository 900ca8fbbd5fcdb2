/*
 * When the component starts, runs a coroutine that prints Time.time four times with a one-second
 * wait between prints.
 */
using UnityEngine;
using System.Collections;

public class IAPHandler : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Example());
    }

    IEnumerator Example()
    {
        print(Time.time);
        yield return new WaitForSeconds(1);
        print(Time.time);
        yield return new WaitForSeconds(1);
        print(Time.time);
        yield return new WaitForSeconds(1);
        print(Time.time);
    }
}
