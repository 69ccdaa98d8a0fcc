/*
 * Plain data holders for panel controls: a label with its control name and XML text, and a list
 * control's name, template, index and game class.
 */
using Assets.Script.Variables;
using UnityEngine.UI;

namespace Assets.Script.Panels
{
    public class DynamicLabels
    {
        public UnityEngine.UI.Text txtLabel;
        public string sControlName;
        public string sXmlData;

    }
    public class ListInformation
    {
        public string sControlName;
        public string sTemplateName;
        public int iIndex;
        public GameClass lstFilteredGameClasses;
    }
}
