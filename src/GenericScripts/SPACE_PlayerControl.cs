/*
 * Makes a created object follow the mouse horizontally: Start looks up the object whose iRef
 * matches the PLAYER_SHIP temp value, and Update moves it each frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.Tweens;
using UnityEngine.Advertisements;
using System.Xml.Serialization;
using UnityEngine.Networking;
//End Usings

using Assets.Script.Logic;
using Assets.Script.Variables;
//End Using Lines... Auto Inserted

namespace Assets.GenericScripts
{
    public class SPACE_PlayerControl : MonoBehaviour
    {
        //local vars
        CreatedObject cPlayerObject = null;


        // Use this for initialization
        void Start()
        {
            string sShipID = TempObject.GetTempObject("PLAYER_SHIP", false);

            // iRef is compared as a string to the temp value; with no match cPlayerObject stays
            // null and Update returns early every frame.
            cPlayerObject = GlobalObjects.lstCreatedVariables.Where(x => x.iRef.ToString() == sShipID).FirstOrDefault();
        }
        void OnDestroy()
        {

        }

        //Called every Frame
        void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
            }

            if (cPlayerObject == null)
                return;

            // Only x follows the mouse, converted to world space through the shared camera; y and
            // z keep their current values.
            cPlayerObject.gmeCreated.transform.position = new Vector3(GlobalObjects.objCamara.ScreenToWorldPoint(Input.mousePosition).x, cPlayerObject.gmeCreated.transform.position.y, cPlayerObject.gmeCreated.transform.position.z);
        }
    }
}
