// Stand-in for the device query plugin AndroidFrameworkVersion: the stand-in device runs Android API level 10.
public static class AndroidFrameworkVersion
{
	public static int GetVersion()
	{
		return 10;
	}
}
