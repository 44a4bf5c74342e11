/*
 * Runs the screen shown while the party visits a town or shop, as an app state driven by a small
 * state machine kept in IsDoing. Each frame, Update hands input to controls, which either runs the
 * item-list browser used for buying and selling or feeds Select and Cancel to the open Menu and
 * script. Every Menu is built with callback, which switches first on IsDoing and then on the
 * chosen option string, so a menu's options must match the cases for the state it was opened in.
 * Service methods for the tavern, clinic, university, chief, ferry and spaceship each set IsDoing,
 * queue text in Readout and open the next menu. They then usually return to the root menu, or to
 * the area map through leave.
 */
using System;
using System.Collections.Generic;
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;
using CalveVan.Audio;
using CalveVan.Characters;
using CalveVan.Emulation;
using CalveVan.Extras;
using CalveVan.Items;
using CalveVan.Menus;
using CalveVan.Scripting;

namespace CalveVan.Maps
{
	/// <summary>
	/// Each handler sets IsDoing before opening its menu, because the later callback decides what
	/// an option means from IsDoing. The screen is redrawn from scratch by draw whenever the state
	/// changes.
	/// </summary>
	public class VisitLocation : AppState
	{
        /// <summary>
        /// Backing field for IsDoing. Its starting value is the enum default, AtClinic, until the
        /// constructor sets Entering.
        /// </summary>
        private Action doing;

        /// <summary>
        /// The location being visited. Its flags and delegates decide which root-menu options exist
        /// and which hooks run on entering, leaving, searching or meeting the chief.
        /// </summary>
        public Location Location;
        public Readout Readout;

        /// <summary>
        /// Assigning IsDoing always copies the old value into WasDoing, even when the new value is
        /// the same. GoShopping and enterUniversity read WasDoing to choose their opening text.
        /// </summary>
        public Action IsDoing { get { return this.doing; } set { this.WasDoing = this.doing; this.doing = value; } }
        public Action WasDoing { get; private set; }

        /// <summary>
        /// The one live menu. makeMenu disposes it before building a new one, and the shop's
        /// Buy/Sell confirmation also stores its menu here, so shopControls tests IsDisposed to
        /// know whether a confirmation is showing.
        /// </summary>
        private Menu menu;
        /// <summary>
        /// When true, the shop description box shows the item's formatted stats instead of its
        /// description. The Mode button toggles it, and GoShopping resets it.
        /// </summary>
        private bool viewingStats;
        /// <summary>
        /// topItem is the index shown in the first of the seven visible shop rows, and selectedItem
        /// is the cursor's absolute index into the shop stock or the inventory.
        /// </summary>
        private int topItem, selectedItem;

        /// <summary>
        /// Ferry fare and target, stored by GoToFerry and read by rideFerry once the player answers
        /// Yes. ferryDestination holds the sector first and the tile second.
        /// </summary>
        private int ferryCost;
        private CoordInt[] ferryDestination;
        /// <summary>
        /// When not null, rideFerry runs this instead of warping to ferryDestination.
        /// </summary>
        private System.Action ferryScript;

        /// <summary>
        /// Every value is a case in callback or controls. The Learning stat states also choose
        /// which stat column draw shows.
        /// </summary>
        public enum Action
        {
            AtClinic,
            AtTavern,
            Buying,
            Deciding,
            Entering,
            Equipping,
            Ferry,
            Learning,
            LearningHP,
            LearningSTR,
            LearningRES,
            LearningAGL,
            Leaving,
            Nothing,
            Selling,
            Shopping,
            Spaceship,
            WithChief
        }

        /// <summary>
        /// Only stores the location and prepares the readout. Nothing is drawn or queued until
        /// Enter.
        /// </summary>
        public VisitLocation(Location visit)
            : base()
        {
            this.Location = visit;
            // Entering is the state in which a Select press opens the root menu; see controls.
            this.IsDoing = Action.Entering;

            this.Readout = new Readout(18);
            this.Readout.Indent = 1;
        }
        /// <summary>
        /// Chooses one of three openings. A location that is only a shop trades in loot and goes
        /// straight to the shop menu. A location with an Enter hook gets state Nothing, so the hook
        /// drives the visit. Any other location queues its welcome text and waits in Entering for
        /// Select.
        /// </summary>
        public void Enter()
        {
            // Set is called before anything is queued or drawn for the visit.
            this.Set();
            if (this.Location.IsJustShop)
            {
                tradeInLoot();
                this.GoShopping();
            }
            else if (this.Location.Enter != null)
            {
                // Nothing matches no case in controls. The Enter hook's script then owns Select
                // until it opens a menu itself, for example through OpenRootMenu.
                this.IsDoing = Action.Nothing;
                this.Location.Enter();
            }
            else
                this.Readout.Queue(this.Location.Welcome.Replace("$HERO$", Character.Hero.Name));
        }
        /// <summary>
        /// Prepares the screen when the state starts. It draws the background and location windows,
        /// opens the readout, and starts the location's track only if it is not already playing. It
        /// also stops both encounter sounds and clears every sprite left by the map.
        /// </summary>
        protected override void Setup()
        {
            base.Setup();

            this.draw();
            this.Readout.Open();
            Game.AreaMap.RewindMusic();
            if (Music.TrackPlaying != this.Location.Music)
                Music.Play(this.Location.Music);

            Sound.Stop(Sound.Encounter);
            Sound.Stop(Sound.UrgentEncounter);

            Emulator.ClearAllSprites();
        }
        /// <summary>
        /// Stops the music on close only when TrackMostRecentlyPlayed is 255.
        /// </summary>
        protected override void Close()
        {
            base.Close();

            if (Music.TrackMostRecentlyPlayed == 255)
                Music.Stop();
        }
        /// <summary>
        /// While Leaving, the state keeps drawing and updating the readout until it has finished
        /// closing, then returns to the area map. In every other state it runs the input handler
        /// and updates the readout.
        /// </summary>
        public override void Update(Single seconds)
        {
            base.Update(seconds);
            this.CheckMusic();

            if (this.IsDoing == Action.Leaving)
            {
                if (this.Readout.IsOpen)
                {
                    this.draw();
                    this.Readout.Update();
                }
                else
                {
                    // Stops the music on the way out unless the last track was 12 or 13, or the
                    // world tile's own track is already playing. In either of those cases it keeps
                    // playing into the map.
                    if (Music.TrackMostRecentlyPlayed != 12 && Music.TrackMostRecentlyPlayed != 13 && Map.World[Party.Map.X, Party.Map.Y].Music != Music.TrackPlaying)
                        Music.Stop();
                    Game.AreaMap.RewindMusic();
                    // Switching to the area map state ends this visit. Nothing after it in this
                    // frame touches the visit's screen.
                    Game.AreaMap.Set();
                }
            }
            else
            {
                if (this.IsDoing == Action.Buying || this.IsDoing == Action.Selling)
                {
                    // While a Buy/Sell confirmation readout is closing, the screen is redrawn so
                    // the shop windows reappear under it.
                    if (this.Readout.IsClosing)
                        this.draw();
                }

                this.controls();

                // A callback can switch to another app state during controls, for example Equip
                // opening the status menu or a ferry warp. The readout is only advanced while this
                // state is still current.
                if (this == AppState.Current)
                    this.Readout.Update();
            }
        }

        /// <summary>
        /// Restarts the location's track when music is enabled, the last track was not 255, and
        /// nothing is playing. Update calls it every frame, so a track that ended starts again.
        /// </summary>
        public void CheckMusic()
        {
            if (Music.IsEnabled && Music.TrackMostRecentlyPlayed != 255 && !Music.IsPlaying)
                Music.Play(this.Location.Music);
        }

