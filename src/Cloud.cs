/*
 * Moves this UIButton object rightward across the ray camera's orthographic view at a fixed speed,
 * then parks it past the right edge for a random pause and restarts it from the left edge at a
 * random height. Update drives Move every frame, and Move switches between a moving state and a
 * waiting state that is timed from pressTime.
 */
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class Cloud : MonoBehaviour
{

    private const float cloud_z = 660;
    private const float maxTimeRange = 10f;
    private const float speed = 30f;
    private float screenWidth;
    private float screenHeight;
    private float pixelScale;
    private UIButton btn;
    private float pressTime;
    private bool wait = true;
    private float timeWait = 1f;

    // Use this for initialization
    void Start()
    {
        wait = true;
        timeWait = Random.Range(1f, 20f);
        // World units per screen pixel: orthographicSize is half the view height, so with size 384
        // and a 768-pixel screen the scale is 1.
        pixelScale = UIManager.instance.rayCamera.orthographicSize / Screen.height * 2;
        screenWidth = Screen.width * pixelScale;
        screenHeight = UIManager.instance.rayCamera.orthographicSize * 2;
        btn = gameObject.GetComponent<UIButton>();
        // The offset of half the button width beyond the half view width is mirrored by the
        // right-edge test in Move.
        transform.position = new Vector3(-(screenWidth + btn.width) / 2, Random.Range(-(screenHeight / 2), screenHeight / 2), cloud_z);
    }

    void Move(float dt)
    {
        if (!wait)
        {
            if (transform.position.x >= (screenWidth + btn.width) / 2)
            {
                if (btn != null)
                {
                    timeWait = Random.Range(1f, maxTimeRange);
                    wait = true;
                    // Marks when the pause began. Before the first pass pressTime is 0, so the
                    // first pause counts from game start.
                    pressTime = Time.time;
                }
            }
            else
                transform.Translate(dt * speed, 0, 0);
        }
        else
        {
            if ((Time.time - pressTime) >= timeWait)
            {
                transform.position = new Vector3(-(screenWidth + btn.width) / 2, Random.Range(-(screenHeight / 2), screenHeight / 2), cloud_z);
                wait = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        Move(Time.deltaTime);
    }
}
