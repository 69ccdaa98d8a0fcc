using Assets.Script;
using Assets.Script.Variables;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.GenericScripts
{
    /// <summary>
    /// Moves every created object whose class parent is DUCKS_LIST by a random offset each frame.
    /// </summary>
    public class DUCK_GameMonitor : MonoBehaviour
    {
        float fDuckSpeed = 15f;
        
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            foreach (CreatedObject c in GlobalObjects.lstCreatedVariables.Where(x => x.objClass.clsParent.sClassCode == "DUCKS_LIST"))
            {
                // Vertical range starts at zero, so ducks only drift upward; horizontal is scaled
                // by frame time.
                Vector3 offset = new Vector3((UnityEngine.Random.Range(-100.0f,100.0f)* Time.deltaTime),(UnityEngine.Random.Range(0.0f, 100.0f) * Time.deltaTime));
                ObjectAttributes atrLean = c.objClass.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "LEAN_DIRECTION").FirstOrDefault();
                if(atrLean != null)
                {
                    // A lean of 1 or -1 replaces the horizontal offset with one drawn mostly to that
                    // side, scaled by frame time like the one it replaces.
                    switch (atrLean.fValue)
                    {
                        case "1":
                            offset.x = UnityEngine.Random.Range(-20.0f, 100.0f) * Time.deltaTime;
                            break;
                        case "-1":
                            offset.x = UnityEngine.Random.Range(-100.0f, 20.0f) * Time.deltaTime;
                            break;
                        default:
                            // Random.Range with ints excludes the upper bound, so 2 gives -1, 0 or 1.
                            atrLean.fValue = UnityEngine.Random.Range(-1, 2) + string.Empty;
                            break;
                    }
                }
                c.gmeCreated.transform.position += offset;
            }
        }

        public void ClickedObject()
        {
            Debug.Log("Clicked 2!");
        }
    }
}
