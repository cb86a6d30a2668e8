/*
 * Unity component storing a fill flag, child reference, usability type and hint object.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public bool IsFilled;
    public ShapeBlock child;
    public BlockType blockType;
    public GameObject HintBlock;
}

public enum BlockType
{
    Usable,
    NotUsable
}
