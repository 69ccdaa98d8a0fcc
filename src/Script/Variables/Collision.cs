/*
 * Two classes with only empty constructors; CollisionInformation privately holds two GameClass
 * references and two flags.
 */
using UnityEngine;

namespace Assets.Script.Variables
{
    class Collision
    {

        public Collision()
        {

        }
    }
    public class CollisionInformation
    {
        GameClass objA;
        GameClass objB;
        bool bHandled;
        bool bEnter;
        public CollisionInformation()
        {

        }
    }
}
