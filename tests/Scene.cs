using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        public static void Queue(string sMethod, string sValue, int iDelay = 0, int iRepeat = 0)
        {
            QueueManager.lstQueue.Add(new QueueItems() { clsAction = new List<GenericActions_Window>() { new GenericActions_Window() { sMethod = sMethod, sValue = sValue, iActionDelay = iDelay, iActionRepeat = iRepeat } } });
        }

        /// <summary>
        /// Creates a designer object of that class through the queue, as the game scripts do.
        /// </summary>
        public static CreatedObject Create(string sClass, string sName, string sPos)
        {
            Queue("CREATE_OBJ", "<CreateObject name='" + sName + "'><Location><Vector pos='" + sPos + "' scale='1,1,1' Rotation='0,0,0'/></Location><ClassName ClassName='" + sClass + "'/></CreateObject>");
            Frames(1);
            return GlobalObjects.lstCreatedVariables.Last();
        }

        public static double Resource(string sClass)
        {
            return GlobalObjects.SystemPlayers.lstPlayers[0].cResources.lstAllocatedResources.Where(x => x.clsResourceClass.sClassCode == sClass).Select(x => x.dAvaliable).FirstOrDefault();
        }

        public static string Attr(CreatedObject obj, string sCode)
        {
            return obj.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == sCode).FirstOrDefault().fValue;
        }

        public static void Frames(int iCount, float fDeltaTime = 0.1f)
        {
            for (int i = 0; i < iCount; i++)
                Engine.RunFrame(fDeltaTime);
        }
    }
}
