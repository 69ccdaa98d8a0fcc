/*
 * Runs a timed card-matching game. Start reads the selected category, its card classes and its
 * settings, then wires the numbered buttons and draws the first round. InitSelectionGame draws
 * each round. A click or the timeout in Update then draws the next one, sharing the round and
 * correct-answer counters. Once the round limit is reached, end-of-game actions are queued instead
 * of new cards.
 */
using Assets.GenericScripts;
using Assets.Script;
using Assets.Script.Logic;
using Assets.Script.ScriptObjects;
using Assets.Script.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.GenericScripts
{
    public class GameStartWindow : MonoBehaviour
    {
        List<GameClass> lstActiveCards;
        string sSelectedCategory = string.Empty;
        GameClass clsGameCategory;
        string sGameMode = string.Empty;
        /// <summary>
        /// Cards per round, 3 by default. The buttons btn_0 to btn_(n-1) and the images img_0
        /// onward must exist for each card.
        /// </summary>
        int iNumberOfCards = 3;
        /// <summary>
        /// With 20, twenty rounds are drawn and the next call to InitSelectionGame ends the game.
        /// </summary>
        int iMaxNumberOfRounds = 20;
        GameObject pnl;
        DateTime dtGameStartTime;
        /// <summary>
        /// When the current round was drawn. Update adds tmNextCard to it to time the round out.
        /// </summary>
        DateTime dtLastCardTime;
        int iSelectedNumber;
        List<GameClass> lstSelectedCards; 
        /// <summary>
        /// Start replaces this with CARD_FLUSH_LENGTH seconds, or with 20 seconds when that
        /// attribute is absent.
        /// </summary>
        TimeSpan tmNextCard = new TimeSpan(99, 9, 99);
        TimeSpan tmEndOfGame = new TimeSpan(99, 99, 99);
        /// <summary>
        /// Rounds drawn so far. It rises at the end of each draw, so timed-out rounds count too.
        /// </summary>
        int iGameNr;
        int iCorrect;
        System.Random rand = new System.Random();
        // Use this for initialization
        void Start()
        {
            if(GlobalObjects.lstTempVariables.Where(x=>x.sRef=="PLAYER_BEST_POINTS").Count()==0)
            {
                TempObject.AddTempObject("PLAYER_BEST_POINTS", "0", false);
            }
            TempObject.AddTempObject("LAST_GAME_NUMBER_OF_CARDS", "0", false);
            try
            {
                // Resets player 0's PLAYER_POINTS to zero. An empty player list or a missing
                // resource throws here, and the catch skips the reset.
                GlobalObjects.SystemPlayers.lstPlayers[0].cResources.lstAllocatedResources.Where(x => x.clsResourceClass.sClassCode == "PLAYER_POINTS").FirstOrDefault().dAvaliable = 0;
            }
            catch { }
            sSelectedCategory = GlobalObjects.lstTempVariables.Where(x => x.sRef == "SelectedGame").FirstOrDefault().sValue;
            clsGameCategory = GlobalObjects.lstClasses.Where(x => x.sClassCode == sSelectedCategory).FirstOrDefault();

            lstActiveCards = GlobalObjects.lstClasses.Where(x => x.clsParent == clsGameCategory).ToList();
            if (clsGameCategory.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "NUMBER_OF_CARDS").Count() > 0)
            {
                iNumberOfCards = Convert.ToInt32(clsGameCategory.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "NUMBER_OF_CARDS").FirstOrDefault().fValue);
            }
            if (clsGameCategory.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "MAX_NUMBER_OF_ROUNDS").Count() > 0)
            {
                iMaxNumberOfRounds = Convert.ToInt32(clsGameCategory.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "MAX_NUMBER_OF_ROUNDS").FirstOrDefault().fValue);
            }
            // Read last, so a temp variable named iNumberOfCards overrides the category's
            // NUMBER_OF_CARDS attribute.
            if (GlobalObjects.lstTempVariables.Where(x => x.sRef == "iNumberOfCards").Count() > 0)
            {
                iNumberOfCards = Convert.ToInt32(GlobalObjects.lstTempVariables.Where(x => x.sRef == "iNumberOfCards").FirstOrDefault().sValue);
            }

            pnl = GameObject.Find("PlayerViewBase");
            if (clsGameCategory.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "CARD_FLUSH_LENGTH").Count() > 0)
            {
                tmNextCard = new TimeSpan(0, 0, Convert.ToInt32(clsGameCategory.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "CARD_FLUSH_LENGTH").FirstOrDefault().fValue));
            } else
            {
                tmNextCard = new TimeSpan(0, 0, 20);
            }
            if(GlobalObjects.lstTempVariables.Where(x=>x.sRef== "_OverrideCardTime").Count()>0)
            {
                GlobalObjects.lstTempVariables.Remove(GlobalObjects.lstTempVariables.Where(x => x.sRef == "_OverrideCardTime").FirstOrDefault());
            }
            if(GlobalObjects.lstTempVariables.Where(x => x.sRef == "_OverrideGameTime").Count()>0)
            {
                GlobalObjects.lstTempVariables.Remove(GlobalObjects.lstTempVariables.Where(x => x.sRef == "_OverrideGameTime").FirstOrDefault());
            }
            // Every listener is the same call, because OnButtonClicked finds the clicked slot from
            // the button's name.
            for (int a = 0; a < iNumberOfCards; a++)
            {
                Button btn = GameObject.Find("btn_" + a).GetComponent<Button>();
                btn.onClick.AddListener(() => OnButtonClicked());
            }
            // The first draw also sets dtLastCardTime, which Update needs.
            InitSelectionGame();
            dtGameStartTime = DateTime.Now;
        }

        void InitSelectionGame()
        {
            // Written before the limit check, so the values stored at game end include the last
            // round and any answer just counted.
            TempObject.AddTempObject("LAST_GAME_NUMBER_OF_CARDS", iGameNr + string.Empty, false);
            TempObject.AddTempObject("LAST_GAME_NR_CORRECT", iCorrect + string.Empty, false);
            // A single queue item adds one PLAYER_POINTS to player 0, closes PlayerViewBase and
            // loads PlayerGameEnd. No cards are drawn.
            if (iMaxNumberOfRounds <= iGameNr)
            {
                GenericActions_Window ga = new GenericActions_Window();
                ga.sMethod = "INCREMENT_CLASS_VALUE";
                ga.sValue = "\r\n<IncClassValue>\r\n\t<Class name='PLAYER_POINTS' />\r\n\t<Value with='1'></Value>\r\n\t<Player index='0'></Player>\r\n</IncClassValue>";
                ga.iActionRepeat = 0;
                ga.iActionDelay = 0;

                QueueManager.lstQueue.Add(new QueueItems { clsAction = new List<GenericActions_Window> {
                    ga,
                    new GenericActions_Window(){iActionDelay=0,iActionRepeat=0,sValue="PlayerViewBase", sMethod="CLOSE_PANEL_ID" },
                    new GenericActions_Window(){iActionDelay=0,iActionRepeat=0,sValue="PlayerGameEnd", sMethod="LOAD_PANEL"}
                } });
                return;
            }
            dtLastCardTime = DateTime.Now;
            lstSelectedCards = new List<GameClass>();
            int[] lstrnd = new int[iNumberOfCards];
            for (int a = 0; a < iNumberOfCards; a++)
            {
                // Indices fall in 0 to count-1. With no cards, Next(0) gives 0 and ElementAt below
                // throws.
                lstrnd[a] = rand.Next(lstActiveCards.Count());
            }
            bool bCont = false;
            int iCount = 0;
            // Any index equal to another is rerolled until a pass finds no match, or the loop
            // stops after 101 passes, leaving duplicates when there are fewer cards than slots.
            // For example, with 2,2,5 slot 0 is rerolled and another pass checks again.
            while (!bCont)
            {
                bCont = true;
                for (int v1 = 0; v1 < iNumberOfCards; v1++)
                {
                    for (int v2 = 0; v2 < iNumberOfCards; v2++)
                    {
                        if (lstrnd[v1] == lstrnd[v2] && v1 != v2)
                        {
                            lstrnd[v1] = rand.Next(lstActiveCards.Count());
                            bCont = false;
                        }
                    }
                }
                iCount++;
                if (iCount > 100)
                {
                    bCont = true;
                }
            }
            for (int a = 0; a < iNumberOfCards; a++)
            {
                lstSelectedCards.Add(lstActiveCards.ElementAt(lstrnd[a]));
                lstrnd[a] = rand.Next(lstActiveCards.Count());
            }
            // The upper bound is exclusive, so the target slot is 0 to iNumberOfCards-1.
            iSelectedNumber = rand.Next(0, iNumberOfCards);

            for (int i = 0; i < iNumberOfCards; i++)
            {
                GameClass cSelectedCard = lstSelectedCards[i];
                GameObject imgObj = GameObject.Find("img_" + i);


                // A missing image or sprite stops the loop, so later slots keep the previous
                // round's pictures.
                if (cSelectedCard.lstAttributes.Where(x2 => x2.clsAttrClass.sClassCode == "CARD_IMAGE").Count() == 0)
                {
                    Debug.Log("Image for Card " + cSelectedCard.sClassName + " not found");
                    break;
                }
                GameSprite spr = GlobalObjects.lstSprites.Where(x => x.sImageCode == cSelectedCard.lstAttributes.Where(x2 => x2.clsAttrClass.sClassCode == "CARD_IMAGE").FirstOrDefault().fValue).FirstOrDefault();
                if (spr == null)
                {
                    Debug.Log("Sprite not found: " + cSelectedCard.sClassName);
                    break;
                }
                Image img = imgObj.GetComponent<Image>();
                byte[] bytes = spr.btImageData;
                // The 2x2 size is only a starting size: LoadImage resizes the texture to the
                // decoded image, and the sprite spans it with a centred pivot.
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                Sprite mSprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                img.sprite = mSprite;
            }
            GameObject msgObj = GameObject.Find("lbl_IDENTIFY_CARD_textLabel");
            // If the target card has no TEXT_ON_CARD attribute, FirstOrDefault gives null and this
            // line throws.
            msgObj.GetComponent<Text>().text = string.Empty + lstSelectedCards[iSelectedNumber].lstAttributes.Where(x => x.clsAttrClass.sClassCode == "TEXT_ON_CARD").FirstOrDefault().fValue;
            iGameNr++;
        }

        void OnButtonClicked()
        {
            // Saved because InitSelectionGame replaces iSelectedNumber before the message below is
            // chosen.
            int iCorrectNumber = iSelectedNumber;
            // The slot comes from the name, so btn_2 gives 2. This relies on the clicked button
            // being the event system's selected object.
            int iClickedNumber = Convert.ToInt32(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name.Replace("btn_", string.Empty));
            if (iClickedNumber == iSelectedNumber)
            {
                GenericActions_Window ga = new GenericActions_Window();
                ga.sMethod = "INCREMENT_CLASS_VALUE";
                ga.sValue = "\r\n<IncClassValue>\r\n\t<Class name='PLAYER_POINTS' />\r\n\t<Value with='1'></Value>\r\n\t<Player index='0'></Player>\r\n</IncClassValue>";
                ga.iActionRepeat = 0;
                ga.iActionDelay = 0;
                QueueManager.lstQueue.Add(new QueueItems { clsAction = new List<GenericActions_Window> { ga } });
                // Counted before the next draw, so LAST_GAME_NR_CORRECT includes this answer.
                iCorrect++;
            }
            InitSelectionGame();
            if (iClickedNumber == iCorrectNumber)
            {
                GameObject msgObj = GameObject.Find("lblGameClickedMsg");
                msgObj.GetComponent<Text>().text = "Correct! Try the next one.";
            }
            else
            {
                GameObject msgObj = GameObject.Find("lblGameClickedMsg");
                msgObj.GetComponent<Text>().text = "Sorry, that was wrong.";
            }
        }

        // Update is called once per frame
        void Update()
        {
            // An unanswered round is replaced without scoring. For example, a round drawn at
            // 10:00:00 with 20 seconds is redrawn on the first frame after 10:00:20.
            if (dtLastCardTime.Add(tmNextCard) < DateTime.Now)
            {
                InitSelectionGame();
                GameObject msgObj = GameObject.Find("lblGameClickedMsg");
                msgObj.GetComponent<Text>().text = "Time run out.";
            }
        }
        void OnDestroy()
        {
        }
    }
}
