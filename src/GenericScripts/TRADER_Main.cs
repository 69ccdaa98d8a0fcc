/*
 * Runs a simple currency market. Once at least ten seconds have passed, Update shifts each non-USD
 * currency's USD exchange rate by a random amount and writes it back as a string attribute.
 * RecalculateCurrency then copies the linked rates into the first player's resources, with SELL
 * entries marked down by a tenth. Start runs the recalculation once, so resources hold values
 * before the first shift.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.Tweens;
using UnityEngine.Advertisements;
using System.Xml.Serialization;
using UnityEngine.Networking;
//End Usings

using Assets.Script.Logic;
using Assets.Script.Variables;
//End Using Lines... Auto Inserted

namespace Assets.GenericScripts
{
    public class TRADER_Main : MonoBehaviour
    {
        //Local Vars
        System.Random rm = new System.Random();
        DateTime dtLastCurrencyShuffle;

        // Use this for initialization
        void Start()
        {
            dtLastCurrencyShuffle = DateTime.Now;
            RecalculateCurrency();
        }
        void RecalculateCurrency()
        {
            foreach (GameClass xCls in GlobalObjects.lstClasses.Where(x => x.lstAttributes.Where(x2 => x2.clsAttrClass.sClassCode == "OBJECT_PROPERTIES_LINKED_CURRENCY").Count() > 0))
            {
                // Finds the currency class whose sClassCode equals the linked-currency attribute
                // value on xCls, then reads that currency's rate.
                GameClass c = GlobalObjects.lstClasses.Where(x => x.sClassCode == xCls.lstAttributes.Where(x2 => x2.clsAttrClass.sClassCode == "OBJECT_PROPERTIES_LINKED_CURRENCY").FirstOrDefault().fValue).FirstOrDefault();
                double d = Convert.ToDouble(c.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "OBJECT_PROPERTIES_EXCHANGERATE_USD").FirstOrDefault().fValue);
                if (xCls.sClassCode.Contains("SELL"))
                {
                    // SELL classes get 90% of the rate: a rate of 2.5 becomes 2.25.
                    d -= (d / 10);
                }
                // Stored rounded to three decimals.
                GlobalObjects.SystemPlayers.lstPlayers[0].cResources.SetResource(xCls, Math.Round(d, 3));
            }
        }
        //Called every Frame
        void Update()
        {
            if (dtLastCurrencyShuffle < DateTime.Now.Subtract(TimeSpan.FromSeconds(10)))
            {
                foreach (GameClass xCls in GlobalObjects.lstClasses.Where(x => x.clsParent.sClassCode == "CURRENCIES"))
                {
                    double d = Convert.ToDouble(xCls.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "OBJECT_PROPERTIES_EXCHANGERATE_USD").FirstOrDefault().fValue);
                    // USD is never shifted, so it stays the base the other rates are measured
                    // against.
                    if (xCls.sClassCode == "CURRENCIES_USD")
                        continue;
                    // d2 is a third of the rate in hundredths; for a rate of 1.5, d2 is 50,
                    // rm.Next(-50, 50) gives -50 to 49, so the new rate lands between 1.0 and
                    // 1.99.
                    double d2 = d / 3 * 100;
                    d += Convert.ToDouble(rm.Next((int)-d2, (int)d2)) / 100;
                    xCls.lstAttributes.Where(x => x.clsAttrClass.sClassCode == "OBJECT_PROPERTIES_EXCHANGERATE_USD").FirstOrDefault().fValue = d + string.Empty;
                }

                // Runs after every rate is shifted, so player resources pick up the new values in
                // one pass.
                RecalculateCurrency();
                dtLastCurrencyShuffle = DateTime.Now;
            }

        }
        void OnDestroy()
        {
        }
    }
}
