namespace PrivaLor.SolidWorks
{
	/// <summary>
	/// Helper functions for generic SolidWorks functions
	/// </summary>
	public static class Common
	{
		/// <summary>
		/// Gets the SolidWorks version year as given from the file version
		/// </summary>
		/// <param name="fileVersion">The file version as given by SolidWorks</param>
		/// <returns>The corresponding year that SolidWorks was released</returns>
		public static int GetSolidWorksVersionYear(int fileVersion)
		{
			// Unlisted values below 5000 fall through to the default branch and return 0, so every
			// known pre-2012 version number needs its own case.
			switch (fileVersion)
			{
				case 44:
					// SolidWorks 95
					return 1995;
				case 243:
					return 1996;
				case 483:
				case 629:
					return 1997;
				// Several file versions can map to the same year.
				case 822:
				case 1008:
					return 1998;
				case 1137:
					return 1999;
				case 1500:
					return 2000;
				case 1750:
				case 1950:
					return 2001;
				case 2200:
					return 2003;
				case 2500:
					return 2004;
				case 2800:
					return 2005;
				case 3100:
					return 2006;
				case 3400:
					return 2007;
				case 3800:
					return 2008;
				case 4100:
					return 2009;
				case 4400:
					return 2010;
				case 4700:
					return 2011;
				default:
					// Values of 5000 and above must be exact multiples of 1000, so 6500 returns 0.
					// Example: 8000 gives (8000 - 5000) / 1000 = 3, which returns 2015.
					if (fileVersion >= 5000 && fileVersion % 1000 == 0)
					{
						// The version number increases by 1000 every release.
						// So you only need to find the difference to find the version increase
						int difference = (fileVersion - 5000) / 1000;
						return 2012 + difference;
					}
					return 0;
			}
		}
	}
}
