/*
 * Loads a game's definition into shared static lists. It reads it from a web service when a newer
 * version is offered, and otherwise from the copy kept in the local save. InitLoadServer loads or
 * creates the GameSave and requests data for its game id and version. InitLoadServer_IsUpdate then
 * decides between Init_Server_UpdateApp, which unpacks the response, and Init_Server_noUpdate.
 * Either one fills xmlConfigData, the document that every later step reads. InitData must come
 * before ReadMenuNode, because ReadMenuNode looks up classes in GlobalObjects.lstClasses.
 * Init_5_SaveAndFinalize writes the document and version back to the save.
 */
using Assets.Script.Audio;
using Assets.Script.Libraries;
using Assets.Script.Variables;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using UnityEngine;


namespace Assets.Script.ScriptObjects
{
    public class Loader
    {
        /// <summary>
        /// Picks which service address sUrl returns. The values 1 to 4 select fixed hosts and 5
        /// selects sCustomUrl. Any other value makes sUrl an empty string, so the request is built
        /// from the path alone.
        /// </summary>
        public static int iUrl2Use = 4;
        public static string sUrl
        {
            get
            {
                switch (iUrl2Use)
                {
                    case 1:
                        return "http://203.0.113.10/dev/WebSource/DomoLoader.asmx";
                    case 2:
                        return "http://203.0.113.20/dev/WebSource/DomoLoader.asmx";
                    case 3:
                        return "http://devhost.example/WebSource/DomoLoader.asmx";
                    case 4:
                        return "http://devserver.example/WebSource/DomoLoader.asmx";
                    case 5:
                        return sCustomUrl;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The service's address when iUrl2Use is 5, so a run can point the loader at its own machine.
        /// </summary>
        public static string sCustomUrl = string.Empty;

        /// <summary>
        /// Game id put into a new GameSave when no "gamedata" save can be loaded.
        /// </summary>
        public static int iDefaultGame = 55;
        /// <summary>
        /// Only read in the editor. When true, Init_Server_UpdateApp writes the packed payload to
        /// Assets/Resources/settings.txt; when false, it deletes that file.
        /// </summary>
        bool bWebBuild = false;
        /// <summary>
        /// When true, InitData_3_Models_Scripts writes the script payloads of fresh data as .cs
        /// files under Assets/Script/External.
        /// </summary>
        bool bBuiltScripts = false;

        public static List<SystemGameObject> lstGames;
        /// <summary>
        /// Top-level menu objects. InitLoadServer empties this list and Init_5_SaveAndFinalize
        /// fills it, one entry per Menu child node.
        /// </summary>
        public static List<GenericObject> lstObjects;

        /// <summary>
        /// Save record carrying the game id, the data version, the bUpdate flag and the stored
        /// document (sDox). Set by InitLoadServer and read by nearly every later step, so
        /// InitLoadServer must run first.
        /// </summary>
        GameSave gmImport = null;
        /// <summary>
        /// Parsed game document that all InitData steps read their "Object" child elements from.
        /// </summary>
        XmlDocument xmlConfigData;
        /// <summary>
        /// Response from InitLoadServer, or null when the request failed. Init_Server_UpdateApp
        /// reads it and disposes it.
        /// </summary>
        WebResponse webResp;
        string sWebDataXml;
        bool bInitedHistory;

        /// <summary>
        /// Builds a GenericObject from one menu node and recurses into the CL children, so nested
        /// menus become a tree. The OC attribute is a class id, looked up in
        /// GlobalObjects.lstClasses and also kept as text in sScene2Load. A non-numeric id throws
        /// FormatException, and an unknown id leaves objClass null. Besides building the object,
        /// the method writes into the shared class: each attribute class is added once to that
        /// class's attribute list. The class's actions, child units and costs are then replaced by
        /// this node's, so when several nodes share a class, the last node read wins.
        /// </summary>
        public static GenericObject ReadMenuNode(XmlNode node)
        {
            GenericObject retObj = new GenericObject();
            retObj.objClass= GlobalObjects.lstClasses.Where(x => x.iClassID== Convert.ToInt32(node.Attributes["OC"].Value)).FirstOrDefault();
            retObj.sScene2Load= node.Attributes["OC"].Value;
            retObj.clsCosts=new GenericCostStructure();
            retObj.clsCosts.clsOtherCosts=new List<GenericOtherCosts>();
            retObj.lstActions=new List<GenericActions>();
            //Cost Structure
            if(node["CS"]!=null){
                // Each CS child is one extra cost: NR is the amount needed, Msg is optional text
                // and CI is the class that is spent.
                foreach (XmlNode ocostnode in node["CS"].ChildNodes){

                    GenericOtherCosts ocObject=new GenericOtherCosts();
                        ocObject.fNumberRequired=Convert.ToDouble(ocostnode.Attributes["NR"].Value);
                        ocObject.sMsg=ocostnode.Attributes["Msg"]==null?string.Empty:(ocostnode.Attributes["Msg"].Value);
                        ocObject.cls=GlobalObjects.lstClasses.Where(x => x.iClassID == Convert.ToInt32(ocostnode.Attributes["CI"].Value)).FirstOrDefault();
                    retObj.clsCosts.clsOtherCosts.Add(ocObject);

                }
            }

            // One GenericActions carries both the increments (A2U) and the calls (A2E). It is
            // added to lstActions even when both lists stay empty.
            GenericActions ga=new GenericActions();
            ga.lstActions2Inc=new List<GenericActions_Increments>();
            //Actions 2 Increment
            if(node["A2U"]!=null){
                foreach (XmlNode incNode in node["A2U"].ChildNodes){
                    GenericActions_Increments gai=new GenericActions_Increments();
                    gai.fValue2Increment=Convert.ToDouble(incNode.Attributes["Value"].Value);
                    gai.objClass= GlobalObjects.lstClasses.Where(x => x.iClassID == Convert.ToInt32(incNode.Attributes["Cs"].Value)).FirstOrDefault();
                    gai.sActionDelay=incNode.Attributes["AD"].Value;
                    gai.sActionRepeat=incNode.Attributes["AR"].Value;
                    ga.lstActions2Inc.Add(gai);

                }
            }
            ga.lstActions2Call=new List<GenericActions_Window>();
            //Actions 2 Call
            if(node["A2E"]!=null){
                foreach (XmlNode callNode in node["A2E"].ChildNodes){
                    GenericActions_Window gaw=new GenericActions_Window();
                    gaw.sMethod=callNode.Attributes["Cs"].Value;
                    // The call's Value is Base64 text that decodes to ASCII.
                    gaw.sValue=System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(callNode.Attributes["Value"].Value));
                    gaw.sActionDelay=callNode.Attributes["AD"].Value;
                    gaw.sActionRepeat=callNode.Attributes["AR"].Value;
                    gaw.sVarType=callNode.Attributes["VT"].Value;
                    // Only the exact text "1" enables running while offline; any other value
                    // leaves the flag at its default.
                    if(callNode.Attributes["iOff"].Value=="1"){
                        gaw.bExecuteWhileOffline=true;
                    }
                    ga.lstActions2Call.Add(gaw);
                }
            }

            retObj.lstActions.Add(ga);


            //Attributes
            if(node["ObjAts"]!=null){
                retObj.lstAttributes=new List<ObjectAttributes>();
                foreach (XmlNode atrNode in node["ObjAts"].ChildNodes){
                    ObjectAttributes oa=new ObjectAttributes();
                    oa.fValue=atrNode.Attributes["DF"].Value;
                    oa.clsAttrClass=GlobalObjects.lstClasses.Where(x => x.iClassID == Convert.ToInt32(atrNode.Attributes["OC"].Value)).FirstOrDefault();
                    // Adds the attribute to the owning class only when no class with this id
                    // already lists an attribute of the same attribute class. For example, two
                    // menu nodes of class 7, each with attribute class 3, add one entry to class
                    // 7, not two. A null objClass throws here.
                    if(GlobalObjects.lstClasses.Where(x=> x.iClassID==retObj.objClass.iClassID && x.lstAttributes.Where(x2=> x2.clsAttrClass.iClassID==oa.clsAttrClass.iClassID).Count()>0).Count()==0){
                       GlobalObjects.lstClasses.Where(x=> x.iClassID==retObj.objClass.iClassID).FirstOrDefault().lstAttributes.Add(oa);
                    }

                    retObj.lstAttributes.Add(oa);
                }
            }

            //Child Units
            if(node["CL"]!=null){
                // lstChildUnits and lstAttributes stay null when the node has no CL or ObjAts
                // element. That null is what the class receives below.
                retObj.lstChildUnits=new List<GenericObject>();
                foreach (XmlNode childnode in node["CL"].ChildNodes){
                    // Children are built, and write to their own classes, before this node assigns
                    // its data to its class.
                    retObj.lstChildUnits.Add(ReadMenuNode(childnode));
                }
            }

            //Set global variables
            try{
            // Copies this node's data onto the shared class instance. When objClass is null,
            // FirstOrDefault returns null, and the empty catch skips the copy.
            GlobalObjects.lstClasses.Where( x=> x==retObj.objClass).FirstOrDefault().lstActions=retObj.lstActions;
            GlobalObjects.lstClasses.Where( x=> x==retObj.objClass).FirstOrDefault().lstChildUnits=retObj.lstChildUnits;
            GlobalObjects.lstClasses.Where( x=> x==retObj.objClass).FirstOrDefault().clsCosts=retObj.clsCosts;
            }
            catch
            {

            }

            return retObj;

        }


        /// <summary>
        /// Resolves sFileName inside sFolder and throws IOException when the result lies outside
        /// it. The trailing separator is appended before the prefix test so that a sibling such as
        /// "Assets/TexturesX" does not pass for "Assets/Textures". For example, folder
        /// "Assets/Textures/" with the name "../x.png" resolves to ".../Assets/x.png", which fails
        /// the test.
        /// </summary>
        private static string PathInFolder(string sFolder, string sFileName)
        {
            string sBase = Path.GetFullPath(sFolder);
            if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                sBase += Path.DirectorySeparatorChar;
            string sFull = Path.GetFullPath(Path.Combine(sBase, sFileName));
            if (!sFull.StartsWith(sBase, StringComparison.Ordinal))
                throw new IOException("File name points outside of " + sFolder);
            return sFull;
        }

        /// <summary>
        /// Turns the raw image bytes stored by InitData into textures. The 2×2 size is only a
        /// starting size, because LoadImage resizes the texture to the decoded image.
        /// </summary>
        public void LoadTextures()
        {
            foreach (GameSprite gs in GlobalObjects.lstSprites)
            {
                byte[] imageBytes = gs.btImageData;
                gs.tex = new Texture2D(2, 2);
                gs.tex.LoadImage(imageBytes);
            }
        }

        /// <summary>
        /// Runs only for freshly downloaded data and must come after the document is loaded. Each
        /// AUD node's ID attribute is Base64 text for ASCII samples separated by ';'. The samples
        /// are parsed and saved under the key "aud_" plus the node's Cs code. InitData_2_Audio
        /// later reads them back under that key.
        /// </summary>
        public void SaveAudioIfRequired()
        {
             if (gmImport.bUpdate)
            {
                if (this.xmlConfigData["Object"]["AUD"] != null)
                {

                    foreach (XmlNode audNode in this.xmlConfigData["Object"]["AUD"].ChildNodes)
                    {

                        var sI = Encoding.ASCII.GetString(Convert.FromBase64String((audNode).Attributes["ID"].Value));

                        var sSamples = sI.Split(';');
                        var fzAudioData = Array.ConvertAll(sSamples, Assets.Script.Audio.Loader.ParseWithError);

                      
                        AudioDataSet ads = new AudioDataSet()
                        {
                            fzAudioData = fzAudioData,
                            iDuration=Convert.ToInt32((audNode).Attributes["iS"].Value),
                            iChannels=Convert.ToInt32((audNode).Attributes["iC"].Value),
                            iSampleRate=Convert.ToInt32((audNode).Attributes["iSample"].Value),
                            bRepeat=(audNode).Attributes["TD"].Value.ToLower()[0]=='y',
                            sCode= (audNode).Attributes["Cs"].Value
                            
                        };

                        DataSaver.saveData(ads, "aud_" + (audNode).Attributes["Cs"].Value);

                        // Empties the payload in the document, so the copy that
                        // Init_5_SaveAndFinalize stores in sDox no longer holds the samples.
                        audNode.Attributes["ID"].Value= string.Empty;

                    }
                }
            }

        }

        /// <summary>
        /// Stores "Guest" as the user name first, so a name exists before any sign-in result
        /// arrives. When the player is not yet authenticated, a silent sign-in is attempted, and
        /// its callback replaces the name on success or keeps "Guest" on failure.
        /// </summary>
        public void TrySilentSignIn()
        {
            TempObject.AddTempObject("__USER__UserName","Guest");
            // Authenticate!
            if (!GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) =>
                {
                    if (success)
                    {
                        TempObject.AddTempObject("__USER__UserName", GooglePlayGames.PlayGamesPlatform.Instance.localUser.userName);
                        Debug.Log("Silently signed in! Welcome " + GooglePlayGames.PlayGamesPlatform.Instance.localUser.userName);
                    }
                    else
                    {
                        TempObject.AddTempObject("__USER__UserName", "Guest");
                        Debug.Log( "Oh... we're not signed in.");
                    }
                }, silent: true);
            }
            else
            {
                TempObject.AddTempObject("__USER__UserName", GooglePlayGames.PlayGamesPlatform.Instance.localUser.userName);
                Debug.Log( "We're already signed in");
            }
        }



  

