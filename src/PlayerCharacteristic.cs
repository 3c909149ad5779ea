/*
 * Holds one public flag, IsBlock, with no behaviour of its own.
 */
using UnityEngine;

public class PlayerCharacteristic : MonoBehaviour
{
    public bool IsBlock;
}
