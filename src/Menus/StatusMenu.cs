/*
 * The in-game pause menu, run as a state machine keyed on the Doing field. Each frame, Update
 * keeps the clock and music going, then either lets a running script resume or hands input to the
 * handler for the current screen, then places the animated sprites. The screens are root menu,
 * status, inventory, equipment slots, equipment list, notes and records. draw rebuilds a whole
 * screen (world backdrop plus windows) whenever the mode or data changes, and the per-frame
 * handlers repaint only the parts that move. selectedIndex and startInventoryAt are shared by the
 * inventory and equipment screens, so every mode switch resets them.
 */
using System;
using System.Collections.Generic;
using CalveVan.Audio;
using CalveVan.Characters;
using CalveVan.Emulation;
using CalveVan.Extras;
using CalveVan.Items;
using CalveVan.Scripting;
using CalveVan.Maps;
using CalveVan.Title;
using VisionRiders.OFE;
using VisionRiders.OFE.Graphics;

namespace CalveVan.Menus
{
  /// <summary>
  /// Holds one pause-menu session. Messages such as save and salvage notices are made as Line
  /// objects and shown in Readout when Script.Play runs.
  /// </summary>
  public class StatusMenu : AppState
  {
    /// <summary>
    /// Current screen; controls, onSelect, draw and updateDisplay all switch on this value.
    /// </summary>
    public Action Doing;
    /// <summary>
    /// Index of the first visible row in a scrolling list: 8 rows on the inventory screen, 5 on the
    /// equipment list.
    /// </summary>
    private int startInventoryAt;
    /// <summary>
    /// Cursor position. In the inventory it may equal Party.Inventory.Count, which is the sort row.
    /// In the slot view it is 0 to 2 (weapon, armor, accessory). In the equipment list it may equal
    /// equipable.Count, which is the "Nothing" row.
    /// </summary>
    private int selectedIndex;
    /// <summary>
    /// Index into Party.Members of the character shown on the status and equipment screens.
    /// </summary>
    private int displayedCharacter;
    public Readout Readout;
    /// <summary>
    /// Toggled by the Mode button; when true, the description box shows the item's formatted stats
    /// instead of its description text.
    /// </summary>
    private bool viewingStats;
    /// <summary>
    /// Index into sortBy; the label shown on the sort row names the sort that the next Select will
    /// apply.
    /// </summary>
    private int sortingOption;
    /// <summary>
    /// Set by EquipFromShop; Cancel from the slot view then returns to the shop, and music comes
    /// from the shop instead of the area map.
    /// </summary>
    private bool equipOnly;
    private VisitLocation location;
    /// <summary>
    /// Inventory slots whose item kind matches the slot being changed, rebuilt by
    /// makeEquipmentListFor each time a slot is picked.
    /// </summary>
    private List<ItemSlot> equipable;
    /// <summary>
    /// The character's own equipment slot that the equipment list will fill or empty.
    /// </summary>
    private ItemSlot assignTo;
    /// <summary>
    /// Slot row (0 to 2) to put the cursor back on when leaving the equipment list.
    /// </summary>
    private int wasEquippingSlot;
    
    /// <summary>
    /// When set, the root menu hides Save and Quit. It is called once and then cleared when the
    /// player leaves the root menu.
    /// </summary>
    public System.Action OnExit;

    public StatusMenu()
      : base() 
    { 
      // The message box is created once and reused across every Setup.
      Readout = new Readout(18);
      Readout.Indent = 1;
    }

    /// <summary>
    /// Each time the state starts, it clears shop mode and returns to the root menu.
    /// </summary>
    protected override void Setup()
    {
      base.Setup();
      
      // A script already running keeps its message box open and intact; otherwise any old text is
      // cleared.
      if (!Script.IsRunning)
      {
        Readout.SnapClosed();
        Readout.Clear();
      }
      
      foreach (Character member in Party.Members)
      {
        if (member != null && member != Character.None)
          member.ResetEffects();
      }
      
      location = null;
      equipOnly = false;
      
      Doing = Action.Root;
      draw();
    }
    protected override void Close()
    {
      base.Close();
      
      Emulator.ClearAllSprites();
    }
    
    public override void Update(float seconds)
    {
      base.Update(seconds);
      
      // The root clock is repainted every frame so it ticks. Hours come from TotalHours, so they
      // do not wrap at 24, and are space-padded: 26 h 5 m 7 s prints "26:05:07", and 3 h 5 m 7 s
      // prints " 3:05:07".
      if (Doing == Action.Root)
        Emulator.Print(2, 8, ((int)Game.TotalPlaytime.TotalHours).ToString().PadLeft(2) + ":" + Game.TotalPlaytime.Minutes.ToString().PadLeft(2, '0') + ":" + Game.TotalPlaytime.Seconds.ToString().PadLeft(2, '0'));
      else if (Doing == Action.Records)
        displayRecordsTime();
      
      if (!equipOnly)
        Game.AreaMap.CheckMusic();
      else if (location != null)
        location.CheckMusic();
      
      // While a script waits for resume, menu input is skipped entirely.
      if (Script.IsWaitingForResume)
        Script.CheckForResume();
      else
        controls();
      
      // controls may have switched to another state (Options, title screen, area map), so sprites
      // are placed only while this menu is still current.
      if (Current == this)
        updateDisplay();
    }
    /// <summary>
    /// Returns null when the cursor is on the sort row (index equal to Count) or outside the list.
    /// </summary>
    private ItemSlot selectedSlot
    {
      get
      {
        if (selectedIndex >= 0 && selectedIndex < Party.Inventory.Count)
          return Party.Inventory[selectedIndex];
        return (null);
      }
    }
    private void controls()
    {
      // While the message box is open, Select either finishes the scrolling text or advances the
      // script. The screen is redrawn under the box, and the early return keeps the same press
      // from reaching the menu.
      if (Readout.IsOpen)
      {
        if (Script.IsRunning && Controls.PressedSelect)
        {
          if (Readout.IsFinishedScrolling)
            Script.Next();
          else
            Readout.FinishScrolling();
        }
        
        if (this == Current)
        {
          draw();
          Readout.Update();
        }
        
        return;
      }
      
      switch (Doing)
      {
        default:
          return;
        case Action.Root:
          // Cancel or Mode leaves the menu for the area map and fires OnExit once.
          if (Controls.PressedCancel || Controls.PressedMode)
          {
            Sound.Play(Sound.Cancel);
            Game.AreaMap.Set();
            if (OnExit != null)
            {
              OnExit();
              OnExit = null;
            }
          }
          
          // Menu.Update turns a choice into a call to onSelect.
          Menu.Update();
          return;
        case Action.Inventory:
          inventoryControls();
          return;
        case Action.ChangingEquipment:
        case Action.ViewingEquipment:
          equipmentControls();
          return;
        case Action.Status:
          // Left and Right cycle through party seats 0 to 2 and skip empty ones, so at least one
          // member must exist. The move sound plays only if the index actually changed, which it
          // does not with a one-member party.
          if (Controls.PressedRight)
          {
            int was = displayedCharacter;
            displayedCharacter = Mather.Wrap(displayedCharacter + 1, 0, 3);
            while (Party.Members[displayedCharacter] == null)
              displayedCharacter = Mather.Wrap(displayedCharacter + 1, 0, 3);
            if (was != displayedCharacter)
              Sound.Play(Sound.MenuMove);
            draw();
          }
          else if (Controls.PressedLeft)
          {
            int was = displayedCharacter;
            displayedCharacter = Mather.Wrap(displayedCharacter - 1, 0, 3);
            while (Party.Members[displayedCharacter] == null)
              displayedCharacter = Mather.Wrap(displayedCharacter - 1, 0, 3);
            if (was != displayedCharacter)
              Sound.Play(Sound.MenuMove);
            draw();
          }
          
          if (Controls.PressedCancel)
          {
            Doing = Action.Root;
            Sound.Play(Sound.Cancel);
            draw();
          }
          return;
        case Action.Notes:
        case Action.Records:
          notesControls();
          return;
      }
    }
    
