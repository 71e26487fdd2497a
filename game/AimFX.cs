/*
 * Draws a three-point aim line from a simulated throw at the gladiator's current charge, called
 * from the gladiator effects' late-update pass.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(LineRenderer))]
public class AimFX : MonoBehaviour
{
	
	private LineRenderer line;
	private Disc.Sim sim;
	
	public virtual void Awake()
	{
		line = (LineRenderer) GetComponent(typeof(LineRenderer));
		sim = new Disc.Sim();
	}
	
	public virtual void AfterLateUpdate( GladiatorFX fx )
	{
		fx.gladiator.SimulateThrow( ref sim, fx.gladiator.Charge );
		
		line.SetVertexCount( 3 );
		line.SetPosition( 0, sim.position );
		
		// Each later point advances the same simulation by 10.
		for ( int i = 1; i < 3; i++ )
		{
			sim.ComputePosition( 10f );
			line.SetPosition( i, sim.position );
		}
	}
	
	public virtual void Main() {}
}
