/*
 * Holds a snapshot of one custom property together with two fixed reference tables. An instance
 * carries a name, its type, the linked text and the evaluated value, all read-only and set only by
 * the internal constructor, so the values do not follow later changes in the document. The static
 * lists give the names of standard properties and pairs of display names with their quoted
 * linked-value expressions.
 */
using SolidWorks.Interop.swdocumentmgr;
using System;
using System.Collections.Generic;

namespace PrivaLor.SolidWorks.DocumentManager
{
    public class DMCustomProperty
    {
        /// <summary>
        /// The argument order is linked text before evaluated value, which the calls in
        /// DMConfiguration follow.
        /// </summary>
        internal DMCustomProperty(string name, SwDmCustomInfoType type, string linkedProperty, string evaluatedValue)
        {
            Name = name;
            Type = type;
            EvaluatedValue = evaluatedValue;
            LinkedProperty = linkedProperty;
        }

        public string Name { get; }

        public SwDmCustomInfoType Type { get; }

        public string EvaluatedValue { get; }

        public string LinkedProperty { get; }

        /// <summary>
        /// Prints the name, the evaluated value and the type's enum name in brackets.
        /// </summary>
        public override string ToString() => $"{Name} = {EvaluatedValue} [{Type}]";

        /// <summary>
        /// Created once and shared by all callers; entries are exact names, with spacing and
        /// hyphens included.
        /// </summary>
        public static List<string> SolidWorksStandardPropertyNames { get; } = new List<string>()
        {
            "Description",
            "PartNo",
            "Number",
            "Revision",
            "Material",
            "Weight",
            "Finish",
            "StockSize",
            "UnitOfMeasure",
            "Cost - Total Cost",
            "Cost - Material Cost",
            "Cost - Manufacturing Cost",
            "Cost - Material Name",
            "Cost - Template Name",
            "Cost - Stock Type",
            "Cost - Stock Size",
            "Cost - Cost Calculation Time",
            "MakeOrBuy",
            "LeadTime",
            "CheckedBy",
            "CheckedDate",
            "DrawnBy",
            "DrawnDate",
            "EngineeringApproval",
            "EngAppDate",
            "ManufacturingApproval",
            "MfgAppDate",
            "QAApproval",
            "QAAppDate",
            "Vendor",
            "VendorNo",
            "Client",
            "Project",
            "Status",
            "DateCompleted",
            "CompanyName",
            "Department",
            "Division",
            "Group",
            "Author",
            "Owner",
            "Source",
            "IsFastener",
            "RouteOnDrop",
            "SW-Part Number",
            "DoNotSpin",
            "PunchID",
            "IFC",
            "Omniclass",
            "Uniclass2015",
        };

        /// <summary>
        /// Each Value keeps its surrounding double quotes as part of the string, so the Mass
        /// entry's value is the nine-character text "SW-Mass" with its quotes. The cost display
        /// names here have no spaces around the first hyphen, unlike those in
        /// SolidWorksStandardPropertyNames.
        /// </summary>
        public static List<(string Name, string Value)> SolidWorksLinkedPropertyValues { get; } = new List<(string, string)>()
        {
            ( "Mass", "\"SW-Mass\"" ),
            ( "Material", "\"SW-Material\"" ),
            ( "Density", "\"SW-Density\"" ),
            ( "Volume", "\"SW-Volume\"" ),
            ( "Surface Area", "\"SW-SurfaceArea\"" ),

            ( "Cost-Total Cost", "\"SW-Cost-TotalCost\"" ),
            ( "Cost-Material Cost", "\"SW-Cost-MaterialCost\"" ),
            ( "Cost-Manufacturing Cost", "\"SW-Cost-ManufacturingCost\"" ),
            ( "Cost-Material Name", "\"SW-Cost-MaterialName\"" ),
            ( "Cost-Template Name", "\"SW-Cost-TemplateName\"" ),
            ( "Cost-Stock Type", "\"SW-Cost-StockType\"" ),
            ( "Cost-Stock Size", "\"SW-Cost-StockSize\"" ),
            ( "Cost-Cost Calculation Time", "\"SW-Cost-CostCalculationTime\"" ),

            ( "Center of Mass X", "\"SW-CenterofMassX\"" ),
            ( "Center of Mass Y", "\"SW-CenterofMassY\"" ),
            ( "Center of Mass Z", "\"SW-CenterofMassZ\"" ),

        };
    }
}
