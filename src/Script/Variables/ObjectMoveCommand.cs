/*
 * Describes moving a created object between two points; Init must run after both points and
 * iDuration are set.
 */
using System.Timers;
using UnityEngine;


namespace Assets.Script.Variables
{
    public class ObjectMoveCommand
    {
        public CreatedObject objMove;

        public Vector3 vEndPosition;
        public Vector3 vStartPosition;
        public Vector3 vDirection;
        public int iDuration;
        public float fSpeed;
        public ObjectMoveCommand()
        {

        }

        public void Init()
        {
            vDirection = (vEndPosition) - (vStartPosition);
            // Seconds over squared distance: start (0,0,0), end (3,4,0) and iDuration 2000 give 2
            // / 25 = 0.08.
            fSpeed = (iDuration/1000f) / (vDirection.sqrMagnitude);
        }
    }
}