    /// <summary>
    /// Callback for both the root menu and the inventory popup; the same option string is read
    /// against the current Doing.
    /// </summary>
    private void onSelect(string selection)
    {
      switch (Doing)
      {
        case Action.Root:
          switch (selection)
          {
            case "Status":
              Sound.Play(Sound.MenuSelect);
              Doing = Action.Status;
              displayedCharacter = 0;
              draw();
              break;
            case "Equip":
              Sound.Play(Sound.MenuSelect);
              beginEquiping();
              break;
            // Closes the root menu and starts the inventory at the top with the first sort option.
            case "Inventory":
              Sound.Play(Sound.MenuSelect);
              Menu.Dispose();
              viewingStats = false;
              Doing = Action.Inventory;
              startInventoryAt = 0;
              selectedIndex = 0;
              sortingOption = 0;
              draw();
              break;
            case "Notes":
              Sound.Play(Sound.MenuSelect);
              Menu.Dispose();
              Doing = Action.Notes;
              draw();
              break;
            case "Options":
              Sound.Play(Sound.MenuSelect);
              Menu.Dispose();
              Options.CreateInGame();
              break;
            // The area map is made current before saving, and the confirmation is then played as a
            // script line.
            case "Save":
              Sound.Play(Sound.MenuSelect);
              Game.AreaMap.Set();
              Achievements.Save();
              Game.SaveSlot.Save();
              new Line(Game.String("Save", "StatusMenu"));
              Script.Play();
              break;
            case "Quit":
              Sound.Play(Sound.MenuSelect);
              Game.AreaMap.Set();
              Achievements.Save();
              Game.SaveSlot.Save();
              new Line(Game.String("Save", "StatusMenu"));
              // This call runs after the save message, so the message is shown before music stops
              // and the title screen starts.
              new MethodCall(delegate()
              {
                Music.Stop();
                new TitleScreen().Set();
              });
              Script.Play();
              break;
          }
          break;
        case Action.Inventory:
          switch (selection)
          {
            case "Use":
              Sound.Play(Sound.MenuSelect);
              Menu.Dispose();
              // The item's field action receives its slot; the screen is redrawn afterwards
              // because the use may change counts or the list.
              if (selectedSlot != null && selectedSlot.Item.FieldUse != null)
              {
                selectedSlot.Item.FieldUse(selectedSlot);
                draw();
              }
              break;
            case "Drop":
              if (selectedSlot != null)
              {
                // Special items cannot be dropped.
                if (selectedSlot.Item.IsSpecial)
                  Sound.Play(Sound.MenuInvalid);
                else
                {
                  Sound.Play(Sound.MenuSelect);
                  Menu.Dispose();
                  // Dropping converts the item to loot. Made-to-sell items yield price/25,
                  // equipment yields price/5 and anything else price/2, always at least 1. For a
                  // selling price of 120 that gives 4, 24 or 60; a price of 0 still gives 1.
                  int amount = 0;
                  if (selectedSlot.Item.IsMadeToSell)
                    amount = Math.Max(1, selectedSlot.SellingPrice / 25);
                  else if (selectedSlot.Item.Kind == Item.Type.Weapon || selectedSlot.Item.Kind == Item.Type.Armor || selectedSlot.Item.Kind == Item.Type.Accessory)
                    amount = Math.Max(1, selectedSlot.SellingPrice / 5);
                  else
                    amount = Math.Max(1, selectedSlot.SellingPrice / 2);
                  Party.Loot += amount;
                  Game.Records.TotalLoot += amount;
                  // The message is built before Drop because selectedSlot reads the inventory by
                  // index and would name a different item once this one is removed.
                  new Line(Game.String("Salvage", "Items").Replace("$AMOUNT$", amount.ToString()).Replace("$ITEM$", selectedSlot.Item.Name));
                  Party.Inventory.Drop(selectedSlot);
                  
                  draw();
                  Script.Play();
                }
              }
              break;
            case "Cancel":
              Sound.Play(Sound.Cancel);
              Menu.Dispose();
              draw();
              break;
          }
          break;
      }
    }
    public Menu Menu { get; set; }
    
    
    
