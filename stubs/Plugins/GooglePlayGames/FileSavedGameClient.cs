// Stand-in for Google Play Games saved games: each saved game is a file <GPG_SAVE_DIR>/<user id>/<name>
// (GPG_SAVE_DIR default <GAME_DATA_DIR>/../gpg-saves), so data folders signed in as the same user share them.
// Every call answers at once; reading a saved game never committed fails (BadInputError).
using System;
using System.IO;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    internal class FileSavedGameClient : ISavedGameClient
    {
        readonly PlayGamesLocalUser user;

        internal FileSavedGameClient(PlayGamesLocalUser user)
        {
            this.user = user;
        }

        public void OpenWithAutomaticConflictResolution(string filename, BasicApi.DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!user.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            // Source and strategy are ignored. With one file per name there is no cloud copy to
            // compare, so no conflict is ever resolved, unlike the plug-in.
            callback(SavedGameRequestStatus.Success, new Metadata(filename));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string path = PathOf(metadata);
            if (!File.Exists(path))
            {
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            completedCallback(SavedGameRequestStatus.Success, File.ReadAllBytes(path));
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            string path = PathOf(metadata);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The metadata update is not stored, unlike the plug-in; only the bytes are written to
            // the file.
            File.WriteAllBytes(path, updatedBinaryData);
            Debug.Log("[GPG] saved " + metadata.Filename + " (" + updatedBinaryData.Length + " bytes)");
            callback(SavedGameRequestStatus.Success, metadata);
        }

        public void Delete(ISavedGameMetadata metadata)
        {
            File.Delete(PathOf(metadata));
            Debug.Log("[GPG] deleted " + metadata.Filename);
        }

        string PathOf(ISavedGameMetadata metadata)
        {
            string folder = Environment.GetEnvironmentVariable("GPG_SAVE_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                folder = Path.Combine(string.IsNullOrEmpty(dataDir) ? "data" : dataDir, "..", "gpg-saves");
            }
            return Path.Combine(Path.GetFullPath(folder), user.id, metadata.Filename);
        }

        class Metadata : ISavedGameMetadata
        {
            internal Metadata(string filename)
            {
                Filename = filename;
            }

            public string Filename { get; private set; }
        }
    }
}
