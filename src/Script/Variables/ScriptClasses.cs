/*
 * Serializable data classes describe game classes, actions, costs, panels, quizzes and save
 * payloads. TempObject adds a string key-value store over the two global TempObject lists, with
 * bPerm choosing the list. The delay and repeat properties of the action classes keep strings and
 * pass them through VariableDecoder each time they are read. HelperFunctions rebuilds the
 * construction menu under GlobalObjects.rect. Each button carries a ConstructionMenuItem, so a
 * click can reopen the menu one level down or return to the top level.
 */
using Assets.Script.Logic;
using Assets.Script.Panels;
using Assets.Script.ScriptObjects;
using Assets.Script.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Assets.Script.Variables
{
    [Serializable]
    public class GameSave
    {
        public int iGameID;

        public string sDox;

        public int iVersion;

        public bool bUpdate;
    }


    /// <summary>
    /// Bundles runtime lists that GlobalObjects also holds (created variables, active panels,
    /// players, temp variables) with a queue into one serializable object; lstPermVariables is not
    /// part of it.
    /// </summary>
    [Serializable]
    public class GameSObject
    {
        public List<CreatedObject> lstCreatedVariables;

        public List<ActivePanel> lstActivePanels;

        public Players objSysPlayers;

        public List<TempObject> lstTempVariables;

        public List<QueueItems> lstQueue;
    }

    [Serializable]
    public class ActivePanel
    {
        /// <summary>
        /// Scene objects are not serialized, so after deserialization obj is null and only the name
        /// and ID remain.
        /// </summary>
        [NonSerialized]
        public GameObject obj;

        public string sPanelName;

        public string sPanelID;
      
    }

    public class QuizTracker
    {
        public string sQuizCat;
        public int iIndex;
    }

    [Serializable]
    public class Quizes
    {
        /// <summary>
        /// The category is dropped by serialization; QuizTracker pairs a category string with an
        /// index separately.
        /// </summary>
        [NonSerialized]
        public string sCategory;
        public string sQuestion;
        public string sA1;
        public string sA2;
        public string sA3;
        public string sA4;
        public int iSQ;

        public int iAIdicator;
    }

    public class BasicPanelTemplates
    {
        public string sTemplateID;
        public XmlDocument xTemplateDoc;
        public bool bLoadOnStart;
    }

    public class GameModel
    {
        public string sModelName;
        public byte[] btFBXData;
        public List<GameModelScript> lstScripts;
    }

    public class GenericScripts
    {
        public string sClassName;
    }

    public class GameModelScript
    {
        public string sCubeName;
        public bool bHasFile;
    }

    [Serializable]
    public class SystemGameObject
    {
        public List<PlayerGameObject> lstPlayerObjects;
        public string sGameName;

    }

    [Serializable]
    public class PlayerGameObject
    {
        public string sPlayerDescription;

    }

    [Serializable]
    public class TempObject
    {
        public string sRef;
        public string sValue;

        /// <summary>
        /// Works as an upsert: if any entry has the key, the first match gets the new value;
        /// otherwise a new entry is added. Because adding only happens when no match exists, this
        /// method never creates duplicate keys. Example: ("score","5") then ("score","7") leaves
        /// one entry holding "7".
        /// </summary>
        public static void AddTempObject(string sRef, string _sValue, bool bPerm = false)
        {


            if (bPerm)
            {
                if (GlobalObjects.lstPermVariables.Where(x => x.sRef == sRef).Count() > 0)
                {
                    GlobalObjects.lstPermVariables.Where(x => x.sRef == sRef).FirstOrDefault().sValue = _sValue;
                }
                else
                {
                    GlobalObjects.lstPermVariables.Add(new TempObject() { sValue = _sValue, sRef = sRef });
                }
            }
            else
            {
                if (GlobalObjects.lstTempVariables.Where(x => x.sRef == sRef).Count() > 0)
                {
                    GlobalObjects.lstTempVariables.Where(x => x.sRef == sRef).FirstOrDefault().sValue = _sValue;
                }
                else
                {
                    GlobalObjects.lstTempVariables.Add(new TempObject() { sValue = _sValue, sRef = sRef });
                }
            }


          
        }
        /// <summary>
        /// A missing key and a key stored with an empty value both return string.Empty. When
        /// several entries share the key, the first one wins.
        /// </summary>
        public static string GetTempObject(string sRef, bool bPerm = false)
        {
            TempObject clsTemp;
            if (bPerm)
            {
                clsTemp = GlobalObjects.lstPermVariables.Where(x => x.sRef == sRef).FirstOrDefault();
            }
            else
            {
                clsTemp = GlobalObjects.lstTempVariables.Where(x => x.sRef == sRef).FirstOrDefault();
            }

            if(clsTemp == null) { return string.Empty; }

            return clsTemp.sValue;
        }
    }

    [Serializable]
    public class GenericObject
    {
        public GameClass objClass;
        public List<GenericObject> lstChildUnits;
        public List<GenericActions> lstActions;
        public List<ObjectAttributes> lstAttributes;
        public GenericCostStructure clsCosts;

        public string sScene2Load;
    }

    [Serializable]
    public class GameClass
    {
        public int iClassID;
        public string sClassName;
        public string sClassCode;
        /// <summary>
        /// Together with lstChildUnits, this lets classes form a hierarchy.
        /// </summary>
        public GameClass clsParent;

        public List<GenericObject> lstChildUnits;

        public List<GenericActions> lstActions;
        public GenericCostStructure clsCosts;

        public List<ObjectAttributes> lstAttributes;
    }

    public class GameSprite
    {
        public byte[] btImageData;
        public string sImageCode;

        public Texture2D tex;
    }

    [Serializable]
    public class GenericActions
    {
        public string sAction;

        public List<GenericActions_Increments> lstActions2Inc;

        public List<GenericActions_Window> lstActions2Call;
    }

    [Serializable]
    public class GenericActions_Increments
    {
        public GameClass objClass;
        public double fValue2Increment;

      
        public string sActionDelay;
        /// <summary>
        /// Every read re-resolves sActionDelay through VariableDecoder.DoIt and converts the result
        /// with Convert.ToInt32. The setter stores the number as text, so setting 3 stores "3". The
        /// same pattern applies to iActionRepeat.
        /// </summary>
        public int iActionDelay { get { return Convert.ToInt32(VariableDecoder.DoIt(sActionDelay, null)); } set { sActionDelay = value.ToString(); } }
        public string sActionRepeat;
        public int iActionRepeat { get { return Convert.ToInt32(VariableDecoder.DoIt(sActionRepeat, null)); } set { sActionRepeat = value.ToString(); } }

    }


    [Serializable]
    public class GenericActions_Window
    {
        public string sValue;
        public string sMethod;
        public string sVarType;

         public string sActionDelay;
        /// <summary>
        /// Uses the same string-backed pattern as GenericActions_Increments: the stored string is
        /// decoded on each read, and a set stores value.ToString().
        /// </summary>
        public int iActionDelay { get { return Convert.ToInt32(VariableDecoder.DoIt(sActionDelay, null)); } set { sActionDelay = value.ToString(); } }
        public string sActionRepeat;
        public int iActionRepeat { get { return Convert.ToInt32(VariableDecoder.DoIt(sActionRepeat, null)); } set { sActionRepeat = value.ToString(); } }

        public bool bExecuteWhileOffline;

        /// <summary>
        /// Captured when the instance is constructed, independent of bStarted.
        /// </summary>
        public DateTime dtStarted = DateTime.Now;
        public bool bStarted;

        public CreatedObject clsInstantiator;
    }

    [Serializable]
    public class ObjectAttributes
    {
        public string fValue;
        /// <summary>
        /// Starts as a fresh GameClass, so it is non-null unless something replaces it.
        /// </summary>
        public GameClass clsAttrClass = new GameClass();
    }

    [Serializable]
    public class GenericCostStructure
    {
        public List<GenericOtherCosts> clsOtherCosts;
    }

    [Serializable]
    public class GenericOtherCosts
    {
        public GameClass cls;
        public string sMsg;
        public double fNumberRequired;
    }


    public class TemplateGameObjects
    {
        public GameObject pnl;
        public GameObject txt;
        public GameObject txtInputBox;
        public GameObject image;
        public GameObject btn;

        public GameObject GameWorldWindow;
        public GameObject GameWorldPlane;
        public GameObject SpriteRender;

        public GameObject Animator2D;

        public Canvas GameWorldWindowCanvas;


    }

    public class Plane
    {
        public string sRef;
        public double zIndex;
        public string sBackgroundSprite;

    }

    public class Plane2D
    {
        public string sColorMapSprite;
        public string sPlaneReference;
        public Vector3 vPixelModifier;
        public Vector3 vWorldPos;

        public List<Plane2DColorMap> lstColorMap;
    }

    public class Plane2DColorMap
    {
        public GameClass clsObject;
        public Color cColor;
        public string sScale;
    }

    public class ConstructionMenuItem
    {
        /// <summary>
        /// Button payload for LoadConstructMenu. ChildObjects is the list to show next. ParentObj
        /// is null for the top level, and in that case no back button is added.
        /// </summary>
        public List<GenericObject> ChildObjects;
        public GenericObject ParentObj;
    }


    public static class HelperFunctions
    {
        /// <summary>
        /// Shuffles the list in place (Fisher–Yates) and returns the same list for chaining. For 3
        /// items: n=2 swaps index 2 with a random index in 0..2, then n=1 swaps index 1 with 0 or
        /// 1. Empty and single-item lists are unchanged. The shared rng is used.
        /// </summary>
        public static List<T> Shuffle<T>(this List<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }

            return list;
        }

        public static Vector3 stringToVec(string rString)
        {
            // float.Parse follows the current culture and throws on a non-numeric part. "1,2,3"
            // gives (1,2,3); "1,2" logs a count of 2 and returns (1,1,1).
            float[] fzValues = rString.Split(',').Select(float.Parse).ToArray();
            if (fzValues.Length != 3)
            {
                Debug.Log("not a valid Vector - " + rString + " = " + fzValues.Length);
                return Vector3.one;
            }
            return new Vector3(fzValues[0], fzValues[1], fzValues[2]);
        }

        /// <summary>
        /// Recurses with bMain true, so all descendants are destroyed. The object passed in is
        /// destroyed only when bMain is true, so the default call clears a container but keeps it.
        /// Unity's Object.Destroy is deferred, so children stay in the transform while it is being
        /// enumerated.
        /// </summary>
        public static void DestroyObjAndChild(GameObject obj, bool bMain = false)
        {
            foreach (Transform child in obj.transform)
            {
                DestroyObjAndChild(child.gameObject, true);
            }
            if (bMain)
            {
                UnityEngine.Object.Destroy(obj);
            }

        }

        /// <summary>
        /// A single generator shared by all Shuffle calls, seeded once when the class initialises.
        /// </summary>
        public static System.Random rng = new System.Random();

        /// <summary>
        /// Clears rect's children, adds a back button only when parent is given, always adds
        /// Cancel, then stacks one button per object upward. The back button's payload holds
        /// Loader.lstObjects with a null parent, so clicking it rebuilds the top level.
        /// </summary>
        public static void LoadConstructMenu(List<GenericObject> objList, GenericObject parent = null)
        {

            DestroyObjAndChild(GlobalObjects.rect);

            if (parent != null)
            {
                //__ADD Back Button

                GameObject newItem = UnityEngine.Object.Instantiate(GlobalObjects.TemplateObject, new Vector3(0, 0, -1), Quaternion.identity);
                newItem.transform.parent = GlobalObjects.rect.transform;
                // The back button sits at y -2.27 and Cancel at -3.32. Items use
                // iCountUp*1.05-2.27, so the first is at -1.22, then -0.17, then 0.88, starting
                // one step above the back button.
                newItem.transform.position = new Vector3(-4, -2.27f, -1);
                newItem.transform.localScale = new Vector3(10, 5, 0);

                newItem.name = "BACK";

                // This returns null if the template has no TextMesh, and the next line would then
                // fail.
                TextMesh newItemText = (TextMesh)newItem.GetComponentInChildren(typeof(TextMesh));
                newItemText.text = "Back to Top Menu";

                newItem.AddComponent<WindowClicked>();

                var o = newItem.GetComponent<WindowClicked>();
                o.sItemClass = "BACK";
                o.sAction = "OPEN_CONSTRUCT_MENU";
                o.objSender = new ConstructionMenuItem() { ChildObjects = Script.ScriptObjects.Loader.lstObjects, ParentObj = null };

            }

            {
                GameObject newItem = UnityEngine.Object.Instantiate(GlobalObjects.TemplateObject, new Vector3(0, 0, -1), Quaternion.identity);
                newItem.transform.parent = GlobalObjects.rect.transform;
                newItem.transform.position = new Vector3(-4, -3.32f, -1);
                newItem.transform.localScale = new Vector3(10, 5, 0);

                newItem.name = "Cancel";

                TextMesh newItemText = (TextMesh)newItem.GetComponentInChildren(typeof(TextMesh));
                newItemText.text = "Cancel";

                newItem.AddComponent<WindowClicked>();

                var o = newItem.GetComponent<WindowClicked>();
                o.sItemClass = "MobileScreen";
                o.sAction = "OPEN_SCENE";
                o.objSender = new ConstructionMenuItem() { ChildObjects = Script.ScriptObjects.Loader.lstObjects, ParentObj = null };
            }

            int iCountUp = 1;

            // With a null list, the menu holds only the back and Cancel buttons.
            if (objList == null) { return; }
            foreach (GenericObject lstSelectedItem in objList)
            {
                GameObject newItem = UnityEngine.Object.Instantiate(GlobalObjects.TemplateObject, new Vector3(0, 0, -1), Quaternion.identity);
                newItem.transform.parent = GlobalObjects.rect.transform;
                newItem.transform.position = new Vector3(-4, ((iCountUp * 1.05f) - 2.27f), -1);
                newItem.transform.localScale = new Vector3(10f, 5f, 0);

                // Buttons for objects with the same class code get the same name.
                newItem.name = "Btn_" + lstSelectedItem.objClass.sClassCode;

                TextMesh newItemText = (TextMesh)newItem.GetComponentInChildren(typeof(TextMesh));
                newItemText.text = lstSelectedItem.objClass.sClassName;

                newItem.AddComponent<WindowClicked>();
                var o = newItem.GetComponent<WindowClicked>();
                o.sItemClass = "" + lstSelectedItem.objClass.sClassCode;
                o.sAction = "OPEN_CONSTRUCT_MENU";
                // Passing the item as ParentObj makes the next menu level include a back button.
                o.objSender = new ConstructionMenuItem() { ChildObjects = lstSelectedItem.lstChildUnits, ParentObj = lstSelectedItem };

                iCountUp++;
            }

        }
    }
}
