// Stand-in for the portal toolkit's leaderboards: answered from the endGame/endLevel scores in portal.json.
// level -1 and null gameMode/scoreType mean any; each entry is a Hashtable, rank 1 = best.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Period = MinigameAPIClasses.LeaderboardTimePeriod;

namespace MinigameAPI
{
	public class LeaderboardService
	{
		internal MinigameAPI api;

		public void getMyHighScores(MinigameAPIClasses.myHighScoresDelegate callback, Period timePeriod) { getMyHighScores(callback, timePeriod, -1, null, null); }
		public void getMyHighScores(MinigameAPIClasses.myHighScoresDelegate callback, Period timePeriod, int level) { getMyHighScores(callback, timePeriod, level, null, null); }
		public void getMyHighScores(MinigameAPIClasses.myHighScoresDelegate callback, Period timePeriod, int level, string gameMode) { getMyHighScores(callback, timePeriod, level, gameMode, null); }
		public void getMyHighScores(MinigameAPIClasses.myHighScoresDelegate callback, Period timePeriod, int level, string gameMode, string scoreType)
		{
			List<Score> ranked = Ranked(timePeriod, level, gameMode, scoreType, true);
			callback(Answer("getMyHighScores", ranked, ranked.Where(s => s.userId == api.userId), timePeriod, 0, level, gameMode, scoreType), "No error");
		}

		public void getTopNHighScores(MinigameAPIClasses.topHighScoresDelegate callback, Period timePeriod, int n) { getTopNHighScores(callback, timePeriod, n, -1, null, null, true); }
		public void getTopNHighScores(MinigameAPIClasses.topHighScoresDelegate callback, Period timePeriod, int n, int level) { getTopNHighScores(callback, timePeriod, n, level, null, null, true); }
		public void getTopNHighScores(MinigameAPIClasses.topHighScoresDelegate callback, Period timePeriod, int n, int level, string gameMode) { getTopNHighScores(callback, timePeriod, n, level, gameMode, null, true); }
		public void getTopNHighScores(MinigameAPIClasses.topHighScoresDelegate callback, Period timePeriod, int n, int level, string gameMode, string scoreType) { getTopNHighScores(callback, timePeriod, n, level, gameMode, scoreType, true); }
		// descendingFlag false ranks the lowest score first (e.g. times).
		public void getTopNHighScores(MinigameAPIClasses.topHighScoresDelegate callback, Period timePeriod, int n, int level, string gameMode, string scoreType, bool descendingFlag)
		{
			List<Score> ranked = Ranked(timePeriod, level, gameMode, scoreType, descendingFlag);
			callback(Answer("getTopNHighScores", ranked, ranked.Take(n), timePeriod, n, level, gameMode, scoreType + " descending=" + descendingFlag), "No error");
		}

		// Friends: the user alone, with the best score.
		public void getFriendsHighScores(MinigameAPIClasses.myFriendsHighScoresDelegate callback, Period timePeriod) { getFriendsHighScores(callback, timePeriod, -1, null, null); }
		public void getFriendsHighScores(MinigameAPIClasses.myFriendsHighScoresDelegate callback, Period timePeriod, int level) { getFriendsHighScores(callback, timePeriod, level, null, null); }
		public void getFriendsHighScores(MinigameAPIClasses.myFriendsHighScoresDelegate callback, Period timePeriod, int level, string gameMode) { getFriendsHighScores(callback, timePeriod, level, gameMode, null); }
		public void getFriendsHighScores(MinigameAPIClasses.myFriendsHighScoresDelegate callback, Period timePeriod, int level, string gameMode, string scoreType)
		{
			List<Score> ranked = Ranked(timePeriod, level, gameMode, scoreType, true);
			callback(Answer("getFriendsHighScores", ranked, ranked.Where(s => s.userId == api.userId).Take(1), timePeriod, 0, level, gameMode, scoreType), "No error");
		}

		// The n ranked scores around the user's best.
		public void getMyNearestHighScores(MinigameAPIClasses.myNearestHighScoresDelegate callback, Period timePeriod, int n) { getMyNearestHighScores(callback, timePeriod, n, -1, null, null); }
		public void getMyNearestHighScores(MinigameAPIClasses.myNearestHighScoresDelegate callback, Period timePeriod, int n, int level) { getMyNearestHighScores(callback, timePeriod, n, level, null, null); }
		public void getMyNearestHighScores(MinigameAPIClasses.myNearestHighScoresDelegate callback, Period timePeriod, int n, int level, string gameMode) { getMyNearestHighScores(callback, timePeriod, n, level, gameMode, null); }
		public void getMyNearestHighScores(MinigameAPIClasses.myNearestHighScoresDelegate callback, Period timePeriod, int n, int level, string gameMode, string scoreType)
		{
			List<Score> ranked = Ranked(timePeriod, level, gameMode, scoreType, true);
			int mine = ranked.FindIndex(s => s.userId == api.userId);
			IEnumerable<Score> near = mine < 0 ? Enumerable.Empty<Score>() : ranked.Skip(Math.Max(0, Math.Min(mine - n / 2, ranked.Count - n))).Take(n);
			callback(Answer("getMyNearestHighScores", ranked, near, timePeriod, n, level, gameMode, scoreType), "No error");
		}

		List<Score> Ranked(Period timePeriod, int level, string gameMode, string scoreType, bool descending)
		{
			DateTime now = DateTime.UtcNow;
			DateTime since = timePeriod == Period.Daily ? now.AddDays(-1) : timePeriod == Period.Weekly ? now.AddDays(-7) : timePeriod == Period.Monthly ? now.AddMonths(-1) : DateTime.MinValue;
			IEnumerable<Score> s = api.file.scores.Where(x => (x.call == "endGame" || x.call == "endLevel") && x.time >= since
				&& (level < 0 || x.level == level) && (gameMode == null || x.gameMode == gameMode) && (scoreType == null || x.scoreType == scoreType));
			return (descending ? s.OrderByDescending(x => x.totalScore) : s.OrderBy(x => x.totalScore)).ToList();
		}

		static ArrayList Answer(string method, List<Score> ranked, IEnumerable<Score> picked, Period timePeriod, int n, int level, string gameMode, string scoreType)
		{
			ArrayList list = new ArrayList();
			foreach (Score s in picked)
			{
				Hashtable h = new Hashtable();
				h["rank"] = ranked.IndexOf(s) + 1;
				h["username"] = s.username;
				h["userId"] = s.userId;
				h["score"] = s.totalScore;
				h["level"] = s.level;
				h["gameMode"] = s.gameMode;
				h["scoreType"] = s.scoreType;
				h["date"] = s.time;
				list.Add(h);
			}
			MinigameAPI.Log(method + " " + timePeriod + (n > 0 ? " n=" + n : "") + " level=" + level + " gameMode=" + gameMode + " scoreType=" + scoreType
				+ " -> " + string.Join(", ", list.Cast<Hashtable>().Select(h => "#" + h["rank"] + " " + h["username"] + " " + h["score"])));
			return list;
		}
	}
}
