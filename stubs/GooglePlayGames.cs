// Stand-in for the sign-in plug-in (GooglePlayGames): once activated, sign-in always succeeds and
// the leaderboards are kept in memory; what happens is printed through Engine.Log.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private readonly Dictionary<string, long> _boards = new Dictionary<string, long>();
        private bool _authenticated;

        /// <summary>Makes this the active social platform, so that sign-in can succeed.</summary>
        public static void Activate()
        {
            if (!(Social.Active is PlayGamesPlatform))
                Social.Active = new PlayGamesPlatform();
        }

        public ILocalUser localUser => this;
        public bool authenticated => _authenticated;

        public void Authenticate(Action<bool> callback)
        {
            _authenticated = true;
            Engine.Log("signed in");
            callback(true);
        }

        /// <summary>Keeps the best score on its board; answers false when not signed in.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (_authenticated)
            {
                _boards[board] = Math.Max(score, _boards.GetValueOrDefault(board));
                Engine.Log("score " + score + " reported to " + board);
            }
            callback(_authenticated);
        }

        public void ShowLeaderboardUI()
        {
            Engine.Log("leaderboards: " + string.Join(", ", _boards.Select(b => b.Key + " " + b.Value)));
        }
    }
}
