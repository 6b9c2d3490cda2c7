/*
 * Holds a block type number and a layer name as plain public fields, with no behaviour of its own.
 */
using UnityEngine;

public class LayeredObjectInfo : MonoBehaviour
{
    public int formarBlockType;
    public string formarLayer;

}
