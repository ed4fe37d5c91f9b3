/*
 * Wraps a SolidWorks mass property object, passing most reads and writes straight through and
 * turning its untyped array results into points, vectors, inertia axes and typed lists. Nothing is
 * cached here: each getter queries the underlying object again, so values reflect its state at the
 * moment of access. Calculation settings such as accuracy, hidden items, weld beads, selected
 * items and units are written to that same object.
 */
using Geo.NET.Geometry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivaLor.SolidWorks
{
    public class MassPropertyData : SolidWorksObject<MassProperty2>
    {
        /// <summary>
        /// Casts the interface to the concrete type that the base class stores, so both
        /// constructors end with the same kind of wrapped object.
        /// </summary>
        public MassPropertyData( IMassProperty2 massProperty ) : base(( MassProperty2 ) massProperty)
        {
        }
        public MassPropertyData( MassProperty2 massProperty ) : base( massProperty )
        {
        }

        public swMassPropertyAccuracyLevel_e AccuracyLevel
        {
            // The enum is stored as a plain int underneath, so both directions convert through a
            // cast.
            get => ( swMassPropertyAccuracyLevel_e ) _baseObject.AccuracyLevel;
            set => _baseObject.AccuracyLevel = ( int ) value;
        }

        public Point3D CenterOfMass
        {
            get => Point3D.FromArray( ( double[] ) _baseObject.CenterOfMass );
        }

        public double Density
        {
            get => _baseObject.Density;
        }

        public bool IncludeHiddenBodiesOrComponents
        {
            get => _baseObject.IncludeHiddenBodiesOrComponents;
            set => _baseObject.IncludeHiddenBodiesOrComponents = value;
        }

        public double Mass
        {
            get => _baseObject.Mass;
        }

        public Point3D PrincipalMomentsOfInertia
        {
            get => Point3D.FromArray( ( double[] ) _baseObject.PrincipalMomentsOfInertia );
        }

        public AxesOfInertia PrincipalAxesOfInertia
        {
            // Each call returns one axis as its own array, fetched by index 0, 1 and 2.
            get => new AxesOfInertia(
                Vector3D.FromArray( ( double[] ) _baseObject.get_PrincipalAxesOfInertia(0) ),
                Vector3D.FromArray( ( double[] ) _baseObject.get_PrincipalAxesOfInertia(1) ),
                Vector3D.FromArray( ( double[] ) _baseObject.get_PrincipalAxesOfInertia(2) )
                );
        }

        /// <summary>
        /// This and SelectedComponents read and write the same SelectedItems slot, so setting one
        /// replaces whatever the other last set. A null list throws ArgumentNullException from
        /// Select.
        /// </summary>
        public List<PartBody> SelectedBodies
        {
            get => Helpers.GetArrayAsList<Body2, PartBody>( _baseObject.SelectedItems as Array );
            set => _baseObject.SelectedItems = value.Select( b => b.COMObject ).ToArray();
        }

        public List<AssemblyComponent> SelectedComponents
        {
            get => Helpers.GetArrayAsList<Component2, AssemblyComponent>( _baseObject.SelectedItems as Array );
            set => _baseObject.SelectedItems = value.Select( b => b.COMObject ).ToArray();
        }

        public bool ShowWeldBeadMass
        {
            get => _baseObject.ShowWeldBeadMass;
            set => _baseObject.ShowWeldBeadMass = value;
        }

        public double SurfaceArea
        {
            get => _baseObject.SurfaceArea;
        }

        public bool UseSystemUnits
        {
            get => _baseObject.UseSystemUnits;
            set => _baseObject.UseSystemUnits = value;
        }

        public double Volume
        {
            get => _baseObject.Volume;
        }

        public double WeldBeadMass
        {
            get => _baseObject.WeldBeadMass;
        }

        public AxesOfInertia GetMomentOfInertia(swMassPropertyMoment_e whereTaken)
        {
            // The result is nine values split into three rows of three. For example, values a
            // through i give rows (a,b,c), (d,e,f) and (g,h,i).
            var inertias = ( double[] ) _baseObject.GetMomentOfInertia( (int) whereTaken );
            return new AxesOfInertia(
                Vector3D.FromArray( inertias.Take( 3 ).ToArray() ),
                Vector3D.FromArray( inertias.Skip( 3 ).Take( 3 ).ToArray() ),
                Vector3D.FromArray( inertias.Skip( 6 ).Take( 3 ).ToArray() )
                );
        }

        public bool Recalculate()
        {
            // Returns the underlying call's success flag unchanged.
            return _baseObject.Recalculate();
        }

        public bool SetCoordinateSystem( SolidWorksMathTransform transform)
        {
            // Passes the transform's wrapped COM object, not the wrapper itself.
            return _baseObject.SetCoordinateSystem( transform.COMObject );
        }
    }
}
