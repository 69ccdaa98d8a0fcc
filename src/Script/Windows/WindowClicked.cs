using Assets.Script.Variables;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Script.Windows
{
    /// <summary>
    /// A construction menu button. A click with OPEN_CONSTRUCT_MENU shows the sender's child objects
    /// under its parent object; one with OPEN_SCENE loads the scene named sItemClass.
    /// </summary>
    public class WindowClicked : MonoBehaviour
    {
        public string sItemClass;
        public string sAction;
        public ConstructionMenuItem objSender;

        void OnMouseDown()
        {
            switch (sAction)
            {
                case "OPEN_CONSTRUCT_MENU":
                    HelperFunctions.LoadConstructMenu(objSender.ChildObjects, objSender.ParentObj);
                    break;
                case "OPEN_SCENE":
                    SceneManager.LoadScene(sItemClass);
                    break;
            }
        }
    }
}
