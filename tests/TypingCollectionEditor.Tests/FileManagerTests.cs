/*
 * Runs FileManager against real folders. Each test either writes its inputs under root, a random
 * temp folder, or reads the Mods folder under the test assembly's base directory, then checks what
 * the reads and writes return. xUnit builds a new instance for each test, so every test gets its
 * own root, and Dispose deletes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace TypingCollectionEditor.Tests
{
    /// <summary>
    /// Each test takes the file steps of one of the editor's jobs, calling FileManager as
    /// MainWindow does, in a temporary mods folder or in the stand-in stubs/Mods.
    /// </summary>
    public class FileManagerTests : IDisposable
    {
        private readonly FileManager fm = new FileManager();
        /// <summary>
        /// Only the path is chosen here; the folder appears when WriteFile or SaveToJson first
        /// creates it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string stubModsPath = Path.Combine(AppContext.BaseDirectory, "Mods");

        public void Dispose()
        {
            // Tests that read only the Mods folder never create root, and Directory.Delete would
            // throw on a missing folder.
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        private string WriteFile(string relativePath, string text)
        {
            string fullPath = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, text);

            return fullPath;
        }

        [Fact]
        public void ModListKeepsOnlyFoldersWithReadableInfo()
        {
            // Four mod folders: two readable, one with cut-off JSON and one with no info.json at
            // all.
            WriteFile("Core/info.json", "{ \"name\": \"Core\", \"isCore\": true }");
            // isCore is absent, so it keeps the bool default of false after deserializing.
            WriteFile("Extra/info.json", "{ \"name\": \"Extra\" }");
            WriteFile("Broken/info.json", "{ \"name\": ");
            Directory.CreateDirectory(Path.Combine(root, "NoInfo"));

            string[] modsDirNames = fm.GetSubDirectories(root);
            Dictionary<string, bool> isCoreByName = new Dictionary<string, bool>();

            for (int j = 0; j < modsDirNames.Length; j++)
            {
                // NoInfo fails with a missing-file IOException and Broken with a JsonException,
                // and both come back as isRead false.
                ModInfo modInfo = fm.GetObjectFromPath<ModInfo>(Path.Combine(modsDirNames[j], "info.json"), out bool isRead);

                if (isRead)
                {
                    isCoreByName.Add(modInfo.name, modInfo.isCore);
                }
            }

            // All four folders are listed, but only the two readable ones reach the dictionary.
            Assert.Equal(4, modsDirNames.Length);
            Assert.Equal(new Dictionary<string, bool> { { "Core", true }, { "Extra", false } }, isCoreByName);
        }

        [Fact]
        public void ModWithoutAFolderGivesNoneOfThePreviousModsObjects()
        {
            string corePath = Path.Combine(stubModsPath, "Core");
            string extraPath = Path.Combine(stubModsPath, "Extra");

            // LoadFiles replaces fileInfos, so Core's languages are copied into a list before
            // Extra's folder is loaded.
            fm.LoadFiles(Path.Combine(corePath, "TypingLanguages"), "json", SearchOption.TopDirectoryOnly);
            List<TypingLanguage> languages = fm.GetObjectsFromFiles<TypingLanguage>().ToList();
            fm.LoadFiles(Path.Combine(extraPath, "TypingLanguages"), "json", SearchOption.TopDirectoryOnly);
            languages.AddRange(fm.GetObjectsFromFiles<TypingLanguage>());

            Assert.Equal(new[] { "de", "en", "fr" }, languages.Select(tl => tl.id).OrderBy(id => id));

            Assert.Equal(2, fm.LoadFiles(Path.Combine(corePath, "TypingChallenges/Contexts/"), "json", SearchOption.TopDirectoryOnly));
            Assert.Equal(2, fm.GetObjectsFromFiles<TypingContextModel>().Length);
            // The 0 result also resets fileInfos to empty, so Core's two contexts are not read
            // again below.
            Assert.Equal(0, fm.LoadFiles(Path.Combine(extraPath, "TypingChallenges/Contexts/"), "json", SearchOption.TopDirectoryOnly));
            Assert.Empty(fm.GetObjectsFromFiles<TypingContextModel>());
        }

        [Fact]
        public void CollectionListFindsUnreadableFilesButDoesNotReadThem()
        {
            WriteFile("Mod/TypingChallenges/Collections/Collection-Good.json", "{ \"name\": \"Good\" }");
            WriteFile("Mod/TypingChallenges/Collections/Collection-Malformed.json", "{ \"name\": [ }");
            // Empty text gives no object, so isRead ends false, just as it does for the malformed
            // file.
            WriteFile("Mod/TypingChallenges/Collections/Collection-Empty.json", "");

            // The count includes files that later fail to read; it equals fileInfos.Length, which
            // the loop indexes.
            int filesLoaded = fm.LoadFiles(Path.Combine(root, "Mod/TypingChallenges/Collections"), "json", SearchOption.TopDirectoryOnly);
            List<string> names = new List<string>();

            for (int j = 0; j < filesLoaded; j++)
            {
                TypingChallengeCollection tcc = fm.GetObjectFromFileInfo<TypingChallengeCollection>(fm.fileInfos[j], out bool isRead);

                if (isRead)
                {
                    names.Add(tcc.name);
                }
            }

            Assert.Equal(3, filesLoaded);
            Assert.Equal(new[] { "Good" }, names);
        }

        [Fact]
        public void NewCollectionCreatesTheCollectionsFolderAndFile()
        {
            string newTccPath = Path.Combine(root, "Mod/TypingChallenges/Collections");
            string newFilePath = Path.Combine(newTccPath, "Collection-My list.json");
            Assert.False(fm.DoesFileExist(newFilePath));

            // This overload creates the missing Collections folder with its parents and adds .json
            // to the name.
            fm.SaveToJson(new TypingChallengeCollection { name = "My list" }, newTccPath, "Collection-My list", true);

            Assert.True(fm.DoesFileExist(newFilePath));
            Assert.Equal(1, fm.LoadFiles(newTccPath, "json", SearchOption.TopDirectoryOnly));
            TypingChallengeCollection tcc = fm.GetObjectFromPath<TypingChallengeCollection>(newFilePath);
            Assert.Equal("My list", tcc.name);
            // A field left null is written as null and read back as null.
            Assert.Null(tcc.typingChallenges);
        }

        [Fact]
        public void SavedEditsComeBackAsWritten()
        {
            // Editing a copy under root leaves the shared Mods file unchanged for other tests.
            string fullPath = WriteFile("Collection-Basics.json", File.ReadAllText(Path.Combine(stubModsPath, "Core/TypingChallenges/Collections/Collection-Basics.json")));
            TypingChallengeCollection tcc = fm.GetObjectFromPath<TypingChallengeCollection>(fullPath);
            Assert.Equal(new[] { "en", "xx" }, tcc.compatibleLanguages);

            tcc.compatibleLanguages = new[] { "en", "fr" };
            tcc.contextKeys = new[] { "Sentences" };
            tcc.typingChallenges[1].displayText = "Edited";
            // Arrays have a fixed length, so a challenge is added by building a new array; its
            // displayText stays null.
            tcc.typingChallenges = tcc.typingChallenges.Concat(new[] { new TypingChallenge { referenceText = "New" } }).ToArray();
            // The full-path overload creates no folder; root already exists from WriteFile.
            fm.SaveToJson(tcc, fullPath, true);
            TypingChallengeCollection saved = fm.GetObjectFromPath<TypingChallengeCollection>(fullPath, out bool isRead);

            Assert.True(isRead);
            Assert.Equal(new[] { "en", "fr" }, saved.compatibleLanguages);
            Assert.Equal(new[] { "Sentences" }, saved.contextKeys);
            Assert.Equal(new[] { "The quick brown fox", "Edited", null }, saved.typingChallenges.Select(tc => tc.displayText));
            Assert.Equal("New", saved.typingChallenges[2].referenceText);
            // Removing carriage returns makes the check hold for either line ending, and the
            // two-space indent shows that isIndented took effect.
            Assert.Contains("\n  \"name\": \"Basics\"", File.ReadAllText(fullPath).Replace("\r", ""));
        }
    }
}
