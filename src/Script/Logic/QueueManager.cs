/*
 * Runs game-script actions that are queued as a method name plus a string value, usually an XML
 * fragment. ProcessQueue drives it: for every queued item it checks each action's start time and
 * delay, expands the value through VariableDecoder.DoIt, and passes the method name and result to
 * RunAction. RunAction switches on the name and changes shared state in GlobalObjects,
 * PanelManager and live Unity objects. The XML branches read their value with ReadNodes, and
 * CreateObject and ReadVector turn elements into created objects and vectors. The three private
 * static fields are only read and written inside ProcessQueue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Script.Audio;
using System.Xml.XPath;
using Assets.Script.Logic;
using Assets.Script.Panels;
using Assets.Script.ScriptObjects;
using Assets.Script.Variables;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
namespace Assets.Script.Logic
{
    /// <summary>
    /// Holds the shared list of pending action lists; the list is static, so every caller sees and
    /// changes the same queue.
    /// GameController works through it each frame with ProcessQueue.
    /// </summary>
    public class QueueManager
    {
        public static List<QueueItems> lstQueue = new List<QueueItems>();
        /// <summary>
        /// Time of the current pass, taken once so every action in a pass is checked against the
        /// same moment.
        /// </summary>
        private static DateTime tClearOut = DateTime.MinValue;
        /// <summary>
        /// Result of the most recent action: true keeps an action that has repeats left, false
        /// drops it.
        /// </summary>
        private static bool bLastQueueResult = true;
        /// <summary>
        /// Set before each try so the catch block can name the action that threw.
        /// </summary>
        private static string sLastMethod = string.Empty;

        /// <summary>
        /// Works through the queue once a frame. An action runs once iActionDelay ms have passed
        /// since its dtStarted, and again on the following frames while iActionRepeat counts down;
        /// its value is decoded first. An unknown method, or one that fails, is logged and dropped.
        /// An item goes when all its actions are done.
        /// </summary>
        public static void ProcessQueue()
        {
            tClearOut = DateTime.Now;
            // Both loops walk ToList copies, because actions and items are removed from the live
            // lists inside them.
            foreach (QueueItems qi in lstQueue.ToList())
            {
                foreach (GenericActions_Window ga in qi.clsAction.ToList())
                {
                    sLastMethod = ga.sMethod;
                    try
                    {
                        // An action whose dtStarted plus iActionDelay ms is still later than
                        // tClearOut is skipped with its repeat count untouched, and it is tried
                        // again on the next pass.
                        if (ga.dtStarted.AddMilliseconds(ga.iActionDelay) > tClearOut)
                        {
                            continue;
                        }
                        ga.bStarted = true;
                        // The instantiator's class, when there is one, goes to the decoder so
                        // {Object.DisplayName} can be filled; without one that token is left as
                        // written.
                        bLastQueueResult = RunAction(ga.sMethod, VariableDecoder.DoIt(ga.sValue, ga.clsInstantiator == null ? null : ga.clsInstantiator.objClass));
                    }
                    catch (Exception ex)
                    {
                        Debug.Log("Queue action " + sLastMethod + " failed: " + ex.Message);
                        bLastQueueResult = false;
                    }
                    // dtStarted is never reset, so once due a repeating action runs on every pass:
                    // iActionRepeat 2 runs on three passes (2 to 1, 1 to 0, then removed at 0).
                    if (bLastQueueResult && ga.iActionRepeat > 0)
                    {
                        ga.iActionRepeat = ga.iActionRepeat - 1;
                    }
                    else
                    {
                        qi.clsAction.Remove(ga);
                    }
                }
                // An item leaves the queue in the same pass as its last action; an item whose list
                // starts empty is removed on its first pass.
                if (qi.clsAction.Count == 0)
                {
                    lstQueue.Remove(qi);
                }
            }
        }

        /// <summary>
        /// Runs one action; false when its method is not known.
        /// </summary>
        static bool RunAction(string sMethod, string sValue)
        {
            switch (sMethod)
            {
                case "CREATE_OBJ":
                    // ReadNodes searches at any depth, so every CreateObject element in the value
                    // is built, in document order.
                    foreach (XmlNode node in ReadNodes(sValue, "CreateObject"))
                    {
                        CreateObject(node);
                    }
                    break;
                case "DESTROY_OBJECT":
                    foreach (XmlNode node in ReadNodes(sValue, "DestroyObject/ItemRef"))
                    {
                        // ItemRef's value attribute is matched against iRef; an unknown reference
                        // is skipped, and only the first match is destroyed.
                        CreatedObject obj = GlobalObjects.lstCreatedVariables.Where(x => x.iRef == Convert.ToInt32(node.Attributes["value"].Value)).FirstOrDefault();
                        if (obj != null)
                        {
                            Object.Destroy(obj.gmeCreated);
                            GlobalObjects.lstCreatedVariables.Remove(obj);
                        }
                    }
                    break;
                case "DESTROY_ALL_OBJECT":
                    // The list is cleared after the loop, since removing from a List while
                    // enumerating it throws.
                    foreach (CreatedObject obj in GlobalObjects.lstCreatedVariables)
                    {
                        Object.Destroy(obj.gmeCreated);
                    }
                    GlobalObjects.lstCreatedVariables.Clear();
                    HelperFunctions.DestroyObjAndChild(GlobalObjects.GameObjects.GameWorldPlane);
                    break;
                case "CREATE_WAYPOINT":
                    foreach (XmlNode node in ReadNodes(sValue, "Waypoint"))
                    {
                        CreatedObject obj = GlobalObjects.lstCreatedVariables.Where(x => x.iRef == Convert.ToInt32(node.Attributes["objRef"].Value)).FirstOrDefault();
                        // cancelCurrent="1" replaces the object's path; any other value or no
                        // attribute appends the new points, in document order, after the existing
                        // ones.
                        if (node.Attributes["cancelCurrent"] != null && node.Attributes["cancelCurrent"].Value == "1")
                        {
                            obj.lstWaypoints.Clear();
                        }
                        foreach (XmlNode point in node.SelectNodes("points/point"))
                        {
                            Vector3 v = ReadVector(point.Attributes["pos"].Value);
                            obj.lstWaypoints.Add(new Waypoint() { x = v.x, y = v.y, z = v.z });
                        }
                    }
                    break;
                case "INCREMENT_CLASS_VALUE":
                    foreach (XmlNode node in ReadNodes(sValue, "IncClassValue"))
                    {
                        // Class/@name picks the resource class, Player/@index indexes lstPlayers
                        // directly (0 is the first player), and Value/@with is the amount passed
                        // to AddResource.
                        GameClass cls = GlobalObjects.lstClasses.Where(x => x.sClassCode == node["Class"].Attributes["name"].Value).FirstOrDefault();
                        GlobalObjects.SystemPlayers.lstPlayers[Convert.ToInt32(node["Player"].Attributes["index"].Value)].cResources.AddResource(cls, Convert.ToDouble(node["Value"].Attributes["with"].Value));
                    }
                    break;
                case "LOAD_PANEL":
                    // The decoded value goes to PanelManager as it is; it is not parsed as XML
                    // here.
                    PanelManager.CreatePanel(sValue);
                    break;
                case "CLOSE_PANEL_ID":
                    // Matching panels are destroyed and their name and ID are blanked, so the
                    // entries stay in lstActivePanels but no longer match a non-empty ID.
                    foreach (ActivePanel a in GlobalObjects.lstActivePanels.Where(x => x.sPanelID == sValue).ToList())
                    {
                        Object.Destroy(a.obj);
                        a.sPanelName = String.Empty;
                        a.sPanelID = String.Empty;
                    }
                    // Open list classes are matched on sTemplateName against the same value that
                    // matched sPanelID.
                    PanelManager.lstClassesOpen.RemoveAll(x => x.sTemplateName == sValue);
                    break;
                case "DEATTACH_SCRIPT":
                    // The value is a bare class name under the Assets.GenericScripts namespace;
                    // every live instance of that component type is destroyed.
                    foreach (Object script in Object.FindObjectsOfType(Type.GetType("Assets.GenericScripts." + sValue)))
                    {
                        Object.Destroy(script);
                    }
                    break;
                default:
                    Debug.Log("Queue method not known: " + sMethod);
                    return false;
            }
            // Any known method counts as success, even when nothing matched its value.
            return true;
        }

        /// <summary>
        /// The value may hold several elements side by side, so it is read inside one root.
        /// </summary>
        static XmlNodeList ReadNodes(string sValue, string sPath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the value are not fetched.
            doc.XmlResolver = null;
            // Example: "<A/><B/>" is loaded as "<Queue><A/><B/></Queue>", which parses where the
            // bare value would not.
            doc.LoadXml("<Queue>" + sValue + "</Queue>");
            // The "//" prefix matches at any depth, so "DestroyObject/ItemRef" finds the ItemRef
            // children of every DestroyObject element.
            return doc.DocumentElement.SelectNodes("//" + sPath);
        }

        /// <summary>
        /// "x,y,z", or Vector3.ToString's "(x, y, z)".
        /// </summary>
        static Vector3 ReadVector(string sVector)
        {
            // Trim removes parentheses only at the ends: "(1, 2, 3)" becomes "1, 2, 3" before
            // HelperFunctions.stringToVec reads it.
            return HelperFunctions.stringToVec(sVector.Trim('(', ')'));
        }

        /// <summary>
        /// A CreateObject element becomes a designer object, listed before it is built.
        /// </summary>
        static void CreateObject(XmlNode node)
        {
            GameClass cls;
            // A ClassName child names the exact class in its own ClassName attribute; without one,
            // a RandomByParentClassName child is read instead.
            if (node["ClassName"] != null)
            {
                cls = GlobalObjects.lstClasses.Where(x => x.sClassCode == node["ClassName"].Attributes["ClassName"].Value).FirstOrDefault();
            }
            else
            {
                List<GameClass> lstChildren = GlobalObjects.lstClasses.Where(x => x.clsParent.sClassCode == node["RandomByParentClassName"].Attributes["ClassName"].Value).ToList();
                // Random.Range with int bounds excludes the upper one, so three matching children
                // give index 0, 1 or 2, each equally likely; no children gives null.
                cls = lstChildren.Count == 0 ? null : lstChildren[Random.Range(0, lstChildren.Count)];
            }
            if (cls == null)
            {
                Debug.Log("Class of the object to create not found: " + node.OuterXml);
                return;
            }
            // Position, scale and rotation come from the pos, scale and Rotation attributes of
            // Location/Vector; XML names are case sensitive, so Rotation needs its capital R.
            XmlNode vec = node["Location"]["Vector"];
            CreatedObject obj = new CreatedObject()
            {
                objName = node.Attributes["name"] == null ? string.Empty : node.Attributes["name"].Value,
                objClass = cls,
                v3DSpace = ReadVector(vec.Attributes["pos"].Value),
                v3DScale = ReadVector(vec.Attributes["scale"].Value),
                v3DRotation = ReadVector(vec.Attributes["Rotation"].Value)
            };
            GlobalObjects.lstCreatedVariables.Add(obj);
            obj.DelayCreated();
        }
    }

    /// <summary>
    /// One queued entry: a group of actions that stays in lstQueue until ProcessQueue has removed
    /// every one of them.
    /// </summary>
    [Serializable]
    public class QueueItems
    {
        public List<GenericActions_Window> clsAction;
    }
}
