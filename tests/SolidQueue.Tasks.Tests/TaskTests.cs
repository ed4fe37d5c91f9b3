using System.Reflection;
using PrivaLor.SolidWorks;
using SolidWorks.StandIn;

namespace SolidQueue.Tasks.Tests;

/// <summary>
/// The task catalogue as the toolbox loads it, and one task run through the queue's Execute call.
/// </summary>
public class TaskTests
{
    /// <summary>
    /// What SolidQueue.UI's ToolboxViewViewModel does: LoadStandardTasks scans the assembly that holds
    /// ReadParametersTask, LoadTasks creates one instance of every non-abstract ISolidQueueTask
    /// type (with the IApplicationData constructor where there is one) and keeps those in the tier
    /// or licensed, and tasks with no execution method are left out.
    /// </summary>
    private static List<ISolidQueueTask> LoadTaskCatalogue(IApplicationData applicationData) =>
        TaskAssemblyTypes()
            .Where(t => typeof(ISolidQueueTask).IsAssignableFrom(t) && !t.Attributes.HasFlag(TypeAttributes.Abstract))
            .Select(t => t.GetConstructor([typeof(IApplicationData)]) != null ? (ISolidQueueTask)Activator.CreateInstance(t, applicationData) : (ISolidQueueTask)Activator.CreateInstance(t))
            .Where(t => t.IsIncludedInTier(applicationData.Tier) || t.IsLicensed())
            .Where(t => t.GetTaskExecutionMethods() != SolidQueueExecutionMethodE.None)
            .ToList();

