    /// <summary>
    /// This class stores various constants.
    /// </summary>
    internal class VersionConstants
    {
		// Following constant contains the version number shared by all the components of the install.
        public const string ComponentsVersion = "15.12-SNAPSHOT";
    }
