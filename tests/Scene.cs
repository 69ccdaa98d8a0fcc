using System;
using System.Collections.Generic;
using System.IO;
using Assets.GenericScripts;
using Assets.Script.Logic;
using Assets.Script.ScriptObjects;
using Assets.Script.Variables;
using Assets.Script.Windows;
using Example;
using GameServer;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Starts the program as the example does: the game service stand-in, a fresh scene from the
    /// example, GameController, frames.
    /// </summary>
    public static class Scene
    {
        public static readonly string sExampleGames = Path.Combine(AppContext.BaseDirectory, "Games");
        static Dictionary<string, GameService> dicServices = new Dictionary<string, GameService>();

        public static string NewDataFolder()
        {
            return Path.Combine(Path.GetTempPath(), "GamePlayerTests", Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Empties the scene and the game's state, builds the example's scene against the service of
        /// that games folder (or an address where nothing answers) and runs the first frame.
        /// </summary>
        public static GameController Start(string sGames, string sDataFolder, bool bReachable = true)
        {
            foreach (UnityEngine.Object obj in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
                UnityEngine.Object.Destroy(obj);
            Frames(1);
            QueueManager.lstQueue.Clear();
            GlobalObjects.lstCreatedVariables = new List<CreatedObject>();
            GlobalObjects.lstTempVariables = new List<TempObject>();
            GlobalObjects.lstActivePanels = new List<ActivePanel>();
            GlobalObjects.lstActiveAlerts = new List<AlertWindow>();
            GlobalObjects.lst2DPlanes = new List<Assets.Script.Variables.Plane2D>();

            if (!dicServices.ContainsKey(sGames))
            {
                dicServices[sGames] = new GameService(sGames);
                dicServices[sGames].Start();
            }
            Loader.iUrl2Use = 5;
            Loader.sCustomUrl = bReachable ? dicServices[sGames].sUrl : "http://127.0.0.1:9/DomoLoader.asmx";
            Application.persistentDataPath = sDataFolder;

            GameController gc = ExampleScene.Build();
            Frames(1);
            ExampleScene.RegisterModels();
            return gc;
        }

        /// <summary>
        /// What the code logs to the console while the action runs.
        /// </summary>
        public static string CaptureLog(Action act)
        {
            TextWriter twOld = Console.Out;
            StringWriter swLog = new StringWriter();
            Console.SetOut(swLog);
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(twOld);
            }
            return swLog.ToString();
        }

        public static void Frames(int iCount, float fDeltaTime = 0.1f)
        {
            for (int i = 0; i < iCount; i++)
                Engine.RunFrame(fDeltaTime);
        }
    }
}