    /// <summary>
    /// Clears all sprites and paints the world screen as backdrop, then the windows for the current
    /// mode. Sprites are placed afterwards by the per-frame handlers.
    /// </summary>
    private void draw()
    {
      Emulator.ClearAllSprites();
      drawWorld();
      switch (Doing)
      {
        default:
          return;
        case Action.Inventory:
          drawInventory();
          return;
        case Action.Status:
          drawStatus();
          return;
        case Action.Root:
          Emulator.ClearAllSprites();
          // The three member windows sit 9 rows apart, at rows 1, 10 and 19.
          if (Party.Members[0] != null)
            displayCharacterWindow(Party.Members[0], 2, 12, 1);
          if (Party.Members[1] != null)
            displayCharacterWindow(Party.Members[1], 3, 12, 10);
          if (Party.Members[2] != null)
            displayCharacterWindow(Party.Members[2], 4, 12, 19);

          Emulator.Window(1, 2, 10, 8);
            Emulator.Print ( 2,  3, Game.String("Money" , "StatusMenu") + "\n" + Party.Money .ToString ( ).PadLeft(8) );
            Emulator.Print ( 2,  5, Game.String("Loot"  , "StatusMenu") + "\n" + Party.Loot  .ToString ( ).PadLeft(8) );
            Emulator.Print ( 2,  7, Game.String("Time"  , "StatusMenu"));

          // Without OnExit there are seven options in a taller window (height 15); with OnExit,
          // Save and Quit are dropped and the window shrinks to height 11.
          if (OnExit == null)
          {
              Emulator.Window(  3, 11, 8, 15);
              this.Menu = new Menu(  4, 12, onSelect, "Status", "Equip", "Inventory", "Notes", "Options", "Save", "Quit");
          }
            else
            {
                Emulator.Window(3, 11, 8, 11);
                this.Menu = new Menu(4, 12, onSelect, "Status", "Equip", "Inventory", "Notes", "Options");
            }
          return;
        case Action.Notes:
          displayNotes();
          return;
        case Action.Records:
          displayRecords();
          return;
        case Action.ChangingEquipment:
        case Action.ViewingEquipment:
          displayEquipment();
          return;
      }
    }
    /// <summary>
    /// Places the animated sprites each frame. Sprite slots 2 to 4 hold characters, 8 and 9 the
    /// arrows, and 0 the cursor.
    /// </summary>
    private void updateDisplay()
    {
      switch (Doing)
      {
        case Action.Root:
          // With new graphics the sprites go at the right edge; otherwise they sit beside the
          // windows. Each member is 72 pixels lower than the last, matching the windows' spacing.
          int x = 222, y = 14;
          if (!Game.Settings.AreNewGraphicsEnabled)
          {
            x = 104;
            y = 28;
          }
          if (Party.Members[0] != null && Party.Members[0] != Character.None)
            displayCharacterSprite(Party.Members[0], 2, x, y);
          if (Party.Members[1] != null && Party.Members[1] != Character.None)
            displayCharacterSprite(Party.Members[1], 3, x, y + 72);
          if (Party.Members[2] != null && Party.Members[2] != Character.None)
            displayCharacterSprite(Party.Members[2], 4, x, y + 144);
          break;
        case Action.Status:
          displayCharacterSprite(Party.Members[displayedCharacter], 2, 64, 19);
          if (Party.MemberCount > 1)
            displayArrows(36, 24);
          break;
        case Action.Notes:
        case Action.Records:
          displayArrows(8, 108);
          break;
        case Action.ChangingEquipment:
          displayCharacterSprite(Party.Members[displayedCharacter], 2, 16, 118);
          if (Party.MemberCount > 1)
            displayArrows(8, 256);
          break;
        case Action.ViewingEquipment:
          displayCharacterSprite(Party.Members[displayedCharacter], 2, 16, 118);
          if (Party.MemberCount > 1)
            displayArrows(8, 72);
          break;
      }
      
      // Sprite effects advance every frame for every member present.
      foreach (Character member in Party.Members)
      {
        if (member != null && member != Character.None)
          member.UpdateSpriteEffects();
      }
    }
    private void drawWorld()
    {
      Map.World[Party.Map.X, Party.Map.Y].Display();
    }
    /// <summary>
    /// With new graphics the text moves two columns right, making room for the portrait placed at
    /// the window's left edge.
    /// </summary>
    private void displayCharacterWindow(Character character, int sprite, int x, int y)
    {
      Emulator.Window(x, y, 19, 8);
      
      if (Game.Settings.AreNewGraphicsEnabled)
        x += 2;
      Emulator.Print ( x + 4,  y + 1, character.Name );
      Emulator.Print ( x + 4,  y + 2, Game.String("Level", "Stats") + " " + character.Level );
      // The experience-needed line is shown only below level 10.
      if (character.Level < 10)
        Emulator.Print ( x + 4,  y + 3, Game.String("Need", "StatusMenu").Replace("$EXP$", (character.Next - character.EXP) .ToString ( ) ) );
      Emulator.Print ( x + 4,  y + 5, Game.String("HP", "Stats") + " " + character.HP.ToString().PadLeft(3) + "/" + character.MaxHP.ToString().PadLeft(3) );
      if (Game.Settings.AreNewGraphicsEnabled)
        Stats.DrawHealthBar ( x + 4, y + 6, 12, character.HP, character.MaxHP );
      else
        Stats.DrawHealthBar ( x + 4, y + 6, 14, character.HP, character.MaxHP );
      if (Game.Settings.AreNewGraphicsEnabled && character.Portrait != null)
        Emulator.SetMap(
          x - 1, y + 1,
          character.Portrait,
          Flip.None);
    }
    /// <summary>
    /// Alternates between the two sprite frames every 24 timer ticks and bobs down one pixel on the
    /// second frame, raised by BattleHeight. With a timer of 30, 30/24 is 1, so frame 1 is used at
    /// y+1; with a timer of 50, 2%2 is 0, so frame 0 is used at y.
    /// </summary>
    private void displayCharacterSprite(Character character, int sprite, int x, int y)
    {
      Emulator.SetSprite(sprite, character.Sprite[ (Game.Timer / 24) % 2 ], Flip.None);
      Emulator.MoveSprite(sprite, x, y + (Game.Timer / 24) % 2 - character.BattleHeight);
    }
    /// <summary>
    /// The two arrows mirror each other across the 256-pixel width, and the bounce pushes them
    /// outward. For x = 36, the left arrow is at 36 - bounce and the right arrow at 204 + bounce.
    /// </summary>
    private void displayArrows(int x, int y)
    {
      Emulator.SetSprite(8, Menu.Pointer, Flip.Horizontal);
      Emulator.MoveSprite(8, x - Menu.CursorBounce, y);
      Emulator.SetSprite(9, Menu.Pointer, Flip.None);
      Emulator.MoveSprite(9, 256 - x - 16 + Menu.CursorBounce, y);
    }
    private void drawStatus()
    {
      Emulator.ClearSprite(0);
      
      Character character = Party.Members[displayedCharacter];
      
      Emulator.Window(7,  1, 18, 5);
        Emulator.Print( 11, 2, character.Name + "\n " + Game.String("Level", "Stats") + " " + character.Level + "\n " + character.Title);
      
      if (character.Magic.Count > 0)
      {
        // The spell window rises as the spell list grows: its top row is 14 minus the spell count.
        // Two spells start it at row 12. Five spells give row 9, where the window is lifted one
        // more row and the title gets an asterisk.
        int spellsY = 18 - character.Magic.Count - 4;
        int oneUp = 0;
        if (spellsY == 9)
          oneUp = 1;
        Emulator.Window(2, spellsY - oneUp, 16, character.Magic.Count + 5);
        string spellText = Game.String("Spells", "StatusMenu");
        if (character.Magic.Count == 5)
          spellText += "*";
        Emulator.PrintCenter(10, spellsY + 1, spellText);
        for (int i = 0; i < character.Magic.Count; i ++)
        {
          Emulator.Print(3, spellsY + 3 + i, character.Magic[i].Spell.Name);
          // An experience bar is drawn only for spells that can still be upgraded.
          if (character.Magic[i].Spell.UpgradeCost > 0)
          {
            Stats.DrawBar(13, spellsY + 3 + i, 4, character.Magic[i].EXP, character.Magic[i].Spell.UpgradeCost, Color.Green);
          }
        }
      }
      
      Emulator.Window(1, 5, 18, 4);
        Emulator.Print(   2, 6, Game.String("HP", "Stats") + character.HP.ToString().PadLeft(4) + " /" + character.MaxHP.ToString().PadLeft(4) );
      
      Stats.DrawHealthBar(2, 7, 16, character.HP, character.MaxHP);
      
      string weaponText = Game.String("Weapon", "StatusMenu") + "\n " + character.Weapon.Item.Name;
      string armorText = Game.String("Armor", "StatusMenu") + "\n " + character.Armor.Item.Name;
      string accessoryText = Game.String("Accessory", "StatusMenu") + "\n " + character.Accessory1.Item.Name;

      // The equipment window grows to fit the longest equipped item name, with a minimum of 15
      // columns.
      Emulator.Window(1, 17, 3 + Mather.LargestOf(15, character.Weapon.Item.Name.Length, character.Armor.Item.Name.Length, character.Accessory1.Item.Name.Length), 10);
        Emulator.Print( 2, 18, weaponText );
        Emulator.Print( 2, 21, armorText );
        Emulator.Print( 2, 24, accessoryText );
      
      Emulator.Window(20,  7, 11,  6);
        Emulator.Print( 21,  8, Game.String("EXP", "Stats") + "\n" + character.EXP.ToString().PadLeft(9));
        // The next-level figure is hidden from level 10 up.
        if (character.Level < 10)
          Emulator.Print( 21, 10, Game.String("Next", "Stats") + "\n" + character.Next.ToString().PadLeft(9) );

      Emulator.Window(20, 14, 11,  11);
        Emulator.Print( 21,  15, Game.String("STR", "Stats") + " ~ " + character.STR.ToString().PadLeft(3) );
        Emulator.Print( 21,  17, Game.String("CON", "Stats") + " ~ " + character.CON.ToString().PadLeft(3) );
        Emulator.Print( 21,  19, Game.String("SPD", "Stats") + " ~ " + character.SPD.ToString().PadLeft(3) );
        Emulator.Print( 21,  21, Game.String("ATK", "Stats") + " ~ " + character.Attack.ToString().PadLeft(3) );
        Emulator.Print( 21,  23, Game.String("DEF", "Stats") + " ~ " + character.Defense.ToString().PadLeft(3) );
    }
    private void drawInventory()
    {
      Emulator.ClearAllSprites();
      
      Emulator.Window(2, 2, 28, 19);
        Emulator.Print(22, 3, " " + Game.String("Uses", "StatusMenu") + " ");
      
      if (Party.Inventory.Count > 0)
        displayItemList();
      displayItemDescription();
      
      string header = Game.String("Inventory", "StatusMenu");
      Emulator.Window(1, 1, header.Length + 2, 3);
        Emulator.Print(2, 2, header);
      Emulator.Window(header.Length + 4, 1, 7, 3);
        // The count excludes special items and is shown against a limit of 50.
        Emulator.Print(header.Length + 5, 2, Party.Inventory.CountWithoutSpecials.ToString().PadLeft(2) + "/" + 50);
    }
    
