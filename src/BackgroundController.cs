/*
 * Tags its object Background, then darkens its material to a fixed grey on Dim and tweens it back
 * to white over 0.2 s on Brighten.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
public class BackgroundController : MonoBehaviour
{
	private static readonly Color dimColor = new Color(0.3f,0.3f,0.3f,1f);
	
	private void Awake()
	{
		this.transform.tag = "Background";
	}
	
	public void Dim()
	{
		this.renderer.material.color = BackgroundController.dimColor;
	}
	
	public void Brighten()
	{
		iTween.ColorTo(this.gameObject, Color.white, 0.2f);
	}
}
