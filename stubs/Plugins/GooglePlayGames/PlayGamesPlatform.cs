// Stand-in for Google Play Games: the platform (made the engine's Social.Active by Activate), its local user
// (signed in unless env GPG_SIGNIN_FAIL is set; id from env GPG_USER, default "local-user") and the saved games.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly PlayGamesClientConfiguration configuration;
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        readonly ISavedGameClient savedGameClient;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
            savedGameClient = new FileSavedGameClient(user);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform(new PlayGamesClientConfiguration(false));
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        // Null unless the configuration enabled saved games.
        public ISavedGameClient SavedGame
        {
            get { return configuration.savedGames ? savedGameClient : null; }
        }

        public bool IsAuthenticated()
        {
            return user.authenticated;
        }
    }

    public class PlayGamesUserProfile
    {
        public string id
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("GPG_USER");
                // The id is read from the environment on every access, unlike the plug-in's fixed
                // account ID. Changing GPG_USER mid-run therefore moves FileSavedGameClient's save
                // folder.
                return string.IsNullOrEmpty(value) ? "local-user" : value;
            }
        }
    }

    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        internal bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GPG_SIGNIN_FAIL"));
            Debug.Log("[GPG] sign-in " + (authenticated ? "of " + id : "failed"));
            callback(authenticated);
        }
    }
}