    /// <summary>
    /// Runs every frame on the inventory screen. An open popup takes all input first. Otherwise the
    /// cursor moves over rows 0 to Count, where the last row is the sort row, and the list scrolls
    /// to keep the cursor visible.
    /// </summary>
    private void inventoryControls()
    {
      if (Party.Inventory.Count > 0)
      {
        if (Menu != null && !Menu.IsDisposed)
        {
          // Cancel with the popup open is routed to the "Cancel" option. The return below then
          // stops the same press from also leaving the inventory.
          if (Controls.PressedCancel)
            Menu.Callback("Cancel");
          else
            Menu.Update();
          return;
        }
        
        if (Controls.PressedSelect)
        {
          Sound.Play(Sound.MenuSelect);
          // An item row opens the Use/Cancel/Drop popup; the row just past the items is the sort
          // row.
          if (selectedIndex < Party.Inventory.Count)
          {
            List<string> options = new List<string>(8);
            if (selectedSlot != null && selectedSlot.Item.FieldUse != null)
              options.Add("Use");
            options.Add("Cancel");
            options.Add("Drop");
            
            // The popup is placed beside the selected row, two tile rows per visible list row.
            Emulator.Window(21, 4 + (selectedIndex - startInventoryAt) * 2, 10, (options.Count * 2) + 1);
            Menu = new Menu(22, 5 + (selectedIndex - startInventoryAt) * 2, onSelect, options.ToArray());
            return;
          }
          else
          {
            switch (sortBy[sortingOption])
            {
              case "SortByName":
                Party.Inventory.SortByName();
                break;
              case "SortByNew":
                Party.Inventory.SortByNewest();
                break;
              case "SortByType":
                Party.Inventory.SortByType();
                break;
            }
            // After sorting, the option advances, so the label now names the next sort in the
            // cycle.
            sortingOption = Mather.Wrap(sortingOption + 1, 0, sortBy.Length);
          }
        }
        
        if (Controls.PressedMode)
        {
          Sound.Play(Sound.MenuSelect);
          viewingStats = !viewingStats;
        }
        
        if (Party.Inventory.Count > 0)
        {
          if (Controls.PressedUp)
          {
            Sound.Play(Sound.MenuMove);
            selectedIndex--;
          } 
          else if (Controls.PressedDown)
          {
            Sound.Play(Sound.MenuMove);
            selectedIndex++;
          }
          else if (Controls.PressedLeft)
          {
            Sound.Play(Sound.MenuMove);
            // Left pages up by 8. From the top it wraps to the sort row; within the first page it
            // stops at 0.
            if (selectedIndex == 0)
              selectedIndex = Party.Inventory.Count;
            else if (selectedIndex < 8)
              selectedIndex = 0;
            else
              selectedIndex -= 8;
          }
          else if (Controls.PressedRight)
          {
            Sound.Play(Sound.MenuMove);
            // Right pages down by 8. With 20 items, index 10 goes to 18, index 15 goes to the sort
            // row at 20, and from 20 it wraps to 0.
            if (selectedIndex == Party.Inventory.Count)
              selectedIndex = 0;
            else if (selectedIndex > Party.Inventory.Count - 8)
              selectedIndex = Party.Inventory.Count;
            else
              selectedIndex += 8;
          }
        }
        // Up and Down wrap: below 0 goes to the sort row, and past the sort row goes back to 0.
        if (selectedIndex < 0)
          selectedIndex = Mather.LargestOf(Party.Inventory.Contents.Count, 0);
        else if (selectedIndex >= Party.Inventory.Contents.Count + 1)
          selectedIndex = 0;
        
        // Keeps the cursor inside the 8 visible rows. With the cursor at 12 and the list starting
        // at 0, the list then starts at 5.
        if (selectedIndex < startInventoryAt)
          startInventoryAt = selectedIndex;
        else if (selectedIndex > startInventoryAt + 7)
          startInventoryAt = selectedIndex - 7;
        
        // Markers show when rows are hidden above or below; when nothing is hidden below, that
        // cell gets a tile instead of the marker.
        if (startInventoryAt > 0)
          Emulator.Print(15, 4, ">");
        else
          Emulator.Print(15, 4, " ");
        if (startInventoryAt < Party.Inventory.Count - 7)
          Emulator.Print(15, 20, "<");
        else
          Emulator.Set(15, 20, 15, 3, Flip.Vertical);
        
        displayItemList();
        displayItemDescription();
        Emulator.SetSprite(0, Menu.Pointer);
        // Rows are 16 pixels apart, starting 40 pixels from the top.
        Emulator.MoveSprite(0, 16 - Menu.CursorBounce, (selectedIndex - startInventoryAt) * 16 + 40);
      }
      else
        Emulator.Print(4, 5, Game.String("NoItems", "Items"));
      
      if (Controls.PressedCancel)
      {
        Doing = Action.Root;
        Sound.Play(Sound.Cancel);
        draw();
      }
    }

