/*
 * Wraps the Simulation study manager, turning study indices into Study wrappers. It lists all
 * studies and selects the active one either by index or by finding a matching study.
 */
using System;
using System.Collections.Generic;
using SolidWorks.Interop.cosworks;


namespace PrivaLor.SolidWorks.Simulation
{
	public class StudyManager : SolidWorksObject<CWStudyManager>
	{
		public StudyManager(ICWStudyManager studyManager)
			: base((CWStudyManager)studyManager) { }
		public StudyManager(CWStudyManager studyManager)
			: base(studyManager) { }

		public int ActiveStudyIndex
		{
			get
			{
				return _baseObject.ActiveStudy;
			}
			set
			{
				_baseObject.ActiveStudy = value;
			}
		}
		public int StudyCount
		{
			get
			{
				return _baseObject.StudyCount;
			}
		}

		public Study GetActiveStudy()
		{
			return GetStudy(ActiveStudyIndex);
		}

		public Study GetStudy(int index)
		{
			// Indices are checked against the live StudyCount, so GetActiveStudy also throws when
			// the active index is outside that range.
			if (index < 0 || index >= StudyCount)
				throw new ArgumentOutOfRangeException("index", "Index is out of range.");
			CWStudy baseStudy = _baseObject.GetStudy(index);
			if (baseStudy == null) return null;
			return new Study(baseStudy);
		}

		public List<Study> GetStudies()
		{
			List<Study> studies = new List<Study>();

			// StudyCount is read from the manager on each pass, and null studies are skipped
			// rather than added.
			for (int i = 0; i < StudyCount; ++i)
			{
				Study study = GetStudy(i);
				if (study != null)
					studies.Add(study);
			}

			return studies;
		}

		public bool SetActiveStudy(Study study)
		{
			if (study == null)
				throw new ArgumentNullException("study");

			// Each index yields a new wrapper, so the match depends on how Equals compares two
			// Study wrappers.
			for (int i = 0; i < StudyCount; ++i)
			{
				Study currentStudy = GetStudy(i);
				if (currentStudy != null && currentStudy.Equals(study))
				{
					ActiveStudyIndex = i;
					return true;
				}
			}

			// If no study matches, the method returns false and the active index stays unchanged.
			return false;
		}
	}
}
