/*
 * Copies the main texture of the object tagged MainBackground onto this object's material at
 * start.
 */
using UnityEngine;

public class RiggingBackgroudInitializer : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		GameObject mainBackground = GameObject.FindGameObjectWithTag("MainBackground");
		this.renderer.material.mainTexture = mainBackground.renderer.material.mainTexture;
	}	
}
