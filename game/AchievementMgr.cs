/*
 * Tracks what happens during a match and keeps a lasting de-rez count and tournament flags,
 * sending named metagame events through CyteraMgr. AchievementWatch must run at match start: it
 * binds the local and remote gladiators and resets the clock. While watching, Update advances that
 * clock and checks score and stun thresholds. At match end, CheckAchievements checks the win or
 * loss conditions and stops watching. ToMask and FromMask move the tournament flags and de-rez
 * total in and out of the save data built by DDGame.
 */
using UnityEngine;

public class AchievementMgr : MonoBehaviour
{
	public const string JsonKey = "am";

	/// <summary>
	/// The de-rez count is packed into bits 2..31 of the save mask, next to the two tournament flags
	/// in bits 0 and 1.
	/// </summary>
	const int totalDerezPackStartIndex = 2;
	const int totalDerezPackEndIndex = 31;

	const int tournamentWonBit = 0;
	const int tournamentWonAsBGBit = 1;

	/// <summary>
	/// Set by AchievementWatch and cleared by CheckAchievements; Update returns at once while it is
	/// false.
	/// </summary>
	bool mAchievementWatch;
	bool mWonTournament;
	bool mWonTournamentAsBG;

	/// <summary>
	/// mSuperStunner is reset by every AchievementWatch, so it can fire once per match; mMegaScore
	/// is never reset here, so MegaScore fires at most once for the life of this instance.
	/// </summary>
	bool mSuperStunner;
	bool mMegaScore;

	int mTotalDerez;

	float mMatchClock;
	/// <summary>
	/// Match clock value 60 seconds after the start; a won match that ends before it earns
	/// QuickDerez.
	/// </summary>
	float mFastDerezDeadline;
	float mGameStartTime;

	/// <summary>
	/// Bound in AchievementWatch; CheckAchievements dereferences them, so it needs an earlier
	/// AchievementWatch call.
	/// </summary>
	Gladiator player;
	Gladiator opponent;

	public static AchievementMgr Inst
	{
		get
		{
			return cInst;
		}
	}
	public int ToMask
	{
		get
		{
			BitMask32 mask = BitMask32.Empty;
			mask.SetBit (tournamentWonBit, mWonTournament);
			mask.SetBit (tournamentWonAsBGBit, mWonTournamentAsBG);
			mask.Pack (totalDerezPackStartIndex, totalDerezPackEndIndex, mTotalDerez);
			return mask.mask;
		}
	}
	public bool WonTournament
	{
		get
		{
			return mWonTournament || mWonTournamentAsBG;
		}
	}
	/// <summary>
	/// The start time and mMatchClock are both set to Time.time when watching starts, and only
	/// mMatchClock advances after that, so this is the seconds spent in the watched match.
	/// </summary>
	public float GameTime
	{
		get
		{
			return mMatchClock - mGameStartTime;
		}
	}
	public void AchievementWatch()
	{
		mAchievementWatch = true;

		player = MatchMgr.Inst.Local.gladiator;
		opponent = MatchMgr.Inst.Remote.gladiator;

		player.ResetAchievementWatchers ();
		opponent.ResetAchievementWatchers ();

		mSuperStunner = false;
		mMatchClock = mGameStartTime = Time.time;
		mFastDerezDeadline = mMatchClock + 60f;
	}
	public void FromMask(int mask)
	{
		BitMask32 gamePacked;
		gamePacked.mask = mask;
		mWonTournament = gamePacked.GetBit (tournamentWonBit);
		mWonTournamentAsBG = gamePacked.GetBit (tournamentWonAsBGBit);
		mTotalDerez = gamePacked.Unpack (totalDerezPackStartIndex, totalDerezPackEndIndex);
	}

