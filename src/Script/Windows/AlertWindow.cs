/*
 * An alert carries a message, a style, a duration and an optional window action. ShowAlert marks
 * the alert as shown: "POPUP" only logs the message, and "NOTIFICATION_TR" opens that panel
 * through PanelManager. bDone reports expiry measured from construction. Destroy removes the alert
 * from GlobalObjects.lstActiveAlerts. For a shown NOTIFICATION_TR alert, Destroy also tears down
 * every active panel with that ID and its PanelManager entries.
 */
using Assets.Script.Logic;
using Assets.Script.Panels;
using Assets.Script.ScriptObjects;
using Assets.Script.Variables;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Script.Windows
{
    public class AlertWindow
    {

        public string sMessage2Display;
        public string sStyle = "POPUP";
        public int iDurationMS = 5000;
        public bool bShown;

        public GenericActions_Window lstActions;
	

        DateTime dtStartedTime = DateTime.Now;
        /// <summary>
        /// With 5000 the alert counts as done once more than 5 seconds have passed since
        /// construction. The clock starts at creation, not at ShowAlert.
        /// </summary>
        public bool bDone { get { return dtStartedTime < DateTime.Now.AddMilliseconds(-iDurationMS); } }

        public void Destroy()
        {
            GlobalObjects.lstActiveAlerts.Remove(this);

            if (sStyle == "NOTIFICATION_TR")
            {
                if (bShown)
                {

                    // Every panel with this ID is destroyed, not only one tied to this alert.
                    // ToList snapshots the matches before they are changed. The entries stay in
                    // lstActivePanels, but their name and ID are blanked so later lookups by ID
                    // skip them.
                    foreach (ActivePanel a in GlobalObjects.lstActivePanels.Where(x => x.sPanelID == "NOTIFICATION_TR").ToList())
                    {
                        UnityEngine.Object.Destroy(a.obj);
                        a.sPanelName = String.Empty;
                        a.sPanelID = String.Empty;
                    }
                    PanelManager.lstClassesOpen.RemoveAll(x => x.sTemplateName == "NOTIFICATION_TR");

                }
            }
        }

        public void ShowAlert()
        {
            bShown = true;
            switch (sStyle)
            {
                case "POPUP":
                    Debug.Log(sMessage2Display);
                    break;
                case "NOTIFICATION_TR":
                    PanelManager.CreatePanel("NOTIFICATION_TR");
                    break;
                // An unknown style is logged by name, and bShown has already been set to true.
                default:
                    Debug.Log("Message Not displayed:" + sStyle);
                    break;
            }
        }
    }
}
