using System;
using System.Collections.Generic;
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
    /// </summary>
    public class QueueManager
    {
        public static List<QueueItems> lstQueue = new List<QueueItems>();
        private static DateTime tClearOut = DateTime.MinValue;
        private static bool bLastQueueResult = true;
        private static string sLastMethod = string.Empty;
    }

    /// <summary>
    /// Serializable so a queued entry can be stored by Unity with its list of window actions.
    /// </summary>
    [Serializable]
    public class QueueItems
    {
        public List<GenericActions_Window> clsAction;
    }
}
