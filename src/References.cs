/*
 * Serializable holder of scene objects and the list of courses.
 */
using UnityEngine;

[System.Serializable]
public class References
{
    public GameObject testLevel;
    public Camera firstCamera;
    public GameObject testSubject;
    public Course[] courses;
}
