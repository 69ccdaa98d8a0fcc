/*
 * Builds a tile map from a world object's map data. Startup finds the created object whose iRef
 * matches the _WORLD_MAP_ID_ temp value; while none exists, Update retries Startup every frame.
 * CreateWorld turns the map string, with rows split on '|' and tiles on ',', into one ObjectsList
 * XML string of world_tile objects and queues it as a single CREATE_OBJ action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.Tweens;
using UnityEngine.Advertisements;
using System.Xml.Serialization;
using UnityEngine.Networking;
//End Usings

using Assets.Script.Logic;
using Assets.Script.Variables;
//End Using Lines... Auto Inserted

namespace Assets.GenericScripts
{
    public class UncalledOblivion : MonoBehaviour
    {
        /// <summary>
        /// Tile scale, whose x and y also set the grid step in world units.
        /// </summary>
        Vector3 vTileScale = new Vector3(2, 2, 1);

        //class var
        List<BlockInfo> lstBlocks;
        CreatedObject clsThisWorld;

        public void CreateWorld()
        {
            string sMap = clsThisWorld.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "WORLD_PROPERTIES_MAPDATA").FirstOrDefault().fValue;
            string sCreateClassList = "<ObjectsList>";
            int iHeight = 0; int iInverse = 1;
            foreach (string sLine in sMap.Split('|'))
            {
                // iInverse starts at 1 and flips before each row, so row 0 gets 0, row 1 gets 1,
                // and so on, shifting every second row half a tile along x.
                if (iInverse == 0)
                    iInverse = 1;
                else
                    iInverse = 0;
                int iWidth = 0;
                foreach (string sTiles in sLine.Split(','))
                {
                    // Empty entries, such as those left by a trailing comma, are skipped without
                    // advancing iWidth, so they leave no gap.
                    if (sTiles == string.Empty)
                        continue;

                    // With scale 2, tile 3 of row 1 sits at x = 3*2 + 1*1 = 7, y = 1*2 = 2, and z
                    // is fixed at 5.
                    sCreateClassList += "<CreateObject name='world_tile'>" +
                                       "\t<Location><Vector pos='" + ((iWidth * vTileScale.x) + (vTileScale.x / 2) * iInverse) + "," + (iHeight * vTileScale.y) + ",5' scale='" + vTileScale.x + "," + vTileScale.y + "," + vTileScale.z + "' Rotation='0,180,0'/></Location>" +
                                       "\t<ClassName ClassName='" + sTiles + "'></ClassName >" +
                                   " </CreateObject>";

                    iWidth++;
                }
                iHeight++;
            }
            sCreateClassList += "</ObjectsList>";

            var a = new GenericActions_Window();
            a.sMethod = "CREATE_OBJ";
            a.sValue = sCreateClassList;
            a.iActionRepeat = 0; a.iActionDelay = 0;
            // The whole map goes out as one queue item, with delay and repeat both zero.
            QueueManager.lstQueue.Add(new QueueItems { clsAction = new List<GenericActions_Window>() { a } });
        }

        private void Startup()
        {
            string sMapID = TempObject.GetTempObject("_WORLD_MAP_ID_", false);
            lstBlocks = new List<BlockInfo>();
            clsThisWorld = GlobalObjects.lstCreatedVariables.Where(x => x.iRef.ToString() == sMapID).FirstOrDefault();
            if (clsThisWorld == null)
            {
                Debug.Log("World was not found!");
                return;
            }
            CreateWorld();
        }

        void Start()
        {
            Startup();
        }

        // Update is called once per frame
        void Update()
        {
            // Retries until the world object exists; once it is found and CreateWorld has run,
            // Update does nothing more.
            if (clsThisWorld == null)
            {
                Startup();
                return;
            }
        }
        void OnDestroy()
        {
        }

    }

    public class BlockInfo
    {
        public int iX;
        public int iY;
        public string sLocationClass;
    }
}
