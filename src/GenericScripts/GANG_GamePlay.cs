/*
 * An empty Unity behaviour with no fields or methods, so attaching it adds no logic.
 */
using UnityEngine;
using Assets.Script;
using Assets.Script.Variables;
using Assets.Script.ScriptObjects;
using Assets.Script.Logic;
using Assets.GenericScripts;


namespace Assets.GenericScripts
{
    public class GANG_GamePlay : MonoBehaviour
    {
    }
}
