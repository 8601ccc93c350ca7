using System.Globalization;

namespace Tobii.Internal.BuildInfo
{
	internal static class VersionInfo
	{
		public const string Major = "1";
		public const string Minor = "19";
		public const string Release = "0";
		public const string Build = "8005";
		public const string RevisionNumber = "4a33c039021c71f6d78582a4a7edef22c12a5231";
		public const string BuildDate = "2017-04-06";
		public const string BuildTime = "10:19";
		public const string ChangeList = "4a33c039021c71f6d78582a4a7edef22c12a5231";
		public const string Platform = "Win32";
		public const string Configuration = "Release";
		public const string Prefix = "";
		public const string Postfix = "";
		public const string DeveloperBuildRevision = "65534";

		/// <summary>
		/// Joins Major, Minor and Release with dots: values 2, 5 and 1 give 2.5.1.
		/// </summary>
		public static string BuildNumber
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", Major, Minor, Release);
			}
		}

		/// <summary>
		/// Gets the version of the assembly. 
		/// </summary>
		public static string AssemblyVersion
		{
			get
			{
				return BuildNumber;
			}
		}

		public static string FullBuildNumber
		{
			get
			{
				// Appends Build to BuildNumber: with Build 42, the example above becomes 2.5.1.42.
				return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", BuildNumber, Build);
			}
		}

		public static bool IsDeveloperBuild
		{
			get
			{
				// Ordinal string comparison of Build with DeveloperBuildRevision.
				return Build.Equals(DeveloperBuildRevision);
			}
		}

        /// <summary>
        /// A literal, so it does not follow changes to Major, Minor, Release or Build.
        /// </summary>
        public const string BuildName = "1.19.0.8005";

        /// <summary>
        /// Gets the short build number.
        /// </summary>
        public static string Version
        {
            get
            {
                return BuildNumber;
            }
        }
	}

	internal static class CompanyInfo
	{
		public const string Company = "Tobii AB";
		public const string CopyrightRange = "2010-2013";

		public static string Copyright
		{
			get
			{
				return string.Format(CultureInfo.InvariantCulture, "Copyright {0} {1}", Company, CopyrightRange);
			}
		}
	}
}
