/*
 * Wraps a Document Manager component and converts its raw values into .NET types: integer flags
 * become booleans, the transform array becomes a CoordinateSystem3D and the referenced document
 * comes back as a DMDocument. Every member reads or writes the wrapped SwDMComponent9 held in
 * _baseObject, so the wrapper keeps no state of its own.
 */
using Geo.NET.Geometry;

using PrivaLor.SolidWorks.DocumentManager;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swdocumentmgr;
using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swpublished;

namespace PrivaLor.SolidWorks.DocumentManager
{
    public class DMComponent : SolidWorksObject<SwDMComponent9>
    {
        /// <summary>
        /// Both constructors cast to SwDMComponent9 so that members such as Name2 and GetDocument2
        /// are reachable whichever interface the caller holds.
        /// </summary>
        public DMComponent(ISwDMComponent component) : base((SwDMComponent9)component) { }
        public DMComponent(SwDMComponent component) : base((SwDMComponent9)component) { }

        public int ConfigurationID => _baseObject.ConfigurationID;

        public string ConfigurationName => _baseObject.ConfigurationName;

        public SwDmDocumentType DocumentType => _baseObject.DocumentType;

        public bool ExcludeFromBOM
        {
            // Only the stored value 1 reads as true; the setter writes 1 or 0.
            get => _baseObject.ExcludeFromBOM == 1;
            set => _baseObject.ExcludeFromBOM = value ? 1 : 0;
        }

        public bool IsVirtual => _baseObject.IsVirtual;

        public string Name => _baseObject.Name2;

        public string PathName => _baseObject.PathName;

        /// <summary>
        /// The 16-element array is read column-wise into the matrix: elements 0-8 form the
        /// rotation, 9-11 the translation and 13-15 with the scale 12 the last row, as in
        /// SolidWorksMathTransform.
        /// </summary>
        public CoordinateSystem3D Transform
        {
            get
            {
                // The array must hold at least 16 values, since indexes 0 to 15 are read.
                double[] d = _baseObject.Transform as double[];
                Matrix t = Matrix.CreateFromData(new double[,]
                {
                    {d[0],d[3],d[6],d[9] },
                    {d[1],d[4],d[7],d[10] },
                    {d[2],d[5],d[8],d[11] },
                    {d[13],d[14],d[15],d[12] }
                });
                return CoordinateSystem3D.CreateFromTransformationMatrix(t);
            }
        }

        public DMDocument GetDocument(bool readOnly, DMSearchOption searchOption, out SwDmDocumentOpenError openError)
        {
            // A null document yields null rather than an empty wrapper; openError is passed
            // through unchanged either way.
            var doc = _baseObject.GetDocument2(readOnly, searchOption.COMObject, out openError);
            if (doc == null) return null;
            return new DMDocument(doc);
        }

        public int GetID() => _baseObject.GetID();

        public bool IsEnvelope() => _baseObject.IsEnvelope();

        public bool IsHidden() => _baseObject.IsHidden();

        public bool IsSuppressed() => _baseObject.IsSuppressed();

        public bool Replace(string filePath, string configurationName, bool reattachMates) => _baseObject.Replace(filePath, configurationName, reattachMates);

        /// <summary>
        /// For example, a virtual component named Bracket-1 prints as "Bracket-1 [Virtual]".
        /// </summary>
        public override string ToString() => Name + (IsVirtual ? " [Virtual]" : string.Empty);
    }
}
