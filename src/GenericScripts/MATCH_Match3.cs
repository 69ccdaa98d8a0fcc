/*
 * Runs a tile-matching grid. Start fills the grid with tiles drawn at random from a random subset
 * of the world's item classes and queues their creation. Update turns a clicked tile into a
 * destroy-and-refill round. A depth-first flood fill, in which FindRelatedItems, CheckItem and
 * ProcessItem call each other, finds the clicked tile plus every orthogonally connected tile of
 * the same class, summing points and destroy entries in a FunctionCheckRet. The bDestroyed flags
 * in lstBlocks mark the cells of the current match and are reset when those cells are refilled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Assets.Script.Logic;
using Assets.Script.Variables;
using Assets.Script.Panels;

namespace Assets.GenericScripts
{
    public class MATCH_Match3 : MonoBehaviour
    {
        /// <summary>
        /// One entry per grid cell, built in Start; cells are refilled in place and never removed.
        /// </summary>
        List<MatchInfo> lstBlocks;
        System.Random rm = new System.Random();
        /// <summary>
        /// z stays 1; Start reads only x and y from temp objects.
        /// </summary>
        Vector3 vTileScale = new Vector3(1f, 1f, 1f);
        CreatedObject clsThisWorld;
        /// <summary>
        /// Random subset of at most iNumberOfItems classes, from which every tile class is drawn.
        /// </summary>
        List<GameClass> lstWorldItems;
        int iNumberOfItems;
        Vector3 vStartPos;
        string sObjectsClass;
        private void Start()
        {
            vTileScale.x = (float)Convert.ToDouble(TempObject.GetTempObject("_X_SCALE_", false));
            vTileScale.y = (float)Convert.ToDouble(TempObject.GetTempObject("_Y_SCALE_", false));
            lstBlocks = new List<MatchInfo>();

            string sMapID = TempObject.GetTempObject("_WORLD_MAP_ID_", false);
            clsThisWorld = GlobalObjects.lstCreatedVariables.Where(x => x.iRef.ToString() == sMapID).FirstOrDefault();
            // Returning here leaves lstBlocks empty, so any later click finds no cell and Update
            // logs and returns.
            if (clsThisWorld == null){Debug.Log("World was not found!");return;}
            //Enter the amount of blocks
            sObjectsClass = clsThisWorld.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "WORLD_PROPERTIES_TYPEOFOBJECTS").FirstOrDefault().fValue;
            iNumberOfItems = Convert.ToInt32(clsThisWorld.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "WORLD_PROPERTIES_MAX_DISPLAY_ELEMENTS").FirstOrDefault().fValue);
            //Add a list of random items
            lstWorldItems = GlobalObjects.lstClasses.Shuffle().Where(x => x.clsParent.sClassCode == sObjectsClass).ToList().Take(iNumberOfItems).ToList();

            int iColumns = Convert.ToInt32(clsThisWorld.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "WORLD_PROPERTIES_NUMBEROFCOLUMNS").FirstOrDefault().fValue);
            int iRows = Convert.ToInt32(clsThisWorld.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "WORLD_PROPERTIES_NUMBEROFROWS").FirstOrDefault().fValue);

            // Integer division centres the grid: with 7 columns and x scale 1 the start x is 3, so
            // columns 0 to 6 sit at x 3 down to -3.
            vStartPos = new Vector3(((iColumns / 2) * vTileScale.x), ((iRows / 2) * vTileScale.y));

            string _sCreateString = "<ObjectsList>";

            for (int i=0;i < iColumns; i++)
            {
                for (int i2=0;i2 < iRows; i2++)
                {
                    // Skipping a random count in 0..Count-1 picks one class uniformly.
                    var sClass = lstWorldItems.Skip(rm.Next(0, lstWorldItems.Count)).FirstOrDefault().sClassCode;
                    // fX and fY must equal the positions written into the create string, because
                    // clicks are matched back to cells by exact float comparison.
                    lstBlocks.Add(new MatchInfo { iX = i, iY = i2, sItemClass = sClass, fX = vStartPos.x - (i * vTileScale.x), fY = vStartPos.y - (i2 * vTileScale.y)});
                    _sCreateString += string.Format("<CreateObject name='world_tile'>\t" +
                       "<Location><Vector pos='{2},{3},5' scale='{0}' Rotation='0,180,0'/></Location>\t" +
                       "<ClassName ClassName='{1}'></ClassName > </CreateObject>", vTileScale.x + "," + vTileScale.y + "," + vTileScale.z, sClass, vStartPos.x - (i * vTileScale.x),  vStartPos.y - (i2 * vTileScale.y));
                }
            }

            // The score is stored as text, then parsed and rewritten on each click.
            TempObject.AddTempObject("_TOTAL_POINTS_", "0", false);
            _sCreateString += "</ObjectsList>";
            var g = new GenericActions_Window { sMethod = "CREATE_OBJ", sValue = _sCreateString, iActionRepeat = 0, iActionDelay = 0 };
            QueueManager.lstQueue.Add(new QueueItems { clsAction = new List<GenericActions_Window> { g } });
        }

        private void Update()
        {
            //Check if any of the blocks is filled
            if (TempObject.GetTempObject("_SELECTED_ITEM_", false) != string.Empty)
            {
                //Now we know we have a destroy certification
                var cThisObj = GlobalObjects.lstCreatedVariables.Where(x => x.iRef.ToString() == TempObject.GetTempObject("_SELECTED_ITEM_", false)).FirstOrDefault();
                // Cleared at once, so each selection is handled in one frame only.
                TempObject.AddTempObject("_SELECTED_ITEM_", string.Empty, false);

                //The first part that was clicked should not be processed
                var miClicked = lstBlocks.Where(x => cThisObj.gmeCreated != null && x.fX == cThisObj.gmeCreated.transform.position.x && x.fY == cThisObj.gmeCreated.transform.position.y).FirstOrDefault();
                if (miClicked == null){Debug.Log("Big shit"); return;}

                // Marked before the flood fill, so neighbours cannot reach the clicked cell again.
                miClicked.bDestroyed = true;
                // The clicked tile costs one point instead of adding its own points. A tile joined
                // to two same-class tiles worth 5 each gives -1 + 10 = 9.
                FunctionCheckRet cret = new FunctionCheckRet { sCreateObject = "<ObjectsList>", sDestroyObject = string.Format("<DestroyObject><ItemRef value='{0}' /> </DestroyObject>", cThisObj.iRef), fPoints = -1 };
                FunctionCheckRet cret2 = FindRelatedItems(miClicked.iX, miClicked.iY, miClicked.sItemClass, cThisObj);
                cret.fPoints += cret2.fPoints;
                cret.sCreateObject += cret2.sCreateObject;
                cret.sDestroyObject += cret2.sDestroyObject;

                TempObject.AddTempObject("_TOTAL_POINTS_", (float)Convert.ToDouble(TempObject.GetTempObject("_TOTAL_POINTS_", false)) + cret.fPoints + string.Empty, false);

                cret.sCreateObject += "</ObjectsList>";


                //Add queues entered
                var gDelete = new GenericActions_Window { sMethod = "DESTROY_OBJECT", sValue = cret.sDestroyObject, iActionRepeat = 0, iActionDelay = 0 };
                QueueManager.lstQueue.Add(new QueueItems { clsAction = new List<GenericActions_Window> { gDelete } });

                //Now add new sprites
                var g = new GenericActions_Window { };
                string _sNewItemString = "<ObjectsList>";
                // Covers the clicked cell and every cell the fill marked; clearing the flag here
                // readies the grid for the next click.
                foreach (var block in lstBlocks.Where(x => x.bDestroyed == true))
                {
                    var sClass = lstWorldItems.Skip(rm.Next(0, lstWorldItems.Count)).FirstOrDefault().sClassCode;
                    block.bDestroyed = false;
                    // The cell takes its new class now, so later matches use it before the queued
                    // creation runs.
                    block.sItemClass = sClass;
                    _sNewItemString += string.Format("<CreateObject name='world_tile'>\t" +
                      "<Location><Vector pos='{2},{3},5' scale='{0}' Rotation='0,180,0'/></Location>\t" +
                      "<ClassName ClassName='{1}'></ClassName > </CreateObject>", vTileScale.x + "," + vTileScale.y + "," + vTileScale.z, sClass, vStartPos.x - (block.iX * vTileScale.x), vStartPos.y - (block.iY * vTileScale.y));
                }
                _sNewItemString += "</ObjectsList>";

                g.sMethod = "CREATE_OBJ";
                g.sValue = _sNewItemString;
                g.iActionRepeat = 0;
                // The refill is queued with a delay of 900, while the destroy action above has 0.
                g.iActionDelay = 900;
                QueueManager.lstQueue.Add(new QueueItems { clsAction = new List<GenericActions_Window> { g } });
            }
        }

        /// <summary>
        /// Checks one neighbour cell. Coordinates outside the grid, another class or an already
        /// destroyed cell match nothing and leave cRet unchanged. The same instance is returned, so
        /// calls can be chained.
        /// </summary>
        public FunctionCheckRet CheckItem(int ix, int iy, string sClass, FunctionCheckRet cRet)
        {
            var miNeighbour = lstBlocks.Where(x => x.iX == ix && x.iY == iy && x.sItemClass == sClass && !x.bDestroyed).FirstOrDefault();
            if (miNeighbour != null)
            {
                var cRet2 = ProcessItem(miNeighbour);
                cRet.sDestroyObject += cRet2.sDestroyObject;
                cRet.sCreateObject += cRet2.sCreateObject;
                cRet.fPoints += cRet2.fPoints;
            }

            return cRet;
        }

        /// <summary>
        /// Takes the first object at the cell's position whose parent class is the world's item
        /// class and reads its ITEMPOINTS. It marks the cell destroyed before recursing so the fill
        /// ends, then adds its neighbours' results and its own destroy entry. If no such object
        /// exists, the cell stays unmarked and an empty result comes back.
        /// </summary>
        public FunctionCheckRet ProcessItem(MatchInfo mi)
        {
            var objs = GlobalObjects.lstCreatedVariables.Where(x => x.gmeCreated != null && x.gmeCreated.transform.position.x == mi.fX && x.gmeCreated.transform.position.y == mi.fY).ToList();
            
            foreach (var cb in objs)
            {
                if (cb.objClass.clsParent.sClassCode != sObjectsClass) { continue; }
                if (cb == null){continue;}

                float fPoints = 0;
                fPoints += (float)Convert.ToDouble(cb.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "GENERIC_OBJECT_PROPERTIES_ITEMPOINTS").FirstOrDefault().fValue);
                
                mi.bDestroyed = true;
                FunctionCheckRet cRet = FindRelatedItems(mi.iX, mi.iY, mi.sItemClass, cb);
                cRet.sDestroyObject += string.Format("<DestroyObject><ItemRef value='{0}' /> </DestroyObject>", cb.iRef);
                cRet.fPoints += fPoints;
                return cRet;
            }

            return new FunctionCheckRet();

        }

        /// <summary>
        /// Checks the right, left and two vertical neighbours in turn, and each found cell recurses
        /// further. The result covers the whole connected same-class region, and the recursion
        /// grows as deep as that region is large.
        /// </summary>
        public FunctionCheckRet FindRelatedItems(int iX, int iY, string sClass, CreatedObject c)
        {
            FunctionCheckRet cRet = new FunctionCheckRet();
            cRet = CheckItem(iX + 1, iY, sClass, cRet);
            cRet = CheckItem(iX - 1, iY, sClass, cRet);
            cRet = CheckItem(iX, iY + 1, sClass, cRet);
            cRet = CheckItem(iX, iY - 1, sClass, cRet);
            return cRet;
        }

        public void ClickedObject()
        {
        }
        
    }

    /// <summary>
    /// Accumulator for one fill; the strings start empty so results can be appended with +=.
    /// </summary>
    public class FunctionCheckRet
    {
        public float fPoints;
        public string sDestroyObject = string.Empty;
        public string sCreateObject = string.Empty;
    }


    /// <summary>
    /// One grid cell: iX and iY are column and row indexes, and fX and fY its world position.
    /// </summary>
    public class MatchInfo
    {
        public float fX;
        public float fY;
        public int iX;
        public int iY;
        public string sItemClass;
        /// <summary>
        /// Set for cells in the current match; Update clears it when it refills the cell.
        /// </summary>
        public bool bDestroyed;
    }
}
