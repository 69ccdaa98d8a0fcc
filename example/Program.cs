/*
 * Runs the game as the engine would on this machine: a local game service, then the scene, then a
 * few fixed frames, and prints counts from the global lists that loading filled. The loader
 * settings and the data folder are set before the first frame, because the GameController that
 * Build adds loads the game in that frame. Models are registered only after that frame, since
 * RegisterModels reads the loaded model list.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Script.ScriptObjects;
using Assets.Script.Variables;
using GameServer;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the program as the engine would: the game service stand-in on this machine, the scene,
    /// then frames. Prints what was loaded.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Disposing the service closes its listener once the summary has been printed.
            using (GameService svc = new GameService(Path.Combine(AppContext.BaseDirectory, "Games")))
            {
                svc.Start();
                Loader.iUrl2Use = 5;
                Loader.sCustomUrl = svc.sUrl;
                // DataSaver writes and reads its JSON files under this folder.
                Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "SaveData");

                ExampleScene.Build();
                Engine.RunFrame(1f / 60f);
                ExampleScene.RegisterModels();
                for (int i = 0; i < 3; i++)
                {
                    // Each frame lasts a sixtieth of a second, so a script such as CharacterLogic
                    // moves by its speed times 1/60 in each one.
                    Engine.RunFrame(1f / 60f);
                }

                Console.WriteLine("Game: " + GlobalObjects.sGameFolder + ", version " + GlobalObjects.xmlGameSettings["Settings"].Attributes["Version"].Value);
                Console.WriteLine("Classes: " + GlobalObjects.lstClasses.Count);
                Console.WriteLine("Sprites: " + GlobalObjects.lstSprites.Count + " (" + string.Join(", ", GlobalObjects.lstSprites.Select(x => x.sImageCode + " " + x.tex.width + "x" + x.tex.height)) + ")");
                Console.WriteLine("Quizzes: " + GlobalObjects.lstQuizes.Count);
                Console.WriteLine("Panel templates: " + GlobalObjects.lstBasicTemplates.Count);
                Console.WriteLine("Audio clips: " + GlobalObjects.lstAudio.Count);
                Console.WriteLine("Models: " + GlobalObjects.lstModels.Count);
                Console.WriteLine("Planes: " + GlobalObjects.lstGamePlanes.Count + ", 2D maps: " + GlobalObjects.lst2DPlanes.Count);
                Console.WriteLine("Menu objects: " + Loader.lstObjects.Count);
                Console.WriteLine("User: " + TempObject.GetTempObject("__USER__UserName"));
            }
        }
    }
}
