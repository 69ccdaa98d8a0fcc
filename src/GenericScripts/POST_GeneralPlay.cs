/*
 * Acts as a per-frame listener for camera requests: other code adds entries with a given sRef to
 * the shared GlobalObjects.lstTempVariables list, and Update consumes them to reset the camera
 * position or set its orthographic size.
 */
using System;
using System.Collections.Generic;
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
    public class POST_GeneralPlay : MonoBehaviour
    {
        //local vars
        int iSelectedNumber;


        // Use this for initialization
        void Start()
        {
        }
        //Called every Frame
        void Update()
        {
            // Each check removes only the first matching entry, so duplicate requests of the same
            // kind are consumed one per frame.
            if (GlobalObjects.lstTempVariables.Where(x => x.sRef == "ResetCam").Count() > 0)
            {
                GlobalObjects.lstTempVariables.Remove(GlobalObjects.lstTempVariables.Where(x => x.sRef == "ResetCam").FirstOrDefault());
                // Reset puts the camera at the world origin, z included.
                GlobalObjects.objCamara.transform.position = new Vector3(0, 0, 0);
            }

            if (GlobalObjects.lstTempVariables.Where(x => x.sRef == "WorldZoomIn").Count() > 0)
            {
                GlobalObjects.lstTempVariables.Remove(GlobalObjects.lstTempVariables.Where(x => x.sRef == "WorldZoomIn").FirstOrDefault());
                GlobalObjects.objCamara.orthographicSize = 5;
            }

            // Both zoom checks run in the same frame; if both flags are present, zoom-out runs
            // last and its size of 10 stands.
            if (GlobalObjects.lstTempVariables.Where(x => x.sRef == "WorldZoomOut").Count() > 0)
            {
                GlobalObjects.lstTempVariables.Remove(GlobalObjects.lstTempVariables.Where(x => x.sRef == "WorldZoomOut").FirstOrDefault());
                GlobalObjects.objCamara.orthographicSize = 10;
            }
        }
        void OnDestroy()
        {
        }
    }
}
