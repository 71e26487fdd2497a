/*
 * After the camera renders, draws a yellow line graph of noise.Perlin across the screen. It uses
 * 1000 segments over x from 0 to 1, scrolls with Time.time, and scales the values by outScale
 * around the screen's vertical middle.
 */
using UnityEngine;

public class NoiseFX : MonoBehaviour
{
	public Noise noise;
	public float inScale = 1;
	public float outScale = 1;
	
	public void OnPostRender ()
	{
		GLUtil.UseLineMaterial();
		GL.LoadOrtho ();
		GL.Color (Color.yellow);
		GL.Begin (GL.LINES);
		
		float segmentWidth = 0.001f;
		for(int i = 0; i < 1000; i++) {
			GL.Vertex3(i * segmentWidth, 0.5f + (0.5f * this.outScale * this.noise.Perlin(Time.time + this.inScale * i * segmentWidth)), 0);
			GL.Vertex3((i + 1) * segmentWidth, 0.5f + (0.5f * this.outScale * this.noise.Perlin(Time.time + this.inScale * (i + 1) * segmentWidth)), 0);
		}
		
		GL.End();
	}
}
