/*
 * Wraps a drawing magnetic line. Its angle is exposed as a Geo.NET Angle, its start and end points
 * as SolidWorksMathPoint wrappers, and notes can be attached, listed, counted or detached through
 * the wrapped COM object.
 */
using System;


namespace PrivaLor.SolidWorks
{
	public class DrawingMagneticLine : SolidWorksObject<global::SolidWorks.Interop.sldworks.MagneticLine>
	{
		public DrawingMagneticLine(global::SolidWorks.Interop.sldworks.IMagneticLine magneticLine) : base((global::SolidWorks.Interop.sldworks.MagneticLine)magneticLine) { }

		public DrawingMagneticLine(global::SolidWorks.Interop.sldworks.MagneticLine magneticLine) : base(magneticLine) { }

		/// <summary>
		/// The stored angle is in radians, so an Angle of 90 degrees is written as about 1.5708.
		/// </summary>
		public Geo.NET.Units.Angle Angle {
			get { return Geo.NET.Units.Angle.FromRadians(_baseObject.Angle); }
			set { _baseObject.Angle = value.Radians; }
		}

		/// <summary>
		/// Each get builds a new wrapper around the current point; set passes on the COM object of
		/// the given point.
		/// </summary>
		public SolidWorksMathPoint StartPoint {
			get { return new SolidWorksMathPoint(_baseObject.StartPoint); }
			set { _baseObject.StartPoint = value.COMObject; }
		}

		public SolidWorksMathPoint EndPoint {
			get {  return new SolidWorksMathPoint(_baseObject.EndPoint); }
			set { _baseObject.EndPoint = value.COMObject; }
		}

		public double Length {
			get { return _baseObject.Length; }
			set { _baseObject.Length = value; }
		}

		public bool EqualSpacing {
			get { return _baseObject.EqualSpacing; }
			set { _baseObject.EqualSpacing = value; }
		}


		public bool AddNote(ModelNote note, double position) {
			if (note == null) {
				throw new ArgumentNullException(nameof(note));
			}

			// The position must lie from 0 to 1 inclusive: 0 and 1 pass, while 1.01 throws before
			// the COM call is made.
			if (position < 0 || position > 1) {
				throw new ArgumentOutOfRangeException(nameof(position));
			}

			return _baseObject.AddNote(note.COMObject, position);
		}

		public System.Collections.Generic.List<ModelNote> GetNotes() {
			return Helpers.GetArrayAsList<global::SolidWorks.Interop.sldworks.Note, ModelNote>(_baseObject.GetNotes() as Array);
		}

		public int GetNotesCount() {
			return _baseObject.GetNotesCount();
		}

		/// <summary>
		/// Both the note and the new location must be non-null; the location's COM object is passed
		/// along with the note.
		/// </summary>
		public bool RemoveNote(ModelNote note, SolidWorksMathPoint newLocation) {
			if (note == null) {
				throw new ArgumentNullException(nameof(note));
			}

			if (newLocation == null) {
				throw new ArgumentNullException(nameof(newLocation));
			}

			return _baseObject.RemoveNote(note.COMObject, newLocation.COMObject);
		}


	}
}
