/*
 * Ties an option's highlight arrow to its index in the menu.
 */
using UnityEngine;

public class SimpleModNode : MonoBehaviour
{
    public GameObject Arrow;
    public int Index;
}
