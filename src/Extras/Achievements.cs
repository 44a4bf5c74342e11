/*
 * Registry for every achievement. Init creates the collection and notification queue, then
 * constructs each achievement, which registers itself, and lookups by ID or handle scan that
 * collection. NotifyPlayer drains queued unlocks into script lines and plays them. Save and Load
 * persist each achievement's ID, unlocked flag and progress to a binary file whose folder depends
 * on the storage setting. Load matches records against the collection by ID, so Init has to run
 * first.
 */
using System;
using System.Collections.Generic;
using VisionRiders.OFE.Data;
using CalveVan.Scripting;

namespace CalveVan.Extras
{
    public static class Achievements
    {
        /// <summary>
        /// Filled by the Achievement constructor in Init's creation order, which is also the order
        /// Save writes records.
        /// </summary>
        public static List<Achievement> Collection;
        /// <summary>
        /// Unlocked achievements waiting for NotifyPlayer; Unlock adds each one at most once.
        /// </summary>
        public static Queue<Achievement> NotificationQueue;

        public static Achievement Complete;
        public static Achievement Max;
        public static Achievement OneMagic;
        public static Achievement LeveledMagic;
        public static Achievement AllMagic;
        public static Achievement FullMagic;
        public static Achievement NoMagic;
        public static Achievement School;
        public static Achievement School2;
        public static Achievement Doctor;
        public static Achievement NoUni;
        public static Achievement Chiefs;
        public static Achievement Step1000;
        public static Achievement Marathon;
        public static Achievement Gold1000;
        public static Achievement Gold50000;
        public static Achievement Gold250000;
        public static Achievement Millionaire;
        public static Achievement Battle1;
        public static Achievement Battle50;
        public static Achievement Battle250;
        public static Achievement Battle1000;
        public static Achievement Battle3000;
        public static Achievement BigHit;
        public static Achievement Pet;
        public static Achievement Dreamer;
        public static Achievement Chest25;
        public static Achievement Chest200;
        public static Achievement Chest500;
        public static Achievement Full;
        public static Achievement Dowser;
        public static Achievement Time;

        /// <summary>
        /// The collection and queue must be created before the first Achievement, because its
        /// constructor adds to them. IDs are the keys Save writes and Load matches, so changing one
        /// detaches saved progress. Achievements with no Goal keep 0, so Advance never changes them
        /// and they are unlocked directly.
        /// </summary>
        public static void Init()
        {
            Achievements.Collection = new List<Achievement>();
            Achievements.NotificationQueue = new Queue<Achievement>();
            Complete = new Achievement(16, "Complete", 32, 16);
            Max = new Achievement(20, "Max", 44, 22);
            OneMagic = new Achievement(23, "OneMagic", 32, 25);
            AllMagic = new Achievement(24, "AllMagic", 50, 22);
            LeveledMagic = new Achievement(25, "LeveledMagic", 56, 16);
            FullMagic = new Achievement(26, "FullMagic", 59, 16);
            NoMagic = new Achievement(29, "NoMagic", 32, 22);
            School = new Achievement(30, "School", 50, 16);
            School2 = new Achievement(31, "School2", 53, 16);
            School2.Goal = 10;
            Doctor = new Achievement(32, "Doctor", 53, 19);
            Doctor.Goal = 50;
            NoUni = new Achievement(33, "NoUni", 35, 25);
            Chiefs = new Achievement(34, "Chiefs", 47, 22);
            Gold1000 = new Achievement(35, "Gold1000", 56, 19);
            Gold1000.Goal = 2000;
            Gold50000 = new Achievement(36, "Gold50000", 38, 22);
            Gold50000.Goal = 50000;
            Gold250000 = new Achievement(37, "Gold250000", 41, 22);
            Gold250000.Goal = 250000;
            Millionaire = new Achievement(38, "Millionaire", 44, 19);
            Millionaire.Goal = 1000000;
            Step1000 = new Achievement(40, "Step1000", 50, 19);
            Step1000.Goal = 10000;
            Marathon = new Achievement(41, "Marathon", 47, 19);
            Marathon.Goal = 42195;
            Battle1 = new Achievement(50, "Battle1", 35, 16);
            Battle50 = new Achievement(51, "Battle50", 38, 16);
            Battle50.Goal = 100;
            Battle250 = new Achievement(52, "Battle250", 41, 16);
            Battle250.Goal = 300;
            Battle1000 = new Achievement(53, "Battle1000", 44, 16);
            Battle1000.Goal = 1000;
            Battle3000 = new Achievement(54, "Battle3000", 47, 16);
            Battle3000.Goal = 3000;
            BigHit = new Achievement(57, "BigHit", 59, 22);
            Pet = new Achievement(60, "Pet", 50, 16);
            Dreamer = new Achievement(64, "Dreamer", 41, 25);
            Time = new Achievement(68, "Time", 44, 25);
            Chest25 = new Achievement(70, "Chest25", 35, 22);
            Chest25.Goal = 50;
            Chest200 = new Achievement(71, "Chest200", 56, 22);
            Chest200.Goal = 200;
            Chest500 = new Achievement(72, "Chest500", 59, 19);
            Chest500.Goal = 500;
            Full = new Achievement(74, "Full", 38, 25);
            Dowser = new Achievement(75, "Dowser", 53, 22);
        }

