/*
 * Builds one game definition as XML, with classes, sprites, panels, models and a menu of objects,
 * writes it to a new temporary folder under the loader's default game file name, and exposes that
 * folder. Class entries are made on demand by Id, which numbers each new code in first-use order
 * and lists its parent first. Obj calls Id for its own code and for each attribute code, so
 * building the menu fills the class list as a side effect. Text payloads are stored as Base64 of
 * ASCII.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Tests
{
    /// <summary>
    /// The shared test game: one game definition, in the format the Loader reads, with the classes,
    /// sprites, panels and models that the game modes use. Written once to a folder the game service
    /// stand-in serves.
    /// </summary>
    public static class TestGame
    {
        /// <summary>
        /// Maps a class code to its number; numbers start at 1 and follow first use.
        /// </summary>
        static Dictionary<string, int> dicIds = new Dictionary<string, int>();
        static XElement xClses = new XElement("Clses");

        /// <summary>
        /// Static initializers run in textual order, so dicIds and xClses already exist when Write
        /// runs. The file is written once, when the class is first used.
        /// </summary>
        public static readonly string sFolder = Write();

        static string B64(string s)
        {
            // ASCII encoding turns any non-ASCII character into '?'.
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(s));
        }

        static int Id(string sCode, string sParent = "")
        {
            if (!dicIds.ContainsKey(sCode))
            {
                // The parent is resolved before the child takes its number, so a new parent gets
                // the lower number and its entry comes first. A code seen before keeps its first
                // parent, and a later, different parent is ignored.
                string sParentId = sParent == "" ? "" : Id(sParent).ToString();
                dicIds[sCode] = dicIds.Count + 1;
                xClses.Add(new XElement("C", new XAttribute("CID", dicIds[sCode]), new XAttribute("CC", sCode), new XAttribute("CN", sCode.ToLower()), new XAttribute("PI", sParentId)));
            }
            return dicIds[sCode];
        }

        /// <summary>
        /// A menu node: the class, with attributes given as code, default value pairs.
        /// </summary>
        static XElement Obj(string sCode, string sParent, params string[] szAttrs)
        {
            var xAts = new XElement("ObjAts");
            // Arguments are read in pairs, and an odd count throws IndexOutOfRangeException on the
            // last code. Only the codes go to Id; default values do not.
            for (int i = 0; i < szAttrs.Length; i += 2)
                xAts.Add(new XElement("A", new XAttribute("OC", Id(szAttrs[i])), new XAttribute("DF", szAttrs[i + 1])));
            // Attribute codes are numbered before the object's own code. For example, the first
            // call, for SHIP, numbers its three attribute codes 1 to 3, then UNITS 4 and SHIP 5.
            return new XElement("O", new XAttribute("OC", Id(sCode, sParent)), xAts);
        }

        static XElement OnCreate(string sMethod, string sValue)
        {
            // Builds one event entry of type ON_VAR_CREATE with its value Base64-encoded. Once
            // added to a menu node, it is queued when an object of that class is created, as
            // QueueTests checks for SHIP.
            return new XElement("A2E", new XElement("E", new XAttribute("Cs", sMethod), new XAttribute("Value", B64(sValue)), new XAttribute("AD", "0"), new XAttribute("AR", "0"), new XAttribute("VT", "ON_VAR_CREATE"), new XAttribute("iOff", "0")));
        }

        /// <summary>
        /// A PNG's signature and header, which is all the engine stand-in reads of an image.
        /// </summary>
        static XElement Sprite(string sCode, int iWidth, int iHeight)
        {
            byte[] bt = new byte[33];
            new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52 }.CopyTo(bt, 0);
            // Offsets 19 and 23 are the low bytes of the big-endian width and height that follow
            // the header type, so only sizes up to 255 fit, since the cast keeps just the low
            // byte. The rest of the array stays zero.
            bt[19] = (byte)iWidth;
            bt[23] = (byte)iHeight;
            return new XElement("S", new XAttribute("Cs", sCode), new XAttribute("ID", Convert.ToBase64String(bt)));
        }

        static XElement Panel(string sID, string sControls)
        {
            // The controls are wrapped in a Panel root before encoding. The id is what LOAD_PANEL,
            // CLOSE_PANEL_ID and an alert's style look up.
            return new XElement("T", new XAttribute("TD", sID), new XAttribute("ID", B64("<Panel>" + sControls + "</Panel>")));
        }

        static XElement Model(string sName, params string[] szParts)
        {
            // A trailing * marks a part that carries script text and is cut from its name.
            // Trident_Space_Fighter1* becomes a part of that name with script, and Hull becomes
            // one with none.
            return new XElement("M", new XAttribute("Cs", sName), new XAttribute("ID", B64("model")), szParts.Select(x => new XElement("P", new XAttribute("Cs", x.TrimEnd('*')), new XAttribute("ID", x.EndsWith("*") ? B64("// script") : ""))));
        }

        static string Write()
        {
            const string sSprite = "[SPRITE].[2D]";
            var xShip = Obj("SHIP", "UNITS", sSprite, "SHIP_IMG", "CURRENT_ACTION", "IDLE", "PROPERTIES_ARMY_PROPERTIES_ATTACH_CHARACTER_LOGIC", "1");
            // The waypoint at 3,4 is where CharacterLogic_WalksTheWaypointsInOrder expects a new
            // ship to stop.
            xShip.Add(OnCreate("CREATE_WAYPOINT", "<Waypoint cancelCurrent='1' objRef='[PARENT_OBJECT]'><points><point pos='3,4,1'/></points></Waypoint>"));
            // ANIM sits in SHIP's child list, which the construct menu shows after SHIP is picked.
            xShip.Add(new XElement("CL", Obj("ANIM", "UNITS", "[ANIMATION].[2D]", "WALK")));
            var xCards = Obj("CARDS_ANIMALS", "CARDS", "NUMBER_OF_CARDS", "3", "MAX_NUMBER_OF_ROUNDS", "2", "CARD_FLUSH_LENGTH", "60");
            // Each card child takes an image code such as CAT_IMG, matching a sprite declared
            // below.
            xCards.Add(new XElement("CL", new[] { "CAT", "DOG", "COW" }.Select(x => Obj("CARD_" + x, "CARDS_ANIMALS", "CARD_IMAGE", x + "_IMG", "TEXT_ON_CARD", x))));
            var lstMenu = new List<XElement>()
            {
                xShip, xCards,
                Obj("FIGHTER", "UNITS", "[MODEL].[3D]", "Fighter"),
                Obj("TABLE", "UNITS", "[MODEL].[3D]", "Table"),
                Obj("SPACE_BULLET", "UNITS", sSprite, "SHIP_IMG"),
                Obj("PLAYER_POINTS", "RESOURCES"),
                Obj("TILE_A", "TILES"), Obj("TILE_B", "TILES"),
                Obj("WORLD", "WORLDS", "WORLD_PROPERTIES_MAPDATA", "TILE_A,TILE_B|TILE_A,,TILE_B", "WORLD_PROPERTIES_TYPEOFOBJECTS", "GEMS", "WORLD_PROPERTIES_MAX_DISPLAY_ELEMENTS", "1", "WORLD_PROPERTIES_NUMBEROFCOLUMNS", "3", "WORLD_PROPERTIES_NUMBEROFROWS", "3"),
                Obj("GEM_RED", "GEMS", sSprite, "SHIP_IMG", "GENERIC_OBJECT_PROPERTIES_ITEMPOINTS", "2"),
                Obj("DUCK_LEFT", "DUCKS_LIST", sSprite, "SHIP_IMG", "LEAN_DIRECTION", "-1"),
                Obj("DUCK_RIGHT", "DUCKS_LIST", sSprite, "SHIP_IMG", "LEAN_DIRECTION", "1"),
                Obj("DUCK_CHOOSING", "DUCKS_LIST", sSprite, "SHIP_IMG", "LEAN_DIRECTION", "0"),
                Obj("ROAD", "ROADS", sSprite, "UP_ROAD", "OBJECT_PROPERTIES_ROAD_DIRECTION", "UP_ROAD", "OBJECTS_ROAD_WAYS_WAYPOINT_PROPERTIES_CAN_GO_LEFT", "1", "OBJECTS_ROAD_WAYS_WAYPOINT_PROPERTIES_CAN_GO_RIGHT", "0", "OBJECTS_ROAD_WAYS_WAYPOINT_PROPERTIES_NEXT_WAYPOINT", "?L;WAYPOINT_2|?U;WAYPOINT_3"),
                Obj("GHOST_CLASS", "UNITS", sSprite, "SHIP_IMG", "CURRENT_ACTION", "SPAWNED", "PROPERTIES_ARMY_PROPERTIES_ATTACH_CHARACTER_LOGIC", "1"),
                Obj("GHOST_STILL", "UNITS", sSprite, "SHIP_IMG", "CURRENT_ACTION", "WAYPOINT_REACHED"),
                Obj("CURRENCIES_USD", "CURRENCIES", "OBJECT_PROPERTIES_EXCHANGERATE_USD", "1"),
                Obj("CURRENCIES_EUR", "CURRENCIES", "OBJECT_PROPERTIES_EXCHANGERATE_USD", "2.0"),
                Obj("BUY_EUR", "TRADES", "OBJECT_PROPERTIES_LINKED_CURRENCY", "CURRENCIES_EUR"),
                Obj("SELL_EUR", "TRADES", "OBJECT_PROPERTIES_LINKED_CURRENCY", "CURRENCIES_EUR"),
                Obj("AMMO_REMAINING", "RESOURCES"), Obj("NR_OF_KILLS", "RESOURCES"), Obj("PROPERTIES_PLAYER_EXPERIENCE", "RESOURCES"),
                Obj("ZOMBIE_SLOW", "ZOMBIES", sSprite, "SHIP_IMG", "IS_ZOMBIE", "1", "ZOMBIE_SPEED", "0", "ZOMBIE_HITPOINTS", "4"),
                Obj("ZOMBIE_STRONG", "ZOMBIES", sSprite, "SHIP_IMG", "ZOMBIE_SPEED", "0", "ZOMBIE_HITPOINTS", "8"),
                Obj("ZOMBIE_FAST", "ZOMBIES", sSprite, "SHIP_IMG", "ZOMBIE_SPEED", "100", "ZOMBIE_HITPOINTS", "1"),
                Obj("GUNNER", "UNITS", sSprite, "SHIP_IMG", "WEAPON_AMMO_CAPACITY", "2", "WEAPON_POWER", "10"),
                Obj("LANES", "WORLDS", "ZOMBIE_X_START_POSITION", "-10", "MAP_Y_LANE_POSITIONS_ARRAY", "0,2,4", "PLAYER_X_START_POSITION", "8"),
                Obj("GUNSHOT", "UNITS"), Obj("BLOOD_RED", "BLOOD"),
                Obj("WAYPOINTS_ZOMBIE_SPAWNPOINT", "WAYPOINTS", sSprite, "SHIP_IMG"),
                Obj("WAYPOINTS_ZOMBIE_ENDPOINT", "WAYPOINTS", sSprite, "SHIP_IMG"),
                Obj("WALKER_1", "CHARACTERS_ZOMBIES", sSprite, "SHIP_IMG", "PROPERTIES_UNIT_LEVEL", "1", "PROPERTIES_CHARACTER_WAYPOINT_ASSIGNED", "false"),
                Obj("WALKER_3", "CHARACTERS_ZOMBIES", sSprite, "SHIP_IMG", "PROPERTIES_UNIT_LEVEL", "3", "PROPERTIES_CHARACTER_WAYPOINT_ASSIGNED", "false"),
            };
            // Builds three image and button pairs whose buttons carry values 1 to 3; for example,
            // i = 0 gives img_0 and btn_0 with value 1.
            string sCardPanel = string.Concat(Enumerable.Range(0, 3).Select(i => "<Image name='img_" + i + "'/><Button name='btn_" + i + "' value='" + (i + 1) + "'/>")) + "<Text name='lbl_IDENTIFY_CARD_textLabel'/><Text name='lblGameClickedMsg'/>";
            // xClses goes in after the whole menu was built, so it already holds every class the
            // menu refers to.
            var xGame = new XElement("Object",
                new XElement("GMN", new XAttribute("pn", "TestGame")),
                xClses,
                new XElement("GameSprites", Sprite("SHIP_IMG", 2, 3), Sprite("CAT_IMG", 1, 1), Sprite("DOG_IMG", 2, 1), Sprite("COW_IMG", 3, 1), Sprite("UP_ROAD", 1, 2), Sprite("LEFT_ROAD", 2, 2)),
                new XElement("QZ"),
                new XElement("BPT", Panel("NOTIFICATION_TR", "<Text name='lblNote' value='Hello'/>"), Panel("PlayerViewBase", sCardPanel),
                    Panel("PlayerGameEnd", "<Text name='lblPoints' value='RESC_{PLAYER_POINTS}'/>"), Panel("GAME_OVER", "<Text name='lblOver' value='Game over'/>")),
                new XElement("BGM", Model("Fighter", "Trident_Space_Fighter1*", "Hull"), Model("Table", "pTableAndChair*")),
                new XElement("GS", B64("<Settings Version='1'><Planes/></Settings>")),
                new XElement("Menu", lstMenu));
            // A Guid in the folder name keeps separate test runs from sharing files.
            string sDir = Path.Combine(Path.GetTempPath(), "GamePlayerTests", "Games" + Guid.NewGuid());
            Directory.CreateDirectory(sDir);
            xGame.Save(Path.Combine(sDir, Assets.Script.ScriptObjects.Loader.iDefaultGame + ".xml"));
            return sDir;
        }
    }
}
