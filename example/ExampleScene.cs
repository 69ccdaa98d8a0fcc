using Assets.GenericScripts;
using Assets.Script.GameObjects;
using Assets.Script.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The engine's part: the scene objects and prefabs that the scripts read, as a scene file would
    /// hold them.
    /// </summary>
    public static class ExampleScene
    {
        /// <summary>
        /// Builds the scene and adds GameController with its fields set; the first frame then loads
        /// the game.
        /// </summary>
        public static GameController Build()
        {
            Camera objCamera = new GameObject("Main Camera").AddComponent<Camera>();
            GameObject gmeSprite = new GameObject("SpriteRender");
            gmeSprite.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            gmeSprite.AddComponent<Rigidbody>();
            gmeSprite.AddComponent<_2dSpriteObject>();
            GameObject gmeAnimation = new GameObject("Animator2D");
            gmeAnimation.AddComponent<Animator>();
            GameObject gmeMenuButton = new GameObject("MenuButton");
            new GameObject("Label").AddComponent<TextMesh>().transform.SetParent(gmeMenuButton.transform);
            GameObject gmeTxt = new GameObject("txt");
            gmeTxt.AddComponent<Text>();
            GameObject gmeBtn = new GameObject("btn");
            gmeBtn.AddComponent<Button>();
            gmeBtn.AddComponent<Text>();
            GameObject gmeImage = new GameObject("image");
            gmeImage.AddComponent<Image>();

            GameController gc = new GameObject("GameController").AddComponent<GameController>();
            gc.objCamara = objCamera;
            gc.GameWorldPlane = new GameObject("GameWorldPlane");
            gc.SpriteRender = gmeSprite;
            gc.Animator2D = gmeAnimation;
            gc.TemplateObject = gmeMenuButton;
            gc.rect = new GameObject("rect");
            gc.pnl = new GameObject("pnl");
            gc.txt = gmeTxt;
            gc.btn = gmeBtn;
            gc.image = gmeImage;
            return gc;
        }

        /// <summary>
        /// The models that the editor would import from the game: a blank placeholder for each loaded
        /// model under Resources "Models/name", with a child part for each of its scripts.
        /// </summary>
        public static void RegisterModels()
        {
            foreach (GameModel mdl in GlobalObjects.lstModels)
            {
                GameObject gmeModel = new GameObject(mdl.sModelName);
                foreach (GameModelScript gms in mdl.lstScripts)
                {
                    new GameObject(gms.sCubeName).transform.SetParent(gmeModel.transform);
                }
                Resources.Register("Models/" + mdl.sModelName, gmeModel);
            }
        }
    }
}
