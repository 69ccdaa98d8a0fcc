using UnityEngine;
using Assets.Script;
using Assets.Script.Variables;
using Assets.Script.ScriptObjects;
using Assets.Script.Logic;
using Assets.GenericScripts;


namespace Assets.GenericScripts
{
    /// <summary>
    /// Scene-level behaviour with empty lifecycle hooks.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        private void FixedUpdate()
        {

        }

        void OnDestroy()
        {

        }
    }
}
