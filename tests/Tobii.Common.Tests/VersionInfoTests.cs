using System;
using System.Diagnostics;
using Tobii.Common.Input.Touchpad;
using Tobii.Internal.BuildInfo;
using Xunit;

namespace Tobii.Common.Tests
{
    public class VersionInfoTests
    {
        [Fact]
        public void VersionStringsAndStampComeFromTheBuildConstants()
        {
            Assert.Equal("1.19.0", VersionInfo.BuildNumber);
            Assert.Equal("1.19.0.8005", VersionInfo.FullBuildNumber);
            Assert.False(VersionInfo.IsDeveloperBuild);
            Assert.Equal("Copyright Tobii AB 2010-2013", CompanyInfo.Copyright);

            var assembly = typeof(TouchpadService).Assembly;
            // The assembly version is built from only three constants, so its fourth part is 0
            // although the full build number has four.
            Assert.Equal(new Version(1, 19, 0, 0), assembly.GetName().Version);
            var fileVersion = FileVersionInfo.GetVersionInfo(assembly.Location);
            Assert.Equal(VersionInfo.BuildName, fileVersion.FileVersion);
            Assert.Equal(CompanyInfo.Company, fileVersion.CompanyName);
        }
    }
}