    /// <summary>
    /// The program's Assembly.GetTypes() on the task assembly. Where the Windows Desktop runtime is
    /// missing (Linux) the WPF and WinForms types of the assembly cannot load: the eDrawings window
    /// and its ActiveX host (eDrawingControl : Window, EDrawingsHost : AxHost). They are no tasks; the
    /// test checks that only they are missing and goes on with the rest.
    /// </summary>
    private static Type[] TaskAssemblyTypes()
    {
        var assembly = System.Reflection.Assembly.GetAssembly(typeof(ReadParametersTask));
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e) when (!OperatingSystem.IsWindows())
        {
            Assert.All(e.LoaderExceptions, l => Assert.Matches("PresentationFramework|System.Windows.Forms", l.Message));
            var loaded = e.Types.Where(t => t != null).Select(t => t.FullName).ToHashSet();
            var unloadable = TypeNamesInMetadata(assembly.Location).Where(n => !loaded.Contains(n)).ToList();
            Assert.Equal(ExpectedUnloadableOnLinux.Order(), unloadable.Order());
            return e.Types.Where(t => t != null).ToArray();
        }
    }

    private static readonly string[] ExpectedUnloadableOnLinux = ["SolidQueue.eDrawingControl", "SolidQueue.EDrawingsHost"];

    private static IEnumerable<string> TypeNamesInMetadata(string path)
    {
        using var stream = File.OpenRead(path);
        using var pe = new System.Reflection.PortableExecutable.PEReader(stream);
        var reader = System.Reflection.Metadata.PEReaderExtensions.GetMetadataReader(pe);
        foreach (var handle in reader.TypeDefinitions)
        {
            var type = reader.GetTypeDefinition(handle);
            if (type.GetDeclaringType().IsNil && !type.Namespace.IsNil)
            {
                yield return reader.GetString(type.Namespace) + "." + reader.GetString(type.Name);
            }
        }
    }

    [Fact]
    public void Task_catalogue_takes_names_and_categories_from_the_task_attributes()
    {
        var tasks = LoadTaskCatalogue(new ApplicationData(SolidQueueTierE.Premium, () => null));

        // 90 distinct tasks are built, each once; test tasks and hidden tasks are in no tier.
        Assert.Equal(90, TaskAssemblyTypes().Count(t => typeof(ISolidQueueTask).IsAssignableFrom(t) && !t.IsAbstract));
        Assert.Equal(64, tasks.Count);
        // One instance per task type, and only the canonical copies of the duplicated tasks.
        Assert.Equal(tasks.Count, tasks.Select(t => t.GetType()).Distinct().Count());
        Assert.All(tasks, t => Assert.Equal("SolidQueue.Tasks", t.GetType().Namespace));
        foreach (var task in tasks)
        {
            var attribute = task.GetType().GetCustomAttribute<SolidQueueTaskAttribute>();
            Assert.NotNull(attribute);
            Assert.Equal(attribute.Name, task.Name);
            Assert.Equal(attribute.Category, task.Category);
            Assert.Equal(attribute.Description, task.Description);
        }

        var moveCopy = Assert.Single(tasks, t => t.Name == "Move/Copy");
        Assert.Equal("Part", moveCopy.Category);
        Assert.Equal("Visual", Assert.Single(tasks, t => t.Name == "Show / Hide Features").Category);
        Assert.Equal("Model", Assert.Single(tasks, t => t.Name == "Set Feature(s) Suppression State").Category);
        // Test tasks are in no tier and carry no licence of their own, so the tier filter drops them.
        Assert.DoesNotContain(tasks, t => t is ReadParametersTask);
        Assert.DoesNotContain(tasks, t => t.Category == "Testing");
    }

    [Fact]
    public void Read_parameters_task_reports_its_parameter_values_for_a_part()
    {
        using var folder = new TempFolder();
        new DocumentFile().Save(folder.Combine("Bracket.SLDPRT"));
        var application = new SolidWorksApplication(SolidWorksStandIn.CreateSolidWorks());
        var model = application.OpenModel(folder.Combine("Bracket.SLDPRT"), out _, out _);
        var file = new SwProcessingFile(new BatchFileItem(folder.Combine("Bracket.SLDPRT")), application.COMObject, model.COMObject);
        var task = new ReadParametersTask();
        task.TaskParameters.GetParameter<SolidQueueStringParameter>("ProjectName").Value = "Bracket run";
        task.TaskParameters.GetParameter<SolidQueueBooleanParameter>("TestBool").Value = true;
        task.TaskParameters.GetParameter<SolidQueueEnumParameter<ReadParametersTask.TestE>>("TestEnum").Value = ReadParametersTask.TestE.AnotherValue;
        var log = new List<IReportEntry>();

        task.Execute(file, new ReportLogger(log.Add));

        Assert.Equal(SolidQueueExecutionMethodE.SolidWorksApplication | SolidQueueExecutionMethodE.DocumentManager, task.GetTaskExecutionMethods());
        Assert.Equal(11, log.Count);
        Assert.All(log, e => Assert.Equal(ReportEntryTypeE.KeyInformation, e.ReportEntryType));
        Assert.Equal("Project Name: Bracket run", log[0].Message);
        Assert.Equal("Bool: True", log[1].Message);
        Assert.Equal("Enum: AnotherValue", log[2].Message);
        Assert.Equal("Slider (Int): 3", log[3].Message);
        Assert.Equal("Numeric Up Down (Double): 2.5", log[6].Message);
    }

    [Fact]
    public void Show_hide_features_by_name_alone_affects_the_named_features()
    {
        using var folder = new TempFolder();
        new DocumentFile { Features = [new FeatureEntry { Name = "Sketch1", Type = "ProfileFeature" }, new FeatureEntry { Name = "Boss1", Type = "Extrusion" }] }
            .Save(folder.Combine("Bracket.SLDPRT"));
        var application = new SolidWorksApplication(SolidWorksStandIn.CreateSolidWorks());
        var model = application.OpenModel(folder.Combine("Bracket.SLDPRT"), out _, out _);
        var task = new ShowHideFeatures();
        task.TaskParameters.GetParameter<SolidQueueBooleanParameter>("FilterByName").Value = true;
        task.TaskParameters.GetParameter<SolidQueueStringParameter>("FeatureName").Value = "Sketch1";
        var log = new List<IReportEntry>();

        task.Execute(new SwProcessingFile(new BatchFileItem(folder.Combine("Bracket.SLDPRT")), application.COMObject, model.COMObject), new ReportLogger(log.Add));

        Assert.DoesNotContain(log, e => e.ReportEntryType is ReportEntryTypeE.Warning or ReportEntryTypeE.Error);
        Assert.StartsWith("Total features affected", log.Last().Message);
        Assert.True(model.Save(out _, out _));
        Assert.Equal([true, false], DocumentFile.Load(folder.Combine("Bracket.SLDPRT")).Features.Select(f => f.Hidden));
    }
}