    private void displayItemList()
    {
      // Shows 8 rows from startInventoryAt, with the label of the next sort.
      Inventory.DisplayItems(5, startInventoryAt, 8, Party.Inventory.Contents, Game.String(sortBy[sortingOption], "Items"));
    }
    /// <summary>
    /// Chooses the item to describe by mode. The cursor on the sort row or the "Nothing" row leaves
    /// Item.None. The text is wrapped to 28 columns.
    /// </summary>
    private void displayItemDescription()
    {
      Emulator.Window(1, 22, 30, 5);
      Item item = Item.None;
      
      if (Doing == Action.ViewingEquipment)
      {
        switch (selectedIndex)
        {
          case 0:
            item = Party.Members[displayedCharacter].Weapon.Item;
            break;
          case 1:
            item = Party.Members[displayedCharacter].Armor.Item;
            break;
          case 2:
            item = Party.Members[displayedCharacter].Accessory1.Item;
            break;
        }
      } 
      else if (Doing == Action.ChangingEquipment)
      {
        if (selectedIndex >= 0 && selectedIndex < equipable.Count)
          item = equipable[selectedIndex].Item;
      }
      else
      {
        if (selectedIndex >= 0 && selectedIndex < Party.Inventory.Count)
          item = Party.Inventory[selectedIndex].Item;
      }
      
      string[] text;
      if (!viewingStats)
        text = Readout.BreakUpLine(item.Description, 28, 0);
      else
        text = Readout.BreakUpLine(Item.FormatItemStats(item), 28, 0);
      
      for (int i = 0; i < text.Length; i ++)
        Emulator.Print(2, 23 + i, text[i]);
    }
    
    /// <summary>
    /// Opens this menu straight on the slot view for a shop. Cancel from there returns to that shop
    /// and calls its GoShopping.
    /// </summary>
    public void EquipFromShop(VisitLocation location)
    {
      Set();
      this.location = location;
      equipOnly = true;
      beginEquiping();
    }
    /// <summary>
    /// Starts on the weapon row of the first party seat with descriptions, not stats, in the box.
    /// </summary>
    private void beginEquiping()
    {
      viewingStats = false;
      Doing = Action.ViewingEquipment;
      displayedCharacter = 0;
      startInventoryAt = 0;
      selectedIndex = 0;
      draw();
    }
    
