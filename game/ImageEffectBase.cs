using UnityEngine;

[AddComponentMenu("")]
[RequireComponent (typeof(Camera))]
public class ImageEffectBase : MonoBehaviour
{
	/// Provides a shader property that is set in the inspector
	/// and a material instantiated from the shader
	public Shader shader;
	private Material m_Material;
	
	/// <summary>
	/// Disabling stops OnRenderImage, so subclasses never build a material from an unusable shader.
	/// </summary>
	protected void Start ()
	{	
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
		
		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!shader || !shader.isSupported)
			enabled = false;
	}
	
	protected Material material
	{
		get
		{
			// Created on first use and again after OnDisable destroys it.
			if (m_Material == null)
			{
				m_Material = new Material(shader);
				// Kept out of the scene and saved assets, so OnDisable must destroy it.
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}
	
	protected void OnDisable()
	{
		if (m_Material)
			DestroyImmediate(m_Material);
	}	
}
