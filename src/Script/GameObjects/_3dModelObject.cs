using Assets.Script.Variables;
using UnityEngine;

namespace Assets.Script.GameObjects
{
    /// <summary>
    /// Sits on each model part that has no script of its own and holds the designer object.
    /// </summary>
    public class _3dModelObject : MonoBehaviour
    {
        public CreatedObject clsThisObject;
    }
}