    private void displayEquipment()
    {
      Emulator.ClearAllSprites();
      
      Character character = Party.Members[displayedCharacter];
      
      Emulator.Window(2, 2, 28, 13);
      if (Doing == Action.ChangingEquipment)
      {
        drawEquipableList();
      }
      else
      {
        Emulator.Print(3, 5, Game.String("Weapon", "StatusMenu"));
        Emulator.Print(6, 6, character.Weapon.Item.Name);
        
        Emulator.Print(3, 8, Game.String("Armor", "StatusMenu"));
        Emulator.Print(6, 9, character.Armor.Item.Name);
        
        Emulator.Print(3, 11, Game.String("Accessory", "StatusMenu"));
        Emulator.Print(6, 12, character.Accessory1.Item.Name);
      }
      drawEquipmentStatWindow();
      
      string equipmentTitle = Game.String("Equipment", "StatusMenu");
      Emulator.Window(1, 1, equipmentTitle.Length + 2, 3);
        Emulator.Print(2, 2, equipmentTitle);
      
      displayItemDescription();
    }
    /// <summary>
    /// Shows HP and stats for the current gear, or, while a list item is highlighted, a preview of
    /// the stats with that item in the slot. Each value is marked against the current value.
    /// </summary>
    private void drawEquipmentStatWindow()
    {
      Character character = Party.Members[displayedCharacter];
      Stats stats = character.Stats;
      int atk = character.Attack,
        def = character.Defense;
      if (Doing == Action.ChangingEquipment)
      {
        Item item = Item.None;
        if (selectedIndex >= 0 && selectedIndex < equipable.Count)
          item = equipable[selectedIndex].Item;
        
        // The preview removes the slot's current boost and adds the candidate's. With STR 20, a
        // current weapon giving +5 and a candidate giving +8, the preview is 23, shown as "> 23".
        // On the "Nothing" row the candidate is Item.None, so the preview shows the slot emptied.
        stats += item.StatBoost - assignTo.Item.StatBoost;
        // Attack is recomputed with the candidate only when the weapon slot is being changed;
        // otherwise the current weapon is used with the previewed stats.
        if (assignTo == Party.Members[displayedCharacter].Weapon)
          atk = Party.Members[displayedCharacter].CalculateAttackPowerWith(item, stats);
        else
          atk = Party.Members[displayedCharacter].CalculateAttackPowerWith(Party.Members[displayedCharacter].Weapon.Item, stats);
        // Defense changes by the difference in Block plus the difference in CON boost between
        // candidate and current item.
        def += item.Block + item.StatBoost.CON - assignTo.Item.Block - assignTo.Item.StatBoost.CON;
      }
      
      // Keeps the shown values within display ranges: MaxHP 1 to 999, all other stats 0 to 255.
      if (stats.MaxHP < 1)
        stats.MaxHP = 1;
      else if (stats.MaxHP > 999)
        stats.MaxHP = 999;
      
      if (stats.STR < 0)
        stats.STR = 0;
      else if (stats.STR > 255)
        stats.STR = 255;
      
      if (stats.CON < 0)
        stats.CON = 0;
      else if (stats.CON > 255)
        stats.CON = 255;
      
      if (stats.SPD < 0)
        stats.SPD = 0;
      else if (stats.SPD > 255)
        stats.SPD = 255;
      
      if (atk < 0)
        atk = 0;
      else if (atk > 255)
        atk = 255;
      
      if (def < 0)
        def = 0;
      else if (def > 255)
        def = 255;
      
      Emulator.Window(1, 14, 30, 7);
        Emulator.Print(5, 16, Game.String("HP", "Stats") + " " + character.HP.ToString().PadLeft(3) + " / " + stats.MaxHP.ToString().PadLeft(3));
      Stats.DrawHealthBar(2, 17, 18, character.HP, stats.MaxHP);
      // ">" means higher than the character's current value, "<" lower, and "~" unchanged.
      if (stats.STR > character.STR)
        Emulator.Print(22, 15, Game.String("STR", "Stats") + " >" + stats.STR.ToString().PadLeft(3));
      else if (stats.STR < character.STR)
        Emulator.Print(22, 15, Game.String("STR", "Stats") + " <" + stats.STR.ToString().PadLeft(3));
      else
        Emulator.Print(22, 15, Game.String("STR", "Stats") + " ~" + stats.STR.ToString().PadLeft(3));
      if (stats.CON > character.CON)
        Emulator.Print(22, 17, Game.String("CON", "Stats") + " >" + stats.CON.ToString().PadLeft(3));
      else if (stats.CON < character.CON)
        Emulator.Print(22, 17, Game.String("CON", "Stats") + " <" + stats.CON.ToString().PadLeft(3));
      else
        Emulator.Print(22, 17, Game.String("CON", "Stats") + " ~" + stats.CON.ToString().PadLeft(3));
      if (stats.SPD > character.SPD)
        Emulator.Print(22, 19, Game.String("SPD", "Stats") + " >" + stats.SPD.ToString().PadLeft(3));
      else if (stats.SPD < character.SPD)
        Emulator.Print(22, 19, Game.String("SPD", "Stats") + " <" + stats.SPD.ToString().PadLeft(3));
      else
        Emulator.Print(22, 19, Game.String("SPD", "Stats") + " ~" + stats.SPD.ToString().PadLeft(3));
      if (atk > character.Attack)
        Emulator.Print(2, 19, Game.String("ATK", "Stats") + " >" + atk.ToString().PadLeft(3));
      else if (atk < character.Attack)
        Emulator.Print(2, 19, Game.String("ATK", "Stats") + " <" + atk.ToString().PadLeft(3));
      else
        Emulator.Print(2, 19, Game.String("ATK", "Stats") + " ~" + atk.ToString().PadLeft(3));
      if (def > character.Defense)
        Emulator.Print(12, 19, Game.String("DEF", "Stats") + " >" + def.ToString().PadLeft(3));
      else if (def < character.Defense)
        Emulator.Print(12, 19, Game.String("DEF", "Stats") + " <" + def.ToString().PadLeft(3));
      else
        Emulator.Print(12, 19, Game.String("DEF", "Stats") + " ~" + def.ToString().PadLeft(3));
      
      Emulator.Print(5, 15, character.Name);
    }
    /// <summary>
    /// Blanks the list area, then draws 5 rows from startInventoryAt. The row at index
    /// equipable.Count is the "Nothing" row, drawn once after the last item. The uses column
    /// appears only for items that have uses.
    /// </summary>
    private void drawEquipableList()
    {
      Emulator.Fill(3, 5, 26, 9);
      
      for (int i = startInventoryAt; i < startInventoryAt + 5 && i <= equipable.Count; i ++)
      {
          if (i >= 0 && i < equipable.Count)
          {
            Emulator.Print(4, 5 + (i - startInventoryAt) * 2, equipable[i].Item.Name);
            if (equipable[i].Item.TotalUses > 0)
              Emulator.Print(20, 5 + (i - startInventoryAt) * 2, equipable[i].Uses.ToString().PadLeft(3) + " /" + equipable[i].Item.TotalUses.ToString().PadLeft(3));
          }
          else 
          {
            Emulator.Print(4, 5 + (i - startInventoryAt) * 2, Game.String("Nothing", "StatusMenu"));
          }
      }
      
      if (startInventoryAt > 0)
        Emulator.Print(15, 4, ">");
      else
        Emulator.Print(15, 4, " ");
      // The list has Count+1 rows with 5 visible, so rows remain below while the start is less
      // than Count-4.
      if (startInventoryAt < equipable.Count - 4)
        Emulator.Print(15, 14, "<");
      else
        Emulator.Set(15, 14, 15, 3);
    }
    
