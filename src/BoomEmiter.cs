/*
 * Component with a public Boom method and an Awake hook; both bodies are empty.
 */
using UnityEngine;

public class BoomEmiter : MonoBehaviour
{       
    protected void Awake()
    {       
    }

    public void Boom()
    {   
    }
}
