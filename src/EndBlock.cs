using UnityEngine;

/// <summary>
/// The wheel beside cell (1,2) that the sweep turns; a positive direction wins the level and a
/// negative one loses it.
/// </summary>
public class EndBlock : MonoBehaviour
{
    public int direction;
}
