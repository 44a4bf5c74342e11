/*
 * A single achievement whose localized name, description and two unlock messages are looked up by
 * its handle. It tracks Progress toward Goal along with an unlocked flag. Each constructor call
 * adds the instance to Achievements.Collection, and unlocking pushes it onto
 * Achievements.NotificationQueue, so both must exist before any achievement is created.
 */
using VisionRiders.OFE.Data;
using CalveVan.Emulation;
using CalveVan.Scripting;

namespace CalveVan.Extras
{
    public class Achievement
    {
        public Achievement(int id, string handle)
            : this(id, handle, 0, 0)
        {

        }

        public Achievement(int id, string handle, int x, int y)
        {
            this.ID = id;
            this.Handle = handle;
            this.Name = Program.Strings.Get(handle, "Achievements");
            this.Description = Program.Strings.Get(handle + "Desc", "Achievements");
            this.UnlockMessageA = Program.Strings.Get(handle + "UnlockA", "Achievements");
            this.UnlockMessageB = Program.Strings.Get(handle + "UnlockB", "Achievements");
            // The clear icon is set only when both coordinates are non-zero, so the two-argument
            // constructor, which passes 0 and 0, leaves it unset.
            if (x != 0 && y != 0)
            {
                this.ClearIcon = SpriteMap.FromRectangle(x, y, 3, 3);
            }
            this.LockedIcon = SpriteMap.FromRectangle(32, 19, 3, 3);
            Achievements.Collection.Add(this);
        }

        public string Handle { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string UnlockMessageA { get; set; }
        public string UnlockMessageB { get; set; }
        public SpriteMap ClearIcon;
        public SpriteMap LockedIcon;
        public int Goal { get; set; }
        public int Progress { get; set; }
        public void Advance()
        {
            this.Advance(1);
        }
        /// <summary>
        /// Clamps Progress at Goal and unlocks on reaching it. With Goal 10 and Progress 8,
        /// Advance(5) gives 13, clamped to 10, then calls Unlock. With Goal 0 nothing happens, so
        /// such achievements unlock only through Unlock.
        /// </summary>
        public void Advance(int value)
        {
            if (this.Progress < this.Goal)
            {
                this.Progress += value;
                if (this.Progress >= this.Goal)
                {
                    this.Progress = this.Goal;
                    this.Unlock();
                }
            }
        }
        public bool isUnlocked { get; set; }
        public void Unlock()
        {
            // Only the first call queues a notification; later calls do nothing.
            if (!this.isUnlocked)
            {
                this.isUnlocked = true;
                Achievements.NotificationQueue.Enqueue(this);
            }
        }
    }
}
