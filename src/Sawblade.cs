/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class Sawblade : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
