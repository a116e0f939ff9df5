/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class Server : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
