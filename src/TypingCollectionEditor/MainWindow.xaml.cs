/*
 * Edits typing challenge collections stored as JSON inside mod folders found beside the working
 * directory. The window is its own data context. At startup it lists mods. Choosing a mod gathers
 * typing languages and context models from every mod and lists the chosen mod's collections.
 * Choosing a collection reads it from disk into currentTcc and rebuilds the three Current lists
 * from it. Every edit changes currentTcc's arrays, then ModifyCurrentTcc rebuilds those lists and
 * marks the title with an asterisk. Ctrl+S writes currentTcc back over its file and reloads it,
 * which clears the modified state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace TypingCollectionEditor
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string arg) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(arg));
        /// <summary>
        /// Each loader below calls LoadFiles on this shared instance and reads its results right
        /// away, before any other load, so those pairs must not be split or reordered.
        /// </summary>
        private readonly FileManager fm = new FileManager();
        /// <summary>
        /// Relative to the working directory, so mod folders are the subdirectories of its parent.
        /// </summary>
        private readonly string modsPath = "..\\";
        /// <summary>
        /// Collections sit in this folder inside each mod folder, and new ones are written there.
        /// </summary>
        private readonly string tccSubPath = "TypingChallenges\\Collections";

        /// <summary>
        /// Flipped by F1, which then rebuilds the collection list.
        /// </summary>
        public bool HasAutocorrect { get; set; } = false;
        /// <summary>
        /// Mods whose info.json could be read, with core mods placed at the front.
        /// </summary>
        public ObservableCollection<ModInterface> ModInterfaces { get; set; } = new ObservableCollection<ModInterface>();
        /// <summary>
        /// Collections of the selected mod that parsed, each with the full path it is saved back
        /// to.
        /// </summary>
        public ObservableCollection<TccInterface> TccInterfaces { get; set; } = new ObservableCollection<TccInterface>();
        /// <summary>
        /// Languages and context models gathered from every mod, not just the selected one, and
        /// used to resolve the ids and names a collection refers to.
        /// </summary>
        public ObservableCollection<TypingLanguageInterface> TlInterfaces { get; set; } = new ObservableCollection<TypingLanguageInterface>();
        public ObservableCollection<TypingContextModelInterface> TcmInterfaces { get; set; } = new ObservableCollection<TypingContextModelInterface>();
        /// <summary>
        /// Lists rebuilt from currentTcc whenever it is loaded or edited; entries reuse objects
        /// from the two lists above when a match exists.
        /// </summary>
        public ObservableCollection<TypingLanguageInterface> CurrentTlInterfaces { get; set; } = new ObservableCollection<TypingLanguageInterface>();
        public ObservableCollection<TypingContextModelInterface> CurrentTcmInterfaces { get; set; } = new ObservableCollection<TypingContextModelInterface>();
        public ObservableCollection<TypingChallengeInterface> CurrentTcInterfaces { get; set; } = new ObservableCollection<TypingChallengeInterface>();

        /// <summary>
        /// Positions in ModInterfaces and TccInterfaces; the second picks which file delete, open
        /// and save act on.
        /// </summary>
        private int modIndex;
        private int tccIndex;
        /// <summary>
        /// The loaded collection; edits change it in memory only and reach disk on save.
        /// </summary>
        private TypingChallengeCollection currentTcc;
        /// <summary>
        /// Window title without the modified mark, so ModifyCurrentTcc can append " *" to a clean
        /// base each time.
        /// </summary>
        private string title;
        /// <summary>
        /// Set by every edit and cleared whenever a collection is loaded from disk; while false,
        /// saving does nothing.
        /// </summary>
        private bool isModified;
        /// <summary>
        /// Set when a challenge is added so the next growth of the item panel moves focus to the
        /// new row.
        /// </summary>
        private bool isNewTc;

        public MainWindow()
        {
            InitializeComponent();

            DataContext = this;

            // This does not call SelectMod; languages, contexts and collections load through
            // ModList_SelectionChanged.
            RefreshModList();

            KeyDown += MainWindow_KeyDown;
        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                HasAutocorrect = !HasAutocorrect;
                RefreshTypingChallengeCollectionList();
            }

            // Modifiers must equal Control exactly, so Ctrl+Shift+S does not save.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.S)
            {
                SaveCurrentTcc();
            }
        }

        private void SelectMod(int index)
        {
            modIndex = index;

            // Languages and contexts are refreshed before the collection list because that list's
            // enable checks read their counts, and loading a collection looks up ids and names in
            // them.
            RefreshLanguageList();
            RefreshTcmList();
            RefreshTypingChallengeCollectionList();
        }

        /// <summary>
        /// ModInterfaces holds core mods first, so when two mods define the same language id the
        /// core mod's entry survives. For example, ids en, fr from a core mod and en, de from
        /// another give en from the core mod, then fr, de.
        /// </summary>
        private void RefreshLanguageList()
        {
            TlInterfaces.Clear();

            List<TypingLanguage> newTls = new List<TypingLanguage>();

            for (int j = 0; j < ModInterfaces.Count; j++)
            {
                fm.LoadFiles(Path.Combine(ModInterfaces[j].path, "TypingLanguages"), "json", SearchOption.TopDirectoryOnly);
                newTls.AddRange(fm.GetObjectsFromFiles<TypingLanguage>());
            }

            // Deduplicated by id, first occurrence kept, as contexts are by name below.
            newTls = newTls.GroupBy(tl => tl.id).Select(group => group.First()).ToList();

            for (int j = 0; j < newTls.Count; j++)
            {
                // Every gathered language is marked compatible; entries built for unknown ids in
                // RefreshCurrentTlList leave it unset.
                TlInterfaces.Add(new TypingLanguageInterface
                {
                    Id = newTls[j].id,
                    Name = newTls[j].name,
                    IsCompatible = true
                });
            }
        }

        /// <summary>
        /// Gathers the same way as RefreshLanguageList, keyed by name with a linear scan: a name
        /// already taken by an earlier mod is skipped, so core mods win.
        /// </summary>
        private void RefreshTcmList()
        {
            TcmInterfaces.Clear();

            List<TypingContextModel> tcms = new List<TypingContextModel>();

            for (int j = 0; j < ModInterfaces.Count; j++)
            {
                fm.LoadFiles(Path.Combine(ModInterfaces[j].path, "TypingChallenges/Contexts/"), "json", SearchOption.TopDirectoryOnly);
                TypingContextModel[] newTcms = fm.GetObjectsFromFiles<TypingContextModel>();

                for (int k = 0; k < newTcms.Length; k++)
                {
                    bool isDuplicate = false;

                    for (int n = 0; n < tcms.Count; n++)
                    {
                        if (tcms[n].name == newTcms[k].name)
                        {
                            isDuplicate = true;
                            break;
                        }
                    }

                    if (!isDuplicate)
                    {
                        tcms.Add(newTcms[k]);
                    }
                }
            }

            for (int j = 0; j < tcms.Count; j++)
            {
                TcmInterfaces.Add(new TypingContextModelInterface
                {
                    Name = tcms[j].name,
                    IsCompatible = true
                });
            }
        }

        /// <summary>
        /// Reads the file again from disk, so any unsaved in-memory edits are replaced. currentTcc
        /// must be set before the three refreshes, which all read it, and index must be a valid
        /// position in TccInterfaces.
        /// </summary>
        private void SelectTypingChallengeCollection(int index)
        {
            tccIndex = index;

            currentTcc = fm.GetObjectFromPath<TypingChallengeCollection>(TccInterfaces[index].fullPath);

            RefreshCurrentTlList();
            RefreshCurrentTcmList();
            RefreshCurrentTcList();

            title = $"Typing Collection Editor - {ModInterfaces[modIndex].Name} - {currentTcc.name}";
            Title = title;
            isModified = false;
        }

        /// <summary>
        /// For each language id in the collection, reuses the matching object from TlInterfaces; an
        /// id no mod defines gets a bare entry showing the id as its name, so unknown ids stay
        /// visible. Repeated ids give repeated entries.
        /// </summary>
        private void RefreshCurrentTlList()
        {
            CurrentTlInterfaces.Clear();

            if (currentTcc.compatibleLanguages != null && currentTcc.compatibleLanguages.Length > 0)
            {
                for (int j = 0; j < currentTcc.compatibleLanguages.Length; j++)
                {
                    bool isFound = false;

                    for (int n = 0; n < TlInterfaces.Count; n++)
                    {
                        if (TlInterfaces[n].Id == currentTcc.compatibleLanguages[j])
                        {
                            CurrentTlInterfaces.Add(TlInterfaces[n]);
                            isFound = true;
                            break;
                        }
                    }

                    if (!isFound)
                    {
                        CurrentTlInterfaces.Add(new TypingLanguageInterface
                        {
                            Id = currentTcc.compatibleLanguages[j],
                            Name = currentTcc.compatibleLanguages[j]
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Works like RefreshCurrentTlList, matching context keys against TcmInterfaces by name; an
        /// unknown key becomes a bare entry with only the name set.
        /// </summary>
        private void RefreshCurrentTcmList()
        {
            CurrentTcmInterfaces.Clear();

            if (currentTcc.contextKeys != null && currentTcc.contextKeys.Length > 0)
            {
                for (int j = 0; j < currentTcc.contextKeys.Length; j++)
                {
                    bool isFound = false;

                    for (int n = 0; n < TcmInterfaces.Count; n++)
                    {
                        if (TcmInterfaces[n].Name == currentTcc.contextKeys[j])
                        {
                            CurrentTcmInterfaces.Add(TcmInterfaces[n]);
                            isFound = true;
                            break;
                        }
                    }

                    if (!isFound)
                    {
                        CurrentTcmInterfaces.Add(new TypingContextModelInterface
                        {
                            Name = currentTcc.contextKeys[j]
                        });
                    }
                }
            }
        }

        /// <summary>
        /// A null array leaves the list empty. Index records each challenge's position in
        /// typingChallenges; the text and remove handlers parse an element's Tag as a position in
        /// the same array, and rebuilding after every add or remove keeps positions in step.
        /// </summary>
        private void RefreshCurrentTcList()
        {
            CurrentTcInterfaces.Clear();

            if (currentTcc.typingChallenges == null)
            {
                return;
            }

            for (int j = 0; j < currentTcc.typingChallenges.Length; j++)
            {
                TypingChallenge tc = currentTcc.typingChallenges[j];

                CurrentTcInterfaces.Add(new TypingChallengeInterface
                {
                    Index = j,
                    DisplayText = tc.displayText,
                    ReferenceText = tc.referenceText
                });
            }
        }

        /// <summary>
        /// A folder whose info.json cannot be read is skipped. Core mods are inserted at position
        /// 0, so among several core mods the last one read ends up first.
        /// </summary>
        public void RefreshModList()
        {
            string[] modsDirNames = fm.GetSubDirectories(modsPath);
            ModInterfaces.Clear();

            for (int j = 0; j < modsDirNames.Length; j++)
            {
                ModInfo modInfo = fm.GetObjectFromPath<ModInfo>(Path.Combine(modsDirNames[j], "info.json"), out bool isRead);
                string logoPath = Path.Combine(modsDirNames[j], "logo.png");
                FileInfo logoInfo = new FileInfo(logoPath);
                logoPath = logoInfo.Exists ? logoInfo.FullName : "";

                if (isRead)
                {
                    ModInterface modInterface = new ModInterface
                    {
                        Name = modInfo.name,
                        Logo = logoPath,
                        path = modsDirNames[j]
                    };

                    if (modInfo.isCore)
                    {
                        ModInterfaces.Insert(0, modInterface);
                    }
                    else
                    {
                        ModInterfaces.Add(modInterface);
                    }
                }
            }
        }

        private void SwitchTccSelectionAndConfiguration(bool isOn)
        {
            tccList.IsEnabled = isOn;
        }

        /// <summary>
        /// Loops up to the count LoadFiles returned and reads fm.fileInfos at the same position.
        /// Files that fail to parse are skipped, so a TccInterfaces position can differ from its
        /// fileInfos position; the stored fullPath is what later operations use.
        /// </summary>
        public void RefreshTypingChallengeCollectionList()
        {
            string tccDir = Path.Combine(ModInterfaces[modIndex].path, tccSubPath);

            int filesLoaded = fm.LoadFiles(tccDir, "json", SearchOption.TopDirectoryOnly);

            TccInterfaces.Clear();
            TypingChallengeCollection tcc;

            for (int j = 0; j < filesLoaded; j++)
            {
                tcc = fm.GetObjectFromFileInfo<TypingChallengeCollection>(fm.fileInfos[j], out bool isRead);

                if (isRead)
                {
                    TccInterfaces.Add(new TccInterface
                    {
                        Name = tcc.name,
                        fullPath = fm.fileInfos[j].FullName
                    });
                }
            }

            // Selecting the first entry raises TccList_SelectionChanged, which loads that
            // collection. hasTcc counts collections that parsed, not files found.
            tccList.SelectedIndex = 0;

            bool hasTcc = TccInterfaces.Count > 0;

            SwitchTccSelectionAndConfiguration(hasTcc);

            // Adding a context or language needs both something to add and a collection to add it
            // to.
            AddTcm.IsEnabled = TcmInterfaces.Count > 0 && hasTcc;
            AddTl.IsEnabled = TlInterfaces.Count > 0 && hasTcc;
            AddTc.IsEnabled = hasTcc;
            DeleteTcc.IsEnabled = hasTcc;
            OpenTcc.IsEnabled = hasTcc;

            // With no collection, the Current lists and title are reset so nothing from the
            // previous mod's collection stays on screen; currentTcc itself keeps its last value.
            if (!hasTcc)
            {
                CurrentTlInterfaces.Clear();
                CurrentTcmInterfaces.Clear();
                CurrentTcInterfaces.Clear();

                title = $"Typing Collection Editor - {ModInterfaces[modIndex].Name}";
                Title = title;
                isModified = false;
            }
        }

        private void ModList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SelectMod(modList.SelectedIndex);
        }

        private void AddTcc_Click(object sender, RoutedEventArgs e)
        {
            OpenNewTccDialog();
        }

        /// <summary>
        /// Removes the selected collection's file, then SelectMod reloads languages, contexts and
        /// the collection list, which reselects the first remaining collection. If the file is
        /// already gone, the click does nothing.
        /// </summary>
        private void DeleteTcc_Click(object sender, RoutedEventArgs e)
        {
            FileInfo delFile = new FileInfo(TccInterfaces[tccIndex].fullPath);
            if (!delFile.Exists)
            {
                return;
            }

            delFile.Delete();

            SelectMod(modIndex);
        }

        private void OpenTcc_Click(object sender, RoutedEventArgs e)
        {
            FileInfo file = new FileInfo(TccInterfaces[tccIndex].fullPath);

            if (!file.Exists)
            {
                return;
            }

            // Hands the file path to Process.Start, so it opens outside this editor; unsaved edits
            // are not written first.
            Process.Start(file.FullName);
        }

        /// <summary>
        /// Repeats through recursion: an invalid name, or declining to overwrite, reopens the
        /// dialog prefilled with the last answer, and cancelling ends it. Names may hold only word
        /// characters, hyphens, dots and spaces, so "Set 2.b" passes and "a/b" is refused, which
        /// keeps the file inside the collection folder.
        /// </summary>
        private void OpenNewTccDialog(string defaultName = "")
        {
            TextInputWindow textInput = new TextInputWindow("New Typing Challenge Collection name:", defaultName) { Title = "New Typing Challenge Collection" };

            if (textInput.ShowDialog() == true)
            {
                if (Regex.IsMatch(textInput.Answer, @"^[\w\-. ]+$"))
                {
                    string newTccPath = Path.Combine(ModInterfaces[modIndex].path, tccSubPath);
                    // The file name adds a Collection- prefix and a .json extension; CreateNewTcc
                    // builds the same name without the extension for SaveToJson.
                    string newFileName = $"Collection-{textInput.Answer}.json";

                    if (fm.DoesFileExist(Path.Combine(newTccPath, newFileName)))
                    {
                        switch (MessageBox.Show($"The Typing Challenge Collection already exists.\nDo you want to overwrite it?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning))
                        {
                            case MessageBoxResult.Yes:
                                // Yes overwrites the existing file with an empty collection of
                                // that name.
                                CreateNewTcc(textInput.Answer, newTccPath);
                                break;

                            case MessageBoxResult.No:
                                OpenNewTccDialog(textInput.Answer);
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {
                        CreateNewTcc(textInput.Answer, newTccPath);
                    }
                }
                else
                {
                    MessageBox.Show("This filename is invalid.");
                    OpenNewTccDialog(textInput.Answer);
                }
            }
        }

        /// <summary>
        /// Saves an empty collection with only its name set, then rebuilds the list and loads the
        /// new entry found by name; setting tccList.SelectedIndex afterwards keeps the list's
        /// highlight in step with the loaded collection.
        /// </summary>
        private void CreateNewTcc(string tccName, string filePath)
        {
            TypingChallengeCollection tcc = new TypingChallengeCollection
            {
                name = tccName
            };

            fm.SaveToJson(tcc, filePath, $"Collection-{tccName}", true);

            RefreshTypingChallengeCollectionList();
            int newIndex = GetTccIndex(tccName);
            SelectTypingChallengeCollection(newIndex);
            tccList.SelectedIndex = newIndex;
        }

        /// <summary>
        /// Compares the name stored inside each collection, not the file name, so when two
        /// collections share a name the first wins; returns -1 when none matches.
        /// </summary>
        private int GetTccIndex(string tccName)
        {
            for (int j = 0; j < TccInterfaces.Count; j++)
            {
                if (tccName == TccInterfaces[j].Name)
                {
                    return j;
                }
            }

            return -1;
        }

        private void TccList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Stops the -1 that comes from clearing the list, and any index past the end.
            if (tccList.SelectedIndex < 0 || tccList.SelectedIndex >= TccInterfaces.Count)
            {
                return;
            }

            SelectTypingChallengeCollection(tccList.SelectedIndex);
        }

        private void CurrentTcm_Click(object sender, RoutedEventArgs e)
        {
            // The chip's Tag holds the context name; List.Remove drops only its first occurrence,
            // then the lists are rebuilt and the collection is marked modified.
            FrameworkElement chip = e.Source as FrameworkElement;
            List<string> newTcms = currentTcc.contextKeys.ToList();
            newTcms.Remove(chip.Tag.ToString());
            currentTcc.contextKeys = newTcms.ToArray();

            ModifyCurrentTcc();
        }

        private void CurrentTl_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as CurrentTcm_Click, for language ids.
            FrameworkElement chip = e.Source as FrameworkElement;
            List<string> newTls = currentTcc.compatibleLanguages.ToList();
            newTls.Remove(chip.Tag.ToString());
            currentTcc.compatibleLanguages = newTls.ToArray();

            ModifyCurrentTcc();
        }

        private void AddTlList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (AddTlList.SelectedIndex <= -1)
            {
                return;
            }

            string tlId = ((TypingLanguageInterface)AddTlList.SelectedValue).Id;
            // Resetting the selection to -1 lets the same entry be picked again later; the change
            // re-enters this handler, which the guard above turns away.
            AddTlList.SelectedIndex = -1;

            // An id already present returns early without marking the collection modified;
            // otherwise it is appended at the end, or starts a new array when none exists.
            if (currentTcc.compatibleLanguages != null)
            {
                for (int j = 0; j < currentTcc.compatibleLanguages.Length; j++)
                {
                    if (currentTcc.compatibleLanguages[j] == tlId)
                    {
                        return;
                    }
                }

                currentTcc.compatibleLanguages = currentTcc.compatibleLanguages.Concat(new string[] { tlId }).ToArray();
            }
            else
            {
                currentTcc.compatibleLanguages = new string[] { tlId };
            }

            ModifyCurrentTcc();
        }

        private void AddTl_Click(object sender, RoutedEventArgs e)
        {
            AddTlList.IsDropDownOpen = true;
        }

        /// <summary>
        /// Writes currentTcc over the selected file, then reloads it from disk, which rebuilds the
        /// lists and clears isModified. Nothing happens when no edit was made since the last load.
        /// </summary>
        private void SaveCurrentTcc()
        {
            if (!isModified)
            {
                return;
            }

            fm.SaveToJson(currentTcc, TccInterfaces[tccIndex].fullPath, true);
            SelectTypingChallengeCollection(tccIndex);

            Title = title;

            Trace.WriteLine("SAVED!");
        }

        /// <summary>
        /// Same flow as AddTlList_SelectionChanged, for context names and contextKeys.
        /// </summary>
        private void AddTcmList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (AddTcmList.SelectedIndex <= -1)
            {
                return;
            }

            string tcmName = ((TypingContextModelInterface)AddTcmList.SelectedValue).Name;
            AddTcmList.SelectedIndex = -1;

            if (currentTcc.contextKeys != null)
            {
                for (int j = 0; j < currentTcc.contextKeys.Length; j++)
                {
                    if (currentTcc.contextKeys[j] == tcmName)
                    {
                        return;
                    }
                }

                currentTcc.contextKeys = currentTcc.contextKeys.Concat(new string[] { tcmName }).ToArray();
            }
            else
            {
                currentTcc.contextKeys = new string[] { tcmName };
            }

            ModifyCurrentTcc();
        }

        private void AddTcm_Click(object sender, RoutedEventArgs e)
        {
            AddTcmList.IsDropDownOpen = true;
        }

        /// <summary>
        /// Writes the text straight into the challenge at the Tag position. isTcEditing skips
        /// rebuilding the lists, since RefreshCurrentTcList clears and refills the items these text
        /// boxes show while the user is typing.
        /// </summary>
        private void TcDisplayText_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            int index = int.Parse((e.Source as FrameworkElement).Tag.ToString());

            currentTcc.typingChallenges[index].displayText = (e.Source as System.Windows.Controls.TextBox).Text;

            ModifyCurrentTcc(isTcEditing: true);
        }

        /// <summary>
        /// Same as TcDisplayText_TextChanged, for the reference text.
        /// </summary>
        private void TcReferenceText_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            int index = int.Parse((e.Source as FrameworkElement).Tag.ToString());

            currentTcc.typingChallenges[index].referenceText = (e.Source as System.Windows.Controls.TextBox).Text;

            ModifyCurrentTcc(isTcEditing: true);
        }

        /// <summary>
        /// Appends an empty challenge, starting a new array when there is none. isNewTc is set
        /// after the rebuild so StackPanel_SizeChanged can focus the new row once the layout grows.
        /// </summary>
        private void AddTc_Click(object sender, RoutedEventArgs e)
        {
            List<TypingChallenge> tcs;

            if (currentTcc.typingChallenges == null)
            {
                tcs = new List<TypingChallenge>();
            }
            else
            {
                tcs = currentTcc.typingChallenges.ToList();
            }

            tcs.Add(new TypingChallenge());
            currentTcc.typingChallenges = tcs.ToArray();

            ModifyCurrentTcc();

            isNewTc = true;
        }

        /// <summary>
        /// Removes by the Tag position; later challenges shift down one place and the rebuild
        /// renumbers their Index values.
        /// </summary>
        private void RemoveTc_Click(object sender, RoutedEventArgs e)
        {
            int index = int.Parse((e.Source as FrameworkElement).Tag.ToString());
            List<TypingChallenge> tcs = currentTcc.typingChallenges.ToList();
            tcs.RemoveAt(index);
            currentTcc.typingChallenges = tcs.ToArray();

            ModifyCurrentTcc();
        }

        /// <summary>
        /// Rebuilds all three Current lists from currentTcc unless a text box edit is in progress,
        /// then marks the collection modified and appends " *" to the base title.
        /// </summary>
        private void ModifyCurrentTcc(bool isTcEditing = false)
        {
            if (!isTcEditing)
            {
                RefreshCurrentTcmList();
                RefreshCurrentTlList();
                RefreshCurrentTcList();
            }

            isModified = true;
            Title = title + " *";
        }

        /// <summary>
        /// Acts once per added challenge: the flag is cleared first, so an empty panel or a size
        /// change that did not grow cancels the focus rather than waiting for a later event.
        /// </summary>
        private void StackPanel_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (isNewTc)
            {
                isNewTc = false;

                System.Windows.Controls.StackPanel stackPanel = e.Source as System.Windows.Controls.StackPanel;

                if (stackPanel.Children.Count <= 0)
                {
                    return;
                }

                if (e.NewSize.Height - e.PreviousSize.Height <= 0)
                {
                    return;
                }

                // Takes the last item's ContentPresenter, its first visual child as a Grid, and
                // focuses that grid's child at position 4, so this depends on the item template's
                // layout.
                System.Windows.Controls.Grid itemGrid = VisualTreeHelper.GetChild(
                    stackPanel.Children[stackPanel.Children.Count - 1] as System.Windows.Controls.ContentPresenter, 0) as System.Windows.Controls.Grid;

                itemGrid.Children[4].Focus();
            }
        }
    }
}
