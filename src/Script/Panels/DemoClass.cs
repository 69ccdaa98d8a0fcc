/*
 * Serializable wrapper holding a single GameObject reference.
 */
using UnityEngine;

namespace Assets.Script.Panels
{
    [System.Serializable]
    public class DemoClass
    {
        /// <summary>
        /// Public, so Unity serializes this field and shows it in the Inspector.
        /// </summary>
        public GameObject gameObject;
    }
}
