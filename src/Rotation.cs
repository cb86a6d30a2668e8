/*
 * Spins the object every frame about one local axis chosen by rotationAxis, at direction times
 * speed degrees per second; for example, a direction of -1 and a speed of 50 turn it 50 degrees
 * per second the other way, and a direction of 0 stops it.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
    public RotationAxis rotationAxis;
    public int direction = 1;
    public int speed = 50;
    
    void Update()
    {
        if (rotationAxis == RotationAxis.Xaxis)
        {
            transform.Rotate(direction * speed * Time.deltaTime, 0, 0);
        }
        else if (rotationAxis == RotationAxis.Yaxis)
        {
            transform.Rotate(0 , direction * speed * Time.deltaTime, 0);
        }
        else if (rotationAxis == RotationAxis.Zaxis)
        {
            transform.Rotate(0, 0 , direction * speed * Time.deltaTime);
        }
    }
}

public enum RotationAxis
{
    Xaxis,
    Yaxis,
    Zaxis
}
