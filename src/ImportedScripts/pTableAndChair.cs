/*
 * Spins its object about the y axis while A is held, at 360 degrees per second scaled by frame
 * time, and logs a message when ClickedObject is called.
 */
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

namespace Assets.ImportedScripts
    {
    public class pTableAndChair : MonoBehaviour
    {

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKey(KeyCode.A))
            {
                transform.Rotate(0.0f, 360 * Time.deltaTime, 0.0f);
            }
        }

        public void ClickedObject()
        {
            Debug.Log("Clicked 2!");
        }
    }
}
