using System.IO;
using UnityEngine;

namespace Battle_Royale
{
    public static class Constants
    {
		public static readonly string StartSceneName = Path.GetFileNameWithoutExtension(StartScenePath);
        public const string StartScenePath = "Assets/Battle_Royale/Content/Maps/Start.unity";
        
        //The project's name on UnityConnect
        public const string NetAppName = "battle_royale";
        //Stages and test maps prefix
        public const string MapPrefix = "Map_";
        //The Prafab's full name must include /Resources/ dir in its path
        private const string ResourcesDirName = "/Resources/";

        public static bool IsMapName(string name) {return name.StartsWith(MapPrefix);}

        public static bool IsResourceFilePath(string path) {return path.EndsWith(ResourcesDirName + Path.GetFileName(path));}

        public const string ProfileFileExtension = ".save";

		public const string profileFilename = "profile";
		public static readonly string ProfileFilename = Path.Combine(Application.persistentDataPath, profileFilename + ProfileFileExtension) ;
	}
}
