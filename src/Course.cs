/*
 * Serializable pairing of a start object and target object, enabled by default.
 */
using UnityEngine;

[System.Serializable]
public class Course
{
    public GameObject startPosition;
    public GameObject target;
    public bool enabled;

    public Course()
    {
        enabled = true;
    }
}
