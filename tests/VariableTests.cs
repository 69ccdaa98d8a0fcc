/*
 * Tests placeholder expansion in VariableDecoder.DoIt, the TempObject store and player resources
 * against a small hand-built state. Reset replaces the static lists with GOLD, HEALTH and a KNIGHT
 * whose HEALTH defaults to "12", plus one player without resources. Created adds a KNIGHT with its
 * own HEALTH of "7", so the tests can tell class defaults from instance values.
 */
using System.Collections.Generic;
using Assets.Script.Logic;
using Assets.Script.ScriptObjects;
using Assets.Script.Variables;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class VariableTests
    {
        /// <summary>
        /// Each class gets an empty-code parent and a name made of the code plus " name", which
        /// {Object.DisplayName} returns as "KNIGHT name".
        /// </summary>
        static GameClass Class(string sCode, params (GameClass cls, string sValue)[] atrs)
        {
            var cls = new GameClass() { sClassCode = sCode, sClassName = sCode + " name", clsParent = new GameClass() { sClassCode = string.Empty }, lstAttributes = new List<ObjectAttributes>() };
            foreach (var atr in atrs)
                cls.lstAttributes.Add(new ObjectAttributes() { clsAttrClass = atr.cls, fValue = atr.sValue });
            return cls;
        }

        static GameClass clsGold = Class("GOLD");
        static GameClass clsHealth = Class("HEALTH");

        static void Reset()
        {
            GlobalObjects.lstTempVariables = new List<TempObject>();
            GlobalObjects.lstPermVariables = new List<TempObject>();
            GlobalObjects.lstCreatedVariables = new List<CreatedObject>();
            GlobalObjects.lstClasses = new List<GameClass>() { clsGold, clsHealth, Class("KNIGHT", (clsHealth, "12")) };
            GlobalObjects.SystemPlayers = new Players() { lstPlayers = new List<Player>() { new Player() { cResources = new Assets.Script.ScriptObjects.Resources() { lstAllocatedResources = new List<ResourceSettings>() } } } };
        }

        static CreatedObject Created(Vector3 vPos)
        {
            // Index 2 is KNIGHT, so Reset must run first.
            var obj = new CreatedObject() { objClass = GlobalObjects.lstClasses[2], v3DSpace = vPos };
            obj.lstAttrValues.Add(new ObjectAttributes() { clsAttrClass = clsHealth, fValue = "7" });
            GlobalObjects.lstCreatedVariables.Add(obj);
            return obj;
        }

        [Fact]
        public void DoIt_ExpandsEveryKindOfPlaceholder()
        {
            Reset();
            Created(new Vector3(1, 2, 3));
            var obj = Created(new Vector3(4, 5, 6));
            // Stores the second object's reference number as text, which [TEMP_REF|SEL].[VECTOR]
            // then follows to that object.
            TempObject.AddTempObject("SEL", obj.iRef.ToString());
            TempObject.AddTempObject("NAME", "Ann", true);
            GlobalObjects.SystemPlayers.lstPlayers[0].cResources.AddResource(clsGold, 30);

            // Item 0 gives x = 1, and item 1's HEALTH is its own 7, not KNIGHT's default 12.
            Assert.Equal("1/7", VariableDecoder.DoIt("[ITEM_REF:0].[VECTOR].[X]/[ITEM_REF:1].[ATTR].[HEALTH]"));
            // Traced: SEL leads to y = 5, NAME is found even though it was stored in the permanent
            // list, and a one-choice RANDOMIZE gives a. KNIGHT's class HEALTH is 12 and the
            // display name comes from the class passed in. GOLD holds 30, while HEALTH, having no
            // resource entry, gives 0.
            string s = VariableDecoder.DoIt("[TEMP_REF|SEL].[VECTOR].[Y] [TEMP_REF|NAME] [RANDOMIZE|a] [CLASS_ATTR|KNIGHT].[ATTR].[HEALTH] {Object.DisplayName} RESC_{GOLD} RESC_{HEALTH}", GlobalObjects.lstClasses[2]);
            Assert.Equal("5 Ann a 12 KNIGHT name 30 0", s);
            Assert.Equal("4 for Ann", VariableDecoder.DoIt("[ITEM_REF:1].[VECTOR].[X] for [TEMP_REF|NAME]"));
        }

        [Fact]
        public void DoIt_EmptiesTheTextForAnUnknownItem_TheValueOfAnUnknownClassAttribute_AndKeepsTheDisplayNameWithoutAClass()
        {
            Reset();
            // An unknown item reference empties the whole text, not only its placeholder.
            Assert.Equal(string.Empty, VariableDecoder.DoIt("x [ITEM_REF:9].[VECTOR].[X] y"));
            // An unknown class or attribute empties only that placeholder, keeping the text and
            // spaces around it.
            Assert.Equal("x  y ", VariableDecoder.DoIt("x [CLASS_ATTR|NOPE].[ATTR].[HEALTH] y [CLASS_ATTR|KNIGHT].[ATTR].[NOPE]"));
            // Without a class, the display-name placeholder is left as written.
            Assert.Equal("{Object.DisplayName}", VariableDecoder.DoIt("{Object.DisplayName}"));
        }

        [Fact]
        public void DoIt_ResolvesATempRefInsideAnItemRef_AndNestedRandomPicks()
        {
            Reset();
            Created(new Vector3(8, 0, 0));
            TempObject.AddTempObject("WHO", "0");
            // The inner TEMP_REF resolves first to 0, then item 0 gives x = 8; nested RANDOMIZE
            // likewise resolves inside out.
            Assert.Equal("8", VariableDecoder.DoIt("[ITEM_REF:[TEMP_REF|WHO]].[VECTOR].[X]"));
            Assert.Equal("<b>", VariableDecoder.DoIt("<[RANDOMIZE|[RANDOMIZE|b]]>"));
        }

        [Fact]
        public void TempObject_UpsertsInTheTempOrPermList()
        {
            Reset();
            TempObject.AddTempObject("A", "1");
            // A second write to the same key replaces the value rather than adding an entry.
            TempObject.AddTempObject("A", "2");
            TempObject.AddTempObject("A", "p", true);

            Assert.Single(GlobalObjects.lstTempVariables);
            Assert.Equal("2", TempObject.GetTempObject("A"));
            Assert.Equal("p", TempObject.GetTempObject("A", true));
            Assert.Equal(string.Empty, TempObject.GetTempObject("B"));
        }

        [Fact]
        public void Resources_AddToAnAmount_ClearIt_OrSetIt()
        {
            Reset();
            var res = GlobalObjects.SystemPlayers.lstPlayers[0].cResources;
            // The blank entry at index 0 is the one that ends up holding GOLD, so no second entry
            // is added for it.
            res.lstAllocatedResources.Add(new ResourceSettings());
            res.AddResource(clsGold, 5);
            res.AddResource(clsGold, 2);
            Assert.Equal(7, res.lstAllocatedResources[0].dAvaliable);
            // Passing true replaces the amount instead of adding to it: 7 becomes 1.
            res.AddResource(clsGold, 1, true);
            Assert.Equal(1, res.lstAllocatedResources[0].dAvaliable);
            res.SetResource(clsGold, 9);
            // HEALTH has no entry yet, so SetResource appends one holding 4.
            res.SetResource(clsHealth, 4);
            Assert.Equal(new double[] { 9, 4 }, res.lstAllocatedResources.ConvertAll(x => x.dAvaliable));
        }
    }
}
