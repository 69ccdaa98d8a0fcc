using Assets.Script.Variables;
using UnityEngine;

namespace Assets.Script.GameObjects
{
    /// <summary>
    /// Sits on the scene object of a sprite or animation designer object and holds that object.
    /// </summary>
    public class _2dSpriteObject : MonoBehaviour
    {
        public CreatedObject clsThisObject;
    }
}
