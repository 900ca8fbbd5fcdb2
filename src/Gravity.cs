/*
 * Sets global physics gravity once at start from the inspector's 2D vector; the conversion to a 3D
 * vector gives z = 0.
 */
using UnityEngine;

public class Gravity : MonoBehaviour
{
    public Vector2 Grav;
    public float range = 10.0f;

    void Start()
    {
        Physics.gravity = Grav;
    }
}