        /// <summary>
        /// Routes input. Buying and Selling use the item-list browser in shopControls. Every other
        /// state uses Select and Cancel rules here, then lets the current menu process the frame.
        /// </summary>
        private void controls()
        {
            if (this.IsDoing == Action.Buying || this.IsDoing == Action.Selling)
            {
                this.shopControls();
            }
            else
            {
                if (Controls.PressedSelect)
                {
                    // During a script, the first Select completes the scrolling text and a later
                    // Select advances the script, so one press never skips a line unread.
                    if (Script.IsRunning)
                    {
                        if (!this.Readout.IsFinishedScrolling)
                            this.Readout.FinishScrolling();
                        else
                            Script.Next();
                        return;
                    }
                    else switch (this.IsDoing)
                    {
                        case Action.Buying:
                            // Don't visit any other script-related code because the player is dicking around in the shop.
                            
                            return;
                        // Select in Entering opens the root menu. It is the only state where
                        // Select does anything outside a script and a menu.
                        case Action.Entering:
                            this.OpenRootMenu();
                            return;
                    }
                }
                else if (Controls.PressedCancel)
                {
                    // Cancel is ignored while a script runs. Otherwise it disposes the menu and
                    // sends the same option a player would pick by hand: Leave for the service
                    // menus, Cancel for the character choice in the university. Returning early
                    // keeps the disposed menu from being updated this frame.
                    if (!Script.IsRunning)
                    {
                        switch (this.IsDoing)
                        {
                            case Action.AtClinic:
                            case Action.AtTavern:
                            case Action.Deciding:
                            case Action.Ferry:
                            case Action.Learning:
                            case Action.Shopping:
                            case Action.Spaceship:
                            case Action.WithChief:
                                this.menu.Dispose();
                                this.callback("Leave");
                                return;
                            case Action.LearningHP:
                            case Action.LearningSTR:
                            case Action.LearningRES:
                            case Action.LearningAGL:
                                this.menu.Dispose();
                                this.callback("Cancel");
                                return;
                        }
                    }
                }

                // The null check covers states such as Entering and Nothing before any menu has
                // been built.
                if (this.menu != null)
                    this.menu.Update();
            }
        }
        /// <summary>
        /// Receives the option strings that menus are built with and acts on them according to
        /// IsDoing. Unknown options in a state are ignored. Most branches end by opening another
        /// menu, which also changes IsDoing for the next choice.
        /// </summary>
        private void callback(String option)
        {
            switch (this.IsDoing)
            {
                case Action.AtClinic:
                    switch (option)
                    {
                        case "Revive": Sound.Play(Sound.Heal); this.useClinic(); break;
                        // Leaving the clinic, tavern or shop queues a farewell and rebuilds the
                        // root menu without running OpenRootMenu. The safe-point update and loot
                        // trade-in happen only on the routes that call OpenRootMenu.
                        case "Leave": Sound.Play(Sound.Cancel); Readout.LogBreak(); Readout.Queue(Program.Strings.Get("ClinicLeave", "Visit")); this.makeRootMenu(); break;
                    }
                    break;
                case Action.AtTavern:
                    switch (option)
                    {
                        case "Stay": this.stayAtTavern(); break;
                        case "Leave": Sound.Play(Sound.Cancel); Readout.LogBreak(); Readout.Queue(Program.Strings.Get("TavernLeave", "Visit")); this.makeRootMenu(); break;
                    }
                    break;
                case Action.Deciding:
                    switch (option)
                    {
                        // News, Chief and Search dispose the root menu and redraw before calling
                        // the location's delegate. The delegate is then free to run its own script
                        // and reopen a menu later.
                        case "News": this.menu.Dispose(); Sound.Play(); this.draw(); this.Location.GetNews(); break;
                        case "Chief":
                        case "ChiefVisited": this.menu.Dispose(); Sound.Play(); this.draw(); this.meetChief(); break;
                        case "Search": this.menu.Dispose(); Sound.Play(); this.draw(); this.Location.Search(); break;
                        case "Shop": Sound.Play(); this.GoShopping(); break;
                        case "Tavern": Sound.Play(); this.enterTavern(); break;
                        case "Clinic": Sound.Play(); this.enterClinic(); break;
                        case "University": Sound.Play(); this.enterUniversity(); break;
                        // No sound is played here. runFerry plays its own accept or invalid sound
                        // depending on whether the ferry can be used.
                        case "Ferry": this.menu.Dispose(); this.draw(); this.runFerry(); break;
                        case "Spaceship": Sound.Play(); this.makeSpaceShipMenu(); break;
                        case "Leave":
                            this.leave();
                            break;
                    }
                    break;
                case Action.Learning:
                    switch (option)
                    {
                        case "RaiseHP": Sound.Play(); this.raiseHP(); break;
                        case "RaiseSTR": Sound.Play(); this.raiseSTR(); break;
                        // The RaiseCON option leads to raiseRES and the LearningRES state, which
                        // raises CON.
                        case "RaiseCON": Sound.Play(); this.raiseRES(); break;
                        case "RaiseAGL": Sound.Play(); this.raiseAGL(); break;
                        case "Leave": this.dropOut(); break;
                    }
                    break;
                case Action.LearningHP:
                case Action.LearningSTR:
                case Action.LearningRES:
                case Action.LearningAGL:
                    switch (option)
                    {
                        // Rival and Boyfriend are handled here too, though makeMenuForRaiseStat
                        // only offers Hero, Girl and Ally.
                        case "Hero": this.confirmRaise(Character.Hero); break;
                        case "Girl": this.confirmRaise(Character.Girl); break;
                        case "Ally": this.confirmRaise(Character.Ally); break;
                        case "Rival": this.confirmRaise(Character.Rival); break;
                        case "Boyfriend": this.confirmRaise(Character.Boyfriend); break;
                        case "Cancel": this.cancelRaise(); break;
                    }
                    break;
                case Action.Shopping:
                    switch (option)
                    {
                        case "Buy": Sound.Play(); this.lookAtWhatToBuy(); break;
                        case "Sell": Sound.Play(); this.lookAtWhatToSell(); break;
                        case "Equip":
                            Sound.Play();
                            // Equipping is set before handing off to the status menu. When the
                            // player comes back, GoShopping sees WasDoing == Equipping and queues
                            // the ShopEquip line.
                            IsDoing = Action.Equipping;
                            Game.StatusMenu.EquipFromShop(this);
                            break;
                        case "Leave":
                            Sound.Play(Sound.Cancel);
                            // A location that is only a shop has no root menu, so leaving the shop
                            // leaves the location.
                            if (this.Location.IsJustShop)
                                this.leave();
                            else
                            {
                                Readout.LogBreak();
                                Readout.Queue(Game.String("ShopLeave", "Visit"));
                                this.makeRootMenu();
                            }
                            break;
                    }
                    break;
                case Action.Buying:
                    switch (option)
                    {
                        case "Buy": this.buySelected(); break;
                        // Cancelling a Buy/Sell confirmation stays in the browsing state. Only the
                        // small menu is disposed and the readout cleared, and the list reappears
                        // on redraw.
                        case "Cancel": Sound.Play(Sound.Cancel); this.menu.Dispose(); this.Readout.Clear(); this.draw(); break;
                    }
                    break;
                case Action.Selling:
                    switch (option)
                    {
                        case "Sell": this.sellSelected(); break;
                        case "Cancel": Sound.Play(Sound.Cancel); this.menu.Dispose(); this.Readout.Clear(); this.draw(); break;
                    }
                    break;
                case Action.WithChief:
                    // Chief answers are ignored while a script runs, so a Select meant for the
                    // dialogue cannot pay the gift twice.
                    if (!Script.IsRunning)
                    {
                        switch (option)
                        {
                            case "Yes":
                                {
                                    // The gift is taken at the price shown. meetChief only offered
                                    // Yes when GiftForChief was no more than Party.Money.
                                    Party.Money -= VisitLocation.GiftForChief;
                                    this.menu.Dispose();
                                    Sound.Play();
                                    this.draw();
                                    if (this.Location.SeeChief != null)
                                        this.Location.SeeChief();
                                }
                                break;
                            case "No":
                            case "Leave":
                                {
                                    Sound.Play(Sound.Cancel);
                                    // OpenRootMenu rebuilds the menu and, through makeMenu,
                                    // disposes this one, which is why no Dispose call appears
                                    // here.
                                    this.OpenRootMenu();
                                }
                                break;
                        }
                    }
                    break;
                case Action.Ferry:
                    switch (option)
                    {
                        case "Yes": Sound.Play(); this.rideFerry(); break;
                        case "No":
                        case "Leave":
                            Sound.Play(Sound.Cancel);
                            this.menu.Dispose();
                            this.OpenRootMenu();
                            break;
                    }
                    break;
                case Action.Spaceship:
                    switch (option)
                    {
                        case "Yes": Sound.Play(); this.liftOff(); break;
                        case "No":
                        case "Leave":
                            Sound.Play(Sound.Cancel);
                            this.menu.Dispose();
                            this.OpenRootMenu();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Lets code outside this class redraw the visit screen. It does nothing when the current
        /// app state is something else.
        /// </summary>
        public static void ForceDraw()
        {
            if(VisitLocation.Current is VisitLocation)
                ((VisitLocation)VisitLocation.Current).draw();
        }
        /// <summary>
        /// Repaints the whole screen from state. The current world tile's scene is drawn as the
        /// backdrop, then either the shop layout (item list, money at top left, and a small window
        /// at column 19) or the normal layout.
        /// </summary>
        private void draw()
        {
            Map.World[Party.Map.X, Party.Map.Y].Display();

            if (this.IsDoing == Action.Buying || this.IsDoing == Action.Selling)
            {
                this.drawItemWindow();

                Emulator.Window(1, 2, 12, 3);
                Emulator.Print(2, 3, Party.Money.ToString().PadLeft(8) + " G");

                Emulator.Window(19, 1, 10, 4);
            }
            else
            {
                // Right-aligns the name window to end at column 31 and the text at column 30. For
                // a six-letter name the window starts at column 23 with width 8, and the text
                // starts at column 24.
                Emulator.Window(31 - this.Location.Name.Length - 2, 2, this.Location.Name.Length + 2, 3);
                Emulator.Print(30 - this.Location.Name.Length, 3, this.Location.Name);

                Emulator.Window(18, 6, 12, 3);
                // Money is padded to eight characters so the " G" stays in the same column as the
                // amount changes.
                Emulator.Print(19, 7, Party.Money.ToString().PadLeft(8) + " G");

                // In the stat-raising states, a column of current values is drawn at rows 9, 11
                // and 13. These line up with the Hero, Girl and Ally rows of the four-option menu
                // that makeMenu places starting at row 9.
                switch (this.IsDoing)
                {
                    case Action.LearningHP:
                        Emulator.Window(17, 8, 5, 7);
                        Emulator.Print(18,  9, Character.Hero.MaxHP.ToString());
                        Emulator.Print(18, 11, Character.Girl.MaxHP.ToString());
                        Emulator.Print(18, 13, Character.Ally.MaxHP.ToString());
                        break;
                    case Action.LearningSTR:
                        Emulator.Window(17, 8, 5, 7);
                        Emulator.Print(18,  9, Character.Hero.STR.ToString());
                        Emulator.Print(18, 11, Character.Girl.STR.ToString());
                        Emulator.Print(18, 13, Character.Ally.STR.ToString());
                        break;
                    case Action.LearningRES:
                        Emulator.Window(17, 8, 5, 7);
                        Emulator.Print(18,  9, Character.Hero.CON.ToString());
                        Emulator.Print(18, 11, Character.Girl.CON.ToString());
                        Emulator.Print(18, 13, Character.Ally.CON.ToString());
                        break;
                    case Action.LearningAGL:
                        Emulator.Window(17, 8, 5, 7);
                        Emulator.Print(18,  9, Character.Hero.SPD.ToString());
                        Emulator.Print(18, 11, Character.Girl.SPD.ToString());
                        Emulator.Print(18, 13, Character.Ally.SPD.ToString());
                        break;
                }
            }
        }
        /// <summary>
        /// Builds a vertical menu above row 18, or row 20 when there are seven or more options,
        /// with two rows per option. For four options the height is 9, the window starts at row 8
        /// and the items at row 9. For seven, the height is 15, the window starts at row 4 and the
        /// items at row 5.
        /// </summary>
        private void makeMenu(params String[] options)
        {
            if (this.menu != null)
                this.menu.Dispose();
            // The screen is redrawn before the new window so leftovers from a taller earlier menu
            // are erased.
            this.draw();

            Int32 height = options.Length * 2 + 1, y = 18;
            if (options.Length >= 7)    y = 20;
            Emulator.Window(3, y - 1 - height, 14, height);
            this.menu = new Menu(4, y - height, this.callback, options);
        }
        /// <summary>
        /// Returns to the top of the visit. At a respawn location, the current sector and tile
        /// become the party's safe point first. Then pending loot is traded in, the menu prompt is
        /// queued and the root menu is built.
        /// </summary>
        public void OpenRootMenu()
        {
            if (this.Location.Respawn)
            {
                Party.SafePointSector = Party.Map;
                Party.SafePointTile = Party.MapPosition;
            }

            this.tradeInLoot();
            this.Readout.LogBreak();
            this.Readout.Queue(Program.Strings.Get("Menu", "Visit").Replace("$HERO$", Character.Hero.Name));
            this.draw();
            this.makeRootMenu();
        }
        /// <summary>
        /// At a trading post, all pending loot is paid out, plus a tenth of it by integer division
        /// when the inventory holds the Loupe. For example, 95 loot pays 95 + 9 = 104.
        /// </summary>
        private void tradeInLoot()
        {
            if (Party.Loot > 0 && this.Location.HasTradingPost)
            {
                Sound.Play(Sound.Receive);
                if (Party.Inventory.Contains(Item.Find("Loupe")))
                    Party.GetMoney(Party.Loot + Party.Loot / 10);
                else
                    Party.GetMoney(Party.Loot);
                this.Readout.LogBreak();
                // The message names Party.Loot, the amount before any Loupe bonus. It is built
                // before Loot is zeroed on the next line.
                this.Readout.Queue(Game.String("TradeIn", "Visit").Replace("$AMOUNT$", Party.Loot.ToString()).Replace("$HERO$", Character.Hero.Name));
                Party.Loot = 0;
            }
        }
        /// <summary>
        /// Collects the options this location supports in a fixed order, with Leave always last,
        /// and sets the state to Deciding so callback reads them as root choices.
        /// </summary>
        private void makeRootMenu()
        {
            this.IsDoing = Action.Deciding;

            List<String> options = new List<String>(12);

            // Spaceship appears only at a location that has one and only once switch "0xCF09" is
            // set.
            if (this.Location.HasSpaceship && Switch.Check("0xCF09"))
                options.Add("Spaceship");
            if (this.Location.SeeChief != null)
            {
                // A set chief switch swaps the option to ChiefVisited. callback treats both
                // options the same way.
                if (!String.IsNullOrEmpty(this.Location.ChiefSwitch) && Switch.Check(this.Location.ChiefSwitch))
                    options.Add("ChiefVisited");
                else
                    options.Add("Chief");
            }
            if (this.Location.Ferry != null)
                options.Add("Ferry");
            if (this.Location.GetNews != null)
                options.Add("News");
            if (this.Location.Search != null)
                options.Add("Search");
            if (this.Location.HasTavern)
                options.Add("Tavern");
            if (this.Location.HasClinic)
                options.Add("Clinic");
            if (this.Location.HasUniversity)
                options.Add("University");

            // Shop is offered whenever the stock list is non-empty, regardless of any flag.
            if (this.Location.Shop.Count > 0)
                options.Add("Shop");

            options.Add("Leave");

            this.makeMenu(options.ToArray());
        }

        /// <summary>
        /// Opens the shop's top menu. WasDoing picks the line: coming back from the item list gives
        /// ShopMore, coming back from equipping gives ShopEquip, and any other route gives the
        /// welcome. On a normal location, the welcome is preceded by an entry line.
        /// </summary>
        public void GoShopping()
        {
            Emulator.ClearAllSprites();
            this.IsDoing = Action.Shopping;
            this.viewingStats = false;
            this.Readout.Open();
            this.Readout.LogBreak();
            if (this.WasDoing == Action.Buying || this.WasDoing == Action.Selling)
                this.Readout.Queue(Game.String("ShopMore", "Visit"));
            else if (this.WasDoing == Action.Equipping)
                this.Readout.Queue(Game.String("ShopEquip", "Visit"));
            else
            {
                if (!this.Location.IsJustShop)
                {
                    this.Readout.Queue(Game.String("ShopEnter", "Visit").Replace("$HERO$", Character.Hero.Name));
                    this.Readout.LogBreak();
                }
                this.Readout.Queue(Game.String("ShopWelcome", "Visit"));
            }
            this.makeMenu("Buy", "Sell", "Equip", "Leave");
        }
        /// <summary>
        /// Switches to browsing the shop stock with the cursor on the first item. The readout is
        /// closed so the list can be drawn in its place.
        /// </summary>
        private void lookAtWhatToBuy()
        {
            this.IsDoing = Action.Buying;
            this.menu.Dispose();
            this.Readout.Close();
            this.topItem = 0;
            this.selectedItem = 0;
            this.draw();
            // When CheckAndThrow on "0x0001" returns false, five tutorial lines are queued as a
            // script and played over the list. Readout is snapped closed and cleared first so the
            // lines start on an empty box.
            if (!Switch.CheckAndThrow("0x0001"))
            {
                Readout.SnapClosed();
                new Line(Game.String("ShopFirstTime100", "Visit"));
                new Line(Game.String("ShopFirstTime110", "Visit"));
                new Line(Game.String("ShopFirstTime120", "Visit"));
                new Line(Game.String("ShopFirstTime130", "Visit"));
                new Line(Game.String("ShopFirstTime140", "Visit"));
                Readout.Clear();
                Script.Play();
                Readout.Open();
            }
        }
        /// <summary>
        /// Same as lookAtWhatToBuy but browsing the party inventory, with no tutorial.
        /// </summary>
        private void lookAtWhatToSell()
        {
            this.IsDoing = Action.Selling;
            this.menu.Dispose();
            this.Readout.Close();
            this.topItem = 0;
            this.selectedItem = 0;
            this.draw();
        }

        /// <summary>
        /// The length of the list being browsed: shop stock while Buying, inventory while Selling,
        /// otherwise 0. The cursor wrap and scroll arrows depend on it.
        /// </summary>
        private Int32 itemCount
        {
            get
            {
                switch (this.IsDoing)
                {
                    case Action.Buying:     return this.Location.Shop.Count;
                    case Action.Selling:    return Party.Inventory.Count;
                    default:                return 0;
                }
            }
        }
        /// <summary>
        /// Handles the shop item list. A running script only needs the party sprites and Select. A
        /// live confirmation menu takes all input. Otherwise the cursor is moved, clamped and
        /// scrolled, the list is redrawn, and Select opens a confirmation while Cancel returns to
        /// the shop menu.
        /// </summary>
        private void shopControls()
        {
            if (Script.IsRunning)
            {
                this.drawPartyInShop();
                if (Controls.PressedSelect)
                    Script.Next();
            }
            else
            {
                if (this.Readout.IsOpen)
                    this.Readout.Close();

                // A confirmation menu from a Select press is still open. Cancel sends Cancel
                // through callback, and the early return skips the cursor logic and the Mode
                // toggle this frame.
                if (this.menu != null && !this.menu.IsDisposed)
                {
                    this.drawPartyInShop();
                    if (Controls.PressedCancel)
                        this.callback("Cancel");
                    else
                        this.menu.Update();
                    return;
                }
                else
                {
                    if (Controls.PressedUp)
                    {
                        this.selectedItem--;
                        Sound.Play(Sound.MenuMove);
                    }
                    else if (Controls.PressedDown)
                    {
                        this.selectedItem++;
                        Sound.Play(Sound.MenuMove);
                    }
                    else if (Controls.PressedLeft)
                    {
                        Sound.Play(Sound.MenuMove);
                        // Left pages up by seven. With 20 items, from 0 it goes to 19, from 5 it
                        // goes to 0, and from 12 it goes to 5.
                        if (this.selectedItem == 0)
                            this.selectedItem = this.itemCount - 1;
                        else if (this.selectedItem < 7)
                            this.selectedItem = 0;
                        else
                            this.selectedItem -= 7;
                    }
                    else if (Controls.PressedRight)
                    {
                        Sound.Play(Sound.MenuMove);
                        // Right moves down a page of 7. With 20 items: from 19 it goes to 0, from
                        // 13 (13 or more) it goes to 19, and from 5 it goes to 12.
                        if (this.selectedItem == this.itemCount - 1)
                            this.selectedItem = 0;
                        else if (this.selectedItem >= this.itemCount - 7)
                            this.selectedItem = this.itemCount - 1;
                        else
                            this.selectedItem += 7;
                    }
                    // Wraps the cursor after Up or Down. Above the first item it goes to the last,
                    // and past the last it goes to 0 with the list scrolled back to the top. With
                    // an empty list itemCount is 0, so the index can end at -1, and the drawing
                    // code checks the range before indexing.
                    if (this.selectedItem < 0)
                        this.selectedItem = this.itemCount - 1;
                    else if (this.selectedItem >= this.itemCount)
                    {
                        this.topItem = this.selectedItem = 0;
                    }
                    // Keeps the cursor inside the seven visible rows. For example, with topItem 0
                    // and selectedItem moved to 9, topItem becomes 3 so the cursor sits on the
                    // last row.
                    if (this.selectedItem > this.topItem + 6)
                        this.topItem = this.selectedItem - 6;
                    else if (this.selectedItem < this.topItem)
                        this.topItem = this.selectedItem;

                    this.drawItems();
                    this.drawItemDescription();

                    Emulator.SetSprite(0, Menu.Pointer);
                    // The pointer sits 16 pixels per row below y 48. Its x is offset by
                    // Menu.CursorBounce so it animates like menu cursors.
                    Emulator.MoveSprite(0, 16 - Menu.CursorBounce, (this.selectedItem - this.topItem) * 16 + 48);

                    this.drawPartyInShop();

                    if (Controls.PressedSelect)
                    {
                        switch (this.IsDoing)
                        {
                            case Action.Buying:
                                Sound.Play();
                                // The confirmation window opens beside the selected row, at two
                                // text rows per item from row 5, so it follows the cursor as the
                                // list scrolls.
                                Emulator.Window(21, (this.selectedItem - this.topItem) * 2 + 5, 10, 5);
                                this.menu = new Menu(22, (this.selectedItem - this.topItem) * 2 + 6, callback, "Buy", "Cancel");
                                break;
                            case Action.Selling:
                                // Selling only opens a confirmation for an in-range, non-special
                                // item. Anything else plays the invalid sound.
                                if (this.selectedItem >= 0 && this.selectedItem < Party.Inventory.Count && !Party.Inventory[this.selectedItem].Item.IsSpecial)
                                {
                                    Sound.Play();
                                    Emulator.Window(21, (this.selectedItem - this.topItem) * 2 + 5, 10, 5);
                                    this.menu = new Menu(22, (this.selectedItem - this.topItem) * 2 + 6, callback, "Sell", "Cancel");
                                }
                                else
                                    Sound.Play(Sound.MenuInvalid);
                                break;
                        }
                    }
                    else if (Controls.PressedCancel)
                    {
                        Sound.Play(Sound.Cancel);
                        // Back to the shop menu. WasDoing is Buying or Selling here, so GoShopping
                        // queues the ShopMore line.
                        this.GoShopping();
                    }
                }

                // Mode toggles between the description and the stat view for the highlighted item
                // in either list.
                if (Controls.PressedMode && (this.IsDoing == Action.Buying || this.IsDoing == Action.Selling))
                {
                    Sound.Play();
                    this.viewingStats = !this.viewingStats;
                }
            }
        }
        /// <summary>
        /// Charges the marked-up price, floored, so a 100-gold item with a markup of 1.25 costs
        /// 125. Too little money only plays the invalid sound and leaves the confirmation open. A
        /// full inventory closes it and shows the ShopFull line as a script.
        /// </summary>
        private void buySelected()
        {
            if (Party.Money < Mather.Floor(this.Location.Shop[this.selectedItem].Price * this.Location.ShopMarkup))
            {
                Sound.Play(Sound.MenuInvalid);
                return;
            }

            if (Party.Inventory.IsFull)
            {
                Sound.Play(Sound.MenuInvalid);
                this.menu.Dispose();
                new Line(Game.String("ShopFull", "Visit"));
                Readout.Clear();
                Script.Play();
                Readout.Open();
                Achievements.Full.Unlock();
            }
            else
            {
                Sound.Play(Sound.Receive);
                // The price is recomputed the same way as the check above, so the amount taken
                // matches the amount tested.
                Party.Money -= Mather.Floor(this.Location.Shop[this.selectedItem].Price * this.Location.ShopMarkup);
                Party.Inventory.AddNew(this.Location.Shop[this.selectedItem]);
                this.menu.Dispose();
                this.draw();

                // Buying the stock item whose Index is 137 unlocks the Pet achievement.
                if (this.Location.Shop[this.selectedItem].Index == 137)
                    Achievements.Pet.Unlock();
            }
        }
        /// <summary>
        /// Pays the item's SellingPrice, removes it from the inventory and closes the confirmation.
        /// No money check is needed, since sellable items were filtered when the confirmation
        /// opened.
        /// </summary>
        private void sellSelected()
        {
            Sound.Play(Sound.Receive);
            Party.GetMoney(Party.Inventory[this.selectedItem].SellingPrice);
            Party.Inventory.Contents.RemoveAt(this.selectedItem);
            this.menu.Dispose();
            // itemCount is now the new, shorter inventory size. If the sold item was the last one,
            // the cursor steps back one and the list scrolls up one. With five items, selling
            // index 4 leaves four and moves the cursor to 3.
            if (this.selectedItem == this.itemCount)
            {
                this.selectedItem--;
                if (this.topItem > 0)
                    this.topItem--;
            }
            this.draw();
        }

        /// <summary>
        /// Draws the list frame and right-aligns the "Uses" header so it ends at column 28, then
        /// fills in the rows and the description.
        /// </summary>
        private void drawItemWindow()
        {
            Emulator.Window(3, 4, 27, 17);
            String text = Game.String("Uses", "Visit");
            Emulator.Print(29 - text.Length, 5, text);

            this.drawItems();
            this.drawItemDescription();
        }
        /// <summary>
        /// Clears the list area and prints up to seven items from topItem, two rows each: the name
        /// with its uses, then the price on the row below. Buying shows the floored marked-up price
        /// and total uses. Selling shows remaining and total uses, and a price only for non-special
        /// items.
        /// </summary>
        private void drawItems()
        {
            Emulator.Fill(4, 6, 25, 14, 0, 0);

            switch (this.IsDoing)
            {
                case Action.Buying:
                    for (Int32 i = this.topItem; i < this.topItem + 7 && i < this.Location.Shop.Count; i++)
                    {
                        Emulator.Print(4, (i - this.topItem) * 2 + 6, this.Location.Shop[i].Name);
                        if (this.Location.Shop[i].TotalUses > 0)
                            Emulator.Print(25, (i - this.topItem) * 2 + 6, this.Location.Shop[i].TotalUses.ToString().PadLeft(3));
                        Emulator.Print(6, (i - this.topItem) * 2 + 7, (Mather.Floor(this.Location.Shop[i].Price * this.Location.ShopMarkup)) + " $");
                    }
                    break;
                case Action.Selling:
                    for (Int32 i = this.topItem; i < this.topItem + 7; i++)
                        if (i >= 0 && i < Party.Inventory.Count)
                        {
                            Emulator.Print(4, (i - this.topItem) * 2 + 6, Party.Inventory[i].Item.Name);
                            if (Party.Inventory[i].Item.TotalUses > 0)
                                Emulator.Print(20, (i - this.topItem) * 2 + 6, Party.Inventory[i].Uses.ToString().PadLeft(3) + " /" + Party.Inventory[i].Item.TotalUses.ToString().PadLeft(3));
                            if (!Party.Inventory[i].Item.IsSpecial)
                                Emulator.Print(6, (i - this.topItem) * 2 + 7, Party.Inventory[i].SellingPrice + " $");
                        }
                    break;
            }

            // "<" at the bottom means items lie below the visible seven, and ">" at the top means
            // items lie above. When there are none, a tile is written at the same spot instead.
            if (this.topItem + 7 < this.itemCount)
                Emulator.Print(16, 20, "<");
            else
                Emulator.Set(16, 20, 15, 3, Flip.Vertical);
            if (this.topItem > 0)
                Emulator.Print(16, 4, ">");
            else
                Emulator.Set(16, 4, 15, 3);
        }
        /// <summary>
        /// Fills the bottom box with the highlighted item's description, or its stats when
        /// viewingStats is set, wrapped to 28 columns from row 23. An out-of-range inventory cursor
        /// leaves the box empty.
        /// </summary>
        private void drawItemDescription()
        {
            Emulator.Window(1, 22, 30, 5);

            String[] descLines = new String[0];
            if (this.IsDoing == Action.Buying)
            {
                if (!this.viewingStats)
                    descLines = Readout.BreakUpLine(this.Location.Shop[this.selectedItem].Description, 28);
                else
                    descLines = Readout.BreakUpLine(Item.FormatItemStats(this.Location.Shop[this.selectedItem]), 28);
            }
            else if (this.selectedItem >= 0 && this.selectedItem < Party.Inventory.Count)
            {
                if (!this.viewingStats)
                    descLines = Readout.BreakUpLine(Party.Inventory[this.selectedItem].Item.Description, 28);
                else
                    descLines = Readout.BreakUpLine(Item.FormatItemStats(Party.Inventory[this.selectedItem].Item), 28);
            }

            for (Int32 i = 0; i < descLines.Length; i++)
                Emulator.Print(2, 23 + i, descLines[i]);
        }
        /// <summary>
        /// Draws each party member in the top-right area with a sprite pair: slot i*2+2 holds the
        /// body and slot i*2+1 an indicator. Slot 0 is left to the list pointer. Both slots are
        /// cleared first so an indicator from the previously highlighted item does not linger.
        /// </summary>
        public void drawPartyInShop()
        {
            for (Byte i = 0; i < Party.Members.Length; i++)
            {
                if (Party.Members[i] != null)
                {
                    Emulator.ClearSprite(i * 2 + 2);
                    Emulator.ClearSprite(i * 2 + 1);

                    // The body swaps frame every 24 timer ticks and shifts up one pixel on the
                    // second frame, a simple idle bob.
                    Emulator.SetSprite(i * 2 + 2, Party.Members[i].Sprite[Game.Timer / 24 % 2]);
                    Emulator.MoveSprite(i * 2 + 2, 160 + i * 24, 16 - Game.Timer / 24 % 2);

                    // For a weapon, the indicator uses frame 0 when the predicted attack beats the
                    // member's current Attack and frame 2 when it is worse. For armor, it compares
                    // Block with the member's equipped armor the same way. Equal values or other
                    // item kinds leave the slot cleared.
                    if (this.selectedItem >= 0 && this.selectedItem < this.itemCount)
                    {
                        switch (this.IsDoing)
                        {
                            case Action.Buying:
                                if (this.Location.Shop[this.selectedItem].Kind == Item.Type.Weapon)
                                {
                                    if (Party.Members[i].Attack < Party.Members[i].PredictAttackWith(this.Location.Shop[this.selectedItem]))
                                        Emulator.SetSprite(i * 2 + 1, SpriteMap.Make(1, 1, 11, 3, 0));
                                    else if (Party.Members[i].Attack > Party.Members[i].PredictAttackWith(this.Location.Shop[this.selectedItem]))
                                        Emulator.SetSprite(i * 2 + 1, SpriteMap.Make(1, 1, 11, 3, 2));
                                }
                                else if (this.Location.Shop[this.selectedItem].Kind == Item.Type.Armor)
                                {
                                    if (this.Location.Shop[this.selectedItem].Block > Party.Members[i].Armor.Item.Block)
                                        Emulator.SetSprite(i * 2 + 1, SpriteMap.Make(1, 1, 11, 3, 0));
                                    else if (this.Location.Shop[this.selectedItem].Block < Party.Members[i].Armor.Item.Block)
                                        Emulator.SetSprite(i * 2 + 1, SpriteMap.Make(1, 1, 11, 3, 2));
                                }
                                break;
                            case Action.Selling:
                                if (Party.Inventory[this.selectedItem].Item.Kind == Item.Type.Weapon)
                                {
                                    if (Party.Members[i].Attack < Party.Members[i].PredictAttackWith(Party.Inventory[this.selectedItem].Item))
                                        Emulator.SetSprite(i * 2 + 1, SpriteMap.Make(1, 1, 11, 3, 0));
                                    else if (Party.Members[i].Attack > Party.Members[i].PredictAttackWith(Party.Inventory[this.selectedItem].Item))
                                        Emulator.SetSprite(i * 2 + 1, SpriteMap.Make(1, 1, 11, 3, 2));
                                }
                                else if (Party.Inventory[this.selectedItem].Item.Kind == Item.Type.Armor)
                                {
                                    if (Party.Inventory[this.selectedItem].Item.Block > Party.Members[i].Armor.Item.Block)
                                        Emulator.SetSprite(i * 2 + 1, SpriteMap.Make(1, 1, 11, 3, 0));
                                    else if (Party.Inventory[this.selectedItem].Item.Block < Party.Members[i].Armor.Item.Block)
                                        Emulator.SetSprite(i * 2 + 1, SpriteMap.Make(1, 1, 11, 3, 2));
                                }
                                break;
                        }
                    }

                    // The indicator sits 11 pixels right of the body and bounces every 6 ticks,
                    // faster than the body's own bob.
                    Emulator.MoveSprite(i * 2 + 1, 171 + i * 24, 24 + Game.Timer / 6 % 2);
                }
            }
        }

        /// <summary>
        /// The nightly price is the sum of the levels of every party member present. Levels 5, 7
        /// and 3 cost 15.
        /// </summary>
        public static Int32 TavernCost
        {
            get
            {
                Single levelTotal = 0f;
                foreach (Character c in Party.Members)
                    if (c != null)
                        levelTotal += c.Level;
                return Mather.Floor(levelTotal);
            }
        }
        /// <summary>
        /// Opens the tavern menu with one of several lines. Zero cost gets no Stay option and a
        /// hint about the clinic when someone is down. When the party has some money but less than
        /// the cost, Stay is still offered with the short line. No money at all gets only Leave.
        /// </summary>
        private void enterTavern()
        {
            this.IsDoing = Action.AtTavern;
            this.Readout.LogBreak();
            this.Readout.Queue(Program.Strings.Get("TavernEnter", "Visit").Replace("$HERO$", Character.Hero.Name));
            this.Readout.LogBreak();
            List<String> options = new List<String>(8);
            if (VisitLocation.TavernCost == 0)
            {
                Boolean someoneIsDown = false;
                foreach (Character c in Party.Members)
                    if (c != null && c.HP <= 0)
                    {
                        someoneIsDown = true;
                        break;
                    }
                if (someoneIsDown)
                    this.Readout.Queue(Program.Strings.Get("TavernNeedClinic", "Visit"));
                else
                    this.Readout.Queue(Program.Strings.Get("TavernNoNeed", "Visit"));
            }
            else if (VisitLocation.TavernCost > Party.Money)
            {
                if (Party.Money > 0)
                {
                    this.Readout.Queue(Program.Strings.Get("TavernShort", "Visit").Replace("$AMOUNT$", VisitLocation.TavernCost.ToString()));
                    options.Add("Stay");
                }
                else
                    this.Readout.Queue(Program.Strings.Get("TavernNoMoney", "Visit").Replace("$AMOUNT$", VisitLocation.TavernCost.ToString()));
            }
            else
            {
                this.Readout.Queue(Program.Strings.Get("TavernCanStay", "Visit").Replace("$AMOUNT$", VisitLocation.TavernCost.ToString()));
                options.Add("Stay");
            }
            options.Add("Leave");

            this.makeMenu(options.ToArray());
        }
        /// <summary>
        /// Plays track 13, subtracts TavernCost, and restores every living member to MaxHP. Downed
        /// members are not revived, and the closing line mentions the clinic when any remain.
        /// Party.Rest is set to a random value from Game.RNG.Next(15, 25).
        /// </summary>
        private void stayAtTavern()
        {
            Boolean someoneIsDown;
            Music.Play(13);
            Party.Money -= VisitLocation.TavernCost;
            foreach (Character c in Party.Members)
                if (c != null && c.HP > 0)
                    c.HP = c.MaxHP;
            Party.Rest = Game.RNG.Next(15, 25);
            someoneIsDown = false;
            this.Readout.LogBreak();
            foreach (Character c in Party.Members)
                if (c != null && c.HP <= 0)
                {
                    someoneIsDown = true;
                    break;
                }
            if (!someoneIsDown)
                this.Readout.Queue(Program.Strings.Get("TavernStay", "Visit"));
            else
                this.Readout.Queue(Program.Strings.Get("TavernStayNeedClinic", "Visit"));
            this.makeRootMenu();
        }

        /// <summary>
        /// Only downed members add to the fee, each at level squared over 4 by integer division and
        /// never less than 1. Level 1 costs 1, level 3 costs 2 and level 10 costs 25.
        /// </summary>
        public static Int32 ClinicCost
        {
            get
            {
                Int32 total = 0;
                foreach (Character c in Party.Members)
                    if (c != null && c.HP <= 0)
                        total += Mather.LargestOf(1, c.Level * c.Level / 4);
                return total;
            }
        }
        /// <summary>
        /// Revive is offered whenever the fee is non-zero, including when it exceeds the party's
        /// money, with a different line in that case. With nothing to revive, only Leave is
        /// offered.
        /// </summary>
        private void enterClinic()
        {
            this.IsDoing = Action.AtClinic;
            this.Readout.LogBreak();
            this.Readout.Queue(Program.Strings.Get("ClinicEnter", "Visit").Replace("$HERO$", Character.Hero.Name));
            this.Readout.LogBreak();
            List<String> options = new List<String>(2);
            if (VisitLocation.ClinicCost == 0)
                this.Readout.Queue(Game.String("ClinicNoNeed", "Visit"));
            else if (VisitLocation.ClinicCost > Party.Money)
            {
                this.Readout.Queue(Program.Strings.Get("ClinicShort", "Visit").Replace("$AMOUNT$", VisitLocation.ClinicCost.ToString()));
                options.Add("Revive");
            }
            else
            {
                this.Readout.Queue(Program.Strings.Get("ClinicNeed", "Visit").Replace("$AMOUNT$", VisitLocation.ClinicCost.ToString()));
                options.Add("Revive");
            }
            options.Add("Leave");

            this.makeMenu(options.ToArray());
        }
        /// <summary>
        /// Subtracts ClinicCost, then sets each downed member back to MaxHP and clears IsDefeated.
        /// The fee is read before any HP changes, because reviving members would make ClinicCost
        /// drop to 0.
        /// </summary>
        private void useClinic()
        {
            Party.Money -= VisitLocation.ClinicCost;
            foreach (Character c in Party.Members)
                if (c != null && c.HP <= 0)
                {
                    c.HP = c.MaxHP;
                    c.IsDefeated = false;
                }
            this.Readout.LogBreak();
            this.Readout.Queue(Program.Strings.Get("ClinicService", "Visit"));
            this.makeRootMenu();
        }

        /// <summary>
        /// Builds the university menu. A Raise option appears for each token item held, but only
        /// when the party has exactly three members and the Ally is one of them. The entry text is
        /// queued only when arriving from the root menu.
        /// </summary>
        private void enterUniversity()
        {
            this.IsDoing = Action.Learning;
            List<String> options = new List<String>(8);
            Boolean hasDiploma = false;
            if (Party.MemberCount == 3 && Party.Includes(Character.Ally))
            {
                if (Party.Inventory.Contains(Item.Find("TokenHP")))
                {
                    hasDiploma = true;
                    options.Add("RaiseHP");
                }
                if (Party.Inventory.Contains(Item.Find("TokenSTR")))
                {
                    hasDiploma = true;
                    options.Add("RaiseSTR");
                }
                if (Party.Inventory.Contains(Item.Find("TokenCON")))
                {
                    hasDiploma = true;
                    options.Add("RaiseCON");
                }
                if (Party.Inventory.Contains(Item.Find("TokenAGL")))
                {
                    hasDiploma = true;
                    options.Add("RaiseAGL");
                }
            }
            options.Add("Leave");

            // cancelRaise and confirmRaise also call this method, and WasDoing is then a Learning
            // stat state, so returning to the list does not repeat the welcome.
            if (this.WasDoing == Action.Deciding)
            {
                this.Readout.LogBreak();
                this.Readout.Queue(Program.Strings.Get("UniEnter", "Visit").Replace("$HERO$", Character.Hero.Name));
                this.Readout.LogBreak();
                if (Party.MemberCount < 3 || !Party.Includes(Character.Ally))
                    this.Readout.Queue(Program.Strings.Get("UniNotNow", "Visit").Replace("$UNIVERSITY$", this.Location.UniversityName));
                else if (hasDiploma)
                    this.Readout.Queue(Program.Strings.Get("UniWelcome", "Visit").Replace("$UNIVERSITY$", this.Location.UniversityName));
                else
                    this.Readout.Queue(Program.Strings.Get("UniNoDiplomas", "Visit").Replace("$UNIVERSITY$", this.Location.UniversityName));
            }

            this.makeMenu(options.ToArray());
        }
        /// <summary>
        /// Each raise method sets the matching stat state before building the menu, so the next
        /// draw shows that stat's column and callback knows which token to spend.
        /// </summary>
        private void raiseHP()
        {
            this.IsDoing = Action.LearningHP;
            this.Readout.LogBreak();
            this.Readout.Queue(Program.Strings.Get("UniHP", "Visit"));
            this.makeMenuForRaiseStat();
        }
        private void raiseSTR()
        {
            this.IsDoing = Action.LearningSTR;
            this.Readout.LogBreak();
            this.Readout.Queue(Program.Strings.Get("UniSTR", "Visit"));
            this.makeMenuForRaiseStat();
        }
        private void raiseRES()
        {
            this.IsDoing = Action.LearningRES;
            this.Readout.LogBreak();
            this.Readout.Queue(Program.Strings.Get("UniRES", "Visit"));
            this.makeMenuForRaiseStat();
        }
        private void raiseAGL()
        {
            this.IsDoing = Action.LearningAGL;
            this.Readout.LogBreak();
            this.Readout.Queue(Program.Strings.Get("UniAGL", "Visit"));
            this.makeMenuForRaiseStat();
        }
        private void makeMenuForRaiseStat()
        {
            // Four options place Hero, Girl and Ally on rows 9, 11 and 13, matching the stat
            // column draw prints for the Learning stat states.
            this.makeMenu("Hero", "Girl", "Ally", "Cancel");
        }
        private void cancelRaise()
        {
            Sound.Play(Sound.Cancel);
            this.Readout.LogBreak();
            this.Readout.Queue(Program.Strings.Get("UniBack", "Visit"));
            this.enterUniversity();
        }
        /// <summary>
        /// Grants the raise: +5 MaxHP with +5 current HP, or +2 to STR, CON or SPD. It drops one
        /// matching token and advances achievements. Re-entering the university rebuilds the
        /// options, so a raise disappears from the list once its last token is gone.
        /// </summary>
        private void confirmRaise(Character character)
        {
            Sound.Play(Sound.Receive);
            this.Readout.LogBreak();
            this.Readout.Queue(Program.Strings.Get("UniClass", "Visit").Replace("$NAME$", character.Name));
            switch (this.IsDoing)
            {
                case Action.LearningHP:
                    character.Stats.MaxHP += 5;
                    character.HP += 5;
                    Party.Inventory.Drop(Item.Find("TokenHP"));
                    break;
                case Action.LearningSTR:
                    character.Stats.STR += 2;
                    Party.Inventory.Drop(Item.Find("TokenSTR"));
                    break;
                case Action.LearningRES:
                    character.Stats.CON += 2;
                    Party.Inventory.Drop(Item.Find("TokenCON"));
                    break;
                case Action.LearningAGL:
                    character.Stats.SPD += 2;
                    Party.Inventory.Drop(Item.Find("TokenAGL"));
                    break;

            }
            Achievements.School.Unlock();
            Achievements.School2.Advance();
            Achievements.Doctor.Advance();

            // Every completed raise throws switch "0xA010".
            Switch.Throw("0xA010");

            this.enterUniversity();
        }
        private void dropOut()
        {
            Sound.Play(Sound.Cancel);
            this.Readout.LogBreak();

            // In sector (8, 4), once switch "0xB058" is set, leaving the university queues a
            // different line.
            if (Party.Map.X == 8 && Party.Map.Y == 4 && Switch.Check("0xB058"))
                this.Readout.Queue(Program.Strings.Get("UniDonation", "Visit"));
            else
                this.Readout.Queue(Program.Strings.Get("UniLeave", "Visit"));
            this.makeRootMenu();
        }

        /// <summary>
        /// The chief's gift is the hero's level squared plus 4, so level 5 asks 29.
        /// </summary>
        public static Int32 GiftForChief { get { return Character.Hero.Level * Character.Hero.Level + 4; } }
        private void meetChief()
        {
            // In sectors (10, 8) and (8, 4), the location's chief hook runs straight away with no
            // gift asked.
            if ((Party.Map.X == 10 && Party.Map.Y == 8) || (Party.Map.X == 8 && Party.Map.Y == 4))
            {
                if (this.Location.SeeChief != null)
                    this.Location.SeeChief();
            }
            else
            {
                this.IsDoing = Action.WithChief;
                this.Readout.LogBreak();
                List<String> options = new List<String>(8);
                // Without enough money, only Leave is offered. Otherwise Yes and No, where Yes
                // pays GiftForChief in callback before the SeeChief hook runs.
                if (VisitLocation.GiftForChief > Party.Money)
                {
                    this.Readout.Queue(Program.Strings.Get("ChiefNoMoney", "Visit").Replace("$HERO$", Character.Hero.Name).Replace("$AMOUNT$", VisitLocation.GiftForChief.ToString()));
                    options.Add("Leave");
                }
                else
                {
                    this.Readout.Queue(Program.Strings.Get("Chief", "Visit").Replace("$HERO$", Character.Hero.Name).Replace("$AMOUNT$", VisitLocation.GiftForChief.ToString()));
                    options.Add("Yes");
                    options.Add("No");
                }

                this.makeMenu(options.ToArray());
            }
        }

        /// <summary>
        /// The location's Ferry hook is called when the location allows riding always or the party
        /// does not hold WaterShoes. Holding WaterShoes at any other ferry gets the NoMoreFerry
        /// line and returns to the root menu.
        /// </summary>
        private void runFerry()
        {
            if (this.Location.Ferry != null && (this.Location.CanAlwaysRideFerry || !Party.Inventory.Contains(Item.Find("WaterShoes"))))
            {
                Sound.Play();
                // The hook receives this visit so it can call GoToFerry with its prompt, fare and
                // destination.
                this.Location.Ferry(this);
            }
            else if (Party.Inventory.Contains(Item.Find("WaterShoes")))
            {
                Sound.Play(Sound.MenuInvalid);
                this.Readout.LogBreak();
                this.Readout.Queue(Game.String("NoMoreFerry", "Visit").Replace("$HERO$", Character.Hero.Name));
                this.makeRootMenu();
            }
        }

        /// <summary>
        /// Sets up a fare prompt for a plain warp. ferryScript is cleared so a script stored by an
        /// earlier call cannot take priority in rideFerry.
        /// </summary>
        public void GoToFerry(String line, Int32 cost, CoordInt sector, CoordInt tile)
        {
            this.IsDoing = Action.Ferry;
            this.ferryCost = cost;
            this.ferryDestination = new CoordInt[] { sector, tile };
            this.ferryScript = null;
            this.Readout.LogBreak();
            this.Readout.Queue(line.Replace("$COST$", cost.ToString()).Replace("$HERO$", Character.Hero.Name));
            this.makeMenu("Yes", "No");
        }
        /// <summary>
        /// Sets up a fare prompt whose ride runs the given script. ferryDestination is left
        /// unchanged because rideFerry ignores it while a script is set.
        /// </summary>
        public void GoToFerry(String line, Int32 cost, System.Action script)
        {
            this.IsDoing = Action.Ferry;
            this.ferryCost = cost;
            this.ferryScript = script;
            this.Readout.LogBreak();
            this.Readout.Queue(line.Replace("$HERO$", Character.Hero.Name).Replace("$COST$", cost.ToString()));
            this.makeMenu("Yes", "No");
        }
        /// <summary>
        /// Money is checked when the player says Yes, not when the prompt opens. A short purse gets
        /// the FerryCantAfford line and the root menu. Otherwise the fare is paid and the party
        /// goes by script or by warp.
        /// </summary>
        private void rideFerry()
        {
            this.menu.Dispose();
            if (this.ferryCost > Party.Money)
            {
                Sound.Play(Sound.MenuInvalid);
                this.Readout.LogBreak();
                this.Readout.Queue(Game.String("FerryCantAfford", "Visit").Replace("$HERO$", Character.Hero.Name));
                this.makeRootMenu();
            }
            else
            {
                Party.Money -= this.ferryCost;

                if (ferryScript != null)
                    ferryScript();
                else
                {
                    Music.Stop();
                    // Moves the party to the stored sector and tile, then starts the area map
                    // after a blank of 16, leaving this visit.
                    Party.Map = this.ferryDestination[0];
                    Party.MapPosition = this.ferryDestination[1];
                    // The party arrives facing south, the same way leave() turns it.
                    Party.Facing = (int)Direction.South;
                    Game.AreaMap.RewindMusic();
                    Game.AreaMap.BlankFor(16);
                    Game.AreaMap.Set();
                }
            }
        }

        public void makeSpaceShipMenu()
        {
            this.IsDoing = Action.Spaceship;
            this.Readout.LogBreak();
            this.Readout.Queue(Game.String("SpaceSure", "Visit").Replace("$HERO$", Character.Hero.Name));
            this.makeMenu("Yes", "No");
        }
        /// <summary>
        /// Queues the lift-off line and then a method call as one script, so the move runs only
        /// after the player reads the line. When CheckAndThrow on "0x0100" is true, the party warps
        /// to fixed coordinates facing north. Otherwise Scene.LiftOff runs. Either path then starts
        /// the area map.
        /// </summary>
        public void liftOff()
        {
            this.menu.Dispose();
            this.draw();
            new Line(Game.String("SpaceLiftOff", "Visit"));
            new MethodCall(() =>
                {
                    if (Switch.CheckAndThrow("0x0100"))
                    {
                        Party.WarpTo(17, 22, 7, 10);
                        Game.AreaMap.RewindMusic();
                        Game.AreaMap.Set();
                        Party.Facing = (int)Direction.North;
                    }
                    else
                    {
                        Scene.LiftOff();
                        Game.AreaMap.RewindMusic();
                        Game.AreaMap.Set();
                    }
                });
            Script.Play();
        }

        /// <summary>
        /// Starts the exit. It sets Leaving and begins closing the readout, and Update switches to
        /// the area map once the readout has closed. The location's Leave hook runs last, after the
        /// party's facing has been set.
        /// </summary>
        public void leave()
        {
            Sound.Play(Sound.Cancel);
            Emulator.ClearAllSprites();
            this.IsDoing = Action.Leaving;
            this.Readout.Close();
            // The party is turned to face south on the way out unless the location says not to.
            if (!this.Location.DoNotReorient)
                Party.Facing = (int)Direction.South;
            if (this.Location.Leave != null)
                this.Location.Leave();
        }
	}
}
