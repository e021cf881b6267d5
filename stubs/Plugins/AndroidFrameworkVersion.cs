// Stand-in for the device query plugin AndroidFrameworkVersion: the stand-in device runs Android API level 10, or the
// level that a test's own call sets.
public static class AndroidFrameworkVersion
{
	// Set only by a test.
	public static int level = 10;

	public static int GetVersion()
	{
		return level;
	}
}