        /// <summary>
        /// Starts a load: takes the saved game, or a new one for iDefaultGame, and asks the service
        /// for a newer version of it. webResp stays null when the service can't be reached.
        /// </summary>
        public void InitLoadServer()
        {
            lstObjects = new List<GenericObject>();
            xmlConfigData = new XmlDocument();
            xmlConfigData.XmlResolver = null;
            gmImport = DataSaver.loadData<GameSave>("gamedata");
            if (gmImport == null)
            {
                gmImport = new GameSave() { iGameID = iDefaultGame };
            }
            try
            {
                // Sends the saved game id and version as query values; for a new save the id is
                // iDefaultGame (55). The call blocks until the service answers or throws, and any
                // exception leaves webResp null.
                WebRequest webReq = WebRequest.Create(sUrl + "/GetGameData?iGameID=" + gmImport.iGameID + "&iVersion=" + gmImport.iVersion);
                webResp = webReq.GetResponse();
            }
            catch (Exception ex)
            {
                Debug.Log("Game service not reached: " + ex.Message);
                webResp = null;
            }
        }

        public bool InitLoadServer_IsUpdate()
        {
             Debug.Log("WebRespons started");
            if (webResp == null)
            {

                return false;
            }
  

            // A response longer than 400 bytes counts as new game data. A missing response, a
            // length of up to 400, or an unknown length reported as -1 means there is no update.
            if (webResp.ContentLength > 400)
                return true;

            return false;
        }

