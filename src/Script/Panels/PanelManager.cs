using Assets.Script.Logic;
using Assets.Script.Variables;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Panels
{
    /// <summary>
    /// Opens panel templates and keeps the list controls that are open.
    /// </summary>
    public class PanelManager
    {
        public static List<ListInformation> lstClassesOpen = new List<ListInformation>();

        /// <summary>
        /// Builds the template of that ID as a copy of the pnl prefab named after the ID: each Text,
        /// Button and Image of the template becomes a named copy of the txt, btn or image prefab,
        /// and a value goes through VariableDecoder into the control's text.
        /// </summary>
        public static void CreatePanel(string sPanelID)
        {
            BasicPanelTemplates bpt = GlobalObjects.lstBasicTemplates.Where(x => x.sTemplateID == sPanelID).FirstOrDefault();
            if (bpt == null)
            {
                Debug.Log("Panel template not found: " + sPanelID);
                return;
            }
            GameObject pnl = Object.Instantiate(GlobalObjects.GameObjects.pnl);
            pnl.name = sPanelID;
            foreach (XmlNode node in bpt.xTemplateDoc["Panel"].ChildNodes)
            {
                GameObject prefab;
                switch (node.Name)
                {
                    case "Text":
                        prefab = GlobalObjects.GameObjects.txt;
                        break;
                    case "Button":
                        prefab = GlobalObjects.GameObjects.btn;
                        break;
                    case "Image":
                        prefab = GlobalObjects.GameObjects.image;
                        break;
                    default:
                        Debug.Log("Panel control not known: " + node.Name);
                        continue;
                }
                GameObject ctl = Object.Instantiate(prefab);
                ctl.name = node.Attributes["name"].Value;
                ctl.transform.SetParent(pnl.transform);
                if (node.Attributes["value"] != null)
                {
                    ctl.GetComponent<Text>().text = VariableDecoder.DoIt(node.Attributes["value"].Value, null);
                }
            }
            GlobalObjects.lstActivePanels.Add(new ActivePanel() { obj = pnl, sPanelName = pnl.name, sPanelID = sPanelID });
        }
    }
}
