/*
 * Static fields hold the game state shared across the program. Lists created here start empty,
 * while lstAudio, lstSprites, xmlGameSettings, objCamara, TemplateObject and SystemPlayers stay
 * null until something assigns them. TempObject reads and writes the two TempObject lists.
 * HelperFunctions.LoadConstructMenu builds its buttons from TemplateObject under rect. AlertWindow
 * removes itself from lstActiveAlerts and matches entries in lstActivePanels by panel ID.
 */
using Assets.Script.Audio;
using Assets.Script.Logic;
using Assets.Script.ScriptObjects;
using Assets.Script.Windows;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Assets.Script.Variables
{
    class GlobalObjects
    {
        //variables
        public static bool bButtonClicked = false;
        public static string sGameFolder = "NA";
        public static List<AudioFile> lstAudio;
        
        public static XmlDocument xmlGameSettings;
        /// <summary>
        /// AlertWindow.Destroy removes its own entry here.
        /// </summary>
        public static List<AlertWindow> lstActiveAlerts = new List<AlertWindow>();
        public static List<GameSprite> lstSprites;
        public static List<Plane> lstGamePlanes = new List<Plane>();
        public static List<Plane2D> lst2DPlanes = new List<Plane2D>();
        public static GameWorld gwo = new GameWorld();

        //generic Objects
        public static List<GameClass> lstClasses = new List<GameClass>();
        public static TemplateGameObjects GameObjects = new TemplateGameObjects();
        public static List<BasicPanelTemplates> lstBasicTemplates = new List<BasicPanelTemplates>();
        public static List<GameModel> lstModels = new List<GameModel>();
        public static List<ActivePanel> lstActivePanels = new List<ActivePanel>();

        public static List<Quizes> lstQuizes = new List<Quizes>();
        public static List<QuizTracker> lstQuizTracker = new List<QuizTracker>();

        //active Objects
        public static List<CreatedObject> lstCreatedVariables = new List<CreatedObject>();
        public static List<TempObject> lstTempVariables = new List<TempObject>();
        /// <summary>
        /// AddTempObject and GetTempObject pick this list when bPerm is true; the same key can live
        /// independently in both lists.
        /// </summary>
        public static List<TempObject> lstPermVariables = new List<TempObject>();

        //rts objectstates
        public static List<ObjectMoveCommand> lstMoveRequests = new List<ObjectMoveCommand>();

        //3d objects
        public static GameObject rect = null;
        public static Camera objCamara;
        /// <summary>
        /// LoadConstructMenu clones this for every menu button and expects a TextMesh somewhere in
        /// its children.
        /// </summary>
        public static GameObject TemplateObject;

        //Player Related Objects
        public static Players SystemPlayers;



        public static bool bGameIninted = false;
    }
}
