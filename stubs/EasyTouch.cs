// Stand-in for EasyTouch (HedgehogTeam), the touch-gesture library: the drag events the game
// listens to, raised by a finger drag between two points on the board (world x and z), one frame
// apart. The picked object is the one with an enabled collider under the first point.
using System.Linq;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public GameObject pickedObject;
        internal Vector3 touch;

        /// <summary>
        /// The touch point at the height of the given world position.
        /// </summary>
        public Vector3 GetTouchToWorldPoint(Vector3 position3D)
        {
            return new Vector3(touch.x, position3D.y, touch.z);
        }
    }

    public class EasyTouch
    {
        public delegate void DragStartHandler(Gesture gesture);
        public delegate void DragHandler(Gesture gesture);
        public delegate void DragEndHandler(Gesture gesture);

        public static event DragStartHandler On_DragStart;
        public static event DragHandler On_Drag;
        public static event DragEndHandler On_DragEnd;

        const int Steps = 5;
        const float Reach = 0.6f;

        static EasyTouch()
        {
            Engine.Resetting += () =>
            {
                On_DragStart = null;
                On_Drag = null;
                On_DragEnd = null;
            };
        }

        public static void Drag(Vector3 from, Vector3 to)
        {
            var picked = Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && Flat(c.transform.position, from) < Reach)
                .OrderBy(c => Flat(c.transform.position, from))
                .Select(c => c.gameObject).FirstOrDefault();

            Raise(picked, from, g => On_DragStart?.Invoke(g));
            for (int i = 1; i <= Steps; i++)
            {
                Raise(picked, from + (to - from) * ((float)i / Steps), g => On_Drag?.Invoke(g));
            }
            Raise(picked, to, g => On_DragEnd?.Invoke(g));
        }

        static void Raise(GameObject picked, Vector3 point, System.Action<Gesture> handlers)
        {
            Engine.Guard(() => handlers(new Gesture { pickedObject = picked, touch = point }));
            Engine.Frame();
        }

        static float Flat(Vector3 a, Vector3 b)
        {
            return Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));
        }
    }
}
