/*
 * Forwards each captured power-up to the HUD along with the Gladiator at this object's root,
 * finding both on first use.
 */
using UnityEngine;

[System.Serializable]
public class HudListener : MonoBehaviour
{
	private Gladiator gladiator;
	private HudUI hud;
	public virtual void OnPowerUpCapture(PowerUp p)
	{
		if (hud == null)
		{
			hud = (HudUI)FindObjectOfType(typeof(HudUI));
			gladiator = (Gladiator)transform.root.GetComponent(typeof(Gladiator));
		}
		if (hud)
		{ 
			hud.OnPowerUp(gladiator, p.type);
		}
	}
}
