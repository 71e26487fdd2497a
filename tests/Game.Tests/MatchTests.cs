using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
	static string V(Vector3 v) { return $"({v.x:F1},{v.y:F1},{v.z:F1})"; }

	// Expert controls: mouse x aims within the throwing field of view, a release throws.
	public static void AimAndThrow(Gladiator me, Gladiator at)
	{
		Vector3 d = at.Position - me.OwnedDisc.transform.position;
		float forward = Mathf.Atan2(me.Forward.z, me.Forward.x) * Mathf.Rad2Deg;
		float u = Mathf.Clamp(Mathf.DeltaAngle(forward, Mathf.Atan2(d.z, d.x) * Mathf.Rad2Deg) / me.aimingFovDegrees, -1, 1);
		Run.Do("mouse " + (int)((1 - u) / 2 * Screen.width) + " 300", "down", "up");
	}

	[Fact]
	public void Debug()
	{
		Run.Start("--editor", "--startInArena", "--opponent=Sentry");
		var err = new System.IO.StreamWriter("/tmp/arena/debug.txt");
		Run.Do("wait 4s");
		for (int i = 0; i < 600 && !MatchMgr.Inst.IsOver; i++)
		{
			Run.Do("wait 0.25s");
			var m = MatchMgr.Inst;
			if (m.Local.gladiator.IsDiscInHand && m.Local.gladiator.Charge > 0.95f) AimAndThrow(m.Local.gladiator, m.Remote.gladiator);
			if (i % 4 == 0)
			foreach (var g in new[] { m.forward.gladiator, m.reverse.gladiator })
				err.WriteLine($"{i} {g.name} pos={V(g.transform.position)} e={g.Energy} charge={g.Charge} inHand={(g.Rig ? g.IsDiscInHand : false)} disc={V(g.OwnedDisc.transform.position)} hits={g.TimesGotHit} throws={g.ThrowCount} grounded={g.IsGrounded} dir={g.direction} score={g.Score}");
		}
		Run.Do("wait 6s", "screen");
		err.Close();
		System.IO.File.WriteAllText("/tmp/arena/out.txt", Run.Output.ToString());
	}
}
