/*
 * Runs a zombie-wave game mode by queuing text commands on QueueManager rather than touching scene
 * objects itself. Start collects spawn points, end points and zombie classes from the global
 * lists. Each Update derives a level from the first player's experience and keeps only zombie
 * classes at or below it. It then queues CREATE_OBJ commands on two countdowns and sends every
 * zombie whose waypoint flag reads "false" toward a random end point. EndGame stops spawning and
 * queues detach, game-over and destroy commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Logic;
using Assets.Script.Variables;
using UnityEngine;


namespace Assets.GenericScripts
{
	public class ZombieInv_GeneralPlay : MonoBehaviour
	{
		#region Variables

		List<GameClass> lstZombieUnits;
		List<CreatedObject> lstActiveZombies;

		List<CreatedObject> lstEndWaypoints;
		List<CreatedObject> lstSpawnpoints;


		/// <summary>
		/// Milliseconds left before the next guaranteed spawn. It starts at 0, so the first running
		/// Update spawns at once.
		/// </summary>
		int iNextSpawnMS;

		/// <summary>
		/// Gap handed to iNextSpawnMS after each guaranteed spawn. It shrinks by 250 per spawn down
		/// to a floor of 1000, so 5500, 5250 and so on reach 1000 after 18 spawns.
		/// </summary>
		int iCurrentLimit = 5500;

		System.Random rm = new System.Random();

		int iCurrentLevel = 1;

		bool bRunning = true;

		/// <summary>
		/// Countdown for the extra chance spawn. It drops by a random 10 to 49 each frame, whatever
		/// the frame time.
		/// </summary>
		int iChanceFrameCount = 0;


		#endregion


		#region Start method

		void Start()
		{
			// The spawn and end point lists are captured once here and are not refreshed by
			// Update. Only lstZombieUnits is rebuilt each frame.
			lstSpawnpoints = GlobalObjects.lstCreatedVariables.Where(x=>x.objClass.sClassCode == "WAYPOINTS_ZOMBIE_SPAWNPOINT").ToList();
			lstEndWaypoints = GlobalObjects.lstCreatedVariables.Where(x => x.objClass.sClassCode == "WAYPOINTS_ZOMBIE_ENDPOINT").ToList();

			lstZombieUnits = GlobalObjects.lstClasses.Where(x=>x.clsParent.sClassCode == "CHARACTERS_ZOMBIES").ToList();
		}


		#endregion

		#region end game method

		private void EndGame()
		{
			// Clearing bRunning makes Update return right after its level calculation. The three
			// commands are queued in detach, game-over panel, destroy order.
			bRunning = false;
			GlobalObjects.lstCreatedVariables = new List<CreatedObject>();


			GenericActions_Window cgwTempAction = new GenericActions_Window();
			cgwTempAction.sMethod = "DEATTACH_SCRIPT";
			cgwTempAction.sValue = "ZombieInv_GeneralPlay";
			cgwTempAction.iActionRepeat = 0;
			cgwTempAction.iActionDelay = 0;

			QueueManager.lstQueue.Add(new QueueItems()
			{
				clsAction = new List<GenericActions_Window>(){cgwTempAction}
			});


			cgwTempAction = new GenericActions_Window();
			cgwTempAction.sMethod = "LOAD_PANEL";
			cgwTempAction.sValue = "GAME_OVER";
			cgwTempAction.iActionRepeat = 0;
			cgwTempAction.iActionDelay = 0;

			QueueManager.lstQueue.Add(new QueueItems()
			{
				clsAction = new List<GenericActions_Window>() { cgwTempAction }
			});



			cgwTempAction = new GenericActions_Window();
			cgwTempAction.sMethod = "DESTROY_ALL_OBJECT";
			cgwTempAction.sValue = string.Empty;
			cgwTempAction.iActionRepeat = 2;
			cgwTempAction.iActionDelay = 0;

			QueueManager.lstQueue.Add(new QueueItems()
			{
				clsAction = new List<GenericActions_Window>() { cgwTempAction }
			});

		}

		#endregion

		#region Update method

		void Update()
		{
			// The experience value is converted to int and then divided by 5 with integer
			// division, so 23 experience gives level 4. A negative result is raised to 0 below.
			iCurrentLevel =
				Convert.ToInt32(
					GlobalObjects.SystemPlayers.lstPlayers[0].cResources.lstAllocatedResources.Where(
						x => x.clsResourceClass.sClassCode == "PROPERTIES_PLAYER_EXPERIENCE").FirstOrDefault().dAvaliable) / 5;

			if (iCurrentLevel < 0)
				iCurrentLevel = 0;

			if (!bRunning)
			{
				return;
			}

			// A class qualifies when any of its PROPERTIES_UNIT_LEVEL attributes is at or below
			// the current level. At level 0 only classes at level 0 or lower remain.
			lstZombieUnits =
				GlobalObjects.lstClasses.Where(x =>
					x.clsParent.sClassCode == "CHARACTERS_ZOMBIES" &&
					x.lstAttributes.Where(x2 => x2.clsAttrClass.sClassCode == "PROPERTIES_UNIT_LEVEL")
						.Where(x3 => Convert.ToInt32(x3.fValue) <= iCurrentLevel)
						.Count() > 0)
					.ToList();


			lstActiveZombies = GlobalObjects.lstCreatedVariables.Where(x => x.objClass.clsParent.sClassCode == "CHARACTERS_ZOMBIES").ToList();


			if (iNextSpawnMS <= 0)
			{
				//Spawn a zombie rnadomly
				GenericActions_Window cgwTempAction = new GenericActions_Window();

			    cgwTempAction.sMethod = "CREATE_OBJ";
				// Argument {0} is the zombie class and {1} the position; {2} is not referenced. X
				// and y come from one randomly chosen spawn point. Z is always 2.
				Vector3 vSpawn = lstSpawnpoints.Skip(rm.Next(0, lstSpawnpoints.Count)).FirstOrDefault().gmeCreated.transform.position;
				cgwTempAction.sValue = string.Format("<ObjectsList>\r\n<CreateObject name='ZOMBIE'>\r\n\t<Location><Vector pos='{1}' scale='{3}' Rotation='0,0,0'/></Location>\r\n\t<ClassName ClassName='{0}'></ClassName >\r\n</CreateObject></ObjectsList>\r\n", lstZombieUnits.Skip(rm.Next(0, lstZombieUnits.Count)).FirstOrDefault().sClassCode, vSpawn.x + ", " + vSpawn.y + ",2", "_USE_TO_BE_'Z'", "0.5,0.5,0.5");

			    cgwTempAction.iActionRepeat = 0;
			    cgwTempAction.iActionDelay = 0;

				QueueManager.lstQueue.Add(new QueueItems()
				{
					clsAction = new List<GenericActions_Window>() { cgwTempAction }
				});

				// Resetting iChanceFrameCount to the same gap keeps a chance spawn from following
				// straight after a guaranteed one.
				iNextSpawnMS = iCurrentLimit;

				iCurrentLimit -= 250;
				if (iCurrentLimit < 1000)
					iCurrentLimit = 1000;

				iChanceFrameCount = iCurrentLimit;
			}


			// rm.Next(0, 99) yields 0 to 98, so only 91 to 98 pass, 8 of 99 values. That gives
			// about an 8% chance on each frame once the countdown reaches zero.
			if (iChanceFrameCount <= 0 && rm.Next(0, 99) > 90)
			{
				//Spawn a zombie rnadomly
				GenericActions_Window cgwTempAction = new GenericActions_Window();

				cgwTempAction.sMethod = "CREATE_OBJ";
				Vector3 vSpawn = lstSpawnpoints.Skip(rm.Next(0, lstSpawnpoints.Count)).FirstOrDefault().gmeCreated.transform.position;
				cgwTempAction.sValue = string.Format("<ObjectsList><CreateObject name='ZOMBIE'>\r\n\t<Location><Vector pos='{1}' scale='{3}' Rotation='0,0,0'/></Location>\r\n\t<ClassName ClassName='{0}'></ClassName >\r\n</CreateObject></ObjectsList>\r\n", lstZombieUnits.Skip(rm.Next(0, lstZombieUnits.Count)).FirstOrDefault().sClassCode, vSpawn.x + ", " + vSpawn.y + ",2", "_USE_TO_BE_'Z'", "0.5,0.5,0.5");

				cgwTempAction.iActionRepeat = 0;
				cgwTempAction.iActionDelay = 0;

				QueueManager.lstQueue.Add(new QueueItems()
				{
					clsAction = new List<GenericActions_Window>() { cgwTempAction }
				});

				iChanceFrameCount = iCurrentLimit;
			}

			iChanceFrameCount -= rm.Next(10,50);
			// The main timer counts milliseconds: a 16 ms frame takes 16 off iNextSpawnMS.
			iNextSpawnMS -= Convert.ToInt32(Time.deltaTime*1000);

			foreach (CreatedObject cgoTemp in lstActiveZombies.Where(x=> x.lstAttrValues.Where(x1=>x1.clsAttrClass.sClassCode == "PROPERTIES_CHARACTER_WAYPOINT_ASSIGNED" & x1.fValue == "false").Count() > 0))
			{
				// The flag is set to "true" before the waypoint is queued. Later frames therefore
				// skip this zombie while its flag stays "true".
				cgoTemp.lstAttrValues.Where(
					x => x.clsAttrClass.sClassCode == "PROPERTIES_CHARACTER_WAYPOINT_ASSIGNED").FirstOrDefault()
					.fValue = "true";

				// As with spawning, x and y are taken from one randomly chosen end point.
				Vector3 vEnd = lstEndWaypoints.Skip(rm.Next(0, lstEndWaypoints.Count)).FirstOrDefault().gmeCreated.transform.position;
				string sTemp = string.Format(
						"<Waypoint cancelCurrent='1' objRef='{2}'><points><point pos='{0},{1},1' /></points></Waypoint>",
						vEnd.x, vEnd.y, cgoTemp.iRef);

				GenericActions_Window cgwTempAction = new GenericActions_Window();
				cgwTempAction.sMethod = "CREATE_WAYPOINT";
				cgwTempAction.sValue =sTemp;

				cgwTempAction.iActionRepeat = 0;
				cgwTempAction.iActionDelay = 0;

				QueueManager.lstQueue.Add(new QueueItems()
				{
					clsAction = new List<GenericActions_Window>() { cgwTempAction }
				});
			}
		}







		#endregion


		
		#region OnDestroy method

		void OnDestroy()
		{
			
		}


		#endregion
	


	}
}
