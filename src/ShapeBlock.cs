/*
 * A draggable gear piece that sits in a grid Block and turns its wheels while direction is
 * non-zero. Every instance subscribes to the global EasyTouch drag events while enabled and
 * ignores gestures whose picked object is not its own. Starting a drag frees the parent cell and
 * stops the spin; the piece then follows the touch above the board while the nearest cell is
 * highlighted. On drop it either fills that cell or returns to its start, and a filled cell makes
 * LevelCreator re-check gear rotation.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class ShapeBlock : MonoBehaviour {

    public Block Parent;
    Block closestObject;

    /// <summary>
    /// Position before the current drag; the drop compares against it to tell a real move from a
    /// return to the same cell.
    /// </summary>
    Vector3 LastPosition;

    /// <summary>
    /// Spin direction saved at drag start and restored only when the drop is refused.
    /// </summary>
    int lastRotationDir;

    public int direction = 1;
    public int speed = 50;

    public GameObject OneWheel;
    public GameObject[] TwoWheels;


    public ShapeType shapeType;

    void OnEnable()
    {
        SubscribeEvent();
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    void UnsubscribeEvent()
    {
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
    }

    void SubscribeEvent()
    {
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
    }

    /// <summary>
    /// Offset from the touch point to the piece, subtracted while dragging so the piece keeps its
    /// grip point instead of jumping under the finger.
    /// </summary>
    Vector3 deltaPosition;

    void On_DragStart(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
            lastRotationDir = direction;
            // Freeing the cell now lets the piece's own cell count as empty, so dropping it back
            // there succeeds.
            Parent.IsFilled = false;
            Parent.child = null;
            direction = 0;

            LastPosition = transform.position;

            Vector3 position = gesture.GetTouchToWorldPoint(gesture.pickedObject.transform.position);
            deltaPosition = position - transform.position;

            if (GameManager.Instance.LevelNo == 1)
            {
                LevelCreator.Instance.HintPanel.SetActive(false);
            }

            if (SoundManager.This != null)
            {
                SoundManager.This.PlaySound(3);
            }
        }
    }

    void On_Drag(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
            Vector3 position = gesture.GetTouchToWorldPoint(gesture.pickedObject.transform.position);
            Vector3 MovePosition = position - deltaPosition;
            MovePosition = new Vector3(MovePosition.x, 2f, MovePosition.z);

            // Keeps the piece over the board, so an x of 4.0 becomes 3.3. A height of 2 holds it
            // above pieces that rest at 0.5.
            float x = Mathf.Clamp(MovePosition.x, -1.5f, 3.3f);
            float z = Mathf.Clamp(MovePosition.z, -1.8f, 3);
            transform.position = new Vector3(x, 2f, z);

            closestObject = GetClosestObject();
        }
    }

    void On_DragEnd(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
            // An empty nearest cell takes the block at height 0.5. An occupied one sends it back
            // to LastPosition with its old direction.
            if (!closestObject.IsFilled)
            {
                transform.position = new Vector3(closestObject.transform.position.x, 0.5f, closestObject.transform.position.z);
                closestObject.IsFilled = true;
                closestObject.child = this;
                closestObject.HintBlock.SetActive(false);
                Parent = closestObject;
                // Unity compares Vector3 values approximately; a drop back onto the start cell
                // passes false as the second argument and plays sound 5 instead of 4.
                if (LastPosition != transform.position)
                {
                    LevelCreator.Instance.CheckGearRotation(false, true);
                    if (SoundManager.This != null)
                    {
                        SoundManager.This.PlaySound(4);
                    }
                }
                else
                {
                    LevelCreator.Instance.CheckGearRotation(false, false);
                    if (SoundManager.This != null)
                    {
                        SoundManager.This.PlaySound(5);
                    }
                }
            }
            else
            {
                transform.position = new Vector3(LastPosition.x, 0.5f, LastPosition.z);
                direction = lastRotationDir;
                Parent.IsFilled = true;
                Parent.child = this;
                if (SoundManager.This != null)
                {
                    SoundManager.This.PlaySound(5);
                }
            }
        }

        // Runs for every drag end, including drags of other pieces, and records where this piece
        // now sits.
        LastPosition = transform.position;
    }


    Block GetClosestObject()
    {
        foreach (Block block in LevelCreator.Instance.AllBlocks)
        {
            // Seeds the search with the first cell when none is stored; because the test is <=, a
            // later cell in AllBlocks wins a tie.
            if(!closestObject)
            {
                closestObject = block;
            }
            if (Vector3.Distance(transform.position, block.transform.position) <= Vector3.Distance(transform.position, closestObject.transform.position))
            {
                closestObject = block;
            }
            if (closestObject.HintBlock != null)
            {
                closestObject.HintBlock.SetActive(false);
            }
        }

        // The loop turned off the hint of each cell that was nearest during the scan, including
        // the one lit last frame; the final nearest cell is lit again only if it is empty.
        if (closestObject.HintBlock != null && !closestObject.IsFilled)
        {
            closestObject.HintBlock.SetActive(true);
        }

        return closestObject;

    }

    private void Update()
    {
       // Two-wheel pieces turn at double speed in opposite senses: a speed of 50 and a direction
       // of 1 give +100 and -100 degrees per second, and TwoWheels needs two entries when OneWheel
       // is unset.
       if(direction < 0 || direction > 0)
        {
            if (OneWheel != null)
            {
                OneWheel.transform.Rotate(0, 0, direction * speed * Time.deltaTime);
            }
            else
            {
                TwoWheels[0].transform.Rotate(0, 0, direction * speed * Time.deltaTime * 2);
                TwoWheels[1].transform.Rotate(0, 0, -direction * speed * Time.deltaTime * 2);
            }
        }
    }

}

public enum ShapeType
{
    StarterWheel,
    StraightPath,
    DoubleVertical,
    DoubleHorizontal,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
