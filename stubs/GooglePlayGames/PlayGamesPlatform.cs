// Stand-in for the Google Play Games sign-in plug-in: it never signs in, so the player stays a guest.
using System;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated { get { return false; } }
        public string userName { get { return string.Empty; } }
    }

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();

        /// <summary>
        /// Always answers false: there is no sign-in service here.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            callback(false);
        }
    }
}
