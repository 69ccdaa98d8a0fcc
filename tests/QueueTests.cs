/*
 * Drives the action queue end to end. Each test starts the scene with the shared TestGame
 * definition and a fresh data folder, adds actions to the static QueueManager.lstQueue, and runs
 * frames so the game controller executes them. Results are read back from the GlobalObjects lists,
 * player 0's resources, object attributes and the Unity hierarchy. Scene.Start empties the queue
 * and those lists, so every test begins with it, and the order of queued actions and frames
 * decides what each assertion sees.
 */
using System.Linq;
using System.Threading;
using Assets.GenericScripts;
using Assets.ImportedScripts;
using Assets.Script.GameObjects;
using Assets.Script.Logic;
using Assets.Script.ScriptObjects;
using Assets.Script.Variables;
using Assets.Script.Windows;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class QueueTests
    {
        /// <summary>
        /// Reading TestGame.sFolder writes the game file on first access, and later tests reuse
        /// that folder.
        /// </summary>
        static GameController Start()
        {
            return Scene.Start(TestGame.sFolder, Scene.NewDataFolder());
        }

        [Fact]
        public void CreateObj_PlacesSpriteAnimationAndModelObjects()
        {
            GameController gc = Start();
            // The second object names only a parent class, so a child of UNITS is picked at random
            // and only its parent is checked below.
            Scene.Queue("CREATE_OBJ", "<ObjectsList><CreateObject name='S1'><Location><Vector pos='1,2,0' scale='1,1,1' Rotation='0,0,0'/></Location><ClassName ClassName='SHIP'/></CreateObject>"
                + "<CreateObject name='A1'><Location><Vector pos='5,6,0' scale='2,2,2' Rotation='0,0,90'/></Location><RandomByParentClassName ClassName='UNITS'/></CreateObject></ObjectsList>");
            Scene.Frames(1);

            CreatedObject objShip = GlobalObjects.lstCreatedVariables[0];
            Assert.Same(gc.GameWorldPlane.transform, objShip.gmeCreated.transform.parent);
            Assert.Equal(("S1", 1f, 2f), (objShip.gmeCreated.name, objShip.gmeCreated.transform.position.x, objShip.gmeCreated.transform.position.y));
            Assert.Equal(3, objShip.gmeCreated.GetComponent<MeshRenderer>().material.mainTexture.height);
            // SHIP is the class whose TestGame entry sets the attach-character-logic attribute to
            // 1.
            Assert.NotNull(objShip.gmeCreated.GetComponent<CharacterLogic>());
            // Creating the ship queues its on-create waypoint, with [PARENT_OBJECT] replaced by
            // the new object's reference 0 and the ship as instantiator.
            Assert.Contains(QueueManager.lstQueue.SelectMany(x => x.clsAction), x => x.sMethod == "CREATE_WAYPOINT" && x.sValue.Contains("objRef='0'") && x.clsInstantiator == objShip);
            Assert.Equal("UNITS", GlobalObjects.lstCreatedVariables[1].objClass.clsParent.sClassCode);

            // The prefab's scale is set to 2 before F1 is created. After the save and load below,
            // F1's scale is 2 even though its create text asks for 1.
            UnityEngine.Resources.Load<GameObject>("Models/Fighter").transform.localScale = new Vector3(2, 2, 2);
            // The position uses the parenthesised, space-padded form of Vector3.ToString, which is
            // parsed as well.
            Scene.Queue("CREATE_OBJ", "<CreateObject name='F1'><Location><Vector pos='(1.50, 2.00, 3.00)' scale='1,1,1' Rotation='0,0,0'/></Location><ClassName ClassName='FIGHTER'/></CreateObject>");
            Scene.Queue("CREATE_OBJ", "<CreateObject name='A2'><Location><Vector pos='5,6,0' scale='2,2,2' Rotation='0,0,90'/></Location><ClassName ClassName='ANIM'/></CreateObject>");
            Scene.Frames(1);
            CreatedObject objFighter = GlobalObjects.lstCreatedVariables.Single(x => x.objName == "F1");
            Assert.Equal(1.5f, objFighter.gmeCreated.transform.position.x);
            // TestGame gives Fighter a starred part, which carries script text, and a plain Hull.
            // The starred part gets a component of its own name, and Hull links back to F1.
            Assert.NotNull(objFighter.gmeCreated.transform.Find("Trident_Space_Fighter1").GetComponent<Trident_Space_Fighter1>());
            Assert.Same(objFighter, objFighter.gmeCreated.transform.Find("Hull").GetComponent<_3dModelObject>().clsThisObject);
            objFighter.SaveScene();
            objFighter.LoadScene();
            Assert.Equal(2f, objFighter.gmeCreated.transform.localScale.x);

            CreatedObject objAnim = GlobalObjects.lstCreatedVariables.Single(x => x.objName == "A2");
            Assert.NotNull(objAnim.gmeCreated.GetComponent<Animator>());
            Assert.Same(objAnim, objAnim.gmeCreated.GetComponent<_2dSpriteObject>().clsThisObject);
            objAnim.SaveScene();
            Scene.Frames(1);
            // SaveScene destroys the GameObject. Unity's overloaded == reports a destroyed object
            // as null, which a plain reference check such as Assert.Null would not.
            Assert.True(objAnim.gmeCreated == null);
            objAnim.LoadScene();
            Transform tm = objAnim.gmeCreated.transform;
            Assert.Equal((5f, 6f, 2f), (tm.position.x, tm.position.y, tm.localScale.x));
            Assert.Equal(90f, tm.localEulerAngles.z, 3);
        }

        [Fact]
        public void EachQueueMethod_RunsFromTheFrames()
        {
            GameController gc = Start();
            // Created objects take references in order (a is 0, b is 1, c is 2), which the
            // DESTROY_OBJECT item refs below rely on.
            Scene.Create("TILE_A", "a", "0,0,0");
            CreatedObject objB = Scene.Create("SPACE_BULLET", "b", "1,0,0");
            CreatedObject objC = Scene.Create("SPACE_BULLET", "c", "2,0,0");
            gc.objCamara.gameObject.AddComponent<POST_GeneralPlay>();
            Scene.Queue("INCREMENT_CLASS_VALUE", "<IncClassValue><Class name='PLAYER_POINTS'/><Value with='2'/><Player index='0'/></IncClassValue>");
            // Loaded in the same frame after the increment, the panel's label RESC_{PLAYER_POINTS}
            // shows the new total of 2.
            Scene.Queue("LOAD_PANEL", "PlayerGameEnd");
            Scene.Queue("DESTROY_OBJECT", "<DestroyObject><ItemRef value='0'/></DestroyObject><DestroyObject><ItemRef value='1'/></DestroyObject>");
            Scene.Queue("DEATTACH_SCRIPT", "POST_GeneralPlay");
            Scene.Frames(1);

            Assert.Equal(2, Scene.Resource("PLAYER_POINTS"));
            Assert.Equal("2", GameObject.Find("lblPoints").GetComponent<Text>().text);
            Assert.Same(GameObject.Find("PlayerGameEnd"), GlobalObjects.lstActivePanels.Single(x => x.sPanelID == "PlayerGameEnd").obj);
            Assert.Equal(new[] { objC }, GlobalObjects.lstCreatedVariables);
            Assert.True(objB.gmeCreated == null);
            Assert.Null(gc.objCamara.GetComponent<POST_GeneralPlay>());

            Scene.Queue("CLOSE_PANEL_ID", "PlayerGameEnd");
            Scene.Queue("DESTROY_ALL_OBJECT", "");
            Scene.Frames(1);
            Assert.Null(GameObject.Find("PlayerGameEnd"));
            Assert.Equal(string.Empty, GlobalObjects.lstActivePanels.Single().sPanelID);
            Assert.Empty(GlobalObjects.lstCreatedVariables);
            Assert.Empty(gc.GameWorldPlane.transform.Cast<Transform>());
        }

        [Fact]
        public void QueuedActions_WaitForTheirDelay_Repeat_AndAFailureOrUnknownMethodIsLoggedAndDropped()
        {
            Start();
            string sInc = "<IncClassValue><Class name='PLAYER_POINTS'/><Value with='1'/><Player index='0'/></IncClassValue>";
            // A 300 ms delay keeps the action waiting through the first frame, and it runs on the
            // first frame after 350 ms of real time.
            Scene.Queue("INCREMENT_CLASS_VALUE", sInc, 300);
            Scene.Frames(1);
            Assert.Equal(0, Scene.Resource("PLAYER_POINTS"));
            Thread.Sleep(350);
            Scene.Frames(1);
            Assert.Equal(1, Scene.Resource("PLAYER_POINTS"));

            // Repeat 2 with no delay gives three runs, one per frame: points go from 1 to 3 after
            // two frames, then to 4, after which the action is gone.
            Scene.Queue("INCREMENT_CLASS_VALUE", sInc, 0, 2);
            Scene.Frames(2);
            Assert.Equal(3, Scene.Resource("PLAYER_POINTS"));
            Scene.Frames(2);
            Assert.Equal(4, Scene.Resource("PLAYER_POINTS"));

            Scene.Queue("FOO", "x");
            Scene.Queue("CREATE_WAYPOINT", "<Waypoint objRef='99'><points><point pos='1,1,1'/></points></Waypoint>");
            Scene.Queue("INCREMENT_CLASS_VALUE", sInc);
            // An unknown method and a waypoint for a missing object reference are logged and
            // dropped. The increment queued beside them still runs, and the queue ends empty.
            string sLog = Scene.CaptureLog(() => Scene.Frames(1));
            Assert.Contains("Queue method not known: FOO", sLog);
            Assert.Contains("Queue action CREATE_WAYPOINT failed", sLog);
            Assert.Equal(5, Scene.Resource("PLAYER_POINTS"));
            Assert.Empty(QueueManager.lstQueue);
        }

        [Fact]
        public void CharacterLogic_WalksTheWaypointsInOrder()
        {
            Start();
            CreatedObject objShip = Scene.Create("SHIP", "S1", "0,0,0");
            Scene.Frames(2);
            Assert.Equal((3f, 4f), (objShip.gmeCreated.transform.position.x, objShip.gmeCreated.transform.position.y));
            Assert.Equal("WAYPOINT_REACHED", Scene.Attr(objShip, "CURRENT_ACTION"));

            // With the default frame time of 0.1, speed 10 moves 1 unit per frame: from (3,4) to
            // the first point (4,4), then y goes from 4 to 5, then from 5 to 5.5, stopping on the
            // last point.
            objShip.fMotionSpeed = 10;
            Scene.Queue("CREATE_WAYPOINT", "<Waypoint cancelCurrent='1' objRef='0'><points><point pos='4,4,1'/><point pos='4,5.5,1'/></points></Waypoint>");
            Scene.Frames(1);
            Assert.Equal((4f, 4f), (objShip.gmeCreated.transform.position.x, objShip.gmeCreated.transform.position.y));
            Assert.Equal("MOVING", Scene.Attr(objShip, "CURRENT_ACTION"));
            Scene.Frames(1);
            Assert.Equal(5f, objShip.gmeCreated.transform.position.y);
            Scene.Frames(1);
            Assert.Equal((5.5f, "WAYPOINT_REACHED"), (objShip.gmeCreated.transform.position.y, Scene.Attr(objShip, "CURRENT_ACTION")));
        }

        [Fact]
        public void ConstructMenu_OpensSubMenus_GoesBack_AndCancelLoadsTheScene()
        {
            GameController gc = Start();
            HelperFunctions.LoadConstructMenu(Loader.lstObjects);
            Scene.Frames(1);
            var lstTop = gc.rect.transform.Cast<Transform>().Select(x => x.gameObject.name).ToList();
            Assert.Equal(Loader.lstObjects.Count + 1, lstTop.Count);
            // The label is the class name that TestGame writes as the lowercased code.
            Assert.Equal("ship", GameObject.Find("Btn_SHIP").GetComponentInChildren(typeof(TextMesh)).GetComponent<TextMesh>().text);

            // SendMessage calls OnMouseDown by name, as a click would.
            GameObject.Find("Btn_SHIP").SendMessage("OnMouseDown");
            Scene.Frames(1);
            // SHIP's submenu holds its child ANIM, after the BACK and Cancel buttons.
            Assert.Equal(new[] { "BACK", "Cancel", "Btn_ANIM" }, gc.rect.transform.Cast<Transform>().Select(x => x.gameObject.name));

            GameObject.Find("BACK").SendMessage("OnMouseDown");
            Scene.Frames(1);
            Assert.Equal(lstTop, gc.rect.transform.Cast<Transform>().Select(x => x.gameObject.name));

            GameObject.Find("Cancel").SendMessage("OnMouseDown");
            Assert.Equal("MobileScreen", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void Alerts_PopupLogs_NotificationOpensItsPanel_BothGoWhenDone()
        {
            Start();
            // Both alerts last 1 ms. The plain one writes its message to the console, and the
            // styled one opens the panel named by its style, whose label shows Hello.
            GlobalObjects.lstActiveAlerts.Add(new AlertWindow() { sMessage2Display = "Hello there", iDurationMS = 1 });
            GlobalObjects.lstActiveAlerts.Add(new AlertWindow() { sStyle = "NOTIFICATION_TR", iDurationMS = 1 });
            string sLog = Scene.CaptureLog(() => Scene.Frames(1));
            Assert.Contains("Hello there", sLog);
            Assert.Equal("Hello", GameObject.Find("lblNote").GetComponent<Text>().text);

            // Waiting past the 1 ms duration lets the next frame remove both alerts and close the
            // panel.
            Thread.Sleep(5);
            Scene.Frames(1);
            Assert.Empty(GlobalObjects.lstActiveAlerts);
            Assert.Null(GameObject.Find("NOTIFICATION_TR"));
        }
    }
}
