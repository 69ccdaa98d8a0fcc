using System.Linq;
using UnityEngine;
using Assets.Script;
using Assets.Script.Variables;
using Assets.Script.ScriptObjects;
using Assets.Script.Logic;
using Assets.Script.Windows;
using Assets.GenericScripts;


namespace Assets.GenericScripts
{
    /// <summary>
    /// The program's start: a scene-level behaviour that hands the scene's objects to GlobalObjects
    /// and loads the game through the Loader steps at Start; each frame it works through the action
    /// queue and the alerts.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        public GameObject SpriteRender;
        public GameObject Animator2D;
        public GameObject GameWorldPlane;
        public GameObject pnl;
        public GameObject txt;
        public GameObject btn;
        public GameObject image;
        public GameObject TemplateObject;
        public GameObject rect;
        public Camera objCamara;

        // Use this for initialization
        void Start()
        {
            GlobalObjects.GameObjects.SpriteRender = SpriteRender;
            GlobalObjects.GameObjects.Animator2D = Animator2D;
            GlobalObjects.GameObjects.GameWorldPlane = GameWorldPlane;
            GlobalObjects.GameObjects.pnl = pnl;
            GlobalObjects.GameObjects.txt = txt;
            GlobalObjects.GameObjects.btn = btn;
            GlobalObjects.GameObjects.image = image;
            GlobalObjects.TemplateObject = TemplateObject;
            GlobalObjects.rect = rect;
            GlobalObjects.objCamara = objCamara;

            Loader ldr = new Loader();
            ldr.InitLoadServer();
            if (ldr.InitLoadServer_IsUpdate())
            {
                ldr.Init_Server_UpdateApp();
            }
            else
            {
                ldr.Init_Server_noUpdate();
            }
            ldr.InitData();
            ldr.SaveAudioIfRequired();
            ldr.InitData_2_Audio();
            ldr.InitData_3_Models_Scripts();
            ldr.Init_4_Settings();
            ldr.Init_5_SaveAndFinalize();
            ldr.LoadTextures();
        }

        // Update is called once per frame
        void Update()
        {
            QueueManager.ProcessQueue();
            // Alerts remove themselves from the list when destroyed, so this walks a copy.
            foreach (AlertWindow alert in GlobalObjects.lstActiveAlerts.ToList())
            {
                if (!alert.bShown)
                {
                    alert.ShowAlert();
                }
                else if (alert.bDone)
                {
                    alert.Destroy();
                }
            }
        }

        private void FixedUpdate()
        {

        }

        void OnDestroy()
        {

        }
    }
}
