/*
 * Drives game-mode scripts through the stub engine and checks what they do. Each test starts a
 * scene, places objects with Scene.Create, and posts requests as TempObject entries or Scene.Queue
 * messages. It then attaches a mode to the camera, steps Scene.Frames and reads back positions,
 * attributes, resources and TempObject values. Mouse and keys go through the stub Input setters.
 * Input, TempObject and GlobalObjects are static, so whatever a test leaves set there is still in
 * place for the next step. The match-3 and trader tests also sleep in real time, because those
 * modes wait on elapsed time and not on a frame count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.GenericScripts;
using Assets.Script.GameObjects;
using Assets.Script.Logic;
using Assets.Script.Variables;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each game mode started as the engine starts it: added to a scene object, then frames run.
    /// </summary>
    public class GameModeTests
    {
        /// <summary>
        /// Every test starts from the shared game folder, and each start gets a data folder from
        /// Scene.NewDataFolder.
        /// </summary>
        static GameController Start()
        {
            return Scene.Start(TestGame.sFolder, Scene.NewDataFolder());
        }

        /// <summary>
        /// Game modes are added to the camera's GameObject, and from then on they run on each
        /// Scene.Frames step.
        /// </summary>
        static T Attach<T>(GameController gc) where T : MonoBehaviour
        {
            return gc.objCamara.gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Reads the world position of the engine object behind a created object, not the created
        /// object's own v3DSpace.
        /// </summary>
        static Vector3 Pos(CreatedObject obj)
        {
            return obj.gmeCreated.transform.position;
        }

        /// <summary>
        /// A key pressed for one frame and released in the next.
        /// </summary>
        static void Key(KeyCode key)
        {
            Input.SetKey(key, true);
            Scene.Frames(1);
            // Releasing the key for a frame before returning means a later Key call for the same
            // key starts from a released state, so it counts as a fresh press.
            Input.SetKey(key, false);
            Scene.Frames(1);
        }

        [Fact]
        public void MoveCamera_DragsTurnMoveAndZoomTheCamera()
        {
            Transform tm = Attach<MoveCamera>(Start()).transform;
            (MoveCamVariables.bCanRotating, MoveCamVariables.bCanPanning, MoveCamVariables.bCanZooming) = (true, true, true);
            // Presses at the screen origin in one frame, moves to vTo in the next and releases in
            // a third, so the press, the held move and the release each get a frame.
            void Drag(int iButton, Vector3 vTo)
            {
                Input.mousePosition = Vector3.zero;
                Input.SetMouseButton(iButton, true);
                MoveCamera.bPanActive = true;
                Scene.Frames(1);
                Input.mousePosition = vTo;
                MoveCamera.bPanActive = true;
                Scene.Frames(1);
                Input.SetMouseButton(iButton, false);
                Scene.Frames(1);
            }
            // Button 1 dragged 192 pixels sideways should turn the camera 0.4 degrees about y and
            // leave its height alone.
            Drag(1, new Vector3(192, 0, 0));
            Assert.Equal(0.4f, tm.localEulerAngles.y, 3);
            Assert.Equal(0f, tm.position.y, 3);
            // Button 0 dragged 108 pixels up should lower the camera by 0.4 without tilting it
            // about x.
            Drag(0, new Vector3(0, 108, 0));
            Assert.Equal(0f, tm.localEulerAngles.x, 3);
            Assert.Equal(-0.4f, tm.position.y, 3);
            // Button 2 with the same drag should move the camera 0.4 forward along z, checked to
            // two places.
            Drag(2, new Vector3(0, 108, 0));
            Assert.Equal(0.4f, tm.position.z, 2);
        }

        [Fact]
        public void CardGame_ShowsCards_ScoresClicks_AndEndsAfterTheLastRound()
        {
            Start();
            Scene.Queue("LOAD_PANEL", "PlayerViewBase");
            Scene.Frames(1);
            // The selected game has to be stored before GameStartWindow is added, because the
            // window is given a frame to set up the cards.
            TempObject.AddTempObject("SelectedGame", "CARDS_ANIMALS");
            GameObject.Find("PlayerViewBase").AddComponent<GameStartWindow>();
            Scene.Frames(1);

            var dicWidths = new Dictionary<string, int>() { { "CAT", 1 }, { "DOG", 2 }, { "COW", 3 } };
            // The card images are told apart by their texture widths: CAT is 1, DOG 2 and COW 3.
            int[] Widths() => Enumerable.Range(0, 3).Select(i => GameObject.Find("img_" + i).GetComponent<Image>().sprite.texture.width).ToArray();
            // Finds the button whose image width matches the animal named on the prompt label. For
            // example, a DOG prompt with widths {3,2,1} gives index 1.
            int RightButton() => System.Array.IndexOf(Widths(), dicWidths[GameObject.Find("lbl_IDENTIFY_CARD_textLabel").GetComponent<Text>().text]);
            // The three cards are shown in some order, and each animal appears once.
            Assert.Equal(new[] { 1, 2, 3 }, Widths().OrderBy(x => x));
            void Click(int i)
            {
                // Sets the selected object before invoking onClick, so the handler sees the same
                // selection a real click would leave.
                EventSystem.current.currentSelectedGameObject = GameObject.Find("btn_" + i);
                GameObject.Find("btn_" + i).GetComponent<Button>().onClick.Invoke();
            }

            Click(RightButton());
            Assert.Equal("Correct! Try the next one.", GameObject.Find("lblGameClickedMsg").GetComponent<Text>().text);
            Scene.Frames(1);
            // The score shows up only after one more frame has run.
            Assert.Equal(1, Scene.Resource("PLAYER_POINTS"));

            // Moving one place to the right wraps within 0 to 2, so this is never the right
            // button. For example, a right answer at index 2 clicks index 0.
            Click((RightButton() + 1) % 3);
            Assert.Equal("Sorry, that was wrong.", GameObject.Find("lblGameClickedMsg").GetComponent<Text>().text);
            Scene.Frames(1);
            // PLAYER_POINTS rises by one after a wrong answer as well as after a right one.
            Assert.Equal(2, Scene.Resource("PLAYER_POINTS"));
            Assert.Null(GameObject.Find("PlayerViewBase"));
            Assert.Equal("2", GameObject.Find("lblPoints").GetComponent<Text>().text);
            // Two cards were played and one was right. Ending the game removes the panel and fills
            // lblPoints.
            Assert.Equal(("2", "1"), (TempObject.GetTempObject("LAST_GAME_NUMBER_OF_CARDS"), TempObject.GetTempObject("LAST_GAME_NR_CORRECT")));
        }

        [Fact]
        public void Ducks_DriftUp_AndLeanAsTheirClassSays()
        {
            GameController gc = Start();
            CreatedObject objLeft = Scene.Create("DUCK_LEFT", "l", "0,0,0");
            CreatedObject objRight = Scene.Create("DUCK_RIGHT", "r", "0,0,0");
            CreatedObject objChoosing = Scene.Create("DUCK_CHOOSING", "c", "0,0,0");
            Attach<DUCK_GameMonitor>(gc);
            // After twenty frames the left duck is expected left of zero, the right duck right of
            // zero and above zero.
            Scene.Frames(20);
            Assert.InRange(Pos(objLeft).x, -200f, 0f);
            Assert.InRange(Pos(objRight).x, 0f, 200f);
            Assert.InRange(Pos(objRight).y, 0.001f, 200f);

            var hsLeans = new HashSet<string>();
            ObjectAttributes atrLean = objChoosing.objClass.lstAttributes.Single(x => x.clsAttrClass.sClassCode == "LEAN_DIRECTION");
            // LEAN_DIRECTION is reset to "0" before every frame, and the value the frame picks is
            // collected. Sixty tries give each of the three values a chance to turn up.
            for (int i = 0; i < 60; i++)
            {
                atrLean.fValue = "0";
                Scene.Frames(1);
                hsLeans.Add(atrLean.fValue);
            }
            Assert.Equal(new[] { "-1", "0", "1" }, hsLeans.OrderBy(x => x));
        }

        [Fact]
        public void RoadGuide_TurnsTheRoad_RefusesABlockedWay_AndRoutesGhosts()
        {
            GameController gc = Start();
            CreatedObject objWay1 = Scene.Create("ROAD", "WAYPOINT_1", "0,5,0");
            Scene.Create("ROAD", "WAYPOINT_2", "-4,5,0");
            Attach<GUIDE_Main>(gc);
            TempObject.AddTempObject("_SELECT_GAME_OBJECT_", objWay1.iRef.ToString());
            TempObject.AddTempObject("SET_WAYPOINT_DIR", "RIGHT");
            Scene.Frames(1);
            // WAYPOINT_2 lies at x -4, to the left of WAYPOINT_1, so turning right is refused with
            // this message.
            Assert.Equal("Can not RIGHT. Choose another direction.", TempObject.GetTempObject("DIRECTION_ERROR"));

            TempObject.AddTempObject("SET_WAYPOINT_DIR", "LEFT");
            Scene.Frames(1);
            // Accepting LEFT writes LEFT_ROAD to the road's direction attribute and swaps in a
            // texture 2 pixels wide.
            Assert.Equal("LEFT_ROAD", Scene.Attr(objWay1, "OBJECT_PROPERTIES_ROAD_DIRECTION"));
            Assert.Equal(2, objWay1.gmeCreated.GetComponent<MeshRenderer>().material.mainTexture.width);

            CreatedObject objStill = Scene.Create("GHOST_STILL", "GHOST", "0,5,0");
            Scene.Frames(2);
            // A ghost created on the road waypoint gets one waypoint: the neighbouring road point
            // at x -4.
            Assert.Equal(-4f, objStill.lstWaypoints.Single().x);

            CreatedObject objGhost = Scene.Create("GHOST_CLASS", "GHOST", "0,0,0");
            Assert.Equal("MOVING", Scene.Attr(objGhost, "CURRENT_ACTION"));
            // A moving ghost from the origin is expected to reach (-4, 5) within five frames.
            Scene.Frames(5);
            Assert.Equal((-4f, 5f), (Pos(objGhost).x, Pos(objGhost).y));
        }

        [Fact]
        public void Match3_CreatesTheGrid_AndAClickRemovesLinkedTilesScoresAndRefills()
        {
            GameController gc = Start();
            // The scales and world map id must be in TempObject before MATCH_Match3 is attached,
            // because its first frame builds the grid.
            TempObject.AddTempObject("_X_SCALE_", "1");
            TempObject.AddTempObject("_Y_SCALE_", "1");
            TempObject.AddTempObject("_WORLD_MAP_ID_", Scene.Create("WORLD", "W", "0,0,0").iRef.ToString());
            Attach<MATCH_Match3>(gc);
            Scene.Frames(1);
            List<CreatedObject> lstTiles = GlobalObjects.lstCreatedVariables.Where(x => x.objClass.sClassCode == "GEM_RED").ToList();
            // The grid holds nine tiles, all GEM_RED, so every tile is linked to the one clicked.
            Assert.Equal(9, lstTiles.Count);

            TempObject.AddTempObject("_SELECTED_ITEM_", lstTiles.Single(x => Pos(x).x == 0 && Pos(x).y == 0).iRef.ToString());
            Scene.Frames(2);
            // Clicking the tile at (0,0) scores 15 and removes all nine red tiles within two
            // frames.
            Assert.Equal("15", TempObject.GetTempObject("_TOTAL_POINTS_"));
            Assert.DoesNotContain(GlobalObjects.lstCreatedVariables, x => x.objClass.sClassCode == "GEM_RED");
            // The refill waits on elapsed wall-clock time, so sleeping 950 ms is what brings the
            // nine tiles back.
            Thread.Sleep(950);
            Scene.Frames(1);
            Assert.Equal(9, GlobalObjects.lstCreatedVariables.Count(x => x.objClass.sClassCode == "GEM_RED"));
        }

        [Fact]
        public void TileMap_BuildsTilesInStaggeredRows()
        {
            GameController gc = Start();
            TempObject.AddTempObject("_WORLD_MAP_ID_", Scene.Create("WORLD", "W", "0,0,0").iRef.ToString());
            Attach<UncalledOblivion>(gc);
            Scene.Frames(1);
            var lstTiles = GlobalObjects.lstCreatedVariables.Where(x => x.objName == "world_tile").Select(x => x.objClass.sClassCode + " " + x.v3DSpace.x + "," + x.v3DSpace.y);
            // The sequence is compared in creation order. Row y=0 holds x 0 and 2, and row y=2 is
            // shifted by one to x 1 and 3, with A and B alternating inside each row.
            Assert.Equal(new[] { "TILE_A 0,0", "TILE_B 2,0", "TILE_A 1,2", "TILE_B 3,2" }, lstTiles);
        }

        [Fact]
        public void CameraRequests_ResetZoomInAndZoomOut()
        {
            GameController gc = Start();
            Attach<POST_GeneralPlay>(gc);
            gc.objCamara.transform.position = new Vector3(3, 3, 3);
            // Both requests are posted in the same frame. Reset brings x from 3 back to 0, and
            // zoom out sets orthographicSize to 10.
            TempObject.AddTempObject("ResetCam", "1");
            TempObject.AddTempObject("WorldZoomOut", "1");
            Scene.Frames(1);
            Assert.Equal((0f, 10f), (gc.objCamara.transform.position.x, gc.objCamara.orthographicSize));
            TempObject.AddTempObject("WorldZoomIn", "1");
            Scene.Frames(1);
            // Zooming in afterwards brings the size back to 5.
            Assert.Equal(5f, gc.objCamara.orthographicSize);
        }

        [Fact]
        public void SpaceShip_FollowsTheMouseSideways()
        {
            GameController gc = Start();
            CreatedObject objShip = Scene.Create("SPACE_BULLET", "P", "0,-3,0");
            TempObject.AddTempObject("PLAYER_SHIP", objShip.iRef.ToString());
            Attach<SPACE_PlayerControl>(gc);
            Input.mousePosition = new Vector3(1440, 540, 0);
            Scene.Frames(1);
            // Only x follows the mouse; the ship keeps y at -3.
            Assert.Equal((2.5f * 16 / 9, -3f), (Pos(objShip).x, Pos(objShip).y));
        }

        [Fact]
        public void Trader_SetsBuyAndSellFromTheRates_AndTheRatesDriftAfterTenSeconds()
        {
            GameController gc = Start();
            Attach<TRADER_Main>(gc);
            Scene.Frames(1);
            // SELL_EUR is 0.9 of BUY_EUR: 2 × 0.9 = 1.8.
            Assert.Equal((2, 1.8), (Scene.Resource("BUY_EUR"), Scene.Resource("SELL_EUR")));

            // Sleeps just over ten seconds so that the rate has drifted before the next frame.
            Thread.Sleep(10100);
            Scene.Frames(1);
            ObjectAttributes atrRate = GlobalObjects.lstClasses.Single(x => x.sClassCode == "CURRENCIES_EUR").lstAttributes.Single();
            Assert.NotEqual("2.0", atrRate.fValue);
            double dRate = System.Convert.ToDouble(atrRate.fValue);
            // The accepted range is 2 plus or minus a third of 2, which is about 1.33 to 2.67.
            Assert.InRange(dRate, 1.33, 2.67);
            // BUY follows the new rate and SELL follows 0.9 of it, both rounded to three places.
            // For example, a rate of 2.1 gives 2.1 and 1.89.
            Assert.Equal((System.Math.Round(dRate, 3), System.Math.Round(dRate * 0.9, 3)), (Scene.Resource("BUY_EUR"), Scene.Resource("SELL_EUR")));
        }

        [Fact]
        public void ZombieLanes_SpawnMoveLanesFireReloadAndEndTheGame()
        {
            GameController gc = Start();
            CreatedObject objPlayer = Scene.Create("GUNNER", "PLAYER", "0,0,0");
            Scene.Create("LANES", "WORLD_MAP", "0,0,0");
            CreatedObject objNear = Scene.Create("ZOMBIE_SLOW", "ZOMBIE", "5,2,0");
            CreatedObject objFar = Scene.Create("ZOMBIE_STRONG", "ZOMBIE", "4,2,0");
            Attach<ZombiQ_GeneralPlay>(gc);
            Scene.Frames(2);
            // Within two frames a zombie is spawned at x -10, and the player is placed at (8, 0).
            Assert.Contains(GlobalObjects.lstCreatedVariables, x => x.objName == "ZOMBIE" && Pos(x).x == -10);
            Assert.Equal((8f, 0f), (Pos(objPlayer).x, Pos(objPlayer).y));

            TempObject.AddTempObject("GO_DOWN", "1");
            Scene.Frames(1);
            // GO_DOWN moves the player to the lane at y 2.
            Assert.Equal(2f, Pos(objPlayer).y);
            // This object is named ZOMBIE but is of class GUNSHOT. The test selects it later and
            // removes it by hand.
            CreatedObject objNoBody = Scene.Create("GUNSHOT", "ZOMBIE", "0,2,0");
            Key(KeyCode.Space);
            // On the player's lane, the zombie at x 5 is reached before the one at x 4. One shot
            // kills it, leaves the far zombie with 2 hit points and uses up one round.
            Assert.DoesNotContain(objNear, GlobalObjects.lstCreatedVariables);
            Assert.Equal(("2", 1, 1), (Scene.Attr(objFar, "ZOMBIE_HITPOINTS"), Scene.Resource("NR_OF_KILLS"), Scene.Resource("AMMO_REMAINING")));
            Assert.Contains(GlobalObjects.lstCreatedVariables, x => x.objClass.sClassCode == "BLOOD_RED");

            Key(KeyCode.Space);
            Key(KeyCode.Space);
            // One round was left after the first shot, so the second shot empties the gun and the
            // third raises the out-of-ammo message.
            Assert.Equal("OUT OF AMMO! Press 'R' to Reload!", TempObject.GetTempObject("SCREEN_MSG"));
            TempObject.AddTempObject("ZOMBIE_SELECTED", "1");
            TempObject.AddTempObject("_SELECT_GAME_OBJECT_", objNoBody.iRef.ToString());
            Scene.Frames(1);
            Key(KeyCode.R);
            // Reloading with R restores 2 rounds and clears the message.
            Assert.Equal((2, ""), (Scene.Resource("AMMO_REMAINING"), TempObject.GetTempObject("SCREEN_MSG")));
            GlobalObjects.lstCreatedVariables.Remove(objNoBody);

            // A fast zombie is queued on the lane at y 4, half a unit from the player's x of 8.
            // Within three frames the game is over.
            Scene.Queue("CREATE_OBJ", "<CreateObject name='ZOMBIE'><Location><Vector pos='7.5,4,0' scale='1,1,1' Rotation='0,0,0'/></Location><ClassName ClassName='ZOMBIE_FAST'/></CreateObject>");
            Scene.Frames(3);
            Assert.Null(gc.objCamara.GetComponent<ZombiQ_GeneralPlay>());
            Assert.NotNull(GameObject.Find("GAME_OVER"));
            Assert.Empty(GlobalObjects.lstCreatedVariables);
            // Game over removes the mode from the camera, shows GAME_OVER and clears every created
            // object and every child of the world plane.
            Assert.Empty(gc.GameWorldPlane.transform.Cast<Transform>());
        }

        [Fact]
        public void ZombieInvasion_SpawnsByLevelAtSpawnPoints_AndSendsEachToAnEndPoint()
        {
            GameController gc = Start();
            var lstSpawns = new[] { (-6f, 3f), (-2f, 7f) };
            var lstEnds = new[] { (6f, -3f), (9f, -8f) };
            foreach (var (x, y) in lstSpawns)
                Scene.Create("WAYPOINTS_ZOMBIE_SPAWNPOINT", "SP", x + "," + y + ",0");
            foreach (var (x, y) in lstEnds)
                Scene.Create("WAYPOINTS_ZOMBIE_ENDPOINT", "EP", x + "," + y + ",0");
            // Experience is queued before the mode is attached; with it, the first zombie is
            // expected to be WALKER_1.
            Scene.Queue("INCREMENT_CLASS_VALUE", "<IncClassValue><Class name='PROPERTIES_PLAYER_EXPERIENCE'/><Value with='5'/><Player index='0'/></IncClassValue>");
            Attach<ZombieInv_GeneralPlay>(gc);
            Scene.Frames(3);
            CreatedObject objZombie = GlobalObjects.lstCreatedVariables.Single(x => x.objName == "ZOMBIE");
            Assert.Equal("WALKER_1", objZombie.objClass.sClassCode);
            Scene.Frames(300);
            List<CreatedObject> lstZombies = GlobalObjects.lstCreatedVariables.Where(x => x.objName == "ZOMBIE").ToList();
            // After 300 more frames there are at least six zombies.
            Assert.InRange(lstZombies.Count, 6, 100);
            foreach (CreatedObject obj in lstZombies)
            {
                // Each zombie's position is one of the two spawn points, and its single waypoint
                // is one of the two end points.
                Assert.Contains((Pos(obj).x, Pos(obj).y), lstSpawns);
                Assert.Contains((obj.lstWaypoints.Single().x, obj.lstWaypoints.Single().y), lstEnds);
            }
        }

        [Fact]
        public void ImportedScripts_ArrowsMoveTheShip_RResets_SpaceFires_ASpinsTheTable()
        {
            // Nothing is attached to the camera here. The key responses come from what
            // Scene.Create builds for FIGHTER and TABLE.
            Start();
            Transform tmShip = Scene.Create("FIGHTER", "F", "0,0,0").gmeCreated.transform.Find("Trident_Space_Fighter1");
            Transform tmTable = Scene.Create("TABLE", "T", "0,0,0").gmeCreated.transform.Find("pTableAndChair");
            Key(KeyCode.RightArrow);
            Key(KeyCode.UpArrow);
            // Pressing right and then up moves the ship child to (17.5, 8.5).
            Assert.Equal((17.5f, 8.5f), (tmShip.position.x, tmShip.position.y));
            Key(KeyCode.R);
            Assert.Equal(0f, tmShip.position.x);
            Key(KeyCode.Space);
            Assert.Single(GlobalObjects.lstCreatedVariables, x => x.objClass.sClassCode == "SPACE_BULLET");
            // A turns the table child to 36 degrees about y.
            Key(KeyCode.A);
            Assert.Equal(36f, tmTable.localEulerAngles.y, 3);
        }
    }
}
