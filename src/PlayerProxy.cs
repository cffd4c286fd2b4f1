/*
 * Lets other components fetch a GameObject's Player through GetComponent.
 */
using UnityEngine;

public class PlayerProxy : MonoBehaviour
{
    public Player Player;
}
