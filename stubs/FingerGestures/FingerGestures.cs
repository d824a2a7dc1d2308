// Stand-in for FingerGestures 2.x (global namespace): the input-provider base class and swipe detection.
using UnityEngine;

// Each frame the singleton polls GetPhase/GetPosition for fingers 0..MaxFingers-1; a finger that
// goes down and comes up at least minSwipeDistance pixels away raises OnSwipe with its start position.
public abstract class FingerGestures : MonoBehaviour
{
    public enum FingerPhase
    {
        None,
        Began,
        Moved,
        Stationary,
        Ended
    }

    public enum SwipeDirection
    {
        None,
        Right,
        Left,
        Up,
        Down
    }

    public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);

    public class Finger
    {
        private readonly int index;

        public Finger(int index)
        {
            this.index = index;
        }

        public int Index
        {
            get { return index; }
        }

        // The position seen on the previous frame.
        public Vector2 Position { get; internal set; }

        internal bool Down { get; set; }

        internal Vector2 StartPosition { get; set; }

        internal float StartTime { get; set; }
    }

    public float minSwipeDistance = 20f;

    private Finger[] fingers = new Finger[0];

    public static FingerGestures Instance { get; private set; }

    public static event SwipeEventHandler OnSwipe;

    public abstract int MaxFingers { get; }

    protected abstract FingerPhase GetPhase(Finger finger);

    protected abstract Vector2 GetPosition(Finger finger);

    // Raises OnSwipe as a detected swipe does (for hosts that drive gestures directly).
    public static void Swipe(Vector2 startPos, SwipeDirection direction, float velocity)
    {
        if (OnSwipe != null)
        {
            OnSwipe(startPos, direction, velocity);
        }
    }

    protected virtual void Awake()
    {
        Instance = this;
    }

    protected virtual void Start()
    {
        fingers = new Finger[MaxFingers];
        for (int i = 0; i < fingers.Length; i++)
        {
            fingers[i] = new Finger(i);
        }
    }

    protected virtual void Update()
    {
        foreach (Finger finger in fingers)
        {
            FingerPhase phase = GetPhase(finger);
            Vector2 pos = GetPosition(finger);
            if (phase == FingerPhase.Began)
            {
                finger.Down = true;
                finger.StartPosition = pos;
                finger.StartTime = Time.time;
            }
            else if (phase == FingerPhase.Ended && finger.Down)
            {
                finger.Down = false;
                DetectSwipe(finger, pos);
            }
            finger.Position = pos;
        }
    }

    private void DetectSwipe(Finger finger, Vector2 endPos)
    {
        Vector2 move = endPos - finger.StartPosition;
        float distance = move.magnitude;
        if (distance < minSwipeDistance)
        {
            return;
        }
        SwipeDirection direction;
        if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
        {
            direction = move.x > 0f ? SwipeDirection.Right : SwipeDirection.Left;
        }
        else
        {
            direction = move.y > 0f ? SwipeDirection.Up : SwipeDirection.Down;
        }
        float duration = Mathf.Max(Time.time - finger.StartTime, 0.0001f);
        Swipe(finger.StartPosition, direction, distance / duration);
    }
}
