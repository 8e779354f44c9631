/*
 * Holds a single GameObject reference, named selected, for other scripts.
 */
using UnityEngine;

public class StarEntity : MonoBehaviour
{
    public GameObject selected;
}