    /// <summary>
    /// Runs every frame on both equipment screens. The slot view moves between the three slots and
    /// party members; the list view picks a candidate or "Nothing". Select and Cancel switch
    /// between the two views.
    /// </summary>
    private void equipmentControls()
    {
      if (Doing == Action.ViewingEquipment)
      {
        // Switching members is allowed only in the slot view and only with more than one member.
        if (Party.MemberCount > 1)
        {
          if (Controls.PressedRight)
          {
            Sound.Play(Sound.MenuMove);
            do
            {
              displayedCharacter = Mather.Wrap(displayedCharacter + 1, 0, 3);
            } while (Party.Members[displayedCharacter] == null);
            draw();
          }
          else if (Controls.PressedLeft)
          {
            Sound.Play(Sound.MenuMove);
            do
            {
              displayedCharacter = Mather.Wrap(displayedCharacter - 1, 0, 3);
            } while (Party.Members[displayedCharacter] == null);
            draw();
          }
        }
        
        if (Controls.PressedUp)
        {
          selectedIndex = Mather.Wrap(selectedIndex - 1, 0, 3);
          Sound.Play(Sound.MenuMove);
        }
        else if (Controls.PressedDown)
        {
          selectedIndex = Mather.Wrap(selectedIndex + 1, 0, 3);
          Sound.Play(Sound.MenuMove);
        }
      }
      else if (Doing == Action.ChangingEquipment && equipable.Count >= 1)
      {
        if (Controls.PressedUp)
        {
          // Wrapping over Count+1 covers every item plus the "Nothing" row.
          selectedIndex = Mather.Wrap(selectedIndex - 1, 0, equipable.Count + 1);
          Sound.Play(Sound.MenuMove);
        }
        else if (Controls.PressedDown)
        {
          Sound.Play(Sound.MenuMove);
          selectedIndex = Mather.Wrap(selectedIndex + 1, 0, equipable.Count + 1);
        }
        else if (Controls.PressedLeft)
        {
          Sound.Play(Sound.MenuMove);
          // Left and Right page by 5 in the same way the inventory pages by 8.
          if (selectedIndex == 0)
            selectedIndex = equipable.Count;
          else if (selectedIndex < 5)
            selectedIndex = 0;
          else
            selectedIndex = Mather.Wrap(selectedIndex - 5, 0, equipable.Count + 1);
        }
        else if (Controls.PressedRight)
        {
          Sound.Play(Sound.MenuMove);
          if (selectedIndex == equipable.Count)
            selectedIndex = 0;
          else if (selectedIndex > equipable.Count - 5)
            selectedIndex = equipable.Count;
          else
            selectedIndex = Mather.Wrap(selectedIndex + 5, 0, equipable.Count + 1);
        }
      }
      if (Doing == Action.ChangingEquipment)
      {
        // Keeps the cursor inside the 5 visible rows.
        if (selectedIndex < startInventoryAt)
          startInventoryAt = selectedIndex;
        else if (selectedIndex > startInventoryAt + 4)
          startInventoryAt = selectedIndex - 4;
      }
      
      if (Controls.PressedMode)
      {
        Sound.Play(Sound.MenuSelect);
        viewingStats = !viewingStats;
      }
      
      if (Controls.PressedSelect)
      {
        if (Doing == Action.ViewingEquipment)
        {
          Sound.Play(Sound.MenuSelect);
          Doing = Action.ChangingEquipment;
          // Remembers the slot row so the cursor returns there afterwards.
          wasEquippingSlot = selectedIndex;
          switch (selectedIndex)
          {
            case 0:
              assignTo = Party.Members[displayedCharacter].Weapon;
              makeEquipmentListFor(Item.Type.Weapon);
              break;
            case 1:
              assignTo = Party.Members[displayedCharacter].Armor;
              makeEquipmentListFor(Item.Type.Armor);
              break;
            case 2:
              assignTo = Party.Members[displayedCharacter].Accessory1;
              makeEquipmentListFor(Item.Type.Accessory);
              break;
          }
          selectedIndex = 0;
          startInventoryAt = 0;
        }
        else if (Doing == Action.ChangingEquipment)
        {
          // Unequipping takes the slot's boost off the stats and returns the item to the inventory
          // unless the slot was empty. HP is then capped at the lower maximum before the slot is
          // cleared.
          if (selectedIndex == equipable.Count)
          {
            Sound.Play(Sound.MenuSelect);
            Party.Members[displayedCharacter].Jump(3);
            Party.Members[displayedCharacter].Stats -= assignTo.Item.StatBoost;
            if (assignTo.Item != Item.None)
              Party.Inventory.Add(assignTo);
            if (Party.Members[displayedCharacter].HP > Party.Members[displayedCharacter].MaxHP)
              Party.Members[displayedCharacter].HP = Party.Members[displayedCharacter].MaxHP;
            assignTo.Assign(Item.None);
          }
          else if (selectedIndex >= 0 && selectedIndex < equipable.Count)
          {
            Sound.Play(Sound.MenuSelect);
            Party.Members[displayedCharacter].Jump(3);
            Party.Members[displayedCharacter].Stats -= assignTo.Item.StatBoost;
            equipable[selectedIndex].Swap(assignTo);
            if (equipable[selectedIndex].Item == Item.None)
              Party.Inventory.Drop(equipable[selectedIndex]);
            Party.Members[displayedCharacter].Stats += assignTo.Item.StatBoost;
            if (Party.Members[displayedCharacter].HP > Party.Members[displayedCharacter].MaxHP)
              Party.Members[displayedCharacter].HP = Party.Members[displayedCharacter].MaxHP;
          }
          
          Doing = Action.ViewingEquipment;
          selectedIndex = wasEquippingSlot;
          draw();
        }
      }
      
      // Repainted every frame so the description and stat preview follow the cursor.
      displayItemDescription();
      drawEquipmentStatWindow();
      if (Doing == Action.ChangingEquipment)
        drawEquipableList();
      
      Emulator.SetSprite(0, Menu.Pointer);
      // Slot rows are 24 pixels apart starting at 48; list rows are 16 pixels apart starting at
      // 40.
      if (Doing == Action.ViewingEquipment)
        Emulator.MoveSprite(0, 32 - Menu.CursorBounce, selectedIndex * 24 + 48);
      else if (Doing == Action.ChangingEquipment)
        Emulator.MoveSprite(0, 16 - Menu.CursorBounce, (selectedIndex - startInventoryAt) * 16 + 40);
      
      // Cancel goes from the list back to the slot view. From the slot view it goes to the root
      // menu, or back to the shop in equip-only mode.
      if (Controls.PressedCancel)
      {
        if (Doing == Action.ChangingEquipment)
        {
          Doing = Action.ViewingEquipment;
          selectedIndex = wasEquippingSlot;
          Sound.Play(Sound.Cancel);
          draw();
        }
        else
        {
          Sound.Play(Sound.Cancel);
          if (!equipOnly)
          {
            Doing = Action.Root;
            selectedIndex = 0;
            draw();
          }
          else
          {
            location.Set();
            location.GoShopping();
          }
        }
      }
    }
    /// <summary>
    /// Collects matching inventory slots in inventory order.
    /// </summary>
    private void makeEquipmentListFor(Item.Type itemType)
    {
      equipable = new List<ItemSlot>();
      foreach (ItemSlot slot in Party.Inventory.Contents)
      {
        if (slot.Item.Kind == itemType)
          equipable.Add(slot);
      }
    }
    
