using UnityEngine;
namespace Assets.Script.ScriptObjects
{
    /// <summary>
    /// Created to track which mode was selected by user
    /// </summary>
    public class GameModes
    {
        /// <summary>
        /// Static, so the choice is shared process-wide and is lost on app restart.
        /// </summary>
        public static GAME_MODES eSelectedGameMode = GAME_MODES.ECO_WAR;
    }

    public enum GAME_MODES
    {
        ECO_WAR
    }
}
