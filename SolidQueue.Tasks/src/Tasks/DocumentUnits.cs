/*
 * Writes unit preferences into a model document as a queue task. The constructor registers eleven
 * drop-down parameters: one for the unit system and ten for individual units. Each drop-down is
 * backed by a list whose first entry is a "-" sentinel meaning "leave this unit alone". A change
 * handler on the unit-system parameter enables the other ten only while Custom is selected.
 * Execute reads every parameter, skips any still at its sentinel, and writes the rest as integer
 * user preferences, writing the unit system before any individual unit.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PrivaLor.SolidWorks;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace SolidQueue.Tasks
{
    #region Task Class

    /// <summary>
    /// Attaches the task's display name, the path of an embedded icon resource, the "Model"
    /// category and the description text to the class; the last argument is an empty string.
    /// </summary>
    [SolidQueueTask(
     "Document Units",
     "SolidQueue.Tasks.Icons.DocumentUnits-20x20.png",
     "Model",
     "Sets the document units. Provides the ability to set a pre-defined unit system and / or customise the units.",
     ""
     )]
    public class DocumentUnits : SolidQueueTask
    {
        #region Internal Constant(s)

        /// <summary>
        /// Each ID is the key used both to register a parameter in the constructor and to fetch it
        /// again in Execute, so the two uses must stay in step; a mismatch would make Execute look
        /// up a key that was never registered.
        /// </summary>
        internal const string SYSTEM_UNITS_PARAM_ID = "SystemUnits";
        /// <summary>
        /// Key for the main linear length unit, written to the swUnitsLinear preference in Execute.
        /// </summary>
        internal const string LENGTH_UNITS_PARAM_ID = "LengthUnits";
        /// <summary>
        /// Uses the same length enum and the same choice list as LENGTH_UNITS_PARAM_ID, but its
        /// value is written to the dual linear preference instead.
        /// </summary>
        internal const string DUAL_DIMENSIONS_LENGTH_UNITS_PARAM_ID = "DualDimensionsLengthUnits";
        /// <summary>
        /// Key for the angle unit parameter, written to swUnitsAngular.
        /// </summary>
        internal const string ANGLE_UNITS_PARAM_ID = "AngleUnits";
        /// <summary>
        /// A third parameter over the length enum and list; its value goes to the mass-property
        /// length preference rather than to either linear preference.
        /// </summary>
        internal const string MASS_LENGTH_UNITS_PARAM_ID = "MassLengthUnits";
        /// <summary>
        /// Key for the mass-property mass unit, written to swUnitsMassPropMass.
        /// </summary>
        internal const string MASS_UNITS_PARAM_ID = "MassUnits";
        /// <summary>
        /// Key for the mass-property volume unit, written to swUnitsMassPropVolume.
        /// </summary>
        internal const string MASS_PER_UNIT_VOLUME_UNITS_PARAM_ID = "MassPerUnitVolumeUnits";
        /// <summary>
        /// Key for the time unit, the first of the four parameters in the "Motion Units" category.
        /// </summary>
        internal const string TIME_UNITS_PARAM_ID = "TimeUnits";
        /// <summary>
        /// Key for the force unit, written to swUnitsForce.
        /// </summary>
        internal const string FORCE_UNITS_PARAM_ID = "ForceUnits";
        /// <summary>
        /// Key for the power unit, written to swUnitsPowerUnits.
        /// </summary>
        internal const string POWER_UNITS_PARAM_ID = "PowerUnits";
        /// <summary>
        /// Key for the energy unit, the last value Execute writes.
        /// </summary>
        internal const string ENERGY_UNITS_PARAM_ID = "EnergyUnits";

        #endregion

        #region Private Constant(s)

        // Value used to indicate that no unit has been chosen.
        private const swUnitSystem_e UNIT_SYSTEM_NONE = (swUnitSystem_e)(-1);
        /// <summary>
        /// Each sentinel casts -1 into its own enum type. This lets it sit in the same typed choice
        /// list as the real units, serve as the parameter default, and be compared with == in
        /// Execute.
        /// </summary>
        private const swLengthUnit_e LENGTH_UNIT_NONE = (swLengthUnit_e)(-1);
        /// <summary>
        /// Sentinel for the angle list; an angle parameter left at this value is not written.
        /// </summary>
        private const swAngleUnit_e ANGLE_UNIT_NONE = (swAngleUnit_e)(-1);
        /// <summary>
        /// Sentinel for the mass list, compared against the mass-property mass value in Execute.
        /// </summary>
        private const swUnitsMassPropMass_e MASS_UNIT_NONE = (swUnitsMassPropMass_e)(-1);
        /// <summary>
        /// Sentinel for the volume list; the constant is named for volume but guards the
        /// mass-per-unit-volume parameter.
        /// </summary>
        private const swUnitsMassPropVolume_e VOLUME_UNIT_NONE = (swUnitsMassPropVolume_e)(-1);
        /// <summary>
        /// Sentinel for the time list.
        /// </summary>
        private const swUnitsTimeUnit_e TIME_UNIT_NONE = (swUnitsTimeUnit_e)(-1);
        /// <summary>
        /// Sentinel for the force list.
        /// </summary>
        private const swUnitsForce_e FORCE_UNIT_NONE = (swUnitsForce_e)(-1);
        /// <summary>
        /// Sentinel for the power list.
        /// </summary>
        private const swUnitsPowerUnit_e POWER_UNIT_NONE = (swUnitsPowerUnit_e)(-1);
        /// <summary>
        /// Sentinel for the energy list.
        /// </summary>
        private const swUnitsEnergyUnit_e ENERGY_UNIT_NONE = (swUnitsEnergyUnit_e)(-1);

        #endregion

        #region Private Properties

        /// <summary>
        /// The first entry is the sentinel, which is also the default passed to the unit-system
        /// parameter. Custom is the only entry that makes the change handler enable the other
        /// parameters; every other entry, including "-", disables them.
        /// </summary>
        private List<ComboBoxSourceData<swUnitSystem_e>> _systemUnitComboBoxSource = new List<ComboBoxSourceData<swUnitSystem_e>>()
        {
                new ComboBoxSourceData<swUnitSystem_e>(UNIT_SYSTEM_NONE, "-"),
                new ComboBoxSourceData<swUnitSystem_e>(swUnitSystem_e.swUnitSystem_CGS, "CGS (Centimeter, gram, second)"),
                new ComboBoxSourceData<swUnitSystem_e>(swUnitSystem_e.swUnitSystem_Custom, "Custom (Lets you set length units, density units, and force)"),
                new ComboBoxSourceData<swUnitSystem_e>(swUnitSystem_e.swUnitSystem_IPS, "IPS (Inch, pound, second)"),
                new ComboBoxSourceData<swUnitSystem_e>(swUnitSystem_e.swUnitSystem_MKS, "MKS (Meter, kilogram, second)"),
                new ComboBoxSourceData<swUnitSystem_e>(swUnitSystem_e.swUnitSystem_MMGS, "MMGS (Millimeter, gram, second)")
        };

        /// <summary>
        /// One list instance backs three parameters: linear length, dual-dimension length and
        /// mass-property length. Adding or removing an entry here changes the choices of all three
        /// at once.
        /// </summary>
        private List<ComboBoxSourceData<swLengthUnit_e>> _lengthUnitComboBoxSource = new List<ComboBoxSourceData<swLengthUnit_e>>()
        {
                new ComboBoxSourceData<swLengthUnit_e>(LENGTH_UNIT_NONE, "-"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swANGSTROM, "Angstroms (Å)"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swCM, "Centimetres (cm)"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swFEET, "Feet (ft)"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swFEETINCHES, "Feet & Inches (ft & in)"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swINCHES, "Inches (in)"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swMETER, "Metres (m)"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swMICRON, "Microns (μm)"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swMIL, "Mils / Thou"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swMM, "Millimetres (mm)"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swNANOMETER, "Nanometres (nm)"),
                new ComboBoxSourceData<swLengthUnit_e>(swLengthUnit_e.swUIN, "Microinches (µin)")
        };

        /// <summary>
        /// Each entry pairs an angle enum value with its label. Execute casts the enum value, not
        /// the label, to int and writes it.
        /// </summary>
        private List<ComboBoxSourceData<swAngleUnit_e>> _angleUnitComboBoxSource = new List<ComboBoxSourceData<swAngleUnit_e>>()
        {
                new ComboBoxSourceData<swAngleUnit_e>(ANGLE_UNIT_NONE, "-"),
                new ComboBoxSourceData<swAngleUnit_e>(swAngleUnit_e.swDEGREES, "Degrees (°)"),
                new ComboBoxSourceData<swAngleUnit_e>(swAngleUnit_e.swDEG_MIN, "Degrees/Min (°/')"),
                new ComboBoxSourceData<swAngleUnit_e>(swAngleUnit_e.swDEG_MIN_SEC, "Degrees/Min/Sec (°/'/\")"),
                new ComboBoxSourceData<swAngleUnit_e>(swAngleUnit_e.swRADIANS, "Radians"),
        };

        /// <summary>
        /// Mass choices for the mass-property mass parameter; the leading "-" entry keeps the
        /// document's existing mass unit.
        /// </summary>
        private List<ComboBoxSourceData<swUnitsMassPropMass_e>> _massUnitComboBoxSource = new List<ComboBoxSourceData<swUnitsMassPropMass_e>>()
        {
                new ComboBoxSourceData<swUnitsMassPropMass_e>(MASS_UNIT_NONE, "-"),
                new ComboBoxSourceData<swUnitsMassPropMass_e>(swUnitsMassPropMass_e.swUnitsMassPropMass_Grams, "Grams (g)"),
                new ComboBoxSourceData<swUnitsMassPropMass_e>(swUnitsMassPropMass_e.swUnitsMassPropMass_Kilograms, "Kilograms (kg)"),
                new ComboBoxSourceData<swUnitsMassPropMass_e>(swUnitsMassPropMass_e.swUnitsMassPropMass_Milligrams, "Milligrams (mg)"),
                new ComboBoxSourceData<swUnitsMassPropMass_e>(swUnitsMassPropMass_e.swUnitsMassPropMass_Pounds, "Pounds (lb)"),
        };

        /// <summary>
        /// Volume choices for the mass-per-unit-volume parameter. The labels are display text only;
        /// only the enum value reaches the document.
        /// </summary>
        private List<ComboBoxSourceData<swUnitsMassPropVolume_e>> _massVolumeUnitComboBoxSource = new List<ComboBoxSourceData<swUnitsMassPropVolume_e>>()
        {
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(VOLUME_UNIT_NONE, "-"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Angstroms3, "Angstoms³ (Å³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Centiliters, "Centilitres (cl)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Centimeters3, "Centimeters³ (cm³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Deciliters, "Decilitres (dl)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Feet3, "Feet³ (ft³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Hectoliters, "Hectolitres (hl)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_ImperialCubicYard, "Imperial Cubic Yards³ (yd³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_ImperialGallon, "Imperial gallons (gal)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Inches3, "Inches³ (in³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Liters, "Litres"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Meters3, "Metres³ (m³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Microinches3, "Microinches³ (µin³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Microliters, "Microlitres"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Microns3, "Microns³ (µm³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Milliliters, "Millilitres (ml)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Millimeters3, "Millimetres³ (mm³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Mils3, "Mils³ / Thou³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_Nanometers3, "Nanometres³ (nm³)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_USFluidOunce, "US Fluid Ounce (fl oz)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_USGallon, "US Gallon (gal)"),
            new ComboBoxSourceData<swUnitsMassPropVolume_e>(swUnitsMassPropVolume_e.swUnitsMassPropVolume_USPint, "US pint (pt)"),
        };

        /// <summary>
        /// Time choices for the time parameter, with the sentinel first so it is also the default
        /// shown.
        /// </summary>
        private List<ComboBoxSourceData<swUnitsTimeUnit_e>> _timeUnitComboBoxSource = new List<ComboBoxSourceData<swUnitsTimeUnit_e>>()
        {
                new ComboBoxSourceData<swUnitsTimeUnit_e>(TIME_UNIT_NONE, "-"),
                new ComboBoxSourceData<swUnitsTimeUnit_e>(swUnitsTimeUnit_e.swUnitsTimeUnit_Hour, "Hour (h)"),
                new ComboBoxSourceData<swUnitsTimeUnit_e>(swUnitsTimeUnit_e.swUnitsTimeUnit_Microsecond, "Microsecond (μs)"),
                new ComboBoxSourceData<swUnitsTimeUnit_e>(swUnitsTimeUnit_e.swUnitsTimeUnit_Millisecond, "Millisecond (ms)"),
                new ComboBoxSourceData<swUnitsTimeUnit_e>(swUnitsTimeUnit_e.swUnitsTimeUnit_Minute, "Minute (m)"),
                new ComboBoxSourceData<swUnitsTimeUnit_e>(swUnitsTimeUnit_e.swUnitsTimeUnit_Nanosecond, "Nanosecond (ns)"),
                new ComboBoxSourceData<swUnitsTimeUnit_e>(swUnitsTimeUnit_e.swUnitsTimeUnit_Second, "Second (s)"),
        };

        /// <summary>
        /// Force choices; the labels have no effect on what Execute writes.
        /// </summary>
        private List<ComboBoxSourceData<swUnitsForce_e>> _forceUnitComboBoxSource = new List<ComboBoxSourceData<swUnitsForce_e>>()
        {
                new ComboBoxSourceData<swUnitsForce_e>(FORCE_UNIT_NONE, "-"),
                new ComboBoxSourceData<swUnitsForce_e>(swUnitsForce_e.swUnitsForce_Dynes, "Dynes (dyn)"),
                new ComboBoxSourceData<swUnitsForce_e>(swUnitsForce_e.swUnitsForce_KilogramForce, "Kilogram-force (kgf)"),
                new ComboBoxSourceData<swUnitsForce_e>(swUnitsForce_e.swUnitsForce_Kilonewtons, "Kilonewtons (kN)"),
                new ComboBoxSourceData<swUnitsForce_e>(swUnitsForce_e.swUnitsForce_Meganewtons, "Meganewtons (MN)"),
                new ComboBoxSourceData<swUnitsForce_e>(swUnitsForce_e.swUnitsForce_Millinewtons, "Millinewtons (mN)"),
                new ComboBoxSourceData<swUnitsForce_e>(swUnitsForce_e.swUnitsForce_Newtons, "Newtons (N)"),
                new ComboBoxSourceData<swUnitsForce_e>(swUnitsForce_e.swUnitsForce_OunceForce, "Ounce-force (ozf)"),
                new ComboBoxSourceData<swUnitsForce_e>(swUnitsForce_e.swUnitsForce_PoundForce, "Pount-force (lbf)"),
        };

        /// <summary>
        /// Power choices, with the same sentinel-first layout as every other list here.
        /// </summary>
        private List<ComboBoxSourceData<swUnitsPowerUnit_e>> _powerUnitComboBoxSource = new List<ComboBoxSourceData<swUnitsPowerUnit_e>>()
        {
                new ComboBoxSourceData<swUnitsPowerUnit_e>(POWER_UNIT_NONE, "-"),
                new ComboBoxSourceData<swUnitsPowerUnit_e>(swUnitsPowerUnit_e.swUnitsPowerUnit_Horsepower, "Horsepower (hp)"),
                new ComboBoxSourceData<swUnitsPowerUnit_e>(swUnitsPowerUnit_e.swUnitsPowerUnit_Kilowatt, "Kilowatt (kW)"),
                new ComboBoxSourceData<swUnitsPowerUnit_e>(swUnitsPowerUnit_e.swUnitsPowerUnit_Watt, "Watt (W)"),
        };

        /// <summary>
        /// Energy choices. Like every list in this class, it is an instance field, so each task
        /// instance builds its own copies.
        /// </summary>
        private List<ComboBoxSourceData<swUnitsEnergyUnit_e>> _energyUnitComboBoxSource = new List<ComboBoxSourceData<swUnitsEnergyUnit_e>>()
        {
                new ComboBoxSourceData<swUnitsEnergyUnit_e>(ENERGY_UNIT_NONE, "-"),
                new ComboBoxSourceData<swUnitsEnergyUnit_e>(swUnitsEnergyUnit_e.swUnitsEnergyUnit_BTU, "British thermal unit (BTU)"),
                new ComboBoxSourceData<swUnitsEnergyUnit_e>(swUnitsEnergyUnit_e.swUnitsEnergyUnit_Erg, "Erg (erg)"),
                new ComboBoxSourceData<swUnitsEnergyUnit_e>(swUnitsEnergyUnit_e.swUnitsEnergyUnit_Joule, "Joule (J)"),
                new ComboBoxSourceData<swUnitsEnergyUnit_e>(swUnitsEnergyUnit_e.swUnitsEnergyUnit_KilowattHour, "Kilowatt hour (kWh)"),
        };
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Passes null to the base constructor, then registers the parameters grouped by Category.
        /// The unit-system parameter is held in a local because every other parameter's initial
        /// Enabled value and the later change handler both read its Value. It must be created
        /// before them.
        /// </summary>
        public DocumentUnits()
            : base(null)
        {
            // UNIT SYSTEM //

            var systemUnitsParam = new SolidQueueComboBoxParameter<swUnitSystem_e>(
               SYSTEM_UNITS_PARAM_ID,
               "Unit System",
               "Specifies the type of system unit",
               _systemUnitComboBoxSource,
               UNIT_SYSTEM_NONE
            );

            // Registered first, and, unlike every other parameter in this class, given no
            // Category.
            this.TaskParameters.RegisterParameter(systemUnitsParam);

            // BASIC UNITS

            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swLengthUnit_e>(
                    LENGTH_UNITS_PARAM_ID,
                    "Length",
                    "Specifies the type of linear length units",
                    _lengthUnitComboBoxSource,
                    LENGTH_UNIT_NONE
                )
                {
                    Category = "Basic Units",
                    Enabled = systemUnitsParam.Value == swUnitSystem_e.swUnitSystem_Custom
                }
                );

            // This initializer sets no Enabled value, unlike the main length parameter. Once the
            // unit system changes, the handler below still enables or disables it along with the
            // rest.
            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swLengthUnit_e>(
                    DUAL_DIMENSIONS_LENGTH_UNITS_PARAM_ID,
                    "Dual Dimension Length",
                    "Specifies the type of dual linear length units",
                    _lengthUnitComboBoxSource,
                    LENGTH_UNIT_NONE
                )
                {
                    Category = "Basic Units",
                }
                );


            // Like the dual-dimension parameter, angle gets no initial Enabled setting here, but
            // it is still in the set the handler toggles.
            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swAngleUnit_e>(
                    ANGLE_UNITS_PARAM_ID,
                    "Angle",
                    "Specifies angular units",
                    _angleUnitComboBoxSource,
                    ANGLE_UNIT_NONE
                )
                {
                    Category = "Basic Units",
                }
                );


            // MASS PROPERTIES

            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swLengthUnit_e>(
                MASS_LENGTH_UNITS_PARAM_ID,
                    "Length",
                    "Specifies the type of length unit to use for mass property units",
                    _lengthUnitComboBoxSource,
                    LENGTH_UNIT_NONE
                )
                {
                    Category = "Mass / Section Properties",
                    Enabled = systemUnitsParam.Value == swUnitSystem_e.swUnitSystem_Custom
                }
                );

            // Enabled is evaluated once, from the unit-system value at construction time. For
            // example, while that value is the "-" sentinel, the expression is false and the mass
            // parameter starts disabled; later changes reach it only through the PropertyChanged
            // handler.
            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swUnitsMassPropMass_e>(
                MASS_UNITS_PARAM_ID,
                    "Mass",
                    "Specifies the type of mass unit to use for mass property units",
                    _massUnitComboBoxSource,
                    MASS_UNIT_NONE
                )
                {
                    Category = "Mass / Section Properties",
                    Enabled = systemUnitsParam.Value == swUnitSystem_e.swUnitSystem_Custom
                }
                );

            // Same snapshot rule as the mass parameter: the comparison with Custom runs only once
            // here, and the handler keeps the flag current afterwards.
            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swUnitsMassPropVolume_e>(
                MASS_PER_UNIT_VOLUME_UNITS_PARAM_ID,
                    "Per Unit Volume",
                    "Specifies the type of volume unit to use for mass property units",
                    _massVolumeUnitComboBoxSource,
                    VOLUME_UNIT_NONE
                )
                {
                    Category = "Mass / Section Properties",
                    Enabled = systemUnitsParam.Value == swUnitSystem_e.swUnitSystem_Custom
                }
                );

            // MOTION

            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swUnitsTimeUnit_e>(
                TIME_UNITS_PARAM_ID,
                    "Time",
                    "Specifies the type of time unit",
                    _timeUnitComboBoxSource,
                    TIME_UNIT_NONE
                )
                {
                    Category = "Motion Units",
                    Enabled = systemUnitsParam.Value == swUnitSystem_e.swUnitSystem_Custom
                }
                );

            // Force starts enabled only if the unit system already equals Custom when this line
            // runs.
            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swUnitsForce_e>(
                FORCE_UNITS_PARAM_ID,
                    "Force",
                    "Specifies the type of force unit",
                    _forceUnitComboBoxSource,
                    FORCE_UNIT_NONE
                )
                {
                    Category = "Motion Units",
                    Enabled = systemUnitsParam.Value == swUnitSystem_e.swUnitSystem_Custom
                }
                );

            // Power follows the same Custom-only initial enabling as the other motion units.
            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swUnitsPowerUnit_e>(
                POWER_UNITS_PARAM_ID,
                    "Power",
                    "Specifies the type of power unit",
                    _powerUnitComboBoxSource,
                    POWER_UNIT_NONE
                )
                {
                    Category = "Motion Units",
                    Enabled = systemUnitsParam.Value == swUnitSystem_e.swUnitSystem_Custom
                }
                );

            // Energy is the last parameter registered, so it is included in the list of parameters
            // fetched just below.
            this.TaskParameters.RegisterParameter(new SolidQueueComboBoxParameter<swUnitsEnergyUnit_e>(
                ENERGY_UNITS_PARAM_ID,
                    "Energy",
                    "Specifies the type of energy unit",
                    _energyUnitComboBoxSource,
                    ENERGY_UNIT_NONE
                )
                {
                    Category = "Motion Units",
                    Enabled = systemUnitsParam.Value == swUnitSystem_e.swUnitSystem_Custom
                }
                );

            // Set the state of the units to be disabled or enabled depending on the unit system.

            var taskParams = this.TaskParameters.GetParameters<ISolidQueueParameter>(includeMultiParameters: false);

            // The handler captures both the unit-system parameter and taskParams. Every Value
            // change re-applies one Enabled flag to all the other parameters. For example,
            // choosing MMGS sets enableParam to false and disables all ten unit parameters;
            // choosing Custom enables all ten again.
            systemUnitsParam.PropertyChanged += (sender, e) =>
            {
                // PropertyChanged can also report other properties of the parameter. Those return
                // early so that only a new Value re-evaluates enabling.
                if (e.PropertyName != nameof(systemUnitsParam.Value))
                    return;
                // Enable or Disable | Only enable task parameters is the custom system is set for "SystemUnits".
                var enableParam = systemUnitsParam.Value == swUnitSystem_e.swUnitSystem_Custom;
                // taskParams was captured once, after all registrations. A parameter registered
                // after that point would not be part of this loop and would keep whatever Enabled
                // state it had.
                foreach (var taskParam in taskParams)
                {
                    // Without this check, picking any non-Custom system would disable the
                    // unit-system parameter itself, leaving no way to switch back to Custom. Each
                    // other parameter is cast to ISolidQueueParameterRow to reach its Enabled
                    // setter.
                    if (ReferenceEquals(taskParam, systemUnitsParam))
                        continue;
                    ((ISolidQueueParameterRow)taskParam).Enabled = enableParam;
                }
            };

            #endregion

        }

        /// <summary>
        /// Returns a fixed mode that does not depend on any parameter value.
        /// </summary>
        public override OpenAssemblyModeE SupportedOpenAssemblyMode
        {
            // Read-only: the getter has no setter and no state.
            get
            {
                // The same Resolved value is returned for every instance and every file.
                return OpenAssemblyModeE.Resolved;
            }
        }

        /// <summary>
        /// Reads all eleven parameter values by their IDs, wraps the file's model document, then
        /// issues one SetUserPreferenceInteger call per parameter that is not at its sentinel.
        /// Nothing is logged and nothing is returned. With every parameter at "-", the method makes
        /// no writes at all.
        /// </summary>
        public override void Execute(SwProcessingFile file, IReportLogger logger)
        {
            // The generic type in each GetParameter call must match the one used at registration,
            // for example swUnitSystem_e for the unit-system ID.
            var systemUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swUnitSystem_e>>(SYSTEM_UNITS_PARAM_ID).Value;
            // Only the value is kept; the Enabled state of each parameter is not read anywhere in
            // Execute.
            var lengthUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swLengthUnit_e>>(LENGTH_UNITS_PARAM_ID).Value;
            var dualDimLengthUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swLengthUnit_e>>(DUAL_DIMENSIONS_LENGTH_UNITS_PARAM_ID).Value;
            var angleUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swAngleUnit_e>>(ANGLE_UNITS_PARAM_ID).Value;
            // The mass-property length comes from its own ID, even though it shares swLengthUnit_e
            // with the two linear parameters above.
            var massPropsLengthUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swLengthUnit_e>>(MASS_LENGTH_UNITS_PARAM_ID).Value;
            var massPropsMassUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swUnitsMassPropMass_e>>(MASS_UNITS_PARAM_ID).Value;
            var massPropsPerUnitVolumeUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swUnitsMassPropVolume_e>>(MASS_PER_UNIT_VOLUME_UNITS_PARAM_ID).Value;
            var timeUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swUnitsTimeUnit_e>>(TIME_UNITS_PARAM_ID).Value;
            var forceUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swUnitsForce_e>>(FORCE_UNITS_PARAM_ID).Value;
            var powerUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swUnitsPowerUnit_e>>(POWER_UNITS_PARAM_ID).Value;
            // After this line all eleven values are plain enum locals, so the writes below no
            // longer touch the parameter collection.
            var energyUnits = this.TaskParameters.GetParameter<SolidQueueComboBoxParameter<swUnitsEnergyUnit_e>>(ENERGY_UNITS_PARAM_ID).Value;

            // Every preference write below goes through this wrapper's Extension member, so the
            // document must be available on file.ModelDoc before Execute runs.
            PrivaLor.SolidWorks.Model doc = new PrivaLor.SolidWorks.Model(file.ModelDoc);

            // The unit system is written before all individual units: a standard system sets its
            // own units, and individual units are only kept once the system is Custom.
            if (systemUnits != UNIT_SYSTEM_NONE)
            {
                // Set SYSTEM UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitSystem,
                    (int)systemUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }

            // Only the sentinel is checked here, not whether the parameter is enabled, so any
            // stored non-sentinel length value is written. For example, swMM is cast to its
            // integer value and passed as the swUnitsLinear preference.
            if (lengthUnits != LENGTH_UNIT_NONE)
            {
                // Set LENGTH UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitsLinear,
                    (int)lengthUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }

            // The dual-dimension value is checked against the same LENGTH_UNIT_NONE sentinel as
            // the main length, because both come from the same enum and list.
            if (dualDimLengthUnits != LENGTH_UNIT_NONE)
            {
                // Set DUAL DIMENSION LENGTH UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitsDualLinear,
                    (int)dualDimLengthUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }

            // An angle left at "-" leaves the document's angular unit untouched; any other choice
            // is written as its enum integer.
            if (angleUnits != ANGLE_UNIT_NONE)
            {
                // Set ANGLE UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitsAngular,
                    (int)angleUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }

            // The mass-property length uses swLengthUnit_e values but is written to the
            // swUnitsMassPropLength preference.
            if (massPropsLengthUnits != LENGTH_UNIT_NONE)
            {
                // Set MASS PROPERTY LENGTH UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitsMassPropLength,
                    (int)massPropsLengthUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }

            // Each write passes swDetailingNoOptionSpecified as the option argument, the same as
            // every other call in this method.
            if (massPropsMassUnits != MASS_UNIT_NONE)
            {
                // Set MASS PROPERTY MASS UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitsMassPropMass,
                    (int)massPropsMassUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }

            // The volume choice is compared with VOLUME_UNIT_NONE, the sentinel from its own list,
            // before being written as swUnitsMassPropVolume.
            if (massPropsPerUnitVolumeUnits != VOLUME_UNIT_NONE)
            {
                // Set MASS PROPERTY PER UNIT VOLUME UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitsMassPropVolume,
                    (int)massPropsPerUnitVolumeUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }

            // The time unit is written only when a real unit was picked. The integer passed is the
            // swUnitsTimeUnit_e value, not a position in the list.
            if (timeUnits != TIME_UNIT_NONE)
            {
                // Set TIME UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitsTimeUnits,
                    (int)timeUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }

            // The force unit follows the same skip-or-write pattern; the order of these individual
            // writes carries no dependency between them.
            if (forceUnits != FORCE_UNIT_NONE)
            {
                // Set FORCE UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitsForce,
                    (int)forceUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }

            // The power unit is written as swUnitsPowerUnits when it is not POWER_UNIT_NONE.
            if (powerUnits != POWER_UNIT_NONE)
            {
                // Set POWER UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitsPowerUnits,
                    (int)powerUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }

            // Energy is the final write. With every parameter at its sentinel, Execute returns
            // without changing the document.
            if (energyUnits != ENERGY_UNIT_NONE)
            {
                // Set ENERGY UNITS param:
                doc.Extension.SetUserPreferenceInteger(
                    swUserPreferenceIntegerValue_e.swUnitsEnergyUnits,
                    (int)energyUnits,
                    swUserPreferenceOption_e.swDetailingNoOptionSpecified
                );
            }
        }

        /// <summary>
        /// Determines if the task is included in the given tier of licensing. This can be used to
        /// prevent the user from executing tasks that they are not licensed to use.
        /// </summary>
        /// <param name="tier">Tier licensing level.</param>
        /// <returns><c>true</c> if the task is included in the given tier of licensing, otherwise <c>false</c>.</returns>
        public override bool IsIncludedInTier(SolidQueueTierE tier)
        {
            // Return TRUE to make this task available for ALL tiers of client licensing

            return (tier >= SolidQueueTierE.Standard);
        }
    }

    #endregion
}