    /// <summary>
    /// Each note key is resolved and its name placeholders are replaced with the current character
    /// names. Notes are separated by blank lines and the leading newlines trimmed. The text is
    /// wrapped to 26 columns and cut to 21 lines.
    /// </summary>
    private void displayNotes()
    {
      Emulator.ClearAllSprites();
      
      string notesTitle = Game.String("Notes", "StatusMenu");
      
      Emulator.Window(2, 2, 28, 25);
      Emulator.Window(1, 1, notesTitle.Length + 2, 3);
        Emulator.Print(2, 2, notesTitle);
        
      string text = string.Empty;
      
      foreach (string line in Party.Notes)
        text += "\n\n" + Game.String(line, "Notes").Replace("$HERO$", Character.Hero.Name).Replace("$GIRL$", Character.Girl.Name).Replace("$ALLY$", Character.Ally.Name).Replace("$BOYFRIEND$", Character.Boyfriend.Name);
      
      text = text.TrimStart('\n');
      
      string[] lines = Readout.BreakUpLine(text, 26);
      for (int i = 0; i < lines.Length && i < 21; i ++)
        Emulator.Print(3, 5 + i, lines[i]);
    }
    private void notesControls()
    {
      if (Controls.PressedCancel)
      {
        Doing = Action.Root;
        Sound.Play(Sound.Cancel);
        draw();
        return;
      }
      // Left, Right and Select all flip between the notes and records pages.
      if (Controls.PressedLeft || Controls.PressedRight || Controls.PressedSelect)
      {
        Sound.Play(Sound.MenuMove);
        if (Doing == Action.Notes)
          Doing = Action.Records;
        else if (Doing == Action.Records)
          Doing = Action.Notes;
        draw();
      }
    }
    
    /// <summary>
    /// Record values are right-aligned to 22 characters under their labels.
    /// </summary>
    public void displayRecords()
    {
      Emulator.ClearAllSprites();
      
      string recordsTitle = Game.String("Records", "StatusMenu");
      Emulator.Window(2, 2, 28, 25);
      Emulator.Window(1, 1, recordsTitle.Length + 2, 3);
        Emulator.Print(2, 2, recordsTitle);
      
      displayRecordsTime();
      
      int y = 4;
      Emulator.Print(5, y + 4, Game.String("TotalSteps"  , "StatusMenu") + "\n" + Game.Records.StepsTaken.ToString().PadLeft(22));
      Emulator.Print(5, y + 6, Game.String("TotalMoney"  , "StatusMenu") + "\n" + Game.Records.TotalMoney.ToString().PadLeft(22));
      Emulator.Print(5, y + 8, Game.String("TotalLoot"   , "StatusMenu") + "\n" + Game.Records.TotalLoot.ToString().PadLeft(22));
      Emulator.Print(5, y + 10, Game.String("Battles"    , "StatusMenu") + "\n" + Game.Records.Battles.ToString().PadLeft(22));
      Emulator.Print(5, y + 12, Game.String("Wins"       , "StatusMenu") + "\n" + Game.Records.Victories.ToString().PadLeft(22));
      Emulator.Print(5, y + 14, Game.String("Losses"     , "StatusMenu") + "\n" + Game.Records.Defeats.ToString().PadLeft(22));
      Emulator.Print(5, y + 16, Game.String("Escapes"    , "StatusMenu") + "\n" + Game.Records.Retreats.ToString().PadLeft(22));
      Emulator.Print(5, y + 18, Game.String("Kills"      , "StatusMenu") + "\n" + Game.Records.Kills.ToString().PadLeft(22));
      Emulator.Print(5, y + 20, Game.String("Deaths"     , "StatusMenu") + "\n" + Game.Records.Deaths.ToString().PadLeft(22));
    }
    /// <summary>
    /// Also called each frame from Update on the records page so both clocks tick. Hours here are
    /// zero-padded, unlike the root clock.
    /// </summary>
    public void displayRecordsTime()
    {
      int y = 4;
      
      Emulator.Print(5,  y + 0, Game.String("TotalTime",   "StatusMenu"));
        Emulator.Print(19, y + 1, ((int)Game.TotalPlaytime.TotalHours).ToString().PadLeft(2, '0') + ":" + Game.TotalPlaytime.Minutes.ToString().PadLeft(2, '0') + ":" + Game.TotalPlaytime.Seconds.ToString().PadLeft(2, '0'));
        Emulator.Print(5,  y + 2, Game.String("SessionTime", "StatusMenu"));
        Emulator.Print(19, y + 3, ((int)Game.SessionPlaytime.TotalHours).ToString().PadLeft(2, '0') + ":" + Game.SessionPlaytime.Minutes.ToString().PadLeft(2, '0') + ":" + Game.SessionPlaytime.Seconds.ToString().PadLeft(2, '0'));
    }
    
    public enum Action
    {
      ChangingEquipment,
      Inventory,
      Notes,
      Records,
      Root,
      Status,
      ViewingEquipment
    }
    /// <summary>
    /// Each key names both the sort to apply and its label string; the array order is the cycle
    /// order.
    /// </summary>
    private static readonly string[] sortBy = new string[]
    {
      "SortByType",
      "SortByName",
      "SortByNew"
    };
  }
}
