using System.Collections.Generic;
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
    /// <summary>
    /// Arrow keys move the ship, R resets it, Space queues a bullet.
    /// </summary>
    public class Trident_Space_Fighter1 : MonoBehaviour
    {
        public Rigidbody rb;
        public float thrust = 100f;

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKey(KeyCode.UpArrow))
            {
                // Vertical speed is 85 units per second, horizontal 175, so sideways moves are
                // about twice as fast.
                transform.position += new Vector3(0.0f, 85f, 0.0f) * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                transform.position += new Vector3(0.0f, -85f, 0.0f) * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                transform.position += new Vector3(-175f, 0.0f, 0.0f) * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                transform.position += new Vector3(175f, 0.0f, 0.0f) * Time.deltaTime;
            }

            if (Input.GetKey(KeyCode.R))
            {
                transform.position = new Vector3(0, 0, 0);
            }

            //Controles Player's Forward Momentum
            if (Input.GetKey(KeyCode.E))
            {
                // A zero force leaves the body unmoved, and a kinematic body ignores forces
                // anyway.
                rb.AddForce(Vector3.zero);
            }

            if (Input.GetKey(KeyCode.Space))
            {
                // Each frame Space is held queues another bullet, so firing rate follows frame
                // rate.
                var a = new GenericActions_Window();
                a.sMethod = "CREATE_OBJ";
                // The bullet starts at the ship's position, written with Vector3.ToString's own
                // format.
                a.sValue = "<CreateObject>\r\n" +
                            "\t<Location><Vector pos='" + transform.position.ToString() + "' scale='8,8,8' Rotation='180,-90,111'  /></Location>\r\n" +
                            "\t<ClassName ClassName='SPACE_BULLET'></ClassName >\r\n" +
                        "</CreateObject>" + "\r\n";
                // Zero repeat and delay make the action run once as soon as the queue handles it.
                a.iActionRepeat = 0; a.iActionDelay = 0;
                Debug.Log(a.sValue);
                QueueManager.lstQueue.Add(new QueueItems { clsAction = new List<GenericActions_Window>() { a } });
            }
        }

        /// <summary>
        /// The body is made kinematic so gravity and collisions do not move it; the key handlers
        /// move it through its transform.
        /// </summary>
        void Start()
        {
            //Adds a Rigidbody component to the Player's GameObject
            //---This is done so that the Player is affected by the forces of Unity's built-in physics simulation---
            gameObject.AddComponent<Rigidbody>();
            //Disables Gravity "pulling" Player's GameObject downwards
            gameObject.GetComponent<Rigidbody>().isKinematic = true;
            //Gets a reference to the Player GameObject's Rigidbody component and stores it;              
            rb = GetComponent<Rigidbody>();
        }
        public void ClickedObject()
        {
        }
    }

}
