/*
 * Runs a lane-based zombie shooter round on a Unity object. Start reads the world map and player
 * records from GlobalObjects, places the player on the first lane and fills the ammo. Update then
 * spawns zombies through QueueManager create actions, moves them along x, and handles lane moves,
 * firing and reloading from keys or from "1" flags in TempObject. Kills and ammo are mirrored into
 * the first player's resources. When any zombie reaches the player's start x, EndGame stops Update
 * and queues the game-over actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Logic;
using Assets.Script.Variables;
using System.Linq;

namespace Assets.GenericScripts
{
    public class ZombiQ_GeneralPlay : MonoBehaviour
    {
        /// <summary>
        /// Index into fzZPositions for the player's current lane. The up and down handlers keep it
        /// between 0 and the last lane index.
        /// </summary>
        int iPlayerZPos = 0;
        float fPlayerStart_X = 0;
        /// <summary>
        /// Local ammo count that decides whether a shot can fire. Each change is also written to
        /// the AMMO_REMAINING resource, so the two stay equal.
        /// </summary>
        int iTempAmmoCount = 0;
        float fZombieStartPosX = 0;

        /// <summary>
        /// Field initializers run when the component is constructed, before Start, so the class
        /// list must already be loaded by then.
        /// </summary>
        GameClass clsAmmo = GlobalObjects.lstClasses.Where(x => x.sClassCode == "AMMO_REMAINING").FirstOrDefault();
        CreatedObject clsPlayerChar;
        List<GameClass> lstZombieUnits;
        
        /// <summary>
        /// Lane y values parsed in Start. Zombies, the player and the hit test all use exactly
        /// these values.
        /// </summary>
        List<float> fzZPositions = new List<float>();
        GameClass cKillsClass;

        /// <summary>
        /// Spawn interval in milliseconds. It shrinks by 250 after every timed spawn, down to a
        /// floor of 1000.
        /// </summary>
        int iCurrentLimit = 5500;
        int iNextSpawnMS = 0;
        /// <summary>
        /// Countdown for the extra random spawn. It drops by a random 10 to 49 each frame, not by
        /// elapsed time.
        /// </summary>
        int iChanceFrameCount = 0;
        System.Random rm = new System.Random();


        // Start is called before the first frame update
        void Start()
        {
            // Kills are reset to zero at the start of every round.
            cKillsClass = GlobalObjects.lstClasses.Where(x => x.sClassCode == "NR_OF_KILLS").FirstOrDefault();

            GlobalObjects.SystemPlayers.lstPlayers.FirstOrDefault().cResources.SetResource(cKillsClass, 0);
            // A class counts as a zombie type when it carries at least one IS_ZOMBIE attribute.
            // Spawns pick from this list.
            lstZombieUnits = GlobalObjects.lstClasses.Where(x => x.lstAttributes.Where(y => y.clsAttrClass.sClassCode == "IS_ZOMBIE").Count()>0).ToList();
            clsPlayerChar = GlobalObjects.lstCreatedVariables.Where(x => x.objName == "PLAYER").FirstOrDefault();

            CreatedObject objMap = GlobalObjects.lstCreatedVariables.Where(x => x.objName == "WORLD_MAP").FirstOrDefault();
            fZombieStartPosX = (float)Convert.ToDecimal(objMap.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "ZOMBIE_X_START_POSITION").FirstOrDefault().fValue);
            // The lane attribute is a comma-separated string with one number per lane, and that
            // order gives the lane indices.
            foreach (string span in objMap.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "MAP_Y_LANE_POSITIONS_ARRAY").FirstOrDefault().fValue.Split(','))
                fzZPositions.Add((float)Convert.ToDecimal(span));
            
            fPlayerStart_X = (float)Convert.ToDecimal(objMap.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "PLAYER_X_START_POSITION").FirstOrDefault().fValue);
            // The player starts on lane 0, which matches the initial iPlayerZPos.
            clsPlayerChar.gmeCreated.transform.position = new Vector3(fPlayerStart_X, fzZPositions[0], 1);

            iTempAmmoCount = Convert.ToInt32(clsPlayerChar.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "WEAPON_AMMO_CAPACITY").FirstOrDefault().fValue);
            GlobalObjects.SystemPlayers.lstPlayers[0].cResources.SetResource(clsAmmo, iTempAmmoCount);
        }

        bool bRunning = true;
        /// <summary>
        /// Clears bRunning first so later Update calls return at once, then empties the
        /// created-object list. It then queues three actions in order: detach this script, load the
        /// GAME_OVER panel, and destroy all objects.
        /// </summary>
        void EndGame()
        {
            bRunning = false;
            GlobalObjects.lstCreatedVariables = new List<CreatedObject>();

            GenericActions_Window qua = new GenericActions_Window();
            qua.sMethod = "DEATTACH_SCRIPT";
            qua.sValue = "ZombiQ_GeneralPlay";
            qua.iActionRepeat = 0;
            qua.iActionDelay = 0;
            QueueManager.lstQueue.Add(new Script.Logic.QueueItems { clsAction = new List<GenericActions_Window> { qua } });


            qua = new GenericActions_Window();
            qua.sMethod = "LOAD_PANEL";
            qua.sValue = "GAME_OVER";
            qua.iActionRepeat = 0;
            qua.iActionDelay = 0;
            QueueManager.lstQueue.Add(new Script.Logic.QueueItems { clsAction = new List<GenericActions_Window> { qua } });

            qua = new GenericActions_Window();
            qua.sMethod = "DESTROY_ALL_OBJECT";
            qua.sValue = string.Empty;
            qua.iActionRepeat = 2;
            qua.iActionDelay = 0;
            QueueManager.lstQueue.Add(new Script.Logic.QueueItems { clsAction = new List<GenericActions_Window> { qua } });

        }
        // Update is called once per frame
        void Update()
        {
            if (!bRunning)
                return;

            // While paused, everything below is skipped, so the spawn timers, zombie movement and
            // input all freeze.
            if (TempObject.GetTempObject("_GAME_PAUSED_") == "1")
                return;
            // Timed spawn. iNextSpawnMS counts down in milliseconds of real time.
            if (iNextSpawnMS<=0)
            {
                // The first frame spawns at once because iNextSpawnMS starts at 0. Skip(rm.Next(0,
                // Count)).FirstOrDefault() picks a random zombie class, and the lane is also
                // random.
                GenericActions_Window gaw = new GenericActions_Window();
                gaw.sMethod = "CREATE_OBJ";
                gaw.sValue = string.Format("<ObjectsList>\r\n<CreateObject name='ZOMBIE'>\r\n\t<Location><Vector pos='{1}' scale='{3}' Rotation='0,0,0'/></Location>\r\n\t<ClassName ClassName='{0}'></ClassName >\r\n</CreateObject></ObjectsList>\r\n",
                    lstZombieUnits.Skip(rm.Next(0,lstZombieUnits.Count)).FirstOrDefault().sClassCode, fZombieStartPosX+", "+fzZPositions[rm.Next(0,fzZPositions.Count)]+",0", "_USE_TO_BE_'Z'","1,1,1");
                gaw.iActionRepeat = 0;
                gaw.iActionDelay = 0;
                QueueManager.lstQueue.Add(new Script.Logic.QueueItems { clsAction = new List<GenericActions_Window> { gaw } });
                iNextSpawnMS = iCurrentLimit;
                // Example: the first spawn sets the wait to 5500 ms and the limit drops to 5250.
                // After eighteen spawns the limit holds at 1000.
                iCurrentLimit -= 250;
                if (iCurrentLimit < 1000)
                    iCurrentLimit = 1000;

                // Resetting the chance counter here keeps a random spawn from coming right after a
                // timed one.
                iChanceFrameCount = iCurrentLimit;
            }

            
            // Once the counter runs out, each frame has an 8 in 99 chance. Next(0, 99) returns 0
            // to 98, and only 91 to 98 pass.
            if(iChanceFrameCount<=0 && rm.Next(0,99)>90)
            {
                GenericActions_Window gaw = new GenericActions_Window();
                gaw.sMethod = "CREATE_OBJ";
                gaw.sValue = string.Format("<ObjectsList><CreateObject name='ZOMBIE'>\r\n\t<Location><Vector pos='{1}' scale='{3}' Rotation='0,0,0'/></Location>\r\n\t<ClassName ClassName='{0}'></ClassName >\r\n</CreateObject></ObjectsList>\r\n",
                    lstZombieUnits.Skip(rm.Next(0,lstZombieUnits.Count)).FirstOrDefault().sClassCode, fZombieStartPosX+", "+fzZPositions[rm.Next(0,fzZPositions.Count)]+",0", "_USE_TO_BE_'Z'","1,1,1");
                gaw.iActionRepeat = 0;
                gaw.iActionDelay = 0;
                QueueManager.lstQueue.Add(new Script.Logic.QueueItems { clsAction = new List<GenericActions_Window> { gaw } });
                iChanceFrameCount = iCurrentLimit;
            }

            iChanceFrameCount -= rm.Next(10, 50);
            // Milliseconds since the last frame, rounded to an integer before they are subtracted.
            iNextSpawnMS-= Convert.ToInt32(Time.deltaTime*1000);

            foreach (CreatedObject clsZombie in GlobalObjects.lstCreatedVariables.Where(x => x.objName == "ZOMBIE" ))
            {
                // A zombie without a game object ends the loop, so the zombies after it in the
                // list are not moved this frame.
                if (clsZombie.gmeCreated==null)
                    break;
                float fSpeed = (float)Convert.ToDecimal(clsZombie.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "ZOMBIE_SPEED").FirstOrDefault().fValue);
                // Zombies move toward positive x at their own ZOMBIE_SPEED per second.
                clsZombie.gmeCreated.transform.position = clsZombie.gmeCreated.transform.position + Vector3.right * fSpeed * Time.deltaTime;
                // Reaching the player's start x ends the round. Returning at once matters because
                // the list being enumerated has just been changed.
                if (clsZombie.gmeCreated.transform.position.x >= fPlayerStart_X)
                {
                    Destroy(clsZombie.gmeCreated);
                    GlobalObjects.lstCreatedVariables.Remove(clsZombie);
                    EndGame();
                    return;
                }
            }

                if (Input.GetKeyDown(KeyCode.UpArrow)|| TempObject.GetTempObject("GO_UP")=="1")
            {
                // The flag is reset before acting, so one UI press moves the player only once. Up
                // lowers the lane index and Down raises it.
                TempObject.AddTempObject("GO_UP", "0");
                iPlayerZPos--;
                if (iPlayerZPos < 0)
                    iPlayerZPos = 0;
                clsPlayerChar.gmeCreated.transform.position = new Vector3(clsPlayerChar.gmeCreated.transform.position.x, fzZPositions[iPlayerZPos],1);

            }
                

            if (Input.GetKeyDown(KeyCode.DownArrow) || TempObject.GetTempObject("GO_DOWN") == "1")
            {
                TempObject.AddTempObject("GO_DOWN", "0");
                iPlayerZPos++;
                // Both handlers clamp the index to the lane list, so fzZPositions is never indexed
                // out of range.
                if (iPlayerZPos >= fzZPositions.Count)
                    iPlayerZPos = fzZPositions.Count-1;


                clsPlayerChar.gmeCreated.transform.position = new Vector3(clsPlayerChar.gmeCreated.transform.position.x, fzZPositions[iPlayerZPos],1);
                
            }

            if (Input.GetKeyDown(KeyCode.Space) || TempObject.GetTempObject("FIRE") == "1" || TempObject.GetTempObject("ZOMBIE_SELECTED")=="1")
            {
                // Selecting a zombie moves the player to that zombie's lane before shooting.
                // iPlayerZPos is left unchanged, so the next up or down move starts from the old
                // index.
                if(TempObject.GetTempObject("ZOMBIE_SELECTED")=="1")
                {
                    int iRef = Convert.ToInt32(TempObject.GetTempObject("_SELECT_GAME_OBJECT_"));
                    CreatedObject zombieObj= GlobalObjects.lstCreatedVariables.Where(X => X.iRef == iRef).FirstOrDefault();
                    // The flags are cleared, but this return also skips the reload check for this
                    // frame.
                    if (zombieObj == null || zombieObj.gmeCreated==null)
                    {
                        TempObject.AddTempObject("ZOMBIE_SELECTED", "0");
                        TempObject.AddTempObject("FIRE", "0");
                        return;
                    }

                    float fZPos = zombieObj.gmeCreated.transform.position.y;
                    // The zombie's y must exactly match a lane value; otherwise lane 0 is used.
                    if (!fzZPositions.Contains(fZPos))
                        fZPos = fzZPositions[0];

                    clsPlayerChar.gmeCreated.transform.position = new Vector3(clsPlayerChar.gmeCreated.transform.position.x, fZPos, 1);
                }
                TempObject.AddTempObject("ZOMBIE_SELECTED", "0");
                TempObject.AddTempObject("FIRE", "0");
               
                // With no ammo the shot is refused and the rest of the frame is skipped, including
                // the reload check.
                if(iTempAmmoCount==0)
                {
                    TempObject.AddTempObject("SCREEN_MSG", "OUT OF AMMO! Press 'R' to Reload!");
                    return;
                }
                iTempAmmoCount--;
                GlobalObjects.SystemPlayers.lstPlayers[0].cResources.AddResource(clsAmmo, -1);

                GenericActions_Window gaw = new GenericActions_Window();
                gaw.sMethod = "CREATE_OBJ";
                // The gunshot effect is placed just left of and above the player and rotated 180
                // degrees about y.
                gaw.sValue = string.Format("<ObjectsList><CreateObject>\r\n\t<Location><Vector pos='{1}' scale='{3}' Rotation='0,180,0'/></Location>\r\n\t<ClassName ClassName='{0}'></ClassName >\r\n</CreateObject></ObjectsList>\r\n",
                    "GUNSHOT", (clsPlayerChar.gmeCreated.transform.position.x-0.7f) + ", " + (clsPlayerChar.gmeCreated.transform.position.y+0.1f) + ",0", "_USE_TO_BE_'Z'","1,1,1");
                gaw.iActionRepeat = 0;
                gaw.iActionDelay = 0;
                QueueManager.lstQueue.Add(new Script.Logic.QueueItems { clsAction = new List<GenericActions_Window> { gaw } });

                // Lane matching uses exact float equality. It works because zombies and the player
                // are placed only at values taken from fzZPositions. A zombie with no game object
                // yet cannot be hit.
                List<CreatedObject> lstTemp = GlobalObjects.lstCreatedVariables.Where(x => x.objName == "ZOMBIE" && x.gmeCreated != null && x.gmeCreated.transform.position.y==clsPlayerChar.gmeCreated.transform.position.y).ToList();
                // Highest x comes first, so the zombie closest to the player's start x takes the
                // shot first.
                lstTemp = lstTemp.OrderByDescending(x => x.gmeCreated.transform.position.x).ToList();
                // Weapon power is spent on the zombies in turn: each one subtracts its hit points
                // and passes the rest on. Example: power 10 against zombies with 4 and 8 points
                // kills the first and leaves 6. It then cuts the second to 2, and the loop stops
                // at -2.
                float fTempAttack = Convert.ToInt32(clsPlayerChar.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "WEAPON_POWER").FirstOrDefault().fValue);

                if (lstTemp.Count>0){
                    int iCount = 0;
                    while (fTempAttack >0)
                    {
                        // The loop also ends when the power outlasts every zombie in the lane.
                        if (iCount>=lstTemp.Count)
                            break;
                        CreatedObject objZombie = lstTemp[iCount];
                        float fZombieHitPoints= (float)Convert.ToDecimal(objZombie.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "ZOMBIE_HITPOINTS").FirstOrDefault().fValue);
                        gaw = new GenericActions_Window();
                        gaw.sMethod = "CREATE_OBJ";
                        // Every zombie the shot reaches gets a blood effect, whether or not it
                        // dies.
                        gaw.sValue = string.Format("<ObjectsList><CreateObject>\r\n\t<Location><Vector pos='{1}' scale='{3}' Rotation='0,180,0'/></Location>\r\n\t<RandomByParentClassName ClassName='{0}'></RandomByParentClassName >\r\n</CreateObject></ObjectsList>\r\n",
                        "BLOOD", (objZombie.gmeCreated.transform.position.x) + ", " + (objZombie.gmeCreated.transform.position.y+ 0.1f) + ",5", "_USE_TO_BE_'Z'", "1,1,1");
                        gaw.iActionRepeat = 0;
                        gaw.iActionDelay = 0;
                        QueueManager.lstQueue.Add(new Script.Logic.QueueItems { clsAction = new List<GenericActions_Window> { gaw } });

                        if (fZombieHitPoints <= fTempAttack)
                        {
                            Destroy(objZombie.gmeCreated);
                            GlobalObjects.lstCreatedVariables.Remove(objZombie);
                            // Each kill adds one to NR_OF_KILLS on the first player.
                            GlobalObjects.SystemPlayers.lstPlayers.FirstOrDefault().cResources.AddResource(cKillsClass, 1);
                        }
                        else
                        {
                            // The remaining hit points are stored back as text on the zombie's
                            // attribute, so later shots see the reduced value.
                            objZombie.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "ZOMBIE_HITPOINTS").FirstOrDefault().fValue = (fZombieHitPoints - fTempAttack) + "";
                        }
                        fTempAttack -=fZombieHitPoints;
                        iCount++;
                    }
                }


            }

            if (Input.GetKeyDown(KeyCode.R) || TempObject.GetTempObject("RELOAD") == "1")
            {
                // Reload refills to WEAPON_AMMO_CAPACITY, updates the resource, and clears the
                // out-of-ammo message.
                TempObject.AddTempObject("RELOAD", "0");
                TempObject.AddTempObject("SCREEN_MSG", "");
                iTempAmmoCount = Convert.ToInt32(clsPlayerChar.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "WEAPON_AMMO_CAPACITY").FirstOrDefault().fValue);
                GlobalObjects.SystemPlayers.lstPlayers[0].cResources.SetResource(clsAmmo, iTempAmmoCount);
            }

        }

        private void OnDestroy()
        {
         
        }
    }
}
