/*
 * Describes an object placed in the game world and how its Unity GameObject is built from its
 * GameClass. The constructor numbers the instance from GlobalObjects.lstCreatedVariables. On first
 * creation DelayCreated copies the class attributes into lstAttrValues, builds a sprite, animation
 * or 3D model object from the class attribute codes, and queues the class's ON_VAR_CREATE actions.
 * SaveScene records the local transform and destroys the GameObject; LoadScene rebuilds it with
 * reiniti set, which skips the copy and the queueing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Script.Variables
{
    [Serializable]
    public  class SaveInfo
    {
        public float x; 
        public float y;
        public float z;
        public float w; 
        public float h;
        public float d;
    }
    [Serializable]
    public class Waypoint
    {
        public float x;
        public float y;
        public float z;
    }

    [Serializable]
    public class CreatedObject
    {
        /// <summary>
        /// iRef is one more than the last entry's iRef, not the list count: with entries numbered
        /// 0, 1 and 5 the next object gets 6. The constructor only reads the list and does not add
        /// this object to it.
        /// </summary>
        public CreatedObject()
        {
            if (GlobalObjects.lstCreatedVariables.Count == 0)
                iRef = 0;
            else
                iRef = GlobalObjects.lstCreatedVariables.LastOrDefault().iRef + 1;
        }
        public SaveInfo onSaveInfo;
        /// <summary>
        /// Stays null until the first DelayCreated call fills it from the temp object
        /// "_CURRENT_ACTIVE_SCENE_"; a value set beforehand is kept.
        /// </summary>
        public string sScene = null;
        public string objName;
        /// <summary>
        /// The GameObject and the vectors below are excluded from serialization, so they exist only
        /// in memory; SaveScene fills the three transform vectors and DelayCreated applies them.
        /// </summary>
        [NonSerialized]
        public GameObject gmeCreated;
        public float fMotionSpeed;
        public bool isAnim;
        public int iRef;
        public GameClass objClass;
        [NonSerialized]
        public Vector3 v3DRotation = new Vector3();
        [NonSerialized]
        public Vector3 v3DSpace = new Vector3();
        [NonSerialized]
        public Vector3 v3DScale = new Vector3();
        [NonSerialized]
        public Vector3 vNextWay = new Vector3();
        public List<Waypoint> lstWaypoints = new List<Waypoint>();
        public List<ObjectAttributes> lstAttrValues = new List<ObjectAttributes>();
        /// <summary>
        /// Local values are stored because DelayCreated reapplies them as local values under
        /// GameWorldPlane. gmeCreated must be set when this is called.
        /// </summary>
        public void SaveScene()
        {
            Transform tm = gmeCreated.transform;
            v3DSpace = tm.localPosition;
            v3DScale = tm.localScale;
            v3DRotation = tm.localEulerAngles;
            GameObject.Destroy(gmeCreated);
        }
        /// <summary>
        /// Passing true rebuilds only the GameObject, so attribute values and ON_VAR_CREATE actions
        /// are not added a second time.
        /// </summary>
        public void LoadScene()
        {
            DelayCreated(true);
        }
        /// <summary>
        /// Takes the image code from the instance's "[SPRITE].[2D]" value and finds the GameSprite
        /// whose sImageCode matches it. A missing attribute returns silently, while an unknown code
        /// is logged before returning. Reading renderer.material gives this renderer its own
        /// material instance, so the texture change stays on this object.
        /// </summary>
        public void SetThisImage()
        {
            var atrSprite = lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "[SPRITE].[2D]").FirstOrDefault();
            if (atrSprite == null)
                return;
            string sSprite = atrSprite.fValue;
            GameSprite spr = GlobalObjects.lstSprites.Where(x => x.sImageCode == sSprite).FirstOrDefault();
            if (spr == null)
            {
                Debug.Log("Sprite not found from created object: " + sSprite);
                return;
            }
            MeshRenderer rend = gmeCreated.GetComponent<MeshRenderer>();
            rend.material.mainTexture = spr.tex;
        }
        /// <summary>
        /// The three branches test the class attributes in the order sprite, animation, model. A
        /// class that carries more than one instantiates more than once, and gmeCreated keeps the
        /// last. A return inside the sprite or model branch ends the whole method, so naming,
        /// action queueing and character logic are skipped for that call.
        /// </summary>
        public void DelayCreated(bool reiniti = false)
        {
            if (!reiniti && sScene == null)
            {
                sScene = TempObject.GetTempObject("_CURRENT_ACTIVE_SCENE_", false);
            }
            if (!reiniti)
            {
                // Each class attribute becomes an instance value decoded by VariableDecoder.DoIt.
                // This is skipped on reload so the list is not doubled.
                foreach (var atr in objClass.lstAttributes)
                {
                    lstAttrValues.Add(new ObjectAttributes
                    {
                        clsAttrClass = atr.clsAttrClass,
                        fValue = Logic.VariableDecoder.DoIt(atr.fValue, null)
                    });
                }
            }
            if (objClass.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "[SPRITE].[2D]").Count() > 0)
            {
                if (GlobalObjects.lstSprites == null)
                {
                    Debug.Log("NOT INIT");
                }
                gmeCreated = GameObject.Instantiate(GlobalObjects.GameObjects.SpriteRender);
                if (gmeCreated == null)
                {
                    return;

                }
                gmeCreated.GetComponent<GameObjects._2dSpriteObject>().clsThisObject = this;
                gmeCreated.transform.SetParent(GlobalObjects.GameObjects.GameWorldPlane.transform);
                SetThisImage();
                var pltr = gmeCreated.GetComponent<Transform>();
                // Both position and localPosition are written, and the local write comes last and
                // wins, so v3DSpace is relative to GameWorldPlane. The rotation is likewise set
                // twice from the same Euler angles.
                pltr.position = v3DSpace;
                pltr.localPosition = v3DSpace;
                pltr.localScale = v3DScale;
                pltr.localEulerAngles = v3DRotation;
                pltr.localRotation = Quaternion.Euler(v3DRotation);
                // Freezes position and rotation on every axis so the physics simulation does not
                // move or turn the sprite; the prefab must carry a Rigidbody.
                gmeCreated.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

            }
            if (objClass.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "[ANIMATION].[2D]").Count() > 0)
            {
                string sAnim = objClass.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "[ANIMATION].[2D]").FirstOrDefault().fValue;
                if (GlobalObjects.lstSprites == null)
                {
                    Debug.Log("NOT INIT");
                }
                // For the animation prefab the _2dSpriteObject back-reference component is added
                // here, and isAnim marks the instance as animated.
                gmeCreated = GameObject.Instantiate(GlobalObjects.GameObjects.Animator2D);
                gmeCreated.transform.SetParent(GlobalObjects.GameObjects.GameWorldPlane.transform);
                isAnim = true;
                var pltr = gmeCreated.GetComponent<Transform>();
                pltr.position = v3DSpace;
                pltr.localPosition = v3DSpace;
                pltr.localScale = v3DScale;
                pltr.localEulerAngles = v3DRotation;
                pltr.localRotation = Quaternion.Euler(v3DRotation);
                gmeCreated.AddComponent<GameObjects._2dSpriteObject>();
                gmeCreated.GetComponent<GameObjects._2dSpriteObject>().clsThisObject = this;
            }

            if (objClass.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "[MODEL].[3D]").Count() > 0)
            {
                // The attribute value is used twice: as the sModelName of a registered GameModel,
                // and as a prefab path under "Models/" loaded through Resources.Load. If either
                // lookup fails, the failure is logged and the method ends.
                ObjectAttributes atrModel = objClass.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "[MODEL].[3D]").FirstOrDefault();
                GameModel mdl = GlobalObjects.lstModels.Where(x => x.sModelName == atrModel.fValue).FirstOrDefault();
                if (mdl == null)
                {
                    Debug.Log("Model class not found");
                    return;
                }
                GameObject prefab = Resources.Load<GameObject>("Models/" + atrModel.fValue);
                if (prefab == null)
                {
                    Debug.Log("Model file not found : " + atrModel.fValue );
                    return;
                }
                gmeCreated = GameObject.Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);
                gmeCreated.transform.SetParent(GlobalObjects.GameObjects.GameWorldPlane.transform);
                var pltr = gmeCreated.GetComponent<Transform>();
                pltr.position = v3DSpace;
                // The prefab's own scale is multiplied, not replaced. A prefab scale of 2 with
                // v3DScale 0.5 gives 1. A reload takes the scale that SaveScene stored, which
                // already holds the prefab's.
                pltr.localScale = reiniti ? v3DScale : Vector3.Scale(pltr.localScale, v3DScale);
                pltr.localEulerAngles = v3DRotation;
                pltr.localRotation = Quaternion.Euler(v3DRotation);
                // For each script mapping, a child named sCubeName must exist under the model
                // root. Numbered children "sCubeName 1", "sCubeName 2" and so on are handled
                // first, stopping at the first missing number, and then the base child. With Door,
                // Door 1, Door 2 and Door 4, the loop handles 1 and 2, stops at 3 and then handles
                // Door, so Door 4 is not reached.
                foreach (var mp in mdl.lstScripts)
                {
                    try {
                        if (pltr.Find(mp.sCubeName) == null)
                        {
                            Debug.Log("Cube " + mp.sCubeName + " not found in game");
                        }
                        else
                        {
                            bool bSet = false;
                            int u = 1;
                            while (!bSet)
                            {
                                if (pltr.Find(mp.sCubeName + " " + u.ToString()) != null)
                                {
                                    // Without a script file, each child gets a _3dModelObject that
                                    // points back here. With one, the component type is looked up
                                    // by name in Assets.ImportedScripts. Both paths add a
                                    // MeshCollider.
                                    if (!mp.bHasFile)
                                    {
                                        pltr.Find(mp.sCubeName + " " + u.ToString()).gameObject.AddComponent<GameObjects._3dModelObject>();
                                        pltr.Find(mp.sCubeName + " " + u.ToString()).gameObject.GetComponent<GameObjects._3dModelObject>().clsThisObject = this;
                                        pltr.Find(mp.sCubeName + " " + u.ToString()).gameObject.AddComponent<MeshCollider>();
                                    }
                                    else
                                    {
                                        Type tm = Type.GetType("Assets.ImportedScripts." + mp.sCubeName);
                                        pltr.Find(mp.sCubeName + " " + u.ToString()).gameObject.AddComponent(tm);
                                        pltr.Find(mp.sCubeName + " " + u.ToString()).gameObject.AddComponent<MeshCollider>();

                                    }

                                }
                                else
                                {
                                    bSet = true;
                                }
                                u = u + 1;
                            }
                            if (!mp.bHasFile)
                            {
                                pltr.Find(mp.sCubeName).gameObject.AddComponent<GameObjects._3dModelObject>();
                                pltr.Find(mp.sCubeName).gameObject.GetComponent<GameObjects._3dModelObject>().clsThisObject = this;
                                pltr.Find(mp.sCubeName).gameObject.AddComponent<MeshCollider>();
                            }
                            else
                            {
                                Type tm = Type.GetType("Assets.ImportedScripts." + mp.sCubeName);
                                pltr.Find(mp.sCubeName).gameObject.AddComponent( tm);
                                pltr.Find(mp.sCubeName).gameObject.AddComponent<MeshCollider>();

                            }

                           
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception is logged and skips the rest of this mapping; the loop
                        // then goes on with the next mapping.
                        Debug.Log("Did not attach script: " + ex.Message);
                    }
                }
                // Adds an Animator only when the prefab root lacks one, so a prefab's own Animator
                // is kept.
                if(gmeCreated.GetComponent<Animator>() == null)
                {
                    gmeCreated.AddComponent<Animator>();
                }
                pltr.localPosition = v3DSpace;
            }
            if (gmeCreated != null)
            {
                gmeCreated.name = objName;
            }
            // Each class action group becomes one queue item holding copies of its ON_VAR_CREATE
            // entries, with "[PARENT_OBJECT]" replaced by iRef, so iRef 7 turns it into "7". A
            // group with no such entries still queues an item with an empty list.
            if (!reiniti)
            {
                foreach (var ga in objClass.lstActions)
                {
                    var actn = new Script.Logic.QueueItems();
                    actn.clsAction = new List<GenericActions_Window>();
                    foreach (var sActionVal in ga.lstActions2Call.Where(x => x.sVarType == "ON_VAR_CREATE").ToList())
                    {
                        var tpVal = new GenericActions_Window();
                        tpVal.sMethod = sActionVal.sMethod;
                        tpVal.sValue = sActionVal.sValue.Replace("[PARENT_OBJECT]", iRef.ToString());
                        tpVal.iActionRepeat = sActionVal.iActionRepeat;
                        tpVal.iActionDelay = sActionVal.iActionDelay;
                        tpVal.bExecuteWhileOffline = sActionVal.bExecuteWhileOffline;
                        tpVal.clsInstantiator = this;
                        actn.clsAction.Add(tpVal);
                    }
                    Logic.QueueManager.lstQueue.Add(actn);
                }
            }
            // This checks the instance values, which survive SaveScene, so a reload attaches
            // CharacterLogic again to the new GameObject; gmeCreated must be non-null here.
            if (lstAttrValues.Where(x => x.clsAttrClass.sClassCode == "PROPERTIES_ARMY_PROPERTIES_ATTACH_CHARACTER_LOGIC").FirstOrDefault() != null)
            {
                gmeCreated.AddComponent<Logic.CharacterLogic>();
            }
        }
    }


}
