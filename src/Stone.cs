using UnityEngine;

/// <summary>
/// An obstacle on the map; its collider is tagged "Stone".
/// </summary>
public class Stone : MonoBehaviour
{
    public void DestroyStone()
    {
        Destroy(gameObject);
    }
}