        /// <summary>
        /// First achievement with the ID, or null when none matches.
        /// </summary>
        public static Achievement FindByID(int id)
        {
            foreach (Achievement achievement in Achievements.Collection)
            {
                if (achievement.ID == id)
                {
                    return achievement;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact string comparison; returns null when no handle matches.
        /// </summary>
        public static Achievement FindByHandle(string handle)
        {
            foreach (Achievement achievement in Achievements.Collection)
            {
                if (achievement.Handle == handle)
                {
                    return achievement;
                }
            }
            return null;
        }

        public static void UnlockAll()
        {

        }

        public static void ResetAll()
        {

        }

        /// <summary>
        /// Empties the queue. For each achievement it creates SFX(76) and a line with $ACHIEVEMENT$
        /// replaced by its name, plus each unlock message that is neither blank nor
        /// DataTree.DoesNotExist. Script.Play runs even when nothing was queued.
        /// </summary>
        public static void NotifyPlayer()
        {
            while (Achievements.NotificationQueue.Count > 0)
            {
                Achievement achievement = Achievements.NotificationQueue.Dequeue();
                new SFX(76);
                new Line(Program.Strings.Get("Unlock", "Achievements").Replace("$ACHIEVEMENT$", achievement.Name));
                if (!string.IsNullOrWhiteSpace(achievement.UnlockMessageA) && achievement.UnlockMessageA != DataTree.DoesNotExist)
                {
                    new Line(achievement.UnlockMessageA);
                }
                if (!string.IsNullOrWhiteSpace(achievement.UnlockMessageB) && achievement.UnlockMessageB != DataTree.DoesNotExist)
                {
                    new Line(achievement.UnlockMessageB);
                }
            }
            Script.Play();
        }

        /// <summary>
        /// Set at the start of Load, so it is true even when no file was found.
        /// </summary>
        public static bool WasLoaded { get; private set; }
        private static string filename
        {
            get
            {
                // Folder chosen by Game.Settings.SelectedStorageLocation. Any value not listed
                // falls back to the documents-folder path.
                switch (Game.Settings.SelectedStorageLocation)
                {
                    case Settings.DataLocation.DocumentsFolder:
                        {
                            return System.IO.Path.Combine(VisionRiders.OFE.Core.UserFolder, SaveData.UserFolderName, "Achievements.data");
                        }
                    case Settings.DataLocation.InstallDirectory:
                        {
                            return System.IO.Path.Combine(VisionRiders.OFE.Core.Directory, "Save Data", "Achievements.data");
                        }
                    case Settings.DataLocation.Cloud:
                        {
                            return System.IO.Path.Combine(VisionRiders.OFE.Core.Directory, "Cloud", "Achievements.data");
                        }
                }
                return System.IO.Path.Combine(VisionRiders.OFE.Core.UserFolder, SaveData.UserFolderName, "Achievements.data");
            }
        }

        /// <summary>
        /// Overwrites the file with a 16-character ASCII tag, a byte 3, and one more byte: the
        /// first byte of filesafe, or 0 when it has none. Then come three little-endian Int32
        /// values per achievement: ID, 1 or 0 for unlocked, and Progress. With N achievements, the
        /// file is 18 + 12N bytes.
        /// </summary>
        public static void Save()
        {
            using (System.IO.FileStream fileStream = new System.IO.FileStream(Achievements.filename, System.IO.FileMode.Create))
            {
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fileStream);
                writer.Write(System.Text.Encoding.ASCII.GetBytes("ACHIEVE "));
                writer.Write(System.Text.Encoding.ASCII.GetBytes("AnotStar"));
                writer.Write((byte)3);
                byte[] filesafe = System.Text.Encoding.ASCII.GetBytes("");
                if (filesafe.Length > 0)
                {
                    writer.Write(filesafe[0]);
                }
                else
                {
                    writer.Write((byte)0);
                }
                // Records follow Collection order, but Load does not rely on that because it
                // matches by ID.
                foreach (Achievement achievement in Achievements.Collection)
                {
                    writer.Write(achievement.ID);
                    if (achievement.isUnlocked)
                    {
                        writer.Write(1);
                    }
                    else
                    {
                        writer.Write(0);
                    }
                    writer.Write(achievement.Progress);
                }
            }
        }

        /// <summary>
        /// Restores unlocked flags and progress from the layout Save writes.
        /// </summary>
        public static void Load()
        {
            Achievements.WasLoaded = true;

            // With no file, every achievement is reset to locked with zero progress.
            if (!System.IO.File.Exists(Achievements.filename))
            {
                VisionRiders.OFE.Debug.LogFailure("Achievements progress file could not be found!");
                foreach (Achievement achievement in Achievements.Collection)
                {
                    achievement.Progress = 0;
                    achievement.isUnlocked = false;
                }

                return;
            }
            using (System.IO.FileStream fileStream = new System.IO.FileStream(Achievements.filename, System.IO.FileMode.Open))
            {
                System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream);
                // A file whose first 16 characters differ from the tag is skipped entirely,
                // leaving current values untouched.
                if (new string(reader.ReadChars(16)) == "ACHIEVE AnotStar")
                {
                    // Skips the two bytes Save writes after the tag; their values are not checked.
                    reader.ReadBytes(2);
                    while (reader.PeekChar() != -1)
                    {
                        try
                        {
                            // All three fields are read before anything is applied, so a record
                            // that is cut short throws before changing its achievement. For
                            // example, a 50-byte file holds two full records plus 8 bytes, so the
                            // third record's progress read throws. Records with unknown IDs are
                            // read and dropped.
                            Achievement achievement = FindByID(reader.ReadInt32());
                            bool isUnlocked = false;
                            if (reader.ReadInt32() == 1)
                            {
                                isUnlocked = true;
                            }
                            int progress = reader.ReadInt32();
                            if (achievement != null)
                            {
                                achievement.isUnlocked = isUnlocked;
                                achievement.Progress = progress;
                            }
                        }
                        catch (System.IO.EndOfStreamException)
                        {
                            // A truncated file stops loading here; records already applied are
                            // kept.
                            VisionRiders.OFE.Debug.LogFailure("Achievement progress file was corrupted, or is missing data!");
                            return;
                        }
                    }
                }
            }
        }
    }
}
