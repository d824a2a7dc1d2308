/*
 * Drives the static MessageBox queue: on enable it drops boxes that are not important, then starts
 * a loop that processes the queue every 0.2 seconds.
 */
using System.Collections;
using UnityEngine;

public class MessageBoxManager : MonoBehaviour
{
    private void OnEnable()
    {
        MessageBox.CleanQueueFromNotImportant();

        StartCoroutine("PingCoroutine");
    }

    private void OnDisable()
    {
        StopCoroutine("PingCoroutine");
    }

    private IEnumerator PingCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);

            MessageBox.ProcessMessageBoxQueue(); 
        }
    }
}
