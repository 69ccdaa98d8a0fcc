using Assets.Script.Variables;
using System.Linq;
using UnityEngine;

namespace Assets.Script.Logic
{
    /// <summary>
    /// Walks its object along the designer object's waypoints in order at fMotionSpeed units a
    /// second (0 places it on the waypoint at once), dropping each one reached. CURRENT_ACTION stays
    /// MOVING while it walks and becomes WAYPOINT_REACHED when none are left.
    /// </summary>
    public class CharacterLogic : MonoBehaviour
    {
        CreatedObject clsThisObject;

        void Start()
        {
            clsThisObject = GlobalObjects.lstCreatedVariables.Where(x => x.gmeCreated == gameObject).FirstOrDefault();
        }

        void Update()
        {
            if (clsThisObject == null || clsThisObject.lstWaypoints.Count == 0)
            {
                return;
            }
            Waypoint wp = clsThisObject.lstWaypoints[0];
            Vector3 vTarget = new Vector3(wp.x, wp.y, wp.z);
            Vector3 vNext = clsThisObject.fMotionSpeed == 0 ? vTarget : Vector3.MoveTowards(transform.position, vTarget, clsThisObject.fMotionSpeed * Time.deltaTime);
            transform.position = vNext;
            if ((vTarget - vNext).sqrMagnitude == 0)
            {
                clsThisObject.lstWaypoints.RemoveAt(0);
            }
            ObjectAttributes atrAction = clsThisObject.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "CURRENT_ACTION").FirstOrDefault();
            if (atrAction != null)
            {
                atrAction.fValue = clsThisObject.lstWaypoints.Count == 0 ? "WAYPOINT_REACHED" : "MOVING";
            }
        }
    }
}