	public void CheckAchievements(bool wonMatch)
	{
		// Winner achievements:
		if (wonMatch)
		{
			// Only multiplayer wins add to the lasting de-rez total.
			if (DDGame.Inst.IsMultiPlayer)
				OpponentDerezzed ();

			if (player.NoHitter)
				CyteraMgr.Inst.MetagameEvent ("Master");

			if (!opponent.GotAnyPowerUps && player.PowerUpsCollected >= 5)
				CyteraMgr.Inst.MetagameEvent ("PowerUpHog");

			if (mMatchClock < mFastDerezDeadline)
				CyteraMgr.Inst.MetagameEvent ("QuickDerez");

			if (!player.GotAnyPowerUps)
				CyteraMgr.Inst.MetagameEvent ("NoPowerUps");

			if (!player.EverJumped)
				CyteraMgr.Inst.MetagameEvent ("NoJump");

			// Beating Rinzler counts as winning the tournament, and playing as BlackGuard sets a
			// separate flag instead. Each flag fires its event only when it first turns true, and
			// both are saved through ToMask.
			if (DDGame.Inst.RemoteActor == DDGame.Actor.Rinzler)
			{
				if (DDGame.Inst.CustomizedActor == DDGame.Actor.BlackGuard)
				{
					if (!mWonTournamentAsBG)
					{
						mWonTournamentAsBG = true;
						CyteraMgr.Inst.MetagameEvent ("TournamentWinnerAsBG");
					}
				}
				else if (!mWonTournament)
				{
					mWonTournament = true;
					CyteraMgr.Inst.MetagameEvent ("TournamentWinner");
				}
			}

			if (player.JumpCount >= 50)
			{
				CyteraMgr.Inst.MetagameEvent ("AirJordan");
			}

			if (player.InUsePowerUp == PowerUp.Type.SuperShot)
			{
				CyteraMgr.Inst.MetagameEvent ("DeadlyShot");
			}

			if (player.Energy < 0.2f)
			{
				CyteraMgr.Inst.MetagameEvent ("CloseMatch");
			}

			if (player.TimesRicochet >= 2)
			{
				CyteraMgr.Inst.MetagameEvent ("Ricochet");
			}

			if (player.ThrowCount < 6)
			{
				CyteraMgr.Inst.MetagameEvent ("PowerPlayer");
			}

			if(MatchMgr.Inst.Accuracy >= 50)
			{
				CyteraMgr.Inst.MetagameEvent ("EagleEye");
			}

			if(!opponent.IsGrounded)
			{
				CyteraMgr.Inst.MetagameEvent ("AerialDerez");
			}

			if(player.TimesGotHit >= 15)
			{
				CyteraMgr.Inst.MetagameEvent ("Invincible");
			}
		}

		// Loser achievements:
		else
		{
			if (opponent.NoHitter)
				CyteraMgr.Inst.MetagameEvent ("NotWorthy");
		}

		// This check sits outside both branches, so ShieldsUp can also be earned on a loss.
		if(player.TimesDeflectedDisc >= 20)
		{
			CyteraMgr.Inst.MetagameEvent ("ShieldsUp");
		}

		// Stops Update from advancing the clock or checking thresholds until the next
		// AchievementWatch.
		mAchievementWatch = false;
	}

	public void OpponentDerezzed()
	{
		// Each de-rez is saved at once through DDGame.Save, which writes this total via ToMask.
		mTotalDerez++;
		DDGame.Inst.Save ();

		string metaGameName = string.Empty;
		// Only exact milestone counts name an event; every other count returns before
		// MetagameEvent. For example, going from 24 to 25 fires the 25 milestone, while reaching
		// 26 fires nothing.
		switch(mTotalDerez)
		{
			case 5:	metaGameName = "5 opponents de-rezzed";	break;
			case 10: metaGameName = "10 opponents de-rezzed"; break;
			case 25: metaGameName = "25 opponents de-rezzed"; break;
			case 50: metaGameName = "50 opponents de-rezzed"; break;
			case 100: metaGameName = "100 opponents de-rezzed"; break;
			case 250: metaGameName = "250 opponents de-rezzed"; break;
			case 500: metaGameName = "500 opponents de-rezzed"; break;
			case 1000: metaGameName = "1000 opponents de-rezzed"; break;
			default:
				return;
		}
		CyteraMgr.Inst.MetagameEvent (metaGameName);
	}

	void OnEnable()
	{
		// Inst returns null until some instance has been enabled.
		cInst = this;
	}

	void Awake()
	{
		MonoBehaviour.DontDestroyOnLoad (this);
	}

	void Update()
	{
		if (!mAchievementWatch)
			return;

		// The clock advances only while watching, so GameTime measures the watched match alone.
		mMatchClock += Time.deltaTime;

		if (MatchMgr.Inst.Local.gladiator.Score > 5000000 && !mMegaScore)
		{
			mMegaScore = true;
			CyteraMgr.Inst.MetagameEvent ("MegaScore");
		}

		// The check is "more than 3", so the remote gladiator's fourth stun triggers it.
		if (MatchMgr.Inst.Remote.gladiator.TimesGotStunned > 3 && !mSuperStunner)
		{
			mSuperStunner = true;
			CyteraMgr.Inst.MetagameEvent ("SuperStunner");
		}
	}

	static AchievementMgr cInst;
}
