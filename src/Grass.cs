/*
 * Empty marker component that EatingState and Ruminant's roaming transition look for.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Grass : MonoBehaviour
{
}
