/*
 * View model behind a rich text editor that shows a special-variable parameter as a FlowDocument.
 * Plain text becomes runs, and each special variable becomes an inline UI element: either a tag
 * label or, for variables with configuration data, a panel holding hidden type and JSON labels, a
 * visible title and an edit button. Assigning Parameter rebuilds the document from
 * Parameter.Value, and UpdateResults reads the document back through GetSpecialVariableItems and
 * writes the list into Parameter.Value. The IsLoading flag separates the two directions,
 * suppressing dialogs and write-back during a rebuild. Insertions go at the caret when one is
 * known, and CaretPositionChanged tells the view the new caret.
 */
using Microsoft.Win32;
using PrivaLor.WpfHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SolidQueue.UI 
{
    internal class SpecialVariablesViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised with the position just after a newly inserted special variable, so the editor can
        /// move its caret there.
        /// </summary>
        public delegate void CaretPositionChangedHandler(TextPointer caretPosition);
        public event CaretPositionChangedHandler CaretPositionChanged;

        public SpecialVariablesViewModel()
        {
            // A very large page width keeps the document from wrapping lines at the editor width.
            FlowDocument = new FlowDocument
            {
                PageWidth = 1000000
            };
        }

        



        private SolidQueueSpecialVariableParameter _parameter;
        public SolidQueueSpecialVariableParameter Parameter
        {
            get => _parameter;
            set
            {
                SetProperty(ref _parameter, value);
                // The document is rebuilt on every assignment, including when the same parameter
                // is set again.
                SetupParameterView();
            }
        }

        private bool _enableUniqueNumberSpecialVariable;
        public bool EnableUniqueNumberSpecialVariable
        {
            get => _enableUniqueNumberSpecialVariable;
            set => SetProperty(ref _enableUniqueNumberSpecialVariable, value);
        }

        public FlowDocument FlowDocument { get; }


        /// <summary>
        /// Only AddItem arms this flag, just before it moves the caret, so only that internal move
        /// raises CaretPositionChanged. The first assignment that sees the flag resets it.
        /// </summary>
        private bool UpdateCaretPosition { get; set; }
        private TextPointer _caretPosition;
        public TextPointer CaretPosition
        {
            get => _caretPosition;
            set
            {
                _caretPosition = value;

                if (UpdateCaretPosition)
                {
                    UpdateCaretPosition = false;
                    CaretPositionChanged?.Invoke(CaretPosition);
                }
            }
        }

        /// <summary>
        /// True while SetupParameterView replays Parameter.Value into the document. During that
        /// time AddItem uses stored data instead of opening a dialog, and UpdateResults does
        /// nothing.
        /// </summary>
        private bool IsLoading { get; set; }

        private bool _showPreview;
        public bool ShowPreview
        {
            get => _showPreview;
            set
            {
                SetProperty(ref _showPreview, value);
                // Raising PreviewText here makes bindings re-evaluate the preview each time the
                // toggle changes.
                NotifyPropertyChanged(nameof(PreviewText));
            }
        }

        public string PreviewText
        {
            get
            {
                if (Parameter == null)
                {
                    return "";
                }

                // The preview evaluates the parameter against a dummy from
                // SpecialVariables.GetDummy rather than real data, and is empty when no parameter
                // is set.
                var dummy = SpecialVariables.GetDummy();

                return Parameter.GetEvaluatedString(dummy);
            }
        }

        public System.Windows.Input.ICommand AddSpecialVariableCommand => _addSpecialVariableCommand ??= new RelayCommand<SpecialVariableE>(
                type => AddItem(new SpecialVariableItem(type, "")));

        private System.Windows.Input.ICommand _addSpecialVariableCommand;

        public System.Windows.Input.ICommand AddItemMenuCommand => _addItemMenuCommand ??= new RelayCommand<RichTextBox>(
                rtb =>
                {
                    // The RichTextBox passed as the command parameter anchors its own context
                    // menu, which is then opened.
                    rtb.ContextMenu.PlacementTarget = rtb;
                    rtb.ContextMenu.IsOpen = true;
                });

        private System.Windows.Input.ICommand _addItemMenuCommand;

        public System.Windows.Input.ICommand FileBrowserCommand => _fileBrowserCommand ??= new RelayCommand<ISolidQueueBrowserParameter>(fileBrowser =>
        {
            // Save, open and folder browsers are told apart by type; any other parameter type
            // opens no dialog.
            if (fileBrowser is SolidQueueSaveFileBrowserParameter saveFileBrowser)
            {
                var dialog = new SaveFileDialog
                {
                    Filter = saveFileBrowser.Filter,
                    InitialDirectory = fileBrowser.InitialDirectory,
                    AddExtension = true,
                    DefaultExt = saveFileBrowser.DefaultExtension
                };
                var result = dialog.ShowDialog();
                if (result == true)
                {
                    // A confirmed choice replaces the whole value with one plain-text item holding
                    // the path; cancelling leaves Value untouched.
                    saveFileBrowser.Value = new List<SpecialVariableItem> { new SpecialVariableItem(SpecialVariableE.None, dialog.FileName) };
                }
            }
            else
            {
                if (fileBrowser is SolidQueueOpenFileBrowserParameter openFileBrowser)
                {
                    var dialog = new OpenFileDialog
                    {
                        Filter = openFileBrowser.Filter,
                        InitialDirectory = fileBrowser.InitialDirectory,
                        CheckFileExists = true,
                        AddExtension = true
                    };
                    var result = dialog.ShowDialog();
                    if (result == true)
                    {
                        openFileBrowser.Value = new List<SpecialVariableItem> { new SpecialVariableItem(SpecialVariableE.None, dialog.FileName) };
                    }
                }
                else
                {
                    if (fileBrowser is SolidQueueFolderBrowserParameter folderBrowser)
                {
                    var dialog = new System.Windows.Forms.FolderBrowserDialog
                    {
                        SelectedPath = folderBrowser.InitialDirectory
                    };
                    var result = dialog.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        folderBrowser.Value = new List<SpecialVariableItem> { new SpecialVariableItem(SpecialVariableE.None, dialog.SelectedPath) };
                    }
                }
                }
            }

            // The document is rebuilt from Parameter.Value after every invocation, cancelled
            // dialogs included.
            SetupParameterView();
        });

        private System.Windows.Input.ICommand _fileBrowserCommand;

        /// <summary>
        /// Only Paragraph blocks are returned, so other block types in the document are skipped
        /// both when adding and when reading items.
        /// </summary>
        private List<Paragraph> GetParagraphs()
        {
            var paragraphs = new List<Paragraph>();
            foreach (var block in FlowDocument.Blocks)
            {
                if (block is Paragraph paragraph)
                {
                    paragraphs.Add(paragraph);
                }
            }

            return paragraphs;
        }

        private void SetupParameterView()
        {
            if (Parameter == null)
            {
                // With no parameter the text is cleared and unique numbers are disabled, and
                // IsLoading stays untouched.
                GetParagraphs().ForEach(p => p.Inlines.Clear());
                EnableUniqueNumberSpecialVariable = false;
                return;
            }

            EnableUniqueNumberSpecialVariable = Parameter.AllowUniqueNumber;
            IsLoading = true;
            // Clearing the caret makes AddItem append each replayed item to the last paragraph in
            // order, rather than inserting at an old position.
            CaretPosition = null;

            GetParagraphs().ForEach(p => p.Inlines.Clear());

            if (Parameter.Value != null)
            {
                foreach (var specialVariableItem in Parameter.Value)
                {
                    AddItem(specialVariableItem);
                }
            }

            IsLoading = false;
        }

        public void AddItem(SpecialVariableItem specialVariableItem)
        {
            // UniqueNumber items are dropped unless the parameter allows them. This also applies
            // while loading, so stored unique numbers do not appear in the document when the flag
            // is off.
            if (!EnableUniqueNumberSpecialVariable && specialVariableItem.Type == SpecialVariableE.UniqueNumber) return;

            var paragraphs = GetParagraphs();
            // An empty document gets one paragraph, so there is always a last paragraph to append
            // to.
            if (!paragraphs.Any())
            {
                FlowDocument.Blocks.Add(new Paragraph());
                paragraphs = GetParagraphs();
            }

            if (specialVariableItem.Type == SpecialVariableE.None)
            {
                // Plain text is added as a run to the last paragraph and never goes to the caret
                // position.
                paragraphs.Last().Inlines.Add(specialVariableItem.Text);
                return;
            }

            var tagForeground = new SolidColorBrush(Color.FromRgb(102, 102, 102));
            var tag = new Label
            {
                Content = specialVariableItem.Type.ToString(),
                Foreground = tagForeground,
                Background = System.Windows.Media.Brushes.LightBlue,
                Padding = new Thickness(3, 0, 3, 0),
                Margin = new Thickness(1, 0, 1, 0),
            };

            InlineUIContainer inline;
            if (specialVariableItem.Data != null)
            {
                string title;
                string dataJSON;

                var itemPanel = new StackPanel
                {
                    Orientation = System.Windows.Controls.Orientation.Horizontal,
                    Margin = new Thickness(1, 0, 1, 0)
                };
                // The tag and data labels stay in the panel but hidden; GetRecursiveSpanItems
                // reads the type from the first and the JSON from the second.
                tag.Visibility = Visibility.Collapsed;
                itemPanel.Children.Add(tag);

                var dataLabel = new Label()
                {
                    Visibility = Visibility.Collapsed
                };

                var titleLabel = new Label()
                {
                    Background = System.Windows.Media.Brushes.LightBlue,
                    Foreground = tagForeground,
                    Padding = new Thickness(3, 0, 3, 0)
                };

                // While loading, the stored data supplies the title and JSON, with the enum
                // description as title when ToString gives null. Otherwise the configuration
                // dialog opens first, and cancelling it inserts nothing.
                if (IsLoading)
                {
                    title = specialVariableItem.Data?.ToString() ?? specialVariableItem.Type.GetEnumDescription();
                    dataJSON = specialVariableItem.Data?.ToJson();
                }
                else
                {
                    var configurationDataWindow = new SpecialVariableConfigurationDataWindow(specialVariableItem.Title, specialVariableItem.Data);
                    configurationDataWindow.ShowDialog();
                    if (!configurationDataWindow.ViewModel.ApplyChanges)
                    {
                        return;
                    }

                    title = configurationDataWindow.ViewModel.Data.ToString();
                    dataJSON = configurationDataWindow.ViewModel.Data.ToJson();
                }

                dataLabel.Content = dataJSON;
                itemPanel.Children.Add(dataLabel);
                titleLabel.Content = title;
                itemPanel.Children.Add(titleLabel);

                var editButton = new Button
                {
                    Padding = new Thickness(0),
                    Height = tag.Height
                };
                var editIcon = new MahApps.Metro.IconPacks.PackIconFontAwesome
                {
                    Kind = MahApps.Metro.IconPacks.PackIconFontAwesomeKind.PencilAltSolid,
                    Height = 7
                };
                editButton.Content = editIcon;
                editButton.Style = (Style)FlowDocument.FindResource("MahApps.Styles.Button.Flat");
                editButton.Click += (sender, e) =>
                {
                    var configurationDataWindow = new SpecialVariableConfigurationDataWindow(specialVariableItem.Title, specialVariableItem.Data);
                    // The JSON snapshot taken before the dialog lets a cancelled edit restore
                    // Data, through a default configuration object filled from that snapshot.
                    var backupJSON = specialVariableItem.Data.ToJson();
                    configurationDataWindow.ShowDialog();
                    if (!configurationDataWindow.ViewModel.ApplyChanges)
                    {
                        specialVariableItem.Data = specialVariableItem.GetDefaultConfigurationData().FromJson(backupJSON);
                        return;
                    }

                    titleLabel.Content = configurationDataWindow.ViewModel.Data.ToString();
                    dataLabel.Content = configurationDataWindow.ViewModel.Data.ToJson();
                    // An applied edit refreshes both labels and writes the document back to
                    // Parameter at once.
                    UpdateResults();
                };
                itemPanel.Children.Add(editButton);

                inline = new InlineUIContainer(itemPanel)
                {
                    BaselineAlignment = BaselineAlignment.TextBottom,
                };
            }
            else
            {
                inline = new InlineUIContainer(tag)
                {
                    BaselineAlignment = BaselineAlignment.TextBottom,
                };
            }

            // Add the special variable to the rich text box in a new inline or after an existing inline.
            if (CaretPosition != null)
            {
                // The span is created at the next insertion position forward from the caret.
                // Arming UpdateCaretPosition then makes the assignment of the span end notify the
                // view, so consecutive insertions follow each other.
                var newCursorPosition = CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
                var newSpan = new Span((Inline)inline, newCursorPosition);
                UpdateCaretPosition = true;
                CaretPosition = newSpan.ElementEnd;
                return;
            }

            // Without a caret the variable is appended to the end of the last paragraph.
            var span = new Span((Inline)inline);
            paragraphs.Last().Inlines.Add(span);
        }

        public void UpdateResults()
        {
            // Skipping while loading keeps the partly rebuilt document from overwriting the value
            // it is being rebuilt from.
            if (Parameter == null || IsLoading)
            {
                return;
            }

            Parameter.Value = GetSpecialVariableItems();
        }

        public List<SpecialVariableItem> GetSpecialVariableItems()
        {
            var specialVariableItems = new List<SpecialVariableItem>();
            var paragraphs = GetParagraphs();
            foreach (var paragraph in paragraphs)
            {
                // At paragraph level only runs and spans count; other inline kinds, such as a UI
                // container placed directly in the paragraph, yield no item.
                foreach (var inline in paragraph.Inlines)
                {
                    if (inline is Run run)
                    {
                        specialVariableItems.Add(new SpecialVariableItem(SpecialVariableE.None, run.Text));
                        continue;
                    }

                    if (inline is Span span)
                    {
                        specialVariableItems.AddRange(GetRecursiveSpanItems(span.Inlines));
                    }
                }
            }

            return specialVariableItems;
        }

        private List<SpecialVariableItem> GetRecursiveSpanItems(InlineCollection inlineCollection)
        {
            var specialVariableItems = new List<SpecialVariableItem>();
            foreach (var inline in inlineCollection)
            {
                if (inline is InlineUIContainer inlineUIContainer)
                {
                    // A plain tag is a Label whose text parses as a SpecialVariableE name, and it
                    // becomes an item with empty text; a label that does not parse yields nothing.
                    if (inlineUIContainer.Child is Label label && Enum.TryParse(label.Content.ToString(), out SpecialVariableE specialVariableE))
                    {
                        specialVariableItems.Add(new SpecialVariableItem(specialVariableE, string.Empty));
                        continue;
                    }

                    if (inlineUIContainer.Child is StackPanel stackPanel)
                    {
                        var children = stackPanel.Children.GetEnumerator();
                        var type = SpecialVariableE.None;
                        string json = null;
                        // Labels in the panel are taken in order: the first sets the type, the
                        // second holds the JSON and the third, the title, emits the item. For a
                        // panel [tag 'X', JSON, title, button] this gives one item of type X with
                        // data parsed from the JSON. The button is not a Label and is skipped.
                        while (children.MoveNext())
                        {
                            if (children.Current is Label childLabel)
                            {
                                if (type == SpecialVariableE.None && Enum.TryParse(childLabel.Content.ToString(), out type))
                                {
                                    continue;
                                }

                                if (type == SpecialVariableE.None)
                                {
                                    // A first label that does not parse as a type stops reading
                                    // with an exception.
                                    throw new Exception("Failed to obtain enum type from label");
                                }

                                var labelText = childLabel.Content.ToString();
                                if (json == null)
                                {
                                    json = labelText;
                                    continue;
                                }

                                var specialVariableDataItem = new SpecialVariableItem(type, "");
                                specialVariableDataItem.Data = specialVariableDataItem.GetDefaultConfigurationData().FromJson(json);
                                specialVariableItems.Add(specialVariableDataItem);
                            }
                        }
                    }

                    continue;
                }

                if (inline is Span span)
                {
                    // Nested spans are walked recursively, and runs inside spans become plain-text
                    // items.
                    specialVariableItems.AddRange(GetRecursiveSpanItems(span.Inlines));
                    continue;
                }

                if (inline is Run run)
                {
                    specialVariableItems.Add(new SpecialVariableItem(SpecialVariableE.None, run.Text));
                }
            }

            return specialVariableItems;
        }
    }
}
