/*
 * Registers one parameter of each input kind the task framework offers, then writes each chosen
 * value to the report log when a file is processed. The constant ids tie registration in the
 * constructor to lookup in LogSelections, so both ends must use the same id with the same
 * parameter type. Both Execute overloads, SolidWorks and Document Manager, ignore the file and log
 * the same settings. The task is excluded from every tier.
 */
using SolidQueue;
using SolidQueue.Tasks;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolidQueue.Tasks;
[SolidQueueTask("Read Parameters",
                "SolidQueue.Tasks.Icons.CALDAVIOLogo-20x20.png",
                "Testing",
                "Logs parameter values")]
public class ReadParametersTask : SolidQueueTask
{
   /// <summary>
   /// Only NotADescription has a Description attribute; Value1 and AnotherValue carry none. The
   /// enum parameter below starts at Value1.
   /// </summary>
   public enum TestE
   {
      Value1,
      AnotherValue,
      [Description("Description for something else")]
      NotADescription
   }

   /// <summary>
   /// Each id is the key passed to both RegisterParameter and GetParameter. Renaming it on one side
   /// alone means the two no longer refer to the same parameter.
   /// </summary>
   private const string _projectNameId = "ProjectName";
   private const string _testBoolId = "TestBool";
   private const string _testEnumId = "TestEnum";
   private const string _testSliderIntId = "TestSliderInt";
   private const string _testSliderDoubleId = "TestSliderDouble";
   private const string _testNumericUpDownIntId = "TestNumericUpDownInt";
   private const string _testNumericUpDownDoubleId = "TestNumericUpDownDouble";
   private const string _openFileBrowserId = "OpenFileBrowser";
   private const string _saveFileBrowserId = "SaveFileBrowser";
   private const string _folderBrowserId = "FolderBrowser";
   private const string _userEditableComboBoxId = "UserEditableComboBox";

   /// <summary>
   /// Passes null to the base constructor. All parameters are registered here, so they exist before
   /// either Execute overload reads them.
   /// </summary>
   public ReadParametersTask() : base(null)
   {
      TaskParameters.RegisterParameter(new SolidQueueStringParameter(_projectNameId, "String", "Testing", watermark: "TestValue"));

      TaskParameters.RegisterParameter(new SolidQueueBooleanParameter(_testBoolId, "Test bool", "Testing"));

      TaskParameters.RegisterParameter(new SolidQueueEnumParameter<TestE>(_testEnumId, "Test enum", "Testing", TestE.Value1, true));

      // The int and double sliders take the same argument layout. The double one replaces the
      // third and fourth numbers, 1 and 3, with 0.1 and 2.5. The numeric up-down pair below
      // follows the same pattern, without the two trailing flags.
      TaskParameters.RegisterParameter(new SolidQueueSliderParameter<int>(_testSliderIntId, "Slider Int", "Testing", 1, 5, 1, 3, true, true));

      TaskParameters.RegisterParameter(new SolidQueueSliderParameter<double>(_testSliderDoubleId, "Slider Double", "Testing", 1, 5, .1, 2.5, true, true));

      TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<int>(_testNumericUpDownIntId, "Numeric Up Down (Int)", "Testing", 1, 5, 1, 3));

      TaskParameters.RegisterParameter(new SolidQueueNumericUpDownParameter<double>(_testNumericUpDownDoubleId, "Numeric Up Down (Double)", "Testing", 1, 5, .1, 2.5));

      TaskParameters.RegisterParameter(new SolidQueueOpenFileBrowserParameter(_openFileBrowserId, "Open File Browser", "Testing", "All files (*.*)|*.*"));

      // Filter is passed by name here, unlike the open-file browser, which passes it by position.
      // With the "All files" filter there is no default extension to add.
      TaskParameters.RegisterParameter(new SolidQueueSaveFileBrowserParameter(_saveFileBrowserId, "Save File Browser", "Testing", defaultExtension: "", filter: "All files (*.*)|*.*"));

      TaskParameters.RegisterParameter(new SolidQueueFolderBrowserParameter(_folderBrowserId, "Folder Browser", "Testing"));

      // Builds the combo box source from three fixed strings: Red, Blue and Green.
      var comboBoxItems = ComboBoxSourceData<string>.GetStringSource(new List<string> { "Red", "Blue", "Green" });
      // IsEditable is set in an object initializer, so it is assigned after the constructor has
      // run and before the parameter is registered.
      TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<string>(_userEditableComboBoxId, "User Editable Combo",
                                                                      "Allows a user to edit a combo box",
                                                                      comboBoxItems) { IsEditable = true });
   }

   /// <summary>
   /// The SolidWorks file is not read; only the parameter values are logged.
   /// </summary>
   public override void Execute(SwProcessingFile file, IReportLogger logger)
   {
      LogSelections(logger);
   }

   public override void Execute(DmProcessingFile file, IReportLogger logger)
   {
      LogSelections(logger);
   }

   /// <summary>
   /// Every entry is logged as KeyInformation whatever its value, including empty or unset ones,
   /// because the task only reports settings.
   /// </summary>
   private void LogSelections(IReportLogger logger)
   {
      // With a null Value, C# string concatenation yields only the label, so the entry reads
      // "Project Name: ". The interpolated lines below likewise render null as empty text.
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation, "Project Name: " +
         TaskParameters.GetParameter<SolidQueueStringParameter>(_projectNameId).Value));
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
         $"Bool: {TaskParameters.GetParameter<SolidQueueBooleanParameter>(_testBoolId).Value}"));
      // Interpolating the enum writes its member name, for example NotADescription, not its
      // Description text.
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
         $"Enum: {TaskParameters.GetParameter<SolidQueueEnumParameter<TestE>>(_testEnumId).Value}"));
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
         $"Slider (Int): {TaskParameters.GetParameter<SolidQueueSliderParameter<int>>(_testSliderIntId).Value}"));
      // Interpolation formats the double with the current culture, so 2.5 may appear as 2,5 on
      // some systems.
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
         $"Slider (Double): {TaskParameters.GetParameter<SolidQueueSliderParameter<double>>(_testSliderDoubleId).Value}"));
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
         $"Numeric Up Down (Int): {TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<int>>(_testNumericUpDownIntId).Value}"));
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
         $"Numeric Up Down (Double): {TaskParameters.GetParameter<SolidQueueNumericUpDownParameter<double>>(_testNumericUpDownDoubleId).Value}"));
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
         $"Open file browser: {TaskParameters.GetParameter<SolidQueueOpenFileBrowserParameter>(_openFileBrowserId).Value}"));
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
         $"Save file browser: {TaskParameters.GetParameter<SolidQueueSaveFileBrowserParameter>(_saveFileBrowserId).Value}"));
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
         $"Folder browser: {TaskParameters.GetParameter<SolidQueueFolderBrowserParameter>(_folderBrowserId).Value}"));

      var userEditableComboValue = TaskParameters.GetParameter<SolidQueueComboBoxParameter<string>>(_userEditableComboBoxId).Value;
      logger.Log(new ReportEntry(ReportEntryTypeE.KeyInformation,
         "User editable combo box: " + TaskParameters.GetParameter<SolidQueueComboBoxParameter<string>>(_userEditableComboBoxId).Value));
   }

   /// <summary>
   /// Returning false for every tier keeps this task out of all tiers.
   /// </summary>
   public override bool IsIncludedInTier(SolidQueueTierE tier)
   {
      return false;
   }
}