        /// <summary>
        /// Inflates a GZip byte array fully into memory and returns the result.
        /// </summary>
        public static byte[] Decompress(byte[] raw)
        {
            using (MemoryStream memory = new MemoryStream(raw))
            {
                using (GZipStream gzip = new GZipStream(memory, CompressionMode.Decompress, true))
                {
                    using (MemoryStream decompressed = new MemoryStream())
                    {
                        gzip.CopyTo(decompressed);
                        return decompressed.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the document kept in the save (Base64 of ASCII XML, as Init_5_SaveAndFinalize
        /// stores it). Clearing bUpdate makes the later steps skip their file and save writes.
        /// </summary>
        public void Init_Server_noUpdate()
        {
                 Debug.Log("No Update");
                gmImport.bUpdate=false;
 
            string sGameXml = Encoding.ASCII.GetString(Convert.FromBase64String(gmImport.sDox));
            xmlConfigData.LoadXml(sGameXml);
            Debug.Log("No Update Ended");
        }

        /// <summary>
        /// Reads the whole response, parses it and takes the text of the document's second child
        /// node. That text is unwrapped in layers: Base64 to GZip bytes, inflate to ASCII, which is
        /// itself Base64, and decode that to the game XML. Any failure along the way, whether
        /// network, Base64, GZip or XML, falls back to the saved document with bUpdate cleared.
        /// </summary>
        public void Init_Server_UpdateApp()
        {
            try
            {
                using (webResp)
                {
                    using (StreamReader readStream = new StreamReader(webResp.GetResponseStream()))
                        {
                            sWebDataXml = readStream.ReadToEnd();
                        }
                }

                    XmlDocument xmldox = new XmlDocument();
                    xmldox.XmlResolver = null;
                    xmldox.LoadXml(sWebDataXml);
             
    
                    string sBase64Packed = xmldox.ChildNodes[1].InnerText;

                    // Only in the editor is the packed Base64 text kept in or removed from the
                    // Resources folder, depending on bWebBuild.
                    if(Application.isEditor)
                    {
                        
                                if(bWebBuild==true)
                                {
                                        using (StreamWriter stream = new StreamWriter("Assets/Resources/settings.txt", false))
                                {
                                    stream.Write(sBase64Packed);
                                }
                                }
                                else
                                {
                                    File.Delete("Assets/Resources/settings.txt");
                                }
                    }

                        byte[] packet = Convert.FromBase64String(sBase64Packed);
                        packet = Decompress(packet);

                        var sBase64Xml= Encoding.ASCII.GetString(packet);

                        xmlConfigData.LoadXml(Encoding.ASCII.GetString(Convert.FromBase64String(sBase64Xml)));

                        // Set only after the new document has parsed, so the later steps write
                        // files and saves only for data that loaded.
                        gmImport.bUpdate = true;
            }
            catch(Exception ex){

                    Debug.Log(ex);

                    Debug.Log("Is this why????");
                
                gmImport.bUpdate=false;
                string sGameXml = Encoding.ASCII.GetString(Convert.FromBase64String(gmImport.sDox));
                xmlConfigData.LoadXml(sGameXml);
            }
        }



        
        /// <summary>
        /// Fills the shared lists from xmlConfigData: classes, sprites, quizzes and panel
        /// templates. The GMN, Clses, GameSprites, QZ and BPT elements must all be present, or the
        /// loop over a missing element throws.
        /// </summary>
        public void InitData()
        {
            GlobalObjects.sGameFolder= this.xmlConfigData["Object"]["GMN"].Attributes["pn"].Value;



            //Populate Classes
            GlobalObjects.lstClasses = new List<GameClass>();
            foreach (XmlNode node in this.xmlConfigData["Object"]["Clses"].ChildNodes)
            {
                // First pass: every class is created with a placeholder parent whose code is
                // empty. This way the second pass can link to parents that appear later in the
                // list.
                GlobalObjects.lstClasses.Add(new GameClass()
                {
                    iClassID = Convert.ToInt32(node.Attributes["CID"].Value),
                    sClassCode = node.Attributes["CC"].Value,
                    sClassName = node.Attributes["CN"].Value,
                    clsParent = new GameClass() { sClassCode = string.Empty },
                    lstAttributes = new List<ObjectAttributes>()
                });
            }

            foreach (XmlNode node in this.xmlConfigData["Object"]["Clses"].ChildNodes)
            {
                // An empty PI keeps the placeholder parent. A PI naming an unknown id sets the
                // parent to null.
                if (node.Attributes["PI"].Value == string.Empty) { continue; }
                GlobalObjects.lstClasses.Where(x => x.iClassID == Convert.ToInt32(node.Attributes["CID"].Value)).FirstOrDefault().clsParent = GlobalObjects.lstClasses.Where(x => x.iClassID == Convert.ToInt32(node.Attributes["PI"].Value)).FirstOrDefault();
            }

            GlobalObjects.lstSprites = new List<GameSprite>();
            foreach (XmlNode node in this.xmlConfigData["Object"]["GameSprites"].ChildNodes)
            {
                GlobalObjects.lstSprites.Add(new GameSprite()
                {
                    btImageData = Convert.FromBase64String(node.Attributes["ID"].Value),
                    sImageCode = node.Attributes["Cs"].Value
                });
            }

            
            GlobalObjects.lstQuizes= new List<Quizes>();
            foreach (XmlNode node in this.xmlConfigData["Object"]["QZ"].ChildNodes)
            {
                GlobalObjects.lstQuizes.Add(new Quizes()
                {
                    iAIdicator=Convert.ToInt32(node.Attributes["AI"].Value),
                    sQuestion=node.Attributes["Q"].Value,
                    sA1=node.Attributes["A1"].Value,
                    sA2=node.Attributes["A2"].Value,
                    sA3=node.Attributes["A3"].Value,
                    sA4=node.Attributes["A4"].Value,
                    sCategory=node.Attributes["Cat"].Value
                });
            }

            GlobalObjects.lstBasicTemplates=new List<BasicPanelTemplates>();
            foreach(XmlNode node in this.xmlConfigData["Object"]["BPT"].ChildNodes){
                // Each template's ID is Base64 text for an XML document. It is parsed with
                // external resolution turned off and stored under the TD id.
                string sI=Encoding.ASCII.GetString(Convert.FromBase64String(node.Attributes["ID"].Value));
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.InnerXml=sI;
                GlobalObjects.lstBasicTemplates.Add(
                    new BasicPanelTemplates(){
                        xTemplateDoc=doc,
                        sTemplateID=node.Attributes["TD"].Value
                    }
                );
            }
        }

        /// <summary>
        /// Rebuilds audio clips from the data sets saved under "aud_" plus each AUD node's Cs code.
        /// Without fresh data it depends on saves written by an earlier SaveAudioIfRequired. A
        /// missing save gives a null data set, which throws.
        /// </summary>
        public void InitData_2_Audio()
        {
            GlobalObjects.lstAudio= new List<AudioFile>();
            if (this.xmlConfigData["Object"]["AUD"] != null)
            {

                foreach (XmlNode audNode in this.xmlConfigData["Object"]["AUD"].ChildNodes)
                {
                    AudioDataSet ads= DataSaver.loadData<AudioDataSet>("aud_" + (audNode).Attributes["Cs"].Value);
                    AudioFile aFile=new AudioFile()
                    {
                        audSource=new AudioSource(),
                        clip=Assets.Script.Audio.Loader.LoadMp3File(ads.fzAudioData,ads.iDuration,ads.iChannels,ads.iSampleRate,ads.sCode),
                        audioData=new AudioData()
                        {
                            bRepeat=ads.bRepeat,
                            sCode=ads.sCode,
                            iSampleRate=ads.iSampleRate,
                            iChannels=ads.iChannels,
                            iDuration=ads.iDuration

                        }
                    };
                    GlobalObjects.lstAudio.Add(aFile);

                }
            }
        }

        /// <summary>
        /// Collects the models (BGM) with their raw FBX bytes and their script entries. A script
        /// counts as having a file when its ID attribute is not empty. When bBuiltScripts is set
        /// and the data is fresh, it writes script payloads as .cs files. In the editor it also
        /// writes texture files.
        /// </summary>
        public void InitData_3_Models_Scripts()
        {
            GlobalObjects.lstModels = new List<GameModel>();
            foreach (XmlNode node in this.xmlConfigData["Object"]["BGM"].ChildNodes)
            {
                GameModel gm=new GameModel(){
                    sModelName=node.Attributes["Cs"].Value,
                    btFBXData=Convert.FromBase64String(node.Attributes["ID"].Value),
                    lstScripts=new List<GameModelScript>()
                };
                foreach(XmlNode scrNode in node.ChildNodes){
                    GameModelScript gms=new GameModelScript(){
                        sCubeName=scrNode.Attributes["Cs"].Value,
                        bHasFile= scrNode.Attributes["ID"].Value.Length!=0
                    };
                    gm.lstScripts.Add(gms);

                    
                    if(this.bBuiltScripts && gms.bHasFile){

                        try{
                            if(gmImport.bUpdate){
                            // PathInFolder keeps the file inside the folder.
                            // BinaryWriter.Write(byte[]) writes the decoded bytes as they are,
                            // with no length prefix. Errors are swallowed for each script, so one
                            // bad entry does not stop the others.
                            using(StreamWriter stream = new StreamWriter(PathInFolder("Assets/Script/External/", scrNode.Attributes["Cs"].Value  + ".cs")))
                                {
                                    using(BinaryWriter bw =  new BinaryWriter(stream.BaseStream))
                                    {
                                       bw.Write( Convert.FromBase64String((scrNode).Attributes["ID"].Value) );
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }

                    }
                }

                GlobalObjects.lstModels.Add(gm);
            }

            if(this.bBuiltScripts)
            {
                        //Game Object
                        try
                        {
                            // Here a single try covers the whole loop, so the first failure skips
                            // the GM_GS entries that follow.
                            foreach (XmlNode node in this.xmlConfigData["Object"]["GM_GS"].ChildNodes)
                            {
                                
                                    if(gmImport.bUpdate){
                                    using(StreamWriter stream = new StreamWriter(PathInFolder("Assets/Script/External/", (node).Attributes["Cs"].Value  + ".cs")))
                                        {
                                            using(BinaryWriter bw =  new BinaryWriter(stream.BaseStream))
                                            {
                                            bw.Write( Convert.FromBase64String((node).Attributes["ID"].Value) );
                                            }
                                        }
                                    }
                                
                            }

                        }
                        catch
                        {
                            
                        }
                    }

                    if(Application.isEditor)
                    {
                         try
                        {
                            // Texture names from Cs are used as full file names; no extension is
                            // added. This runs in the editor whether or not the data is fresh.
                            foreach (XmlNode node in this.xmlConfigData["Object"]["BGM_T"].ChildNodes)
                            {
                                using(StreamWriter stream = new StreamWriter(PathInFolder("Assets/Textures/", (node).Attributes["Cs"].Value )))
                                {
                                       using(BinaryWriter bw =  new BinaryWriter(stream.BaseStream))
                                            {
                                       bw.Write( Convert.FromBase64String((node).Attributes["ID"].Value) );

                                        }
                                }

                            }
                        }
                        catch
                        {
                        }
                    }
        }

        /// <summary>
        /// The GS element's text is Base64 for the settings XML. Its Version attribute becomes the
        /// save's version, which Init_5_SaveAndFinalize stores and the next InitLoadServer request
        /// sends. The method also reads the planes and the optional 2D plane maps, creates the
        /// single default player, and finally sets the initialized flag.
        /// </summary>
        public void Init_4_Settings()
        {
            //Add Settings
            var sI=Encoding.ASCII.GetString(Convert.FromBase64String((this.xmlConfigData["Object"]["GS"]).InnerText));
            GlobalObjects.xmlGameSettings=new XmlDocument();
            GlobalObjects.xmlGameSettings.XmlResolver = null;
            GlobalObjects.xmlGameSettings.LoadXml(sI);
            gmImport.iVersion=Convert.ToInt32(GlobalObjects.xmlGameSettings["Settings"].Attributes["Version"].Value);

            GlobalObjects.lstGamePlanes = new List<Assets.Script.Variables.Plane>();
            foreach (XmlNode node in GlobalObjects.xmlGameSettings["Settings"]["Planes"].ChildNodes)
            {
                var pl= new Assets.Script.Variables.Plane()
                {
                    sRef = node.Attributes["Ref"].Value
                };
                GlobalObjects.lstGamePlanes.Add(pl);

            }

             // 2D Loader 
            if (GlobalObjects.xmlGameSettings["Settings"]["Plane2DMaps"] != null)
            {
                
                foreach (XmlNode node in GlobalObjects.xmlGameSettings["Settings"]["Plane2DMaps"].ChildNodes)
                {
                    Plane2D pl2 = new Plane2D()
                    {
                        lstColorMap = new List<Plane2DColorMap>(),
                        sColorMapSprite = node.Attributes["ColorSprite"].Value,
                        sPlaneReference = node.Attributes["Ref"].Value,
                        vPixelModifier=new Vector3(),
                        vWorldPos=new Vector3()
                    };

                    if (node.Attributes["PixelModifierLocation"] != null)
                    {
                        string sPartLoc = node.Attributes["PixelModifierLocation"].Value;
                        string[] sppLo = sPartLoc.Split(',');
                        // Locations are "x,y,z" read with the invariant culture, so "1.5,0,2"
                        // gives (1.5, 0, 2). Fewer than three parts throws.
                        pl2.vPixelModifier = new Vector3((float)Convert.ToDouble(sppLo[0], CultureInfo.InvariantCulture), (float)Convert.ToDouble(sppLo[1], CultureInfo.InvariantCulture), (float)Convert.ToDouble(sppLo[2], CultureInfo.InvariantCulture));
                    }
                    if (node.Attributes["WorldStartPosition"] != null)
                    {
                        string sPartLoc = node.Attributes["WorldStartPosition"].Value;
                        string[] sppLo = sPartLoc.Split(',');
                        pl2.vWorldPos = new Vector3((float)Convert.ToDouble(sppLo[0], CultureInfo.InvariantCulture), (float)Convert.ToDouble(sppLo[1], CultureInfo.InvariantCulture), (float)Convert.ToDouble(sppLo[2], CultureInfo.InvariantCulture));
                    }
                 

                    foreach (XmlNode nColorMap in node["Plane2DColorMap"].ChildNodes)
                    {
                        string[] sExpCol = nColorMap.Attributes["Color"].Value.Split(',');

                        Plane2DColorMap clMap = new Plane2DColorMap()
                        {
                            clsObject= GlobalObjects.lstClasses.Where(x=> x.sClassCode == nColorMap.Attributes["OBJCLASS"].Value).FirstOrDefault(),
                            cColor = new UnityEngine.Color((float)Convert.ToDouble(sExpCol[0]) / 255f, (float)Convert.ToDouble(sExpCol[1])/ 255f, (float)Convert.ToDouble(sExpCol[2])/ 255f),
                            sScale="1,1,1"
                        };
                        // A missing Scale keeps the default "1,1,1".
                        if (nColorMap.Attributes["Scale"] != null)
                        {
                            clMap.sScale = nColorMap.Attributes["Scale"].Value;
                        }

                        // A colour map with an unknown class code is logged but still added, with
                        // a null class.
                        if (clMap.clsObject == null)
                        {
                            Debug.Log("Object class does not exists for the color code - " + nColorMap.Attributes["OBJCLASS"].Value);
                        }

                        pl2.lstColorMap.Add(clMap);
                    }
                    // The map is appended to GlobalObjects.lst2DPlanes, which this method does not
                    // create, so repeated loads keep adding to it.
                    GlobalObjects.lst2DPlanes.Add(pl2);

                }
            }

            // Every load replaces the players with one "Blue Team" player whose allocated
            // resources list is empty.
            GlobalObjects.SystemPlayers=new Players()
            {
                lstPlayers=new List<Player>()
                {
                            new Player(){
                                sDesc="Blue Team",
                                cResources=new Resources()
                                {
                                    lstAllocatedResources=new List<ResourceSettings>()
                                }
                            }
                        }
            };

            GlobalObjects.bGameIninted=true;
        }


        /// <summary>
        /// Starts the sign-in and builds the menu tree, which needs the classes from InitData. For
        /// fresh data only, it stores the document and version in the save. In the editor it also
        /// writes each model as an .fbx file under Assets/Resources/Models and logs any model that
        /// fails.
        /// </summary>
        public void Init_5_SaveAndFinalize()
        {
            TrySilentSignIn();

            foreach (XmlNode node in this.xmlConfigData["Object"]["Menu"].ChildNodes)
            {
                lstObjects.Add(ReadMenuNode(node));
            }

             if (gmImport.bUpdate)
                        {
            if (Application.isEditor)
            {
                

                //Save Models into Resources
                foreach (GameModel mModel in GlobalObjects.lstModels)
                {
                    try
                    {
                        using(StreamWriter stream = new StreamWriter(PathInFolder("Assets/Resources/Models/", mModel.sModelName  + ".fbx")))
                        {
                            using(BinaryWriter bw =  new BinaryWriter(stream.BaseStream))
                            {
                                bw.Write(mModel.btFBXData);

                            }

                        }
                    }
                    catch
                    {
                        Debug.Log("Model Not Created");
                    }
                }
            }


          

            // Stores the document as Base64 of its ASCII text, the form Init_Server_noUpdate and
            // the fallback in Init_Server_UpdateApp decode. It is saved under "gamedata", the key
            // InitLoadServer loads at the next start.
            gmImport.sDox=  Convert.ToBase64String(Encoding.ASCII.GetBytes( xmlConfigData.OuterXml));
            DataSaver.saveData(gmImport, "gamedata");
                        }


        }
    }
}
