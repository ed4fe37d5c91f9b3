/*
 * Wraps a SolidWorks equation manager so callers can read and edit a model's equations by
 * zero-based index, using enum-typed unit and configuration options instead of raw integers. Reads
 * pass straight through to the COM object. GetEquationInformation collects the text, value, global
 * flag and disabled flag for every index into one EquationInfo snapshot each. Writes report
 * success as a bool: Delete and the configuration-aware SetEquation test the returned status
 * against -1, while the plain SetEquation reads the text back and compares it.
 */
using Geo.NET.Geometry;
using System.Collections.Generic;

using SolidWorks.Interop.sldworks;

namespace PrivaLor.SolidWorks
{
    public class EquationManager : SolidWorksObject<EquationMgr>
    {
        /// <summary>
        /// The interface form is cast to the concrete EquationMgr class, so both constructors store
        /// the same kind of base object.
        /// </summary>
        public EquationManager(IEquationMgr sketchManager) : base((EquationMgr)sketchManager)
        {
        }

        public EquationManager(EquationMgr sketchManager) : base(sketchManager)
        {
        }

        #region Properties

        /// <summary>
        /// The stored integer is cast straight to the enum, and the setter sends the enum's integer
        /// value back unchanged.
        /// </summary>
        public global::SolidWorks.Interop.swconst.swAngularEquationUnits_e AngularEquationUnits
        {
            get => (global::SolidWorks.Interop.swconst.swAngularEquationUnits_e)_baseObject.AngularEquationUnits;
            set => _baseObject.AngularEquationUnits = (int)value;
        }

        public bool AutomaticSolveOrder
        {
            get => _baseObject.AutomaticSolveOrder;
            set => _baseObject.AutomaticSolveOrder = value;
        }

        public string FilePath
        {
            get => _baseObject.FilePath;
            set => _baseObject.FilePath = value;
        }

        public bool LinkToFile
        {
            get => _baseObject.LinkToFile;
            set => _baseObject.LinkToFile = value;
        }

        #endregion Properties

        #region Methods

        public int Add(int index, string equation, bool solve)
        {
            return _baseObject.Add2(index, equation, solve);
        }

        /// <summary>
        /// A null configurationNames list is passed on as null rather than as an empty array, and
        /// the configuration option is sent as its integer value.
        /// </summary>
        public int Add(int index, string equation, bool solve, global::SolidWorks.Interop.swconst.swInConfigurationOpts_e configurationOption, List<string> configurationNames)
        {
            return _baseObject.Add3(index, equation, solve, (int)configurationOption, configurationNames?.ToArray());
            
        }

        /// <summary>
        /// Only a status of -1 counts as failure, so any other return, including 0, yields true.
        /// </summary>
        public bool Delete(int index)
        {
            return _baseObject.Delete(index) != -1;
        }

        public bool IsDisabled(int index)
        {
            return _baseObject.get_Disabled(index);
        }
        
        public List<EquationInfo> GetEquationInformation()
        {
            var equations = new List<EquationInfo>();
            // GetCount is queried again on every pass, and each index costs four more COM calls; a
            // manager with no equations returns an empty list.
            for(int i = 0; i < GetCount(); i++)
            {
                equations.Add(new EquationInfo(i, GetEquation(i), GetValue(i), IsGlobalVariable(i), IsDisabled(i)));
            }
            return equations;
        }

        public int GetCount()
        {
            return _baseObject.GetCount();
        }

        public string GetEquation(int index)
        {
            return _baseObject.get_Equation(index);
        }

        public double GetValue(int index)
        {
            return _baseObject.get_Value(index);
        }

        public bool IsGlobalVariable(int index)
        {
            return _baseObject.get_GlobalVariable(index);
        }

        /// <summary>
        /// Success is judged by reading the text back and comparing it with ordinal string
        /// equality, so any difference in the read-back text, even in spacing, returns false.
        /// </summary>
        public bool SetEquation(int index, string equation)
        {
            _baseObject.set_Equation(index, equation);
            var newEquation = _baseObject.get_Equation(index);
            return newEquation == equation;
        }

        public bool SetEquation(int index, string equation, global::SolidWorks.Interop.swconst.swInConfigurationOpts_e configurationOption, List<string> configurationNames = null)
        {
            var result = _baseObject.SetEquationAndConfigurationOption(index, equation, (int)configurationOption, configurationNames?.ToArray());
            return result != -1;
        }

        #endregion Methods

    }

    /// <summary>
    /// Immutable snapshot of one equation, constructible only inside this assembly; Index is the
    /// position that was read when the snapshot was built.
    /// </summary>
    public class EquationInfo
    {
        internal EquationInfo(int index, string equation, double value, bool isGlobalVariable, bool disabled)
        {
            Index = index;
            Equation = equation;
            Value = value;
            IsGlobalVariable = isGlobalVariable;
            Disabled = disabled;
        }

        public int Index { get; }
        public string Equation { get; }
        public double Value { get; }
        public bool IsGlobalVariable { get; }
        public bool Disabled { get; }
    }
}
