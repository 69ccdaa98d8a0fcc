/*
 * Handles road-direction requests and moves ghosts each frame, using shared temp-object values and
 * the global created-object list. A request in SET_WAYPOINT_DIR is checked against the selected
 * waypoint's CAN_GO attribute. A refused request leaves a message in DIRECTION_ERROR. An accepted
 * one rewrites the waypoint's sprite and road direction and closes the GAME_WAYPOINTSELECT panels.
 * Ghosts then advance by state: SPAWNED ghosts are sent toward WAYPOINT_1, and WAYPOINT_REACHED
 * ghosts toward the next waypoint, chosen from the road direction of the waypoint they stand on.
 */
using System;
using UnityEngine;
using System.Linq;
using Assets.Script.Logic;
using Assets.Script.Variables;
using Assets.Script.Panels;


namespace Assets.GenericScripts
{
    public class GUIDE_Main : MonoBehaviour
    {
        private void Start()
        {
            // Starts with no error text, so DIRECTION_ERROR reads empty until a direction is
            // refused.
            TempObject.AddTempObject("DIRECTION_ERROR", string.Empty, false);
        }

        private void Update()
        {
            var sTemp_SetWaypoint = TempObject.GetTempObject("SET_WAYPOINT_DIR", false);
            // An empty value means no pending request; every exit path of this block clears it
            // again, so each request is handled once.
            if (sTemp_SetWaypoint != string.Empty)
            {
                var objThis = GlobalObjects.lstCreatedVariables.Where(x => x.iRef == Convert.ToInt32(TempObject.GetTempObject("_SELECT_GAME_OBJECT_", false))).FirstOrDefault();

                if (objThis == null)
                {
                    //Something went wrong?
                    TempObject.AddTempObject("SET_WAYPOINT_DIR", string.Empty, false);
                    // Returning here, or on a refused direction below, also skips the ghost
                    // updates for this frame.
                    return;
                }
               
                var avWaypoint = objThis.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "OBJECTS_ROAD_WAYS_WAYPOINT_PROPERTIES_CAN_GO_" + sTemp_SetWaypoint).FirstOrDefault();
                // A value of "0" means the waypoint does not allow this direction; the request is
                // dropped and the picture stays unchanged.
                if (avWaypoint.fValue == "0")
                {
                    TempObject.AddTempObject("DIRECTION_ERROR", "Can not " + sTemp_SetWaypoint+ ". Choose another direction.", false);
                    TempObject.AddTempObject("SET_WAYPOINT_DIR", string.Empty, false);
                    return;
                }

                // Both attributes get the direction with "_ROAD" appended; the ghost logic below
                // compares the first character of the road direction, so it relies on this value.
                objThis.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "[SPRITE].[2D]").FirstOrDefault().fValue = sTemp_SetWaypoint + "_ROAD";
                objThis.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "OBJECT_PROPERTIES_ROAD_DIRECTION").FirstOrDefault().fValue = sTemp_SetWaypoint + "_ROAD";

                // Called after both attributes are set, so the image is refreshed from the new
                // values.
                objThis.SetThisImage();

                TempObject.AddTempObject("SET_WAYPOINT_DIR", string.Empty, false);

                foreach (var obj in GlobalObjects.lstActivePanels.Where(x => x.sPanelID == "GAME_WAYPOINTSELECT"))
                {
                    // Only the game object is destroyed; the entry stays in lstActivePanels with
                    // an empty name and ID.
                    Destroy(obj.obj);
                    obj.sPanelName = string.Empty;
                    obj.sPanelID = string.Empty;
                }

                PanelManager.lstClassesOpen.RemoveAll(x => x.sTemplateName == string.Empty);
            }

            // Each spawned ghost gets WAYPOINT_1 as its first target and switches to MOVING, so it
            // is handled in one frame only.
            foreach (var cChar in GlobalObjects.lstCreatedVariables.Where(x => x.objName == "GHOST" && x.lstAttrValues.Where(x2 => x2.clsAttrClass.sClassCode == "CURRENT_ACTION").FirstOrDefault().fValue == "SPAWNED"))
            {
                cChar.lstWaypoints.Add(new Waypoint { x = GameObject.Find("WAYPOINT_1").transform.position.x, y = GameObject.Find("WAYPOINT_1").transform.position.y, z = 1});
                cChar.lstAttrValues.Where(x2 => x2.clsAttrClass.sClassCode == "CURRENT_ACTION").FirstOrDefault().fValue = "MOVING";
            }

            foreach (var cChar in GlobalObjects.lstCreatedVariables.Where(x => x.objName == "GHOST" && x.lstAttrValues.Where(x2 => x2.clsAttrClass.sClassCode == "CURRENT_ACTION").FirstOrDefault().fValue == "WAYPOINT_REACHED"))
            {
                // The ghost counts as standing on a waypoint only when x and y match exactly; any
                // offset makes this lookup fail.
                var cWaypointNow = GlobalObjects.lstCreatedVariables.Where(x => x.gmeCreated != null && x.objName.Contains("WAYPOINT") && x.gmeCreated.transform.position.x == cChar.gmeCreated.transform.position.x && x.gmeCreated.transform.position.y == cChar.gmeCreated.transform.position.y).FirstOrDefault();

                // The ghost keeps WAYPOINT_REACHED, so the lookup is retried on later frames.
                if (cWaypointNow == null){continue;}
                
                //Find the next waypoint
                var lstWaypointDirections = cWaypointNow.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "OBJECTS_ROAD_WAYS_WAYPOINT_PROPERTIES_NEXT_WAYPOINT").FirstOrDefault().fValue.Split('|');
                // Each '|'-separated entry is matched by its second character against the first
                // character of the waypoint's road direction.
                var sMatchWaypointToDirection = lstWaypointDirections.Where(x => x[1] == cWaypointNow.lstAttrValues.Where(x2 => x2.clsAttrClass.sClassCode == "OBJECT_PROPERTIES_ROAD_DIRECTION").FirstOrDefault().fValue[0]).FirstOrDefault();

                // The part after the first ';' of the chosen entry is used as the scene object
                // name of the next waypoint.
                var cDesiredWaypoint = GameObject.Find(sMatchWaypointToDirection.Split(';')[1]);
                // If no such object exists, the ghost stays in WAYPOINT_REACHED and is retried
                // next frame.
                if (cDesiredWaypoint != null)
                {
                    //Next move towards the next waypoint
                    cChar.lstWaypoints.Add(new Waypoint { x = cDesiredWaypoint.transform.position.x, y = cDesiredWaypoint.transform.position.y, z = 1 });
                    cChar.lstAttrValues.Where(x2 => x2.clsAttrClass.sClassCode == "CURRENT_ACTION").FirstOrDefault().fValue = "MOVING";
                }
            }
        }

        #region Generic functions
        private void OnDestroy()
        {
        }

        #endregion
    }
}
