/*
 * Base for queue conditions. Every condition gets Title and Invert parameters, and its name,
 * category, description, image and tooltip come from its SolidQueueConditionAttribute. Reflection
 * tells whether a subclass overrides the pre-open check, the post-open check, or both, and callers
 * use this to decide when to evaluate it. Both public checks apply Invert to the subclass result.
 * A flag records whether any special-variable parameter needs model data, and it is updated
 * whenever one of those parameters changes. After deserialization, which Clone also triggers, the
 * stored parameters are reconciled with a freshly built instance and the event handlers are
 * attached again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;


namespace SolidQueue;

[DataContract]
public abstract class SolidQueueCondition : NotifyBase, ISolidQueueConditionInternal
{
    /// <summary>
    /// Makes sure SetupParameterEvents attaches its handlers only once per instance.
    /// </summary>
    private bool _eventsRegistered;
    protected const string GeneralCategory = "General";

    [DataMember(Name = "ConditionParameters")]
    private SolidQueueParameters _conditionParameters = new();

    internal const string TITLE_PARAMETER_ID = "SolidQueueCondition.Title";
    internal const string INVERT_PARAMETER_ID = "SolidQueueCondition.Invert";

    public SolidQueueCondition()
    {
        ConditionParameters.RegisterParameter(new SolidQueueStringParameter(TITLE_PARAMETER_ID, "Title", "The title of the condition", "Title", Name));

        ConditionParameters.RegisterParameter(new SolidQueueBooleanParameter(
            INVERT_PARAMETER_ID,
            "Invert",
            "If checked, then the result of the condition is inverted",
            false));
    }

    [OnDeserialized]
    private void OnDeserializedMethod(StreamingContext context)
    {
        // A fresh instance of the real derived type provides its newly registered parameters
        // together with the deserialized ones. This needs a public parameterless constructor on
        // every derived condition.
        SolidQueueParameters.SetSolidQueueParameterValues(((ISolidQueueCondition)Activator.CreateInstance(GetType())!).ConditionParameters, ConditionParameters);
        // Event handlers are not part of the serialized data, so they are attached here.
        RegisterTitleEvent();
        SetupParameterEvents();
    }

    private void RegisterTitleEvent()
    {
        // A change to the Title parameter is reported as a change to the Title property.
        ConditionParameters.GetParameter<SolidQueueStringParameter>(TITLE_PARAMETER_ID)!.PropertyChanged += (sender, e) => { NotifyPropertyChanged(nameof(Title)); };
    }

    protected virtual void RegisterParameterEvents()
    {
    }

    public void SetupParameterEvents()
    {
        // Later calls do nothing, so handlers are not attached twice.
        if (!_eventsRegistered)
        {
            RegisterParameterEvents();
            foreach (SolidQueueSpecialVariableParameter specialVariableParameter in ConditionParameters.GetParameters<SolidQueueSpecialVariableParameter>(true))
            {
                // Every change to a special-variable parameter recomputes whether model data is
                // needed.
                specialVariableParameter.ValueChanged += (sender, newValue) => { ParametersRequireSpecialVariableModelData = EvaluateRequiresModelData(); };
            }

            ParametersRequireSpecialVariableModelData = EvaluateRequiresModelData();
        }
        _eventsRegistered = true;
    }

    /// <summary>
    /// Name, Category, Description, Image and Tooltip are empty or null when the class has no
    /// SolidQueueConditionAttribute.
    /// </summary>
    public string Name
    {
        get
        {
            SolidQueueConditionAttribute? attribute = GetConditionAttribute();
            return attribute != null ? attribute.Name : string.Empty;
        }
    }

    public string Title => ConditionParameters.GetParameter<SolidQueueStringParameter>(TITLE_PARAMETER_ID)!.Value;

    public string Category
    {
        get
        {
            SolidQueueConditionAttribute? attribute = GetConditionAttribute();
            return attribute != null ? attribute.Category : string.Empty;
        }
    }

    public string Description
    {
        get
        {
            SolidQueueConditionAttribute? attribute = GetConditionAttribute();
            return attribute != null ? attribute.Description : string.Empty;
        }
    }

    public string? Image
    {
        get
        {
            SolidQueueConditionAttribute? attribute = GetConditionAttribute();
            return attribute != null ? attribute.Image : null;
        }
    }

    private bool _iconLoaded;
    private byte[]? _icon;
    /// <summary>
    /// Loaded lazily from the assembly's embedded resource named by Image, and read only once. A
    /// blank Image or any failure, such as a missing resource, leaves null cached for good.
    /// </summary>
    public byte[]? Icon
    {
        get
        {
            if (_iconLoaded)
            { return _icon; }

            if (!string.IsNullOrWhiteSpace(Image))
            {
                try
                {
                    using Stream stream = GetType().Assembly.GetManifestResourceStream(Image!)!;
                    byte[] bytes = new byte[stream.Length];
                    _ = stream.Read(bytes, 0, bytes.Length);
                    _icon = bytes;
                }
                catch (Exception)
                {
                    _icon = null;
                }
            }

            _iconLoaded = true;
            return _icon;
        }
    }

    public string Tooltip
    {
        get
        {
            SolidQueueConditionAttribute? attribute = GetConditionAttribute();
            return attribute != null ? attribute.Tooltip : string.Empty;
        }
    }

    public SolidQueueParameters ConditionParameters => _conditionParameters;


    private bool _parametersRequireSpecialVariableModelData;

    /// <summary>
    /// Used to determine if the condition can be evaluated before the document is opened.
    /// </summary>
    public bool ParametersRequireSpecialVariableModelData
    {
        get => _parametersRequireSpecialVariableModelData;
        set
        {
            if (SetProperty(ref _parametersRequireSpecialVariableModelData, value))
            {
                NotifyPropertyChanged(nameof(PostOpenEvaluation));
            }
        }
    }

    /// <summary>
    /// True when the condition has to wait until the document is open. That is the case when it
    /// needs model data, or when it has no pre-open check.
    /// </summary>
    public bool PostOpenEvaluation => ParametersRequireSpecialVariableModelData || !PreOpenImplemented();
    public bool PreOpenImplemented()
    {
        // GetMethod returns the most-derived override. Its declaring type is this base class only
        // when the subclass did not override it.
        MethodInfo? method = GetType().GetMethod("PreOpenIsMatchInternal", BindingFlags.Instance | BindingFlags.NonPublic)!;
        return method.DeclaringType != typeof(SolidQueueCondition);
    }

    public bool IsMatchImplemented()
    {
        MethodInfo? method = GetType().GetMethod("IsMatchInternal", BindingFlags.Instance | BindingFlags.NonPublic)!;
        return method.DeclaringType != typeof(SolidQueueCondition);
    }

    protected virtual bool EvaluateRequiresModelData()
    {
        IEnumerable<SolidQueueSpecialVariableParameter>? specialVariableParameters = ConditionParameters.GetParameters<SolidQueueSpecialVariableParameter>(true);
        return specialVariableParameters.Any(p => p.RequiresModelData());
    }

    /// <summary>
    /// The result is inverted only when Invert is set and the subclass returned true or false. A
    /// null result is passed on unchanged, so "undecided" stays undecided.
    /// </summary>
    public bool? PreOpenIsMatch(IFile file, ISpecialVariables specialVariables, IReportLogger logger)
    {
        bool invert = ConditionParameters.GetParameter<SolidQueueBooleanParameter>(INVERT_PARAMETER_ID)!.Value;
        if (invert)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Information, "The result has been set to be inverted"));
        }
        var result = PreOpenIsMatchInternal(file, specialVariables, logger);

        if (result == null)
        { return result; }

        if (!invert)
        { return result; }

        bool? invertedResult = result;
        return invertedResult == null ? null : !invertedResult;
    }

    /// <summary>
    /// The base returns null. PreOpenImplemented treats a type that doesn't override this as having
    /// no pre-open check.
    /// </summary>
    protected virtual bool? PreOpenIsMatchInternal(IFile file, ISpecialVariables specialVariables, IReportLogger logger)
    {
        return null;
    }

    /// <summary>
    /// Applies the same inversion rule as PreOpenIsMatch, this time to the post-open check.
    /// </summary>
    public bool? IsMatch(IFile file, SldWorks sldworks, ModelDoc2 modelDoc, ISpecialVariables specialVariables, IReportLogger logger)
    {
        bool invert = ConditionParameters.GetParameter<SolidQueueBooleanParameter>(INVERT_PARAMETER_ID)!.Value;
        if (invert)
        {
            logger.Log(new ReportEntry(ReportEntryTypeE.Information, "The result has been set to be inverted"));
        }
        var result = IsMatchInternal(file, sldworks, modelDoc, specialVariables, logger);

        if (result == null)
        {return result;}

        if (!invert)
        { return result; }

        bool? invertedResult = result;
        return invertedResult == null ? null : !invertedResult;
    }

    protected virtual bool? IsMatchInternal(IFile file, SldWorks sldworks, ModelDoc2 modelDoc, ISpecialVariables specialVariables, IReportLogger logger)
    {
        return null;
    }

    /// <summary>
    /// Makes a copy by serializing to JSON and back. Type names are included, so the copy is the
    /// same derived type, and OnDeserializedMethod runs on it.
    /// </summary>
    public object Clone()
    {
        JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects };
        return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(this, settings), settings)!;
    }

    private SolidQueueConditionAttribute? GetConditionAttribute()
    {
        return (SolidQueueConditionAttribute?)GetType().GetCustomAttributes(typeof(SolidQueueConditionAttribute), true).FirstOrDefault();
    }

    /// <summary>
    /// For example, a name of "File Name" gives "Conditions/File-Name".
    /// </summary>
    public string GetHelpFileTopic()
    {
        return "Conditions/" + Name.Replace(' ', '-');
    }

    public override string ToString()
    {
        // Shows only the name when the title has not been changed from it.
        if (Title == Name)
        {
            return Name;
        }

        return Title + " (" + Name + ")";
    }

    List<string> ISolidQueueConditionInternal.GetDocumentationMarkdown()
    {
        List<string> markdown = [];
        markdown.Add("# " + Name);
        markdown.Add("## Description");
        markdown.Add(Description ?? "");

        // A level of 1 makes parameter links climb one folder. A blank line separates the
        // description from the parameter section, but only when there are parameters.
        List<string>? parameterMarkdown = MarkdownHelper.GetParametersMarkdown(ConditionParameters, 1);
        if (parameterMarkdown.Any())
        {
            markdown.Add(string.Empty);
        }
        markdown.AddRange(parameterMarkdown);

        return markdown;
    }
}
