/*
 * Builds a level's runtime state from an XML level file, and saves or loads the player's profile
 * through XNA storage. LoadLevelData first empties the shared static collections in Level,
 * BackgroundProcess and Trigger. It then streams the file element by element and reads attributes
 * purely by position. Child elements attach to the most recently read PhysicObject, BornPoint or
 * Trigger, so parents must come before their children. After the stream ends it reverses the
 * collected paths and renumbers the path references held by elements and born points.
 * SaveProfileData and LoadProfileData both call ChooseDevice, which caches the storage device in
 * sDevice, and then write or read savegame.xml inside the container "AF" using the same fixed
 * attribute order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace DalneTix
{
    /// <summary>
    /// Has no instance state; the device field and the LoadFile flag are shared by every caller.
    /// </summary>
    static class ManageXMLdata
    {
        /// <summary>
        /// Storage device the player chose. ChooseDevice reuses it while it stays connected and
        /// sets it to null before showing the selector again.
        /// </summary>
        static StorageDevice sDevice;
        /// <summary>
        /// Set to false at the end of LoadProfileData once a device was found; nothing in this
        /// class sets it to true.
        /// </summary>
        public static bool LoadFile = false;

        /// <summary>
        /// Load all level datas from an XML file
        /// </summary>
        /// <param name="levelName">Name of the file
        /// (Must be in _LevelData folder)</param>
        public static void LoadLevelData(string levelName)
        {
            // Every shared collection is emptied first, so loading a second level does not append
            // to the previous level's data.
            BackgroundProcess.Tiles.Clear();
            BackgroundProcess.AllFlow.Clear();
            Level.Physics.Clear();
            Level.DrawImageOrder.Clear();
            Level.GameElements.Clear();
            Level.BornPHelpers.Clear();
            Level.Paths.Clear();
            Trigger.Triggers.Clear();

            // The most recently read PhysicObject and Trigger. Point, Instance, Condition,
            // StartInst and TrigBornP elements attach to whichever is current. If one of these
            // appears before its parent, the null value makes the access throw.
            Physic phAux = null;
            Trigger tgAux = null;
            // pathAux collects the Instance positions of the current path object. tileAux collects
            // the tile indices of the current TileLayer across all of its Row elements.
            List<Vector2> pathAux = new List<Vector2>();
            List<int> tileAux = new List<int>();

            string nameAux = "";
            int w, h;
            // ok holds the boolean attribute of the last PhysicObject, and pCount counts
            // PhysicObject elements. Both are read again when that object's end tag arrives, and
            // pCount also drives path renumbering after the loop.
            bool ok = false;
            int pCount = 0;

            // levelName is appended as is, so it must be the full file name inside the _LevelData
            // content folder.
            using (Stream stream = TitleContainer.OpenStream("Content\\_LevelData\\" + levelName))
            {
                XmlReader reader = XmlReader.Create(stream);
                //Read The File
                while (reader.Read())
                {
                    // Only start and end tags are handled; text, whitespace and comment nodes fall
                    // through the switch untouched.
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Every case below reads attributes with MoveToNextAttribute in
                            // document order, never by name. Each element's attributes must
                            // therefore appear in exactly the order read here, and int.Parse or
                            // bool.Parse throws on a malformed value.
                            switch (reader.Name)
                            {
                                #region Tiles Assembly XMLNode
                                // Level dimensions come from the first two attributes, width then
                                // height.
                                case "LevelSize":
                                    reader.MoveToNextAttribute();
                                    Config.Level_Width = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    Config.Level_Height = int.Parse(reader.Value);
                                    break;
                                case "TileRes":
                                    reader.MoveToNextAttribute();
                                    Config.Tile_ResX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    Config.Tile_ResY = int.Parse(reader.Value);
                                    break;
                                case "TileNum":
                                    reader.MoveToNextAttribute();
                                    // The first attribute sets Tile_NumY and the second sets
                                    // Tile_NumX. Row below reads Tile_NumX values.
                                    Config.Tile_NumY = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    Config.Tile_NumX = int.Parse(reader.Value);
                                    break;
                                // A Tile entry registers one image. The first attribute is a file
                                // name whose last four characters, the extension, are cut off, and
                                // the second is a visibility number.
                                case "Tile":
                                    reader.MoveToNextAttribute();
                                    // A name shorter than four characters makes Substring throw
                                    // here.
                                    string name = reader.Value.Substring(0, reader.Value.Length - 4);
                                    reader.MoveToNextAttribute();
                                    int vis = int.Parse(reader.Value);
                                    Animation2D tile = null;
                                    // Only tiles with a visibility above zero get an Animation2D
                                    // and count toward Level.PicsAll. Invisible ones still add a
                                    // null slot, so each Tile element keeps its file position in
                                    // BackgroundProcess.Tiles.
                                    if (vis > 0)
                                    {
                                        tile = new Animation2D(name, 1, 1, 1);
                                        Level.PicsAll++;
                                    }
                                    BackgroundProcess.Tiles.Add(tile);
                                    break;
                                // Starting a layer clears the shared index buffer. The end tag
                                // handler below hands the filled buffer to
                                // BackgroundProcess.Alayer.
                                case "TileLayer":
                                    tileAux.Clear();
                                    break;
                                // Rows keep appending to tileAux, so a layer becomes one flat list
                                // in row order. For example, with Tile_NumX 20, the value at row
                                // 2, column 5 sits at index 2*20+5 = 45.
                                case "Row":
                                    // Each Row holds exactly Tile_NumX values as attributes.
                                    for (int i = 0; i < Config.Tile_NumX; i++)
                                    {
                                        reader.MoveToNextAttribute();
                                        tileAux.Add(int.Parse(reader.Value));
                                    }
                                    break;
                                #endregion
                                // FlowTile attributes are read in this order: name, x, y, from
                                // index, to index, start value, speed X, speed Y, fade from and
                                // fade to.
                                case "FlowTile":
                                    reader.MoveToNextAttribute();
                                    string nome = reader.Value;
                                    reader.MoveToNextAttribute();
                                    int xx = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int yy = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int fromIndex = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int toIndex = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int startT = int.Parse(reader.Value);
                                    FlowTile flw = new FlowTile(xx, yy, fromIndex, toIndex, startT);
                                    flw.Name = nome;
                                    // The extension is cut only from a non-empty name, because
                                    // Substring with length minus four would throw on an empty
                                    // string.
                                    if (nome != "")
                                        flw.Name = nome.Substring(0, nome.Length - 4);
                                    reader.MoveToNextAttribute();
                                    flw.SpeedX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    flw.SpeedY = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    flw.FromFade = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    flw.ToFade = int.Parse(reader.Value);
                                    // Each speed is divided by 60 to give the per-step increment.
                                    // For example, SpeedX 90 gives incX 1.5, and a negative speed
                                    // gives a negative increment.
                                    flw.incX = flw.SpeedX / 60f;
                                    flw.incY = flw.SpeedY / 60f;
                                    BackgroundProcess.AllFlow.Add(flw);

                                    break;
                                #region Physic Assembly XMLNode
                                // Each PhysicObject starts a new physics body or path. pCount is
                                // raised first, so it equals this object's 1-based position among
                                // PhysicObject elements.
                                case "PhysicObject":
                                    phAux = null;
                                    pCount++;
                                    reader.MoveToNextAttribute();
                                    nameAux = reader.Value;
                                    reader.MoveToNextAttribute();
                                    w = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    h = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int nI = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    // ok stays in the outer variable because the end tag handler
                                    // needs it to decide whether this object's instances form a
                                    // WalkPath.
                                    ok = bool.Parse(reader.Value);

                                    //Read Png Level Physics
                                    if (nameAux.Substring(nameAux.Length - 4, 4) == ".png")
                                        Level.PicsAll++;

                                    phAux = new Physic(nameAux, w, h,nI, ok);
                                    // Objects that the Physic constructor marks as paths stay out
                                    // of Level.Physics; their Instance positions go into pathAux
                                    // instead.
                                    if(!phAux.IsPath)
                                        Level.Physics.Add(phAux);
                                    // Points is cleared right after construction, so it holds only
                                    // the Point elements that follow in the file. pathAux is
                                    // cleared for the same reason.
                                    phAux.Points.Clear();
                                    pathAux.Clear();
                                    break;
                                // Point adds one integer vertex to the current physics object.
                                case "Point":
                                    reader.MoveToNextAttribute();
                                    int pX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int pY = int.Parse(reader.Value);
                                    phAux.Points.Add(new Vector2(pX, pY));
                                    break;
                                // All eight attributes are parsed in every case. For a path
                                // object, only the X and Y position is kept in pathAux and the
                                // case ends early.
                                case "Instance":
                                    reader.MoveToNextAttribute();
                                    int PhX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int PhY = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int PhExtW = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int PhExtH = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int PhDist = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    bool hX = bool.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    bool hY = bool.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    bool canSpin = bool.Parse(reader.Value);
                                    if (phAux.IsPath)
                                    {
                                        pathAux.Add(new Vector2(PhX, PhY));
                                        break;
                                    }
                                    // PhInstance takes its arguments in a different order from the
                                    // file: the flips and spin come before the extension sizes and
                                    // the distance.
                                    phAux.Instances.Add(new PhInstance(PhX, PhY, hX, hY, canSpin, PhExtW, PhExtH, PhDist));
                                    break;
                                // Img records an X, Y pair in Level.DrawImageOrder, which keeps
                                // the order of the file.
                                case "Img":
                                    reader.MoveToNextAttribute();
                                    int IpX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int IpY = int.Parse(reader.Value);
                                    Level.DrawImageOrder.Add(new Point(IpX, IpY));
                                    break;
                                #endregion
                                #region Element Assembly XMLNode
                                // The element is built with zeros, and then every field is
                                // overwritten from eight attributes in this order: type, X, Y,
                                // path index, instance index, start in path, walk state and key
                                // moment.
                                case "Element":
                                    GElement tmpEl = new GElement(0, 0, 0, 0, 0, false, 0, 0);
                                    reader.MoveToNextAttribute();
                                    tmpEl.Type = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpEl.PosX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpEl.PosY = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    // This is still the file's path number. The renumbering pass
                                    // after the loop maps it to a position in Level.Paths.
                                    tmpEl.IndexPath = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpEl.IndexInst = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpEl.StartInPath = bool.Parse(reader.Value);

                                    reader.MoveToNextAttribute();
                                    tmpEl.WalkState = int.Parse(reader.Value);

                                    reader.MoveToNextAttribute();
                                    tmpEl.KeyMoment = int.Parse(reader.Value);

                                    Level.GameElements.Add(tmpEl);
                                    break;
                                // A BornPoint reads nine attributes in this order: type, key
                                // moment, position, first position, maximum troopers, alive
                                // troopers and interval.
                                case "BornPoint":
                                    BornPHelper tmpBorn = new BornPHelper(0, 0, 0);
                                    reader.MoveToNextAttribute();
                                    tmpBorn.Type = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpBorn.KeyMoment = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpBorn.PosX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpBorn.PosY = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpBorn.FirstX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpBorn.FirstY = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpBorn.MaxTrooper = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpBorn.AliveTrooper = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    tmpBorn.OutInterval = int.Parse(reader.Value);

                                    Level.BornPHelpers.Add(tmpBorn);
                                    break;
                                // BPath belongs to the most recently added BornPoint; with no
                                // BornPoint yet, actID is -1 and the indexing throws. It appends
                                // to the LocalPaths and LocalIndex lists together, so both keep
                                // equal length.
                                case "BPath":
                                    int actID = Level.BornPHelpers.Count - 1;

                                    reader.MoveToNextAttribute();
                                    Level.BornPHelpers[actID].LocalPaths.Add(int.Parse(reader.Value));
                                    reader.MoveToNextAttribute();
                                    Level.BornPHelpers[actID].LocalIndex.Add(int.Parse(reader.Value));

                                    break;
                                #endregion
                                #region Triggers Assembly XMLNode
                                // A Triggers container clears the list again, so any Trigger read
                                // before it in the same file is dropped.
                                case "Triggers":
                                    Trigger.Triggers.Clear();
                                    break;
                                case "Trigger":
                                    reader.MoveToNextAttribute();
                                    int tType = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    // Trigger positions are parsed as integers and widened to
                                    // float for the Vector2.
                                    float tX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    float tY = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int tExW = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int tExH = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int tFrameD = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int tWaitD = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int tSwitchD = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    // The last attribute is kept as raw text without parsing.
                                    string tOut = reader.Value;

                                    tgAux = new Trigger(new Vector2(tX, tY), tType, tExW, tExH, tFrameD, tWaitD, tSwitchD);
                                    tgAux.OutText = tOut;
                                    Trigger.Triggers.Add(tgAux);
                                    break;
                                // Condition, StartInst and TrigBornP all attach to tgAux, the last
                                // Trigger read.
                                case "Condition":
                                    reader.MoveToNextAttribute();
                                    tgAux.CondHelper.Add(int.Parse(reader.Value));
                                    break;
                                case "StartInst":
                                    reader.MoveToNextAttribute();
                                    int iaX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int iaY = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int isX = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int isY = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int moveType = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int moveValue = int.Parse(reader.Value);
                                    reader.MoveToNextAttribute();
                                    int moveSpeed = int.Parse(reader.Value);

                                    // Each StartInst adds one entry to each of three lists.
                                    // StartPhysics gets null, so its count stays equal to
                                    // InstHelper and StartControlls.
                                    tgAux.InstHelper.Add(new Point(iaX, iaY));
                                    tgAux.StartPhysics.Add(null);
                                    // moveType is cast straight to AnimPlayMode; the cast does not
                                    // check that the number names a defined member.
                                    tgAux.StartControlls.Add(new AnimPlayCtrl(isX, isY, moveSpeed, (AnimPlayMode)moveType, moveValue));
                                    break;
                                case "TrigBornP":
                                    reader.MoveToNextAttribute();
                                    tgAux.BornPHelper.Add(int.Parse(reader.Value));
                                    break;
                                #endregion
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // Closing a TileLayer publishes the buffer; Alayer and tileAux then
                            // refer to the same list object.
                            if (reader.Name == "TileLayer")
                                BackgroundProcess.Alayer = tileAux;

                            // A WalkPath is created only when the closing PhysicObject had its
                            // boolean set and collected at least one Instance position. It
                            // receives the running count pCount, the instance positions and the
                            // object's Points.
                            if (reader.Name == "PhysicObject" && ok && pathAux.Count > 0)
                                Level.Paths.Add(new WalkPath(pCount, pathAux, phAux.Points));
                            break;
                    }
                }
            }
            // Flow tiles are initialised only after the whole file has been read and AllFlow is
            // complete.
            BackgroundProcess.InitFlowTiles();
            //Reverse Paths
            for (int i = 0; i < Level.Paths.Count; i++)
            {
                // Each path's stored number becomes a count from the end. For example, with pCount
                // 6, a value of 2 becomes 4.
                Level.Paths[i].OldIndex = pCount - Level.Paths[i].OldIndex;
                Level.Paths[i].Instances.Reverse();
            }
            // After the list is reversed, the last path read sits at index 0. The loops below
            // replace every element and born point path number that matches an OldIndex with that
            // path's new list position. Numbers matching no OldIndex keep their value.
            Level.Paths.Reverse();

            //Reverse 'Element' Paths
            for (int i = 0; i < Level.GameElements.Count; i++)
                for (int p = 0; p < Level.Paths.Count; p++)
                    if (Level.GameElements[i].IndexPath == Level.Paths[p].OldIndex)
                        Level.GameElements[i].IndexPath = p;

            //Reverse BornP Paths
            for (int i = 0; i < Level.BornPHelpers.Count; i++)
                if (Level.BornPHelpers[i].LocalPaths.Count > 0)
                    for (int j = 0; j < Level.BornPHelpers[i].LocalPaths.Count; j++)
                        for (int p = 0; p < Level.Paths.Count; p++)
                            if (Level.BornPHelpers[i].LocalPaths[j] == Level.Paths[p].OldIndex)
                                Level.BornPHelpers[i].LocalPaths[j] = p;
        }

        #region Manage Storage

        /// <summary>
        /// Check if we have a Storage Device
        /// </summary>
        /// <returns>True if we have it</returns>
        static bool ChooseDevice(Game1 currGame)
        {
            // Finds the signed-in gamer on the controlling player's index; if several match, the
            // last one wins. With no match the method returns false, so no storage is touched.
            Game1.PlayGamer = null;
            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                if (Gamer.SignedInGamers[i].PlayerIndex == Game1.ControllingPlayer)
                    Game1.PlayGamer = Gamer.SignedInGamers[i];

            if (Game1.PlayGamer != null)
            {
                // A device from an earlier call that is still connected is reused without asking
                // the player again.
                if (sDevice != null && sDevice.IsConnected)
                    return true;
                else
                {
                    sDevice = null;
                    // Shows the device selector and loops on currGame.Tick() until it completes,
                    // so frames keep running while the call waits.
                    IAsyncResult result = StorageDevice.BeginShowSelector(
                        Game1.ControllingPlayer, null, null);
                    while (!result.IsCompleted)
                        currGame.Tick();
                    // Returns true once the selector finishes even if sDevice ends up null, which
                    // is why both callers check sDevice again.
                    sDevice = StorageDevice.EndShowSelector(result);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Save player profile information
        /// </summary>
        public static void SaveProfileData(Game1 currGame)
        {
            // Nothing is saved when no signed-in gamer holds the controlling player's index.
            if (!ChooseDevice(currGame))
                return;
            if (sDevice != null && sDevice.IsConnected)
            {
                // The container is opened synchronously by blocking on the wait handle. The device
                // is checked again afterwards, because the connection is tested only before the
                // wait.
                IAsyncResult result = sDevice.BeginOpenContainer("AF", null, null);
                result.AsyncWaitHandle.WaitOne();
                if (sDevice != null && sDevice.IsConnected)
                {
                    StorageContainer container = sDevice.EndOpenContainer(result);
                    result.AsyncWaitHandle.Close();
                    string filename = "savegame.xml";

                    // Any existing save is deleted so that CreateFile starts from an empty file.
                    if (container.FileExists(filename))
                        container.DeleteFile(filename);

                    using (Stream stream = container.CreateFile(filename))
                    {
                        // The layout is a GameSave root with BestPoints, BestRanks, BestDiffs and
                        // Options children. The whitespace writes only add line breaks and
                        // indentation.
                        XmlWriter xw = XmlWriter.Create(stream);

                        xw.WriteStartDocument();
                        xw.WriteWhitespace("\n\n");
                        xw.WriteStartElement("GameSave");
                        xw.WriteWhitespace("\n  ");

                        // Six entries are written per array, so each Profile array needs at least
                        // six elements. LoadProfileData reads these attributes back by position,
                        // so the lvl1 to lvl6 order and the Options order must match its reads.
                        xw.WriteStartElement("BestPoints");
                        xw.WriteAttributeString("lvl1", Profile.BestPoints[0].ToString());
                        xw.WriteAttributeString("lvl2", Profile.BestPoints[1].ToString());
                        xw.WriteAttributeString("lvl3", Profile.BestPoints[2].ToString());
                        xw.WriteAttributeString("lvl4", Profile.BestPoints[3].ToString());
                        xw.WriteAttributeString("lvl5", Profile.BestPoints[4].ToString());
                        xw.WriteAttributeString("lvl6", Profile.BestPoints[5].ToString());
                        xw.WriteEndElement();
                        xw.WriteWhitespace("\n  ");

                        xw.WriteStartElement("BestRanks");
                        xw.WriteAttributeString("lvl1", Profile.BestRanks[0].ToString());
                        xw.WriteAttributeString("lvl2", Profile.BestRanks[1].ToString());
                        xw.WriteAttributeString("lvl3", Profile.BestRanks[2].ToString());
                        xw.WriteAttributeString("lvl4", Profile.BestRanks[3].ToString());
                        xw.WriteAttributeString("lvl5", Profile.BestRanks[4].ToString());
                        xw.WriteAttributeString("lvl6", Profile.BestRanks[5].ToString());
                        xw.WriteEndElement();
                        xw.WriteWhitespace("\n  ");

                        xw.WriteStartElement("BestDiffs");
                        xw.WriteAttributeString("lvl1", Profile.BestDiff[0].ToString());
                        xw.WriteAttributeString("lvl2", Profile.BestDiff[1].ToString());
                        xw.WriteAttributeString("lvl3", Profile.BestDiff[2].ToString());
                        xw.WriteAttributeString("lvl4", Profile.BestDiff[3].ToString());
                        xw.WriteAttributeString("lvl5", Profile.BestDiff[4].ToString());
                        xw.WriteAttributeString("lvl6", Profile.BestDiff[5].ToString());
                        xw.WriteEndElement();
                        xw.WriteWhitespace("\n  ");

                        xw.WriteStartElement("Options");
                        // Volumes are written with ToString and read back with float.Parse, and
                        // both use the current culture.
                        xw.WriteAttributeString("diff", ScreenOptions.Difficulty.ToString());
                        xw.WriteAttributeString("volfx", GameSounds.VolSfx.ToString());
                        xw.WriteAttributeString("volsnd", GameSounds.VolSound.ToString());
                        xw.WriteAttributeString("safex", Config.SafeAreaX.ToString());
                        xw.WriteAttributeString("safey", Config.SafeAreaY.ToString());
                        xw.WriteEndElement();
                        xw.WriteWhitespace("\n");

                        xw.WriteEndElement();

                        // Close flushes the XML before the stream and the container are disposed.
                        xw.Close();
                    }
                    container.Dispose();
                }
            }
        }
        /// <summary>
        /// Load player profile information
        /// </summary>
        public static void LoadProfileData(Game1 currGame)
        {
            // Returns without touching LoadFile when no signed-in gamer holds the controlling
            // player's index.
            if (!ChooseDevice(currGame))
                return;
            if (sDevice != null && sDevice.IsConnected)
            {
                IAsyncResult result = sDevice.BeginOpenContainer("AF", null, null);
                result.AsyncWaitHandle.WaitOne();
                if (sDevice != null && sDevice.IsConnected)
                {
                    StorageContainer container = sDevice.EndOpenContainer(result);
                    result.AsyncWaitHandle.Close();
                    string filename = "savegame.xml";

                    // If no save exists, Profile, the volumes and the options keep their current
                    // values.
                    if (container.FileExists(filename))
                    {
                        using (Stream stream = container.OpenFile(filename, FileMode.Open))
                        {
                            XmlReader xr = XmlReader.Create(stream);

                            while (xr.Read())
                            {
                                // Child elements are matched by name, but within each element the
                                // attributes are taken strictly by position.
                                if (xr.NodeType == XmlNodeType.Element)
                                {
                                    switch (xr.Name)
                                    {
                                        case "BestPoints":
                                            xr.MoveToNextAttribute();
                                            Profile.BestPoints[0] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestPoints[1] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestPoints[2] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestPoints[3] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestPoints[4] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestPoints[5] = int.Parse(xr.Value);
                                            break;
                                        case "BestRanks":
                                            xr.MoveToNextAttribute();
                                            Profile.BestRanks[0] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestRanks[1] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestRanks[2] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestRanks[3] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestRanks[4] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestRanks[5] = int.Parse(xr.Value);
                                            break;
                                        case "BestDiffs":
                                            xr.MoveToNextAttribute();
                                            Profile.BestDiff[0] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestDiff[1] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestDiff[2] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestDiff[3] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestDiff[4] = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Profile.BestDiff[5] = int.Parse(xr.Value);
                                            break;
                                        case "Options":
                                            xr.MoveToNextAttribute();
                                            ScreenOptions.Difficulty = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            GameSounds.VolSfx = float.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            GameSounds.VolSound = float.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Config.SafeAreaX = int.Parse(xr.Value);
                                            xr.MoveToNextAttribute();
                                            Config.SafeAreaY = int.Parse(xr.Value);
                                            break;
                                    }
                                }
                            }

                            // Safe area values outside 0 to 99 fall back to 10. For example, a
                            // stored SafeAreaX of 120 becomes 10.
                            if (Config.SafeAreaX < 0 || Config.SafeAreaX > 99)
                                Config.SafeAreaX = 10;
                            if (Config.SafeAreaY < 0 || Config.SafeAreaY > 99)
                                Config.SafeAreaY = 10;
                        }
                    }
                    container.Dispose();
                }

                // In trial mode, slots 1 to 4 are reset to points 0, rank 10 and difficulty -1
                // after any load; slots 0 and 5 keep the loaded values. This runs even when no
                // save file existed.
                if (ScreenLevel.IsTrialMode)
                    for (int i = 1; i < 5; i++)
                    {
                        Profile.BestPoints[i] = 0;
                        Profile.BestRanks[i] = 10;
                        Profile.BestDiff[i] = -1;
                    }

            }
            // Reached once a device was chosen, whether or not a save file existed or was read.
            LoadFile = false;
        }

        #endregion
    }
}
