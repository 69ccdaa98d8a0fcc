/*
 * Expands placeholder tokens in script strings into live values, in a fixed order inside DoIt:
 * first [ITEM_REF:id] for a created object's position or attribute, then [TEMP_REF|name], then
 * [RANDOMIZE|a,b,c], then [CLASS_ATTR|code] attributes, {Object.DisplayName} and RESC_{code}
 * resource amounts. Each stage works on the output of the earlier ones, so a temp value may carry
 * later tokens, but an ITEM_REF produced by a later stage is left unexpanded. Each stage loops
 * while its marker remains, capped at 1000 passes. DecodeTempString and DecodeRandomize call
 * themselves to resolve nested tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.ScriptObjects;
using Assets.Script.Panels;
using Assets.Script.Variables;
using Random = System.Random;
// ReSharper disable WithExpressionModifier

namespace Assets.Script.Logic
{
    public class VariableDecoder
    {
        /// <summary>
        /// A System.Random (see the alias), shared by every call; it picks the RANDOMIZE options.
        /// </summary>
        private static Random rm = new Random();


        /// <summary>
        /// Replaces each [RANDOMIZE|a,b,c] with one of its comma-separated options, chosen
        /// uniformly. Example: "Hi [RANDOMIZE|a,b,c] there" gives setDecode "a,b,c] there", remList
        /// " there" and options a, b, c, so the result is, for instance, "Hi b there".
        /// </summary>
        private static string DecodeRandomize(string sDecoded)
        {

            var iCheck = 1000;
            while (sDecoded.Contains("[RANDOMIZE|") && iCheck > 0)
            {

                var t = sDecoded.Remove(0, sDecoded.IndexOf("[RANDOMIZE|"));

                var setDecode = t.Remove(0, "[RANDOMIZE|".Length);

                // setOrig keeps the whole tail after the marker, so the Replace below swaps that
                // entire tail for the chosen option plus remList.
                var setOrig = setDecode;
                // Nested markers are resolved first by recursion: in
                // "[RANDOMIZE|x,[RANDOMIZE|y,z]]" the inner "[RANDOMIZE|y,z]" becomes y or z,
                // which leaves, for instance, "x,z]" for the outer choice.
                while (setDecode.Contains("[RANDOMIZE|"))
                {
                    var inner = setDecode.Remove(0,setDecode.IndexOf("[RANDOMIZE|"));
                    // The inner token is cut after its first ']' unless that is already its last
                    // character.
                    if (inner.IndexOf("]") + 1 != inner.Length)
                    {
                        inner = inner.Remove(inner.IndexOf("]") + 1);
                    }
                    var passedinner = DecodeRandomize(inner);
                    setDecode = setDecode.Replace(inner,passedinner);
                }

                var remList = setDecode.Remove(0,setDecode.IndexOf("]") + 1);
                setDecode = setDecode.Remove(setDecode.IndexOf("]"));
                

                // Options are split on every comma, so an option cannot contain a comma, and
                // "[RANDOMIZE|]" yields one empty option.
                var objSplit = setDecode.Split(',');
                sDecoded = sDecoded.Replace("[RANDOMIZE|" + setOrig,objSplit[rm.Next(objSplit.Length)] + remList);
                iCheck--;
            }

            return sDecoded;
        }

        /// <summary>
        /// Replaces [TEMP_REF|name] with the stored temp value for name, or replaces
        /// [TEMP_REF|name].[VECTOR].[X], [Y] or [Z] with that coordinate of the created object
        /// whose iRef is the stored value. Example: with dest holding "5", "Go [TEMP_REF|dest] now"
        /// becomes "Go 5 now".
        /// </summary>
        private static string DecodeTempString(string sDecoded)
        {

            var iCheck = 1000;
            while (sDecoded.Contains("[TEMP_REF|") && iCheck > 0)
            {

                var t = sDecoded.Remove(0, sDecoded.IndexOf("[TEMP_REF|"));

                var setDecode = t.Remove(0, "[TEMP_REF|".Length);

                var setOrig = setDecode;
                // Unlike DecodeRandomize, the nested call gets everything from the inner marker to
                // the end, and its output replaces that whole stretch.
                while (setDecode.Contains("[TEMP_REF|"))
                {
                    var attemptDecodeInner = setDecode.Remove(0, setDecode.IndexOf("[TEMP_REF|"));
                    var passedInner = DecodeTempString(attemptDecodeInner);
                    setDecode = setDecode.Replace(attemptDecodeInner,passedInner);
                }

                var reList = setDecode.Remove(0, setDecode.IndexOf("]") + 1);

                if (setDecode.Contains("]"))
                {
                    setDecode = setDecode.Remove(setDecode.IndexOf("]"));
                }

                if (sDecoded.Contains("[TEMP_REF|" + setDecode + "].[VECTOR]"))
                {
                    // The stored value is read with the second argument false and converted to an
                    // int iRef; a missing object logs a warning and leaves the string unchanged in
                    // this pass.
                    var iRef = Convert.ToInt32(TempObject.GetTempObject(setDecode, false));
                    var obj = GlobalObjects.lstCreatedVariables.Where(x => x.iRef == iRef).FirstOrDefault();

                    if (obj == null)
                    {
                        UnityEngine.Debug.LogWarning("OBJ SPECIFIED WAS NOT FOUND!");
                    }
                    else
                    {
                        sDecoded = sDecoded.Replace("[TEMP_REF|" + setDecode + "].[VECTOR].[X]",obj.v3DSpace.x + string.Empty);
                        sDecoded = sDecoded.Replace("[TEMP_REF|" + setDecode + "].[VECTOR].[Y]", obj.v3DSpace.y + string.Empty);
                        sDecoded = sDecoded.Replace("[TEMP_REF|" + setDecode + "].[VECTOR].[Z]", obj.v3DSpace.z + string.Empty);
                    }
                }
                else
                {
                    string sValue = TempObject.GetTempObject(setDecode, false);
                    if (sValue == string.Empty)
                    {
                        // An empty result is retried with the second argument true, and whatever
                        // that returns, even an empty string, replaces the token.
                        sValue = TempObject.GetTempObject(setDecode, true);
                    }
                    sDecoded = sDecoded.Replace("[TEMP_REF|" + setOrig, sValue + reList);
                }
                iCheck--;
            }

            return sDecoded;
        }

        /// <summary>
        /// Runs every token stage over sInput and returns the expanded string; clsGameObj only
        /// feeds {Object.DisplayName}. An [ITEM_REF:id] whose id is empty or matches no created
        /// object makes the whole result empty, not just that token.
        /// </summary>
        public static string DoIt(string sInput, GameClass clsGameObj = null)
        {
            var sDecoded = sInput;

            var iCheck = 1000;
            string sSearchChk = "[ITEM_REF:";
            while (sDecoded.Contains(sSearchChk) && iCheck > 0)
            {
                var t = sDecoded.Remove(0, sDecoded.IndexOf(sSearchChk));
                // Every "[ITEM_REF:" in the tail is stripped, so the id is the text up to the
                // first ']' after the first marker.
                var sParentID = t.Replace(sSearchChk, string.Empty);
                // An id given as a temp ref is resolved in place first:
                // "[ITEM_REF:[TEMP_REF|t]].[VECTOR].[X]" with t holding "7" is rewritten to
                // "[ITEM_REF:7].[VECTOR].[X]", and the id becomes "7".
                if (sParentID.StartsWith("[TEMP_REF|"))
                {
                    var newValue = DecodeTempString(sParentID);
                    sDecoded = sDecoded.Replace(sParentID.Remove(sParentID.IndexOf(']') + 1), newValue.Remove(newValue.IndexOf(']')));
                    sParentID = newValue;
                }
                sParentID = sParentID.Remove(sParentID.IndexOf("]"));

                if (sParentID == string.Empty)
                {
                    return string.Empty;
                }
                // Convert.ToInt32 parses the id, and the first created object with that iRef is
                // used.
                var obj = GlobalObjects.lstCreatedVariables.Where(x => x.iRef == Convert.ToInt32(sParentID)).FirstOrDefault();

                if (obj == null)
                {
                    return string.Empty;
                }

                // Example: for object 7 at (3, 0, 2), "[ITEM_REF:7].[VECTOR].[X]" becomes "3".
                if (sDecoded.Contains(sSearchChk + sParentID + "].[VECTOR]"))
                {
                    sDecoded = sDecoded.Replace("[ITEM_REF:" + sParentID + "].[VECTOR].[X]", obj.v3DSpace.x + string.Empty);
                    sDecoded = sDecoded.Replace("[ITEM_REF:" + sParentID + "].[VECTOR].[Y]", obj.v3DSpace.y + string.Empty);
                    sDecoded = sDecoded.Replace("[ITEM_REF:" + sParentID + "].[VECTOR].[Z]", obj.v3DSpace.z + string.Empty);
                }

                // Only the first [ATTR] token for this id is filled per pass, and later passes
                // handle any further codes; an unknown code gives an empty string.
                if (sDecoded.Contains(sSearchChk + sParentID + "].[ATTR].["))
                {
                    var tAttr = sDecoded.Remove(0, sDecoded.IndexOf(sSearchChk + sParentID + "].[ATTR].["));
                    var sAttrID = tAttr.Replace(sSearchChk + sParentID + "].[ATTR].[", string.Empty);
                    sAttrID = sAttrID.Remove(sAttrID.IndexOf("]"));
                    var objAtt = obj.lstAttrValues.Where(x => x.clsAttrClass.sClassCode == sAttrID).FirstOrDefault();
                    sDecoded = sDecoded.Replace(sSearchChk + sParentID + "].[ATTR].[" + sAttrID + "]",objAtt == null ? string.Empty : objAtt.fValue);
                }
                iCheck--;
            }
            sDecoded = DecodeTempString(sDecoded);

            sDecoded = DecodeRandomize(sDecoded);

            sSearchChk = "[CLASS_ATTR|";
            iCheck = 1000;

            while (sDecoded.Contains(sSearchChk) && iCheck > 0)
            {
                var t = sDecoded.Remove(0, sDecoded.IndexOf(sSearchChk));
                var sParentID = t.Replace(sSearchChk, string.Empty);
                sParentID = sParentID.Remove(sParentID.IndexOf("]"));

                if (sDecoded.Contains(sSearchChk + sParentID + "].[ATTR]"))
                {
                    var cls = GlobalObjects.lstClasses.Where(x => x.sClassCode == sParentID).FirstOrDefault();
                    // Skips "[ATTR]" plus the ".[" after it (6 + 2 = 8 characters) to reach the
                    // attribute code: in "[CLASS_ATTR|Tree].[ATTR].[Height]" the code is "Height".
                    var sAttr = t.Remove(0, t.IndexOf("[ATTR]") + 8);
                    sAttr = sAttr.Remove(sAttr.IndexOf("]"));

                    // An unknown class or attribute gives an empty value.
                    sDecoded = sDecoded.Replace(sSearchChk + sParentID + "].[ATTR].[" + sAttr + "]", cls?.lstAttributes.Where(x => x.clsAttrClass.sClassCode == sAttr).FirstOrDefault()?.fValue + string.Empty);
                }
                iCheck--;
            }


            // Without a class the placeholder stays in the output.
            if (clsGameObj != null && sDecoded.Contains("{Object.DisplayName}"))
            {
                sDecoded = sDecoded.Replace("{Object.DisplayName}", clsGameObj.sClassName);
            }

            iCheck = 1000;
            sSearchChk = "RESC_{";

            while (sDecoded.Contains(sSearchChk) && iCheck > 0)
            {
                var sCode =  sDecoded.Remove(0,sDecoded.IndexOf(sSearchChk));
                // The token is cut after its first '}' unless that is its last character. Example:
                // "Gold RESC_{GOLD}" becomes "Gold 120" when 120 of GOLD is available, or "Gold 0"
                // when no such resource is allocated.
                if (sCode.IndexOf('}') < sCode.Length - 1)
                {
                    sCode  = sCode.Remove(sCode.IndexOf('}')+1);
                }
                
                // Resources are always read from the first entry of lstPlayers.
                var res =  GlobalObjects.SystemPlayers.lstPlayers[0].cResources.lstAllocatedResources.Where(
                    x => x.clsResourceClass.sClassCode == sCode.Replace("RESC_{",string.Empty).Replace("}",string.Empty)).FirstOrDefault();
                if (res != null)
                {
                    sDecoded = sDecoded.Replace(sCode,res.dAvaliable.ToString());
                }
                else
                {
                    sDecoded = sDecoded.Replace(sCode, "0");    
                }
                iCheck--;
            }

            return sDecoded;
        }


    }
}
